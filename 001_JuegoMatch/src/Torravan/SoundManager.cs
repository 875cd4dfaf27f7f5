/*
 * Plays 2D and 3D sound effects, chants and background music through AudioSources on child objects
 * of one lazily created "Sound" root. Loaded clips are cached in per-kind dictionaries keyed by
 * clip name. Clips are found by label through SoundLabel and loaded on demand, first from the
 * bundle path with each listed extension and then from the resource path. BGM entries stay in
 * playingBgm until stopped; each frame, Update applies any fade and then starts a queued label
 * once no BGM remains. A multiplier set by the OS background-music check scales every BGM volume,
 * and the pause and focus callbacks mute BGM or re-run that check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Torravan
{

	public class SoundManager : SingletonMono<SoundManager> {

		// BGM情報
		struct PlayingBgm {
			/// <summary>
			/// Overlay entries survive StopMainBgm; non-overlay ones are destroyed when another
			/// non-overlay BGM starts.
			/// </summary>
			public bool isOverlay;
			public GameObject soundObject;
			/// <summary>
			/// One source for a plain BGM, or two for an intro BGM (intro, then loop); the second
			/// slot stays null when only the intro clip loaded, so readers check for null.
			/// </summary>
			public AudioSource[] audioSources;
		};

		/// <summary>
		/// Root of every sound object, created on first play; while it is null the stop and query
		/// methods have nothing to do and return early.
		/// </summary>
		GameObject soundObj = null;
		AudioListener audioListener = null;

		/// <summary>
		/// Fade-out rate in volume per second, where zero means no fade is running; FadeOutBgm sets
		/// it, UpdateFadeOut consumes it, and PlayBgm clears it.
		/// </summary>
		float delta_volume = 0.0f;

		/// <summary>
		/// Counts StopAllSes calls; an async chant load compares its captured value with this to
		/// tell whether a stop happened while it was loading.
		/// </summary>
		int seStopCount = 0;

		readonly string resourceSeRoot = "Sound/SE/";
		readonly string resourceBgmRoot = "Sound/BGM/";

		readonly string bundleResourceSeRoot = "Init/Sound/SE/";
		readonly string bundleResourceBgmRoot = "Init/Sound/BGM/";

		/// <summary>
		/// Keyed by clip name without extension; a null value counts as not loaded and triggers a
		/// reload on play.
		/// </summary>
		Dictionary<string, AudioClip> seAudioClips = new Dictionary<string, AudioClip>();
		Dictionary<string, AudioClip> bgmAudioClips = new Dictionary<string, AudioClip>();

		/// <summary>
		/// Either 1 or 0, set by the OS background-music check; every BGM volume is multiplied by
		/// it, so 0 mutes game BGM while OS music plays.
		/// </summary>
		float bgmVolumeExternal = 1.0f;
		float chantBgmVolume = 0.3f; //チャントの音量で小さくする際の値。データで管理したかったが影響最小化のためにこっちで設定することにした。
		
		// 拡張子は先頭が最優先
		readonly string[] bgmClipExt = { "ogg"};
		readonly string[] seClipExt = { "mp3"};

		/// <summary>
		/// Keyed by clip name, so there is at most one entry per clip.
		/// </summary>
		Dictionary<string, PlayingBgm> playingBgm = new Dictionary<string, PlayingBgm>();
		/// <summary>
		/// Holds at most one label, because ChangeBgm clears the queue before enqueueing.
		/// </summary>
		Queue<SoundLabel.BGMLabel> bgm_queue = new Queue<SoundLabel.BGMLabel>();

		/// <summary>
		/// Creates the manager which doesn't inherited from CriticalSingleton directory.
		/// </summary>
		public static SoundManager Create(GameObject go)
		{
			SoundManager instance = go.AddComponent<SoundManager>();
			// AddComponent does not run Init, so the factory does: Init adds the listener child,
			// hooks the native interruption callback and starts the first background-music
			// coroutine.
			instance.Init();
			return instance;
		}

		/// <summary>
		/// プログラムのコードからAddComponentで作られたInstanceは使用時に明示的に初期化すること
		/// </summary>
		void Init()
		{
			GameObject go = new GameObject("AudioListener");
			go.transform.SetParent(this.gameObject.transform);
			this.audioListener = go.AddComponent<AudioListener>();

			// Audio interruptions reported by the native plugin re-run the background-music check,
			// so the BGM multiplier follows OS playback.
			TorravanNativePluginWrapper.OnAudioInterruptionCallback = () => { this.CheckOSBackgroundMusic(); };

			CheckOSBackgroundMusic();
		}

		/// <summary>
		/// 全SEをプレロード
		/// </summary>
		public void PreloadAllSE()
		{
			ProfilerUtility.BeginSample("SoundManager::PreloadAllSE()");
			// Walks every SELabel value and loads its clip into the cache; clips that fail to load
			// are only logged.
			System.Array values = System.Enum.GetValues(typeof(SoundLabel.SELabel));
			for (int i = 0; i < values.Length; i++){
				SoundLabel.SELabel seLabel = (SoundLabel.SELabel)values.GetValue(i);
				string clipName = SoundLabel.GetSeClipName(seLabel);
				PreloadSEAudioClip(clipName);
			}
			ProfilerUtility.EndSample();
		}

		// BGM解放
		void UnloadBGMAudioClip()
		{
			// BGMはResources.UnloadUnusedAssets()でメモリ解放されるのでCacheに残したくないので、Dictionaryから削除しとく
			bgmAudioClips.Clear();
		}

		/// <summary>
		/// Loads the AudioClip
		/// </summary>
		AudioClip LoadAudioClip(string pathPrefix, string clipName)
		{
			AudioClip ac;
			// Returns null on failure; on success the clip is renamed to the requested name, which
			// on the bundle path includes the extension.
			if(!BundleResource.TryLoad(pathPrefix + clipName, out ac))
			{
				return null;
			}
			ac.name = clipName;
			return ac;
		}

		/// <summary>
		/// Prepares the AudioClip
		/// </summary>
		bool PreloadSEAudioClip(string clipName) {
			// Tries the bundle folder once per listed extension, in order, then the resource
			// folder without an extension; the first hit is cached under the bare clip name.
			for (int i = 0; i < this.seClipExt.Length; ++i) {
				string ext = this.seClipExt[i];
				AudioClip ac = LoadAudioClip(this.bundleResourceSeRoot, clipName + "." + ext);
				if (ac) {
					AddAudioClipDictionary(this.seAudioClips, clipName, ac);
					return true;
				}
			}
			AudioClip ac2 = LoadAudioClip(this.resourceSeRoot, clipName);
			if (ac2) {
				AddAudioClipDictionary(this.seAudioClips, clipName, ac2);
				return true;
			}
			DebugUtils.LogWarning("no clip:" + clipName);
			return false;
		}

		/// <summary>
		/// AudioClipをDictionaryにキャッシュ
		/// </summary>
		void AddAudioClipDictionary(Dictionary<string, AudioClip> dict, string key, AudioClip ac) {
			// Overwrites an existing entry, which replaces a cached null after a successful
			// reload.
			if (dict.ContainsKey(key)) {
				dict[key] = ac;
			} else {
				dict.Add(key, ac);
			}
		}

		/// <summary>
		/// Uses the same lookup order as the SE loader with the BGM folders and extensions; PlayBgm
		/// also uses it to probe for an optional intro clip.
		/// </summary>
		bool PreloadBgmAudioClip(string clipName) {
			for (int i = 0; i < this.bgmClipExt.Length; ++i) {
				string ext = this.bgmClipExt[i];
				AudioClip ac = LoadAudioClip(this.bundleResourceBgmRoot, clipName + "." + ext);
				if (ac) {
					AddAudioClipDictionary(this.bgmAudioClips, clipName, ac);
					return true;
				}
			}
			AudioClip ac2 = LoadAudioClip(this.resourceBgmRoot, clipName);
			if (ac2) {
				AddAudioClipDictionary(this.bgmAudioClips, clipName, ac2);
				return true;
			}
			DebugUtils.LogWarning("no clip:" + clipName);
			return false;
		}

		/// <summary>
		/// MonoBehaviourのコールバック
		/// </summary>
		void Update()
		{
			// The fade runs before the queue check, so the frame that ends a fade and empties
			// playingBgm also starts the queued BGM.
			UpdateFadeOut();
			UpdateBgmQueue();
		}

		/// <summary>
		/// Create Sound GameObject
		/// </summary>
		GameObject CreateSoundObject(string name)
		{
			// The root is not parented to the manager; every sound object is its direct child, and
			// the Get methods find them by name.
			if (soundObj == null)
			{
				soundObj = new GameObject("Sound");
			}
			GameObject go = new GameObject(name);
			go.transform.SetParent(soundObj.transform);
			return go;
		}

		/// <summary>
		/// SEを再生
		/// </summary>
		public void PlaySe(SoundLabel.SELabel seLabel)
		{
			// SE CLip名取得
			string clipName = SoundLabel.GetSeClipName(seLabel);
			if (string.IsNullOrEmpty(clipName))
			{
				return;
			}

			// コンポーネントにセットされているクリップがNullだとエラーでゲーム動作が止まるんでNullはSE再生しない
			if (!this.seAudioClips.ContainsKey(clipName) || seAudioClips[clipName] == null)
			{
				// リストに登録されていなければResources.Loadでロードしてみる
				if(!PreloadSEAudioClip(clipName))
				{
					// ロードできなければ再生しない
					return;
				}
			}

			// compile Manager
			GameObject soundObject = CreateSoundObject("se2d");
			// These settings make the source purely 2D: no spatial blend, no distance attenuation
			// and no effects or reverb.
			AudioSource source2d = soundObject.AddComponent<AudioSource>();
			source2d.rolloffMode = AudioRolloffMode.Linear;
			source2d.minDistance = 0.0f;
			source2d.maxDistance = float.MaxValue;
			source2d.bypassEffects = true;
			source2d.bypassListenerEffects = true;
			source2d.bypassReverbZones = true;
			source2d.spatialBlend = 0.0f;
			source2d.volume = GameOptions.SEVolume;
			AudioClip ac = this.seAudioClips[clipName];
			// The clip is assigned as well as passed to PlayOneShot so that StopSe can match the
			// source by clip.
			source2d.clip = ac;
			source2d.PlayOneShot(ac);
			// The object is removed 0.1 seconds after the clip ends; for example, a 1.2 s clip is
			// destroyed at 1.3 s.
			GameObject.Destroy(soundObject, ac.length + 0.1f);
		}

		public void PlayChant(int teamId, bool isFirstChant = false)
		{
			string label = SingletonMono<SoundProxy>.instance.GetChantLabel(teamId);
			// Stopping all SEs first also bumps seStopCount, which cancels any chant still
			// loading.
			StopAllSes();
			if (label != string.Empty)
			{
				PlayChantWithLabel(label);
				if (isFirstChant)//2回目以降のチャント演出は先にやりたい為、遅延音量変更
				{
					// Invoke calls the method by name, so renaming SetChantBGVolume breaks this
					// delayed call without a compile error.
					Invoke("SetChantBGVolume", 0.2f);
				}
				else
				{
					SetChantBGVolume();
				}
			}
			else
			{
				ChangeVolumeBgm(GameOptions.BGMVolume);
			}
		}

		public void SetChantBGVolume()
		{
			// ChangeVolumeBgm also applies bgmVolumeExternal; for example, BGMVolume 0.8 gives 0.8
			// × 0.3 = 0.24, or 0 while OS music plays.
			ChangeVolumeBgm(GameOptions.BGMVolume * chantBgmVolume);
		}

		public void StopChant()
		{
			ChangeVolumeBgm(GameOptions.BGMVolume);
			// BGM volume is restored at once, while every SE, the chant included, is stopped 0.2
			// seconds later.
			Invoke("StopAllSes", 0.2f);
		}

		void PlayChantWithLabel(string label)
		{

			// Chants are loaded from the bundle by label on each call and are not kept in the SE
			// cache.
			string fileName = "JIT/SingleFiles/Chants/" + label + ".mp3";


			// Loads asynchronously. If StopAllSes runs before the callback fires, this chant is
			// not started.
			int stopCount = seStopCount;
			BundleResource.LoadAsync<AudioClip>(fileName, (AudioClip ac) => {
				if (stopCount != seStopCount) return;
				// Named se2d like ordinary 2D SEs, so StopAllSes also finds and stops the chant.
				GameObject soundObject = CreateSoundObject("se2d");

				AudioSource source2d = soundObject.AddComponent<AudioSource>();
				source2d.rolloffMode = AudioRolloffMode.Linear;
				source2d.minDistance = 0.0f;
				source2d.maxDistance = float.MaxValue;
				source2d.bypassEffects = true;
				source2d.bypassListenerEffects = true;
				source2d.bypassReverbZones = true;
				source2d.spatialBlend = 0.0f;
				source2d.volume = GameOptions.SEVolume;
				source2d.clip = ac;
				source2d.PlayOneShot(ac);
				GameObject.Destroy(soundObject, ac.length + 0.1f);
			});
		}


		/// <summary>
		/// SEを3D position付きで再生
		/// </summary>
		public void PlaySe(SoundLabel.SELabel seLabel, Vector3 pos)
		{
			// SE CLip名取得
			string clipName = SoundLabel.GetSeClipName(seLabel);
			if (string.IsNullOrEmpty(clipName))
			{
				return;
			}

			// コンポーネントにセットされているクリップがNullだとエラーでゲーム動作が止まるんでNullはSE再生しない
			if (!this.seAudioClips.ContainsKey(clipName) || seAudioClips[clipName] == null)
			{
				// リストに登録されていなければResources.Loadでロードしてみる
				if(!PreloadSEAudioClip(clipName))
				{
					// ロードできなければ再生しない
					return;
				}
			}

			// compile source
			GameObject soundObject = CreateSoundObject("se3d");
			// Placed at pos with linear rolloff up to 100 units; the se3d name is how StopAllSes
			// finds it.
			soundObject.transform.position = pos;
			AudioSource source = soundObject.AddComponent<AudioSource>();
			source.rolloffMode = AudioRolloffMode.Linear;
			source.maxDistance = 100.0f;
			source.volume = GameOptions.SEVolume;

			AudioClip ac = this.seAudioClips[clipName];
			source.clip = ac;
			source.PlayOneShot(ac);
			GameObject.Destroy(soundObject, ac.length + 0.1f);
		}

		/// <summary>
		/// SEを停止
		/// </summary>
		public void StopSe(SoundLabel.SELabel seLabel)
		{
			// Only 2D sources are searched, so 3D copies of the same clip keep playing until their
			// timed destroy.
			if (soundObj == null)
			{
				return;
			}

			// SE CLip名取得
			string clipName = SoundLabel.GetSeClipName(seLabel);
			if (string.IsNullOrEmpty(clipName))
			{
				return;
			}

			// コンポーネントにセットされているクリップがNullだとエラーでゲーム動作が止まるんでNullはSE再生しない
			if (!this.seAudioClips.ContainsKey(clipName) || seAudioClips[clipName] == null)
			{
				return;
			}

			// Matching is by clip reference, so every 2D source playing this clip is stopped.
			var ac = this.seAudioClips[clipName];
			foreach(var source in GetSe2dAudioSources())
			{
				if (source.clip == ac)
				{
					source.Stop();
					GameObject.Destroy(source.gameObject);
				}
			}
		}


		/// <summary>
		/// すべてのSEを停止
		/// </summary>
		public void StopAllSes()
		{
			// The counter is incremented before the null check, so a pending chant load is
			// cancelled even when no sound object exists yet.
			seStopCount++;
			if (soundObj == null)
			{
				return;
			}

			foreach (var source in GetSe2dAudioSources())
			{
				source.Stop();
				GameObject.Destroy(source.gameObject);
			}
			foreach (var source in GetSe3dAudioSources())
			{
				source.Stop();
				GameObject.Destroy(source.gameObject);
			}
		}

		/// <summary>
		/// SE2D中のComponent取得
		/// </summary>
		public List<AudioSource> GetSe2dAudioSources()
		{
			List<AudioSource> sources = new List<AudioSource>();

			if (soundObj == null)
			{
				return sources;
			}

			// Only direct children named se2d are returned; the result is a separate list, so
			// callers can destroy these objects while looping over it.
			for (int i = 0, ie = soundObj.transform.childCount; i < ie; i++)
			{
				GameObject go = soundObj.transform.GetChild(i).gameObject;
				if (go.name == "se2d")
				{
					AudioSource audioSource = go.GetComponent<AudioSource>();
					sources.Add(audioSource);
				}
			}
			return sources;
		}

		/// <summary>
		/// SE2D中のSE3D取得
		/// </summary>
		public List<AudioSource> GetSe3dAudioSources()
		{
			List<AudioSource> sources = new List<AudioSource>();

			if (soundObj == null)
			{
				return sources;
			}

			for (int i = 0, ie = soundObj.transform.childCount; i < ie; i++)
			{
				GameObject go = soundObj.transform.GetChild(i).gameObject;
				if (go.name == "se3d")
				{
					AudioSource source = go.GetComponent<AudioSource>();
					sources.Add(source);
				}
			}
			return sources;
		}

		/// <summary>
		/// BGMのComponent取得
		/// </summary>
		public AudioSource[] GetBgmAudioSource()
		{
			// Returns null rather than an empty array when nothing is playing, and callers check
			// for null.
			if (soundObj == null)
			{
				return null;
			}

			// 現在再生中BGMからとってくる
			List<AudioSource> sources = new List<AudioSource>();
			foreach(KeyValuePair<string, PlayingBgm> kv in this.playingBgm)
			{
				PlayingBgm bgm = kv.Value;
				AudioSource[] components = bgm.soundObject.GetComponents<AudioSource>();
				sources.AddRange(components);
			}
			if (sources.Count > 0)
			{
				return sources.ToArray();
			}
			return null;
		}

		/// <summary>
		/// 指定BGMが再生中かどうか
		/// </summary>
		public bool IsBgmPlaying(string clipName)
		{
			// Matches on the clip-name key, so an overlay and a main BGM of the same clip share
			// one entry.
			if (this.playingBgm.ContainsKey(clipName))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 指定のBGMLabelのBGMが再生中かどうか
		/// </summary>
		public bool IsBgmPlaying(SoundLabel.BGMLabel bgmLabel)
		{
			if (bgmLabel == SoundLabel.BGMLabel.BGM_NONE) return false;

			string cressName = SoundLabel.GetBgmClipName(bgmLabel);
			if (string.IsNullOrEmpty(cressName))
			{
				return false;
			}

			return IsBgmPlaying(cressName);
		}

		/// <summary>
		/// BGMを再生
		/// isOverlayがfalseの場合は再生中のBGMすべてを停止する
		/// 再生する前にすでに再生中かどうかのチェックが必要
		/// </summary>
		public void PlayBgm(SoundLabel.BGMLabel bgmLabel, bool isOverlay = false)
		{
			
			// BGM CLip名取得
			string clipName = SoundLabel.GetBgmClipName(bgmLabel);
			if (string.IsNullOrEmpty(clipName))
			{
				return;
			}

			// イントロつきBGM？
			bool is_intro_bgm = false;
			// An intro is a separate clip named with _intr appended to the main name; it is probed
			// only when not already cached.
			string intro_clipName = clipName + "_intr";
			if (!bgmAudioClips.ContainsKey(intro_clipName) || bgmAudioClips[intro_clipName] == null) {
				is_intro_bgm= PreloadBgmAudioClip(intro_clipName);
			}

			// コンポーネントにセットされているクリップがNullだとエラーでゲーム動作が止まるんでNullはBGM再生しない
			if (!this.bgmAudioClips.ContainsKey(clipName) || bgmAudioClips[clipName] == null)
			{
				// リストに登録されていなければLoadしてみる
				if (!PreloadBgmAudioClip(clipName) && !is_intro_bgm)
				{
					// ロードできなければ再生しない
					return;
				}
			}

			// This duplicate check applies only to non-overlay calls. An overlay call with the
			// same name replaces the copy already playing.
			if (!isOverlay)
			{
				// 2重再生はしない
				if (IsBgmPlaying(clipName))
				{
					DebugUtils.Log("Already playing BGM:" + clipName);
					return;
				}

				// メインのBGMは停止する
				StopMainBgm();
			}

			GameObject soundObject = CreateSoundObject("bgm");

			// The initial volume already includes the OS music multiplier.
			float volume = GameOptions.BGMVolume * bgmVolumeExternal;

			// BGM再生
			AudioSource[] sources;
			if (bgmAudioClips.ContainsKey(intro_clipName) && bgmAudioClips[intro_clipName] != null) {
				sources = new AudioSource[2];
				sources[0] = soundObject.AddComponent<AudioSource>();
				sources[0].volume = volume;
				sources[0].loop = false;
				sources[0].clip = bgmAudioClips[intro_clipName];
				// Both sources are scheduled on the DSP clock so the loop starts exactly when the
				// intro ends; for example, a 4.5 s intro starts now and the loop starts at now +
				// 4.5.
				sources[0].PlayScheduled(AudioSettings.dspTime);
				if (bgmAudioClips.ContainsKey(clipName) && bgmAudioClips[clipName] != null) {
					sources[1] = soundObject.AddComponent<AudioSource>();
					sources[1].volume = volume;
					sources[1].loop = true;
					sources[1].clip = bgmAudioClips[clipName];
					sources[1].PlayScheduled(AudioSettings.dspTime + sources[0].clip.length);
				}
			} else {
				sources = new AudioSource[1];
				sources[0] = soundObject.AddComponent<AudioSource>();
				sources[0].volume = volume;
				sources[0].loop = true;
				sources[0].clip = bgmAudioClips[clipName];
				sources[0].Play();
			}
			// 再生中のBGM情報
			PlayingBgm pb = new PlayingBgm();
			pb.isOverlay = isOverlay;
			pb.soundObject = soundObject;
			pb.audioSources = sources;
			PlayingBgm oldPb;
			// Replacing an entry with the same key destroys the previous object, so it does not
			// keep playing untracked.
			if (this.playingBgm.TryGetValue(clipName, out oldPb)) GameObjectHelper.Destroy(oldPb.soundObject);
			this.playingBgm[clipName] = pb;

			// Fade処理リセット
			this.delta_volume = 0.0f;
		}

		void StopMainBgm()
		{
			if (soundObj == null)
			{
				return;
			}

			// Keys are collected first and removed after the loop, because a Dictionary cannot be
			// changed while it is being enumerated.
			List<string> removeList = new List<string>();
			foreach(KeyValuePair<string, PlayingBgm> kv in this.playingBgm)
			{
				PlayingBgm playingBgm = kv.Value;
				if (!playingBgm.isOverlay)
				{
					var soundObject = playingBgm.soundObject;
					GameObjectHelper.Destroy(soundObject);
					removeList.Add(kv.Key);
				}
			}
			for(int i = 0; i < removeList.Count; i++)
			{
				this.playingBgm.Remove(removeList[i]);
			}
		}

		/// <summary>
		/// BGMをすべて停止
		/// </summary>
		public void StopBgm(bool isFreeClip = false)
		{
			if (soundObj == null)
			{
				return;
			}

			// Destroys every BGM object, overlays included; with isFreeClip the clip cache is
			// cleared too, so later plays reload their clips.
			foreach (KeyValuePair<string, PlayingBgm> kv in this.playingBgm)
			{
				var playingBgm = kv.Value;
				var soundObject = playingBgm.soundObject;
				GameObjectHelper.Destroy(soundObject);
			}

			// すべて止まったんでClear
			this.playingBgm.Clear();

			// BGMのメモリ開放も同時にする
			if (isFreeClip)
			{
				UnloadBGMAudioClip();
			}
		}

		/// <summary>
		/// BGMの音量を変更
		/// </summary>
		public void ChangeVolumeBgm(float volume)
		{
			AudioSource[] sources = GetBgmAudioSource();
			if (sources == null)
			{
				return;
			}
			for (int i = 0; i < sources.Length; i++)
			{
				if (sources[i] != null)
				{
					// The given volume is scaled by bgmVolumeExternal, so while OS music plays any
					// value becomes 0.
					sources[i].volume = volume * bgmVolumeExternal;
				}
			}
		}

		/// <summary>
		/// BGM再生中のものをフェードアウト
		/// </summary>
		public void FadeOutBgm(float fade_time)
		{
			// Non-positive fade times are ignored here; ChangeBgm handles them by stopping at
			// once.
			if (fade_time <= 0.0f)
			{
				return;
			}

			AudioSource[] sources = GetBgmAudioSource();
			if (sources == null)
			{
				return;
			}
			for (int i = 0; i < sources.Length; i++)
			{
				if (sources[i] != null)
				{
					// The rate comes from the last non-null source's volume and is applied to
					// every source; for example, volume 0.8 over 2 s gives 0.4 per second,
					// reaching 0 after about 2 s.
					delta_volume = sources[i].volume / fade_time;
				}
			}
		}

		/// <summary>
		/// フェードアウト更新
		/// </summary>
		void UpdateFadeOut()
		{
			if (delta_volume > 0.0f)
			{
				// The enumerator is walked by hand so the loop can stop as soon as breakFlag is
				// set.
				Dictionary<string, PlayingBgm>.Enumerator itr = this.playingBgm.GetEnumerator();
				bool breakFlag = false;
				while (itr.MoveNext() && !breakFlag)
				{
					PlayingBgm pb = itr.Current.Value;
					AudioSource[] sources = pb.audioSources;
					for (int i = 0, ie = sources.Length; i < ie && !breakFlag; i++)
					{
						if (null == sources[i])
						{
							// NOP
						}
						else
						{
							// When bgmVolumeExternal is 0 the volume never falls and the fade
							// never completes.
							sources[i].volume -= delta_volume * Time.deltaTime * this.bgmVolumeExternal;
							// The first source to reach 0 ends the fade for all BGM, even if other
							// sources still have volume left.
							if (sources[i].volume <= 0.0f)
							{
								sources[i].volume = 0.0f;
								breakFlag = true;
							}
						}
					}
				}
				if (breakFlag)
				{
					delta_volume = 0;
					// StopBgm runs after the loop, so playingBgm is not cleared while its
					// enumerator is in use; passing true also frees the BGM clip cache.
					StopBgm(true);
				}
			}
		}

		/// <summary>
		/// BGM変更
		/// </summary>
		public void ChangeBgm(float fade_time, SoundLabel.BGMLabel bgmLabel)
		{
			if( bgm_queue.Count > 0 ){
				// Clearing first means only the most recently requested label plays after the
				// fade.
				bgm_queue.Clear();
			}
			if(fade_time  <= 0.0f){
				StopBgm();
				PlayBgm(bgmLabel);
			}else{
				FadeOutBgm(fade_time);
				// When delta_volume is still 0, no fade will empty playingBgm, so BGM is stopped
				// now and the queued label starts on the next Update.
				if (delta_volume <= 0.0f) StopBgm(true);
				bgm_queue.Enqueue(bgmLabel);
			}
		}
		
		void UpdateBgmQueue()
		{
			// Waits until no BGM entry remains, overlays included, then starts one queued label.
			if (playingBgm.Count <= 0 && bgm_queue.Count > 0)
			{
				PlayBgm(bgm_queue.Dequeue());
			}
		}

		/// <summary>
		/// SE用AudioClipを取得
		/// </summary>
		public AudioClip GetSeClip(SoundLabel.SELabel label)
		{
			string clipName = SoundLabel.GetSeClipName(label);
			// Loads the clip on a cache miss; a cached null entry is returned as null.
			if (!this.seAudioClips.ContainsKey(clipName) && !PreloadSEAudioClip(clipName))
			{
				return null;
			}
			return this.seAudioClips[clipName];
		}

		/// <summary>
		/// BGM用AudioClipを取得
		/// </summary>
		public AudioClip GetBgmClip(SoundLabel.BGMLabel label)
		{
			string clipName = SoundLabel.GetBgmClipName(label);
			if (string.IsNullOrEmpty(clipName))
			{
				return null;
			}
			// Loads the clip on a cache miss; returns null if the label has no name or loading
			// fails.
			if (!this.bgmAudioClips.ContainsKey(clipName) && !PreloadBgmAudioClip(clipName))
			{
				return null;
			}
			return this.bgmAudioClips[clipName];
		}

		/// <summary>
		/// AudioListenrを有効/無効変更
		/// </summary>
		public void SetDefaultAudioListenrEnable(bool flag)
		{
			// Does nothing when Init has not created the listener.
			if(null == this.audioListener)
			{
				return;
			}
			this.audioListener.enabled = flag;
		}

		/// <summary>
		/// AudioListenrが有効かどうか
		/// </summary>
		public bool IsAudioListenerEnabled()
		{
			return this.audioListener.enabled;
		}

		/// <summary>
		/// AudioListener取得
		/// </summary>
		public AudioListener GetAudioListener()
		{
			return this.audioListener;
		}

		/// <summary>
		/// OSの音楽を再生中かどうかをチェックしてゲーム本体のBGMと調整
		/// </summary>
		void CheckOSBackgroundMusic()
		{
            /*
			アプリ起動直後にiPod等でOSの音楽再生を有効にしていた場合、
			ただちにAudioSettings.iPhoneOSBackgroundMusicPlayingのチェックをすると
			falseで返されてしまうことが判明したので、あえて1フレームずらしてチェックすることにした。
			*/

			float wait = 0.0f;

			StartCoroutine(this.CheckOSBackgroundMusicCoroutine(wait));
		}

		/// <summary>
		/// CheckOSBackgroundMusicのコルーチンだよ
		/// </summary>
		IEnumerator CheckOSBackgroundMusicCoroutine(float delay)
		{
			yield return new WaitForSeconds(delay);

			// While OS music is playing, the multiplier is 0 and game BGM is muted; otherwise it
			// is 1.
			if(TorravanNativePluginWrapper.isOSBackgroundMusicPlaying())
			{
				this.bgmVolumeExternal = 0;
			}
			else
			{
				this.bgmVolumeExternal = 1.0f;
			}

			// 音量を反映して終了
			this.ChangeVolumeBgm(GameOptions.BGMVolume);
		}

		/// <summary>
		/// Pauseの時に呼ばれるコールバック
		/// </summary>
		/// <param name="pause">If set to <c>true</c> pause.</param>
		void OnApplicationPause(bool pause)
		{
			if(pause)
			{
				// Pausing only mutes BGM through its volume and does not stop the sources;
				// resuming restores the volume through the OS music check.
				ChangeVolumeBgm(0.0f);
			}
			else
			{
				CheckOSBackgroundMusic();
			}
		}

		void OnApplicationFocus(bool focusStatus)
		{
			if (focusStatus)
			{
				CheckOSBackgroundMusic();
			}
			else if(WebView.WebViewWindow.instance == null && TouchScreenKeyboard.visible == false)
			{
				// Losing focus mutes BGM unless a WebView window exists or the on-screen keyboard
				// is visible, in which cases BGM stays audible.
				ChangeVolumeBgm(0.0f);
			}
		}

		void OnApplicationQuit()
		{
			TorravanNativePluginWrapper.OnApplicationQuit();
		}
	}

}
