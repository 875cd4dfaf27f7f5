/*
 * Maps scenes to BGM labels, sound-effect events to SE labels and team ids to chant names using
 * the server sound config. It falls back to SoundLabel.defaultClientSound when server data is
 * missing, and forwards play and stop requests to SoundManager. Start builds the scene and event
 * tables. If server ClientSound was still null at that point, needToReinit stays true so that
 * ReInitProxy can rebuild the tables once the data exists. The chant table is built lazily on the
 * first chant query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FOX3api;

using Torravan;
using SceneName = Torravan.SceneManager.SceneName;

public class SoundProxy : BaseProxy<SoundProxy>
{
	Dictionary<SceneName,SoundLabel.BGMLabel> bgmSceneNameToBGMLabelTable;
	Dictionary<SoundLabel.SEEvent,SoundLabel.SELabel> seEventToSELabelTable;
	Dictionary<int,string> teamIdToChantTable;
	/// <summary>
	/// Starts true, so a ReInitProxy call that comes before Start also initializes.
	/// </summary>
	bool needToReinit = true;
	
	public void ReInitProxy()
	{
		if(!needToReinit)
		{
			return;
		}

		// Cleared before InitProxy, which sets it true again while ClientSound is still null, so
		// repeated calls keep retrying until server data arrives.
		needToReinit = false;
		InitProxy();
	}

	//
	//SE
	//

	public void PlaySoundEffect( SoundLabel.SELabel seLabel )
	{
		SoundManager.instance.PlaySe( seLabel );
	}

	public void PlaySoundEffect( SoundLabel.SEEvent seEvent )
	{
		// Needs the table built by InitProxy; events without a mapping are ignored without any
		// sound.
		if( seEventToSELabelTable.ContainsKey(seEvent) )
		{
			SoundManager.instance.PlaySe( seEventToSELabelTable[seEvent] );
		}
	}

	public void StopSoundEffect( SoundLabel.SELabel seLabel )
	{
		SoundManager.instance.StopSe( seLabel );
	}

	public void StopSoundEffect( SoundLabel.SEEvent seEvent )
	{
		if( seEventToSELabelTable.ContainsKey(seEvent) )
		{
			SoundManager.instance.StopSe( seEventToSELabelTable[seEvent] );
		}
	}


	// scene名からBGMを取得
	public SoundLabel.BGMLabel GetSceneNameToBGMLabel(SceneName sceneName)
	{
		// The null check lets this be called before initialization, returning BGM_NONE.
		if( bgmSceneNameToBGMLabelTable != null && bgmSceneNameToBGMLabelTable.ContainsKey(sceneName) )
		{
			return bgmSceneNameToBGMLabelTable[sceneName];
		}
		
		return SoundLabel.BGMLabel.BGM_NONE;
	}

	// event名からSEを取得
	public SoundLabel.SELabel GetEventNameToSELabel( SoundLabel.SEEvent seEvent )
	{
		if( seEventToSELabelTable != null && seEventToSELabelTable.ContainsKey(seEvent) )
		{
			return seEventToSELabelTable[seEvent];
		}
		
		return SoundLabel.SELabel.SE_NONE;
	}

	// label から clip名を取得
	public string GetBgmClipNameFromLabel( SoundLabel.BGMLabel label )
	{
		FOX3api.ConfigBGM bgm;
		// configBGM is looked up by the label's integer value; null is returned when no entry
		// exists.
		if( GetClientSound().configBGM.TryGet( (int)label, out bgm ) )
		{
			return bgm.name;
		}
		return null;
	}

	// label から clip名を取得
	public string GetSeClipNameFromLabel( SoundLabel.SELabel label )
	{
		FOX3api.ConfigSE se;
		if( GetClientSoundSE().configSE.TryGet( (int)label, out se ) )
		{
			return se.name;
		}
		return null;
	}

	void Start ()
	{
		InitProxy();
	}

	private void InitProxy()
	{
		needToReinit = ( ServerMasterData.GetDatabase().ClientSound == null );
		InitSceneNameToBGMLabel();
		InitSEEventToSELabel();
	}
	
	protected override  void ResetProxy ()
	{
		//データの消去
	}
	
	protected override  void DestroyProxy ()
	{
		//終了処理
	}
	
	private ClientSound GetClientSound()
	{
		ClientSound csd = ServerMasterData.GetDatabase().ClientSound;
		// BGM and SE sections fall back separately, so server data may supply one list while the
		// default supplies the other.
		return ( csd != null && csd.configBGM != null ) ? csd : SoundLabel.defaultClientSound;
	}
	
	private ClientSound GetClientSoundSE()
	{
		ClientSound csd = ServerMasterData.GetDatabase().ClientSound;
		return ( csd != null && csd.configSE != null ) ? csd : SoundLabel.defaultClientSound;
	}
	
	private void InitSceneNameToBGMLabel()
	{
		ProfilerUtility.BeginSample("SoundProxy::InitSceneNameToBGMLabel");
		bgmSceneNameToBGMLabelTable = new Dictionary<SceneName, SoundLabel.BGMLabel>();
		for(int i = 0, iCount = GetClientSound().configScreenToBGM.Count; i < iCount; i++)
		{
			FOX3api.ConfigScreenToBGM setting = GetClientSound().configScreenToBGM[i];
			var sceneName = SceneManager.GetSceneName(setting.screenName);
			
			// Screen names that do not resolve to a scene are skipped; a second entry for the same
			// scene makes Add throw and stops building the rest.
			if(sceneName == SceneName.Invalid)
			{
				continue;
			}
			
			bgmSceneNameToBGMLabelTable.Add(sceneName, (SoundLabel.BGMLabel)setting.id);
		}
		ProfilerUtility.EndSample();
	}

	private void InitSEEventToSELabel()
	{
		seEventToSELabelTable = new Dictionary<SoundLabel.SEEvent, SoundLabel.SELabel>();
		ProfilerUtility.BeginSample("SoundProxy::InitSEEventToSELabel");
		if( GetClientSoundSE().configEventToSE != null )
		{
			for(int i = 0, iCount = GetClientSoundSE().configEventToSE.Count; i < iCount; ++i)
			{
				FOX3api.ConfigEventToSE setting = GetClientSoundSE().configEventToSE[i];
				// Enum.Parse throws for unknown event names and Add throws for duplicate events;
				// either way only that entry is skipped.
				try 
				{
					SoundLabel.SEEvent seEvent = (SoundLabel.SEEvent)Enum.Parse(typeof(SoundLabel.SEEvent), setting.eventName);
					seEventToSELabelTable.Add( seEvent, (SoundLabel.SELabel)setting.id );
				} 
				catch (Exception) { }
			}
		}
		ProfilerUtility.EndSample();
	}

	private void InitChants()
	{
		teamIdToChantTable = new Dictionary<int, string>();
		var database = ServerMasterData.GetDatabase();
		if (database.ClientSound != null && database.ClientSound.configChant != null)
		{
			foreach(var configChant in database.ClientSound.configChant)
			{
				// A duplicate teamId makes Add throw, because this loop has no try block.
				teamIdToChantTable.Add(configChant.teamId, configChant.mainChantName);
			}
		}
	}

	public string GetChantLabel(int teamId)
	{
		// Built once and never rebuilt, even by ReInitProxy; if ClientSound is null on the first
		// call, the table stays empty.
		if (teamIdToChantTable == null) { InitChants(); }

		if (teamIdToChantTable.ContainsKey(teamId))
		{
			return teamIdToChantTable[teamId];
		}

		// Unknown teams get an empty string rather than null.
		return string.Empty;
	}

	public List<int> TeamsWithChants()
	{
		if (teamIdToChantTable == null) { InitChants(); }

		var teams = new List<int>();
		foreach(var team in teamIdToChantTable)
		{
			teams.Add(team.Key);
		}
		return teams;
	}
}
