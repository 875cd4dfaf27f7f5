/*
 * Draws the menu backdrop on two copies of one prefab under the UI camera. The front copy holds
 * the current image, and the back copy, one depth lower, keeps the previous image visible during a
 * cross-fade. ShowBackground picks the path, which the scene's config can override, and
 * SetBackground loads it and tracks the current and previous paths. Show copies the old image to
 * the back copy and starts the fade, and Update steps the alpha each frame. Create must run before
 * any other call, because Init builds every object the other methods use.
 */
using UnityEngine;
using Torravan;
using FOX3api;
namespace Menu
{
	public class MenuBG : SingletonMono<MenuBG>
	{
		public const int DEFAULT_DEPTH = 0;
		
		private const int DEFAULT_WIDTH = 960;
		private const int DEFAULT_HEIGHT = 1280;
		/// <summary>
		/// Alpha change per second, so a full fade takes half a second.
		/// </summary>
		private const float TRANSITION_SPEED = 2f;
		
		private enum FadeMode
		{
			None,
			FadeIn,
			FadeOut,
		}
		
		/// <summary>
		/// Path of the previous image. On each change the path before it is unmounted, so the
		/// current and previous bundles stay mounted: showing A then B unmounts nothing; showing C
		/// next unmounts A, leaving B as last and C as current.
		/// </summary>
		private string lastBG = string.Empty;
		private string currentBG = string.Empty;
		
		private GameObject bgObj;
		private Transform topTrans;
		private GameObject bgTexObj;
		private UITexture bgTexture;
		
		private GameObject bgObjLast;
		private Transform topTransLast;
		private GameObject bgTexObjLast;
		private UITexture bgTextureLast;
		
		private bool _bShow;
		
		private CommonParticle particle;
		
		private FadeMode fadeMode;

		public string LastBG {
			get {
				return this.lastBG;
			}
		}

		public string CurrentBG {
			get {
				return this.currentBG;
			}
		}

		public bool IsShow {
			get {
				return _bShow;
			}
		}

		/// <summary>
		/// A background image configured for the current scene replaces the given path. The
		/// particle effect is taken from the same config, or cleared when there is none.
		/// </summary>
		public void ShowBackground(string path, bool colorFade = true)
		{
			SceneManager.SceneName _name = SingletonMono<SceneManager>.instance.GetNowSceneName ();
			ConfigBackgroundParams bg = SingletonMono<SceneManager>.instance.GetBackgroundParam(_name);
			if(bg != null && !string.IsNullOrEmpty(bg.backgroundImage))
			{
				path = "Init/SingleFiles/BG/" + bg.backgroundImage;
			}
			SetBackground (null, path, colorFade);
			if (bg != null){
				ShowParticle(bg.effect);
			}else{
				ShowParticle (ConfigScreenEffectType.NONE);
			}
		}

		/// <summary>
		/// A null texture leaves everything as it was. The given path is kept as is, and only the
		/// particle effect comes from the scene config.
		/// </summary>
		public void ShowBackground(Texture2D tex, string path, bool colorFade = true)
		{
			if (tex == null) 
			{
				return;
			}
			SetBackground (tex, path, colorFade);

			SceneManager.SceneName _name = SingletonMono<SceneManager>.instance.GetNowSceneName ();			
			ConfigBackgroundParams bg = SingletonMono<SceneManager>.instance.GetBackgroundParam(_name);
			if (bg != null){
				ShowParticle(bg.effect);
			}else{
				ShowParticle (ConfigScreenEffectType.NONE);
			}

		}

		private void SetBackground(Texture tex,string path,bool colorFade)
		{
			if (string.IsNullOrEmpty (path)) {
				return;
			}
			
			// Showing the same path again while visible does nothing, so repeated calls don't
			// restart the fade.
			if (_bShow && (path == currentBG) && (this.bgTexture.mainTexture != null)) {
				return;
			}
			if (tex == null) {// リソースを渡さなかった場合はアセットバンドルからマウント
				tex = BundleResource.MountAndLoad<Texture> (path);
				if (tex == null) {
					DebugUtils.Log ("ERROR:ShowBackground:AssetBundle is null. path=" + path, DebugUtils.Hockey.SEND_NEVER);
					return;
				}
			}
			if (!string.IsNullOrEmpty (lastBG)) {
				BundleResource.UnmountForResource (lastBG);
			}
			lastBG = currentBG;
			currentBG = path;
			Show (tex, colorFade);			
		}
		
		/// <summary>
		/// Removes any existing effect before creating the new one, so at most one effect exists at
		/// a time.
		/// </summary>
		private void ShowParticle (ConfigScreenEffectType type)
		{
			if (this.particle != null) {
				GameObjectHelper.SafeDestroy (this.particle.gameObject);
				this.particle = null;
			}
			
			if (type != ConfigScreenEffectType.NONE) {
				this.particle = CommonParticle.Create (base.gameObject, type);
			}
		}
		
		public void SetLocalPosition (Vector3 pos)
		{
			this.topTrans.localPosition = pos;
		}
		
		public Vector3 GetLocalPosition ()
		{
			return this.topTrans.localPosition;
		}
		
		/// <summary>
		/// Also moves the backdrop back to the origin.
		/// </summary>
		public void SetDefaultDimension ()
		{
			this.SetLocalPosition (new Vector3 (0, 0, 0));
			this.bgTexture.width = DEFAULT_WIDTH;
			this.bgTexture.height = DEFAULT_HEIGHT;
		}
		
		public void SetDimension (int width, int height)
		{
			this.bgTexture.width = width;
			this.bgTexture.height = height;
		}
		
		public int[] GetDimension ()
		{
			int[] dimensions = new int[2];
			dimensions [0] = this.bgTexture.width;
			dimensions [1] = this.bgTexture.height;
			
			return dimensions;
		}
		
		/// <summary>
		/// With a fade, the front copy starts transparent over the back copy, which still shows the
		/// old image. Without one, the front copy is fully opaque at once. Dimensions are reset on
		/// every show, so earlier SetDimension values do not carry over.
		/// </summary>
		private void Show (Texture tex, bool colorFade)
		{			
			this.bgTexObj.SetActive (true);
			this.SetTexture (tex);
			
			if (colorFade) {
				this.bgTexture.alpha = 0f;
				fadeMode = FadeMode.FadeIn;
				this.bgTexObjLast.SetActive (true);
			} else {
				fadeMode = FadeMode.None;
				this.bgTexture.alpha = 1f;
			}
			
			this.SetDefaultDimension ();
			
			if (this.particle != null) {
				particle.gameObject.SetActive (true);
			}
			
			_bShow = true;
		}
		
		/// <summary>
		/// A fading hide hides the back copy at once and leaves the front copy to Update until its
		/// alpha reaches 0.
		/// </summary>
		public void Hide (bool colorFade = true)
		{
			ProfilerUtility.BeginSample ("MenuBG::Hide()");
			if (colorFade) {
				this.bgTexture.alpha = 1f;
				fadeMode = FadeMode.FadeOut;
				this.bgTexObjLast.SetActive (false);
			} else {
				fadeMode = FadeMode.None;
				this.bgTexObj.SetActive (false);
				this.bgTexObjLast.SetActive (false);
			}
			
			if (this.particle != null) {
				particle.gameObject.SetActive (false);
			}
			
			_bShow = false;
			ProfilerUtility.EndSample ();
		}
		
		/// <summary>
		/// Copies the front texture, size and position to the back copy before replacing it, so the
		/// cross-fade shows the old image as it was.
		/// </summary>
		public void SetTexture (Texture tex)
		{
			if (this.bgTexture.mainTexture != null) {
				this.bgTextureLast.mainTexture = this.bgTexture.mainTexture;
				this.bgTextureLast.width = this.bgTexture.width;
				this.bgTextureLast.height = this.bgTexture.height;
				this.topTransLast.localPosition = this.topTrans.localPosition;
			}
			this.bgTexture.mainTexture = tex;
		}
		
		public Texture GetTexture ()
		{
			return this.bgTexture.mainTexture;
		}
		
		public string GetTexturePath ()
		{
			return this.currentBG;
		}
		
		public static MenuBG Create (GameObject go)
		{
			MenuBG manager = go.AddComponent<MenuBG> ();
			manager.Init ();
			
			return manager;
		}
		
		/// <summary>
		/// Loads the prefab twice, once for each copy. The back copy is placed one depth below so
		/// it draws behind, and the backdrop starts hidden with no fade.
		/// </summary>
		private void Init ()
		{	
			GameObject parent = SingletonMono<UIManager>.instance.uiCamera.gameObject;
			GameObject prefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneHome/MenuBG.prefab");
			
			bgObj = NGUITools.AddChild (parent, prefab);
			topTrans = bgObj.transform;
			bgTexObj = topTrans.FindChild ("Texture").gameObject;
			bgTexture = bgTexObj.GetComponent<UITexture>();
			
			prefab = BundleResource.Load<GameObject>("Prefabs/SceneUI/SceneHome/MenuBG.prefab");
			bgObjLast = NGUITools.AddChild (parent, prefab);
			bgObjLast.name += "Fade";
			topTransLast = bgObjLast.transform;
			bgTexObjLast = topTransLast.FindChild ("Texture").gameObject;
			bgTextureLast = bgTexObjLast.GetComponent<UITexture>();
			
			bgTextureLast.depth = bgTexture.depth - 1;
			
			SetDefaultDimension ();
			gameObject.SetActive (true);
			
			Hide (false);
		}
		
		private void Start ()
		{
			
		}
		
		private void Update ()
		{
			// Example: with deltaTime 0.1, alpha moves by 0.2 per frame and a fade ends after 5
			// frames. A fade-in ends by hiding the back copy; a fade-out ends by hiding the front
			// copy.
			switch (fadeMode)
			{
				case FadeMode.None:
					break;
				case FadeMode.FadeIn:
					this.bgTexture.alpha += Time.deltaTime * TRANSITION_SPEED;
					if (bgTexture.alpha >= 1f) {
						this.bgTexture.alpha = 1f;
						fadeMode = FadeMode.None;
						bgTexObjLast.SetActive(false);
					}
					break;
				case FadeMode.FadeOut:
					this.bgTexture.alpha -= Time.deltaTime * TRANSITION_SPEED;
					if (bgTexture.alpha <= 0f) {
						this.bgTexture.alpha = 0f;
						fadeMode = FadeMode.None;
						bgTexObj.SetActive (false);
					}
					break;
			}
		}
	}
}
