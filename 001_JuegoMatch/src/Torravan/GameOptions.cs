using UnityEngine;
using FOX3api;

namespace Torravan
{
	/// <summary>
	/// this class contains all about player preferences we need to save. all settings
	/// control access to underlying singleton class PlayerPrefs and
	/// </summary>
	public static class GameOptions
	{
		// KEYs
		private const string GRAPHICS_QUALITY					= "graphics_quality";
		private const string SOUND_BGM_VOLUME					= "sound_bgm_volume";
		private const string SOUND_SE_VOLUME					= "sound_se_volume";
		private const string ALLOW_PNS							= "allow_pns";
		private const string ALLOW_LNS							= "allow_lns";
		
		/// <summary>
		/// check if GraphicsQuality has already saved before. Use this functio before accessing to GraphicsQuality
		/// as if GraphicsQuality is not set, accessing to GraphicsQuality will return default value
		/// </summary>
		/// <returns><c>true</c> if this instance has graphics quality; otherwise, <c>false</c>.</returns>
		public static bool HasGraphicsQuality()
		{
			return PlayerPrefs.HasKey( GRAPHICS_QUALITY );		
		}
		
		/// <summary> 画質設定 </summary>
		public static FOX3api.ConfigGraphicsQuality GraphicsQuality
		{
			// Falls back to DEFAULT when nothing is saved. HasGraphicsQuality tells the two cases
			// apart.
			get	{return (FOX3api.ConfigGraphicsQuality)PlayerPrefs.GetInt( GRAPHICS_QUALITY, (int)FOX3api.ConfigGraphicsQuality.DEFAULT );	}
			// Written without PlayerPrefs.Save, so writing to disk follows Unity's own save
			// timing.
			set	{ PlayerPrefs.SetInt( GRAPHICS_QUALITY, (int)value ); }
		}
		
		/// <summary> BGM設定 </summary>
		public static float BGMVolume
		{
			// Volumes read as 1 when unset, and the setter stores any value without clamping.
			get	{ return PlayerPrefs.GetFloat( SOUND_BGM_VOLUME, 1f );}
			set	{ PlayerPrefs.SetFloat( SOUND_BGM_VOLUME, value );	}
		}
		
		/// <summary> SE設定 </summary>
		public static float SEVolume
		{
			get{ return PlayerPrefs.GetFloat( SOUND_SE_VOLUME, 1.0f );	}
			set	{ PlayerPrefs.SetFloat( SOUND_SE_VOLUME, value ); }
		}
		
		/// <summary> プッシュ設定 </summary>
		public static bool AllowPushNotifications
		{
			// Stored as 1 or 0. Any non-zero value reads as true, and a missing key reads as
			// enabled.
			get	{ return PlayerPrefs.GetInt( ALLOW_PNS, 1 ) != 0; }
			set	{ PlayerPrefs.SetInt( ALLOW_PNS, (value) ? 1 : 0 ); }
		}
		
		/// <summary> ローカル通知設定 </summary>
		public static bool AllowLocalNotifications
		{
			get	{ return PlayerPrefs.GetInt( ALLOW_LNS, 1 ) != 0; }
			set	{ PlayerPrefs.SetInt( ALLOW_LNS, (value) ? 1 : 0 ); }
		}

		/// <summary>
		/// デフォルトのポストエフェクト(Unity標準のイメージエフェクト)の使用を制御する
		/// </summary>
		public static bool UsePostEffect()
		{
			var quality = GameOptions.GraphicsQuality;
			// Depends on the enum's numeric order: LOW and every value above it turn post effects
			// on.
			return FOX3api.ConfigGraphicsQuality.LOW <= quality;
		}
	}
}
