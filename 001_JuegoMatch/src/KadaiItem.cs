/*
 * UI widget for one kadai: it is instantiated from a bundled prefab, its display state (ShowType)
 * is derived from player kadai data, and SetupShow switches child objects and back-shadow colour
 * for that state while SetKadai loads the kadai image. With use3d, it owns a pooled unlock
 * animation whose render texture is shown on chainLearningObj3d; AchievedIcon moves the state to
 * its achieved counterpart and plays that animation, despawning it when done. Update rebuilds the
 * render texture if it has been lost, but only after the application has regained focus once.
 */
using UnityEngine;
using FOX3api;
using Torravan;

public class KadaiItem : GameBehaviour
{
	public const string WIDGET_NAME = "KadaiItem";

	/// <summary>
	/// Order states and Unique states form parallel families; None makes SetupShow hide every part,
	/// including the back shadow.
	/// </summary>
	public enum ShowType
	{
		None,

		OrderNonAssign,		// オーダー課題　未挑戦・未達成
		OrderNonLearning,	// オーダー課題　未挑戦・未達成
		OrderLearning,		// オーダー課題　未達成,挑戦中
		OrderAchieved,		// オーダー課題　達成

		UniqueNonLearning,	// ユニーク課題　未挑戦・未達成（Common）
		UniqueLearning,		// ユニーク課題　未達成,挑戦中（Common）
		UniqueAchieved,		// ユニーク課題　達成（Common）
	}

	public class Options
	{
		public bool orderInTraining;
		public int orderKadaiSlotId;
		public int orederNonAssignKadaiId;
		public int uniqueKadaiSlotId;
		public Player player;
	}

	/// <summary>
	/// Last state passed to SetupShow; AchievedIcon compares against it to decide whether to
	/// animate.
	/// </summary>
	[SerializeField]
	ShowType nowShowType;

	[SerializeField]
	int kadaiId;
	
	/// <summary>
	/// Stays false until the first focus gain, and from then on lets Update rebuild a lost render
	/// texture.
	/// </summary>
	bool m_CanCreateRenderTexture = false;

	public GameObject uniqueObj;
	public GameObject chainNonAssignObj;
	public GameObject chainNonLearningObj;
	public GameObject chainLearningObj;
	public GameObject chainLearningObj3d;
	[SerializeField]
	private UIWidget backShadowWidget;

	public GameObject uniqueLabelObj;
	public UILabel uniqueTextLabel;
	public GameObject orderLabelObj;
	public UILabel orderTextLabel;

	public UISprite noneSprite;
	public UITexture m_Image;

	/// <summary>
	/// Held by this item from SetupShow(use3d) until DestroyUnlockAnimation despawns it.
	/// </summary>
	private KadaiItemUnlockAnimation m_UnlockAnimation;

	private UIWidget m_uiWidget;

	/// <summary>
	/// When the derived state is None, the instance is returned without a name, image or state
	/// change.
	/// </summary>
	public static KadaiItem Create(GameObject parent, KadaiProxy.PlayerKadai playerKadai, bool use3d = false, bool checkAchievedByXP = false)
	{
		GameObject prefab = LoadPrefab();

		GameObject go = NGUITools.AddChild(parent, prefab);
		KadaiItem kadaiItem = go.GetComponent<KadaiItem>();
		kadaiItem.SetupPlayerKadai(playerKadai, use3d, checkAchievedByXP);
		return kadaiItem;
	}

	/// <summary>
	/// With the default kadaiId of 0, SetKadai only shows noneSprite.
	/// </summary>
	public static KadaiItem Create(GameObject parent, int kadaiId = 0, GameObject prefab = null)
	{
		if (prefab == null) {
			// 特に指定がない場合は通常の物を作って返す
			prefab = LoadPrefab();
		}
		GameObject go = NGUITools.AddChild(parent, prefab);
		go.name = WIDGET_NAME;
		KadaiItem widget = go.GetComponent<KadaiItem>();
		widget.SetKadai(kadaiId);
		return widget;
	}

	public static GameObject LoadPrefab()
	{
		return BundleResource.Load<GameObject>("Init/Prefabs/KadaiItem/KadaiItem.prefab");
	}

	protected override void Awake()
	{
		base.Awake();
		m_uiWidget = GetComponent<UIWidget>();
	}

	public UIWidget GetUIWidget()
	{
		return m_uiWidget;
	}

	/// <summary>
	/// The state is applied before SetKadai, so an item with state None gets no image and no
	/// kadaiId.
	/// </summary>
	private void SetupPlayerKadai(KadaiProxy.PlayerKadai playerKadai, bool use3d, bool checkAchievedByXP)
	{
		KadaiItem.ShowType showType = this.CalcShowTypeFromPlayerKadai(playerKadai, checkAchievedByXP);
		if (showType != ShowType.None) {
			kadaiId = playerKadai.configKadaiItem.id;
			gameObject.name = WIDGET_NAME;
			SetupShow(showType, use3d);
			SetKadai(kadaiId);
		}
	}

	/// <summary>
	/// KadaiItem製作時のwidgetでdepthをダイレクトに指定している場合。
	/// 後でdepthを動的に変えたい場合は、作成後にこのメソッドを使用すると楽になるかもです。
	/// </summary>
	/// <param name="go">Go.</param>
	/// <param name="adjustment">Adjustment.</param>
	private void SetWidgetDepth(GameObject go, int adjustment)
	{
		// Missing objects or objects without a UIWidget are skipped rather than failing.
		if (go == null) {
			return;
		}

		UIWidget widget = go.GetComponent<UIWidget>();

		if (widget == null) {
			return;
		}

		widget.depth += adjustment;
	}
	
	/// <summary>
	/// Sets the widget size; a null object or one without a UIWidget is skipped.
	/// </summary>
	private void SetWidgetDimension(GameObject go, int width, int height)
	{
		if (go == null) {
			return;
		}
		
		UIWidget widget = go.GetComponent<UIWidget>();
		
		if (widget == null) {
			return;
		}
		
		widget.width = width;
		widget.height = height;
	}	
	
	/// <summary>
	/// Adjust depth of teamplayer fetch screen.
	/// adjustment / UIPanelで用意されているKadaiSlotのdepthは、KadaiItemのdepthより「1」低いので、
	/// depthをダイレクトに指定している場合はここでまとめて調整する。
	/// </summary>
	/// <param name="adjustment">Adjustment.</param>
	public void AdjustDepth(int adjustment)
	{
		// backShadowWidget, uniqueTextLabel, orderTextLabel and m_Image are dereferenced before
		// SetWidgetDepth's null check, so they must be assigned; the other parts may be null.
		SetWidgetDepth(uniqueObj, adjustment);
		SetWidgetDepth(chainNonAssignObj, adjustment);
		SetWidgetDepth(chainNonLearningObj, adjustment);
		SetWidgetDepth(chainLearningObj, adjustment);
		SetWidgetDepth(chainLearningObj3d, adjustment);
		SetWidgetDepth(backShadowWidget.gameObject, adjustment);
		SetWidgetDepth(uniqueLabelObj, adjustment);
		SetWidgetDepth(uniqueTextLabel.gameObject, adjustment);
		SetWidgetDepth(orderLabelObj, adjustment);
		SetWidgetDepth(orderTextLabel.gameObject, adjustment);
		SetWidgetDepth(m_Image.gameObject, adjustment);
	}

	public void WithKadaiNameLabel(string kadaiName, bool isUnique = false)
	{
		// Null hides both labels; an empty string still shows one label with empty text.
		if (kadaiName == null) {
			this.uniqueLabelObj.SetActive(false);
			this.orderLabelObj.SetActive(false);
			return;
		}

		// Only one of the two labels is ever visible after this call.
		if (isUnique) {
			this.uniqueLabelObj.SetActive(true);
			this.uniqueTextLabel.text = kadaiName;
			this.orderLabelObj.SetActive(false);
		} else {
			this.uniqueLabelObj.SetActive(false);
			this.orderLabelObj.SetActive(true);
			this.orderTextLabel.text = kadaiName;
		}
	}

	public void SetKadai(int kadaiId)
	{
		// Zero or negative ids only reveal noneSprite; kadaiId and the image are left as they
		// were. A positive id does not hide noneSprite.
		if (kadaiId > 0) {
			this.kadaiId = kadaiId;
			ConfigKadaiItem configKadaiitem = KadaiProxy.instance.GetConfigKadaiItemById(kadaiId);
			SetKadai(configKadaiitem);
		}
		else {
			noneSprite.gameObject.SetActive(true);
			return;
		}
	}

	public void SetKadai(ConfigKadaiItem kadaiItem)
	{
		// Does nothing if the config lookup returned null or no image widget is assigned;
		// otherwise kadaiId is taken from the config.
		if (null != kadaiItem && null != m_Image) {
			kadaiId = kadaiItem.id;
			var imageName = kadaiItem.imageName;
			m_Image.mainTexture = PlayerItemTextureLoader.instance.LoadKadaiImageTexture(imageName);
		}
	}

	public void SetAlpha(float alpha)
	{
		// Has no effect when the object has no UIWidget.
		var uiWidget = this.gameObject.GetComponent<UIWidget>();
		if (uiWidget != null) {
			uiWidget.alpha = alpha;
		}
	}

	public void SetupShow(ShowType showType, bool use3d = false)
	{
		nowShowType = showType;

		// Any existing animation is despawned before a new one is made, so the item never holds
		// two; the new one is created whatever the state, though chainLearningObj3d is only shown
		// for Learning and Achieved states.
		if (use3d) {
			if (m_UnlockAnimation != null) {
				DestroyUnlockAnimation();
			}
			
			var texture = chainLearningObj3d.GetComponent<UITexture>();
			m_UnlockAnimation = CreateUnlockAnimation(texture);
		}

		switch (showType)
		{
		// Order states use a black back shadow and hide uniqueObj; Unique states below use white
		// and show it.
		case ShowType.OrderNonAssign:
			{
				uniqueObj.SetActive(false);
				backShadowWidget.color = Color.black;
				backShadowWidget.gameObject.SetActive(true);
				chainNonAssignObj.SetActive(true);
				chainNonLearningObj.SetActive(false);
				
				chainLearningObj.SetActive(false);
				chainLearningObj3d.SetActive(false);
				
				break;
			}
		case ShowType.OrderNonLearning:
			{
				uniqueObj.SetActive(false);
				backShadowWidget.color = Color.black;
				backShadowWidget.gameObject.SetActive(true);
				chainNonAssignObj.SetActive(false);
				chainNonLearningObj.SetActive(true);

				chainLearningObj.SetActive(false);
				chainLearningObj3d.SetActive(false);

				break;
			}
		case ShowType.OrderLearning:
			{
				uniqueObj.SetActive(false);
				backShadowWidget.color = Color.black;
				backShadowWidget.gameObject.SetActive(true);
				chainNonAssignObj.SetActive(false);
				chainNonLearningObj.SetActive(false);

				// The chain is shown in either its 2D or its 3D form, never both.
				chainLearningObj.SetActive(!use3d);
				chainLearningObj3d.SetActive(use3d);

				break;
			}
		case ShowType.OrderAchieved:
			{
				uniqueObj.SetActive(false);
				backShadowWidget.color = Color.black;
				backShadowWidget.gameObject.SetActive(true);
				chainNonAssignObj.SetActive(false);
				chainNonLearningObj.SetActive(false);
				
				chainLearningObj.SetActive(false);
				// Achieved shows no 2D chain; the 3D object appears only with use3d.
				chainLearningObj3d.SetActive(use3d);
				
				break;
			}
		case ShowType.UniqueNonLearning:
			{
				uniqueObj.SetActive(true);
				backShadowWidget.color = Color.white;
				backShadowWidget.gameObject.SetActive(true);
				chainNonAssignObj.SetActive(false);
				chainNonLearningObj.SetActive(true);
				
				chainLearningObj.SetActive(false);
				chainLearningObj3d.SetActive(false);
				
				break;
			}
		case ShowType.UniqueLearning:
			{
				uniqueObj.SetActive(true);
				backShadowWidget.color = Color.white;
				backShadowWidget.gameObject.SetActive(true);
				chainNonAssignObj.SetActive(false);
				chainNonLearningObj.SetActive(false);
				
				chainLearningObj.SetActive(!use3d);
				chainLearningObj3d.SetActive(use3d);
				
				break;
			}
		case ShowType.UniqueAchieved:
			{
				uniqueObj.SetActive(true);
				backShadowWidget.color = Color.white;
				backShadowWidget.gameObject.SetActive(true);
				chainNonAssignObj.SetActive(false);
				chainNonLearningObj.SetActive(false);

				chainLearningObj.SetActive(false);
				chainLearningObj3d.SetActive(use3d);
				
				break;
			}
		// None and any other value hide every part, back shadow included.
		default:
			{
				uniqueObj.SetActive(false);
				backShadowWidget.gameObject.SetActive(false);
				chainNonAssignObj.SetActive(false);
				chainNonLearningObj.SetActive(false);
				
				chainLearningObj.SetActive(false);
				chainLearningObj3d.SetActive(false);
				
				break;
			}
		}
	}
		
	private bool isInChallenge (Kadai kadai) {
		// A null kadai counts as not in challenge.
		if (kadai == null) {
			return false;
		}
		return kadai.inChallenge;
	}
	
	/// <summary>
	/// サーバから得た情報（KadaiProxy.PlayerKadai）からKadaiItemの
	/// ShowTypeをかえしますmそのままSetupShowに引数として渡せます
	/// </summary>
	/// <returns>The show type from player kadai.</returns>
	/// <param name="playerKadai">Player kadai.</param>
	public ShowType CalcShowTypeFromPlayerKadai (KadaiProxy.PlayerKadai playerKadai, bool checkAchievedByXP = false) {
		// Precedence: no kadai gives OrderNonAssign whatever isSkill says; otherwise achieved
		// beats in-challenge, which beats not started. With checkAchievedByXP, an in-challenge
		// kadai counts as achieved once its XP reaches xpToActivate: e.g. XP 100 against a
		// threshold of 100 gives Achieved, 99 gives Learning. configKadaiItemRarity is only read
		// on that XP path.
		ShowType showType = ShowType.None;
		ConfigKadaiItemRarity configRarity = playerKadai.configKadaiItemRarity;
		
		if (playerKadai.kadai == null) {
			showType = ShowType.OrderNonAssign;
		}
		else if (playerKadai.isSkill) {
			if (playerKadai.kadai.achieved) {
				showType = ShowType.UniqueAchieved;
			} else if (isInChallenge(playerKadai.kadai)) {
				if (checkAchievedByXP) {
					int xp = ChallengeProxy.GetKadaiXpWithPsuedo(playerKadai);
					if (xp >= configRarity.xpToActivate) {
						showType = ShowType.UniqueAchieved;
					} else {
						showType = ShowType.UniqueLearning;
					}
				} else {
					showType = ShowType.UniqueLearning;
				}
			} else {
				showType = ShowType.UniqueNonLearning;
			}
		}
		else {
			if (playerKadai.kadai.achieved) {
				showType = ShowType.OrderAchieved;
			} else if (isInChallenge(playerKadai.kadai)) {
				if (checkAchievedByXP) {
					int xp = ChallengeProxy.GetKadaiXpWithPsuedo(playerKadai);
					if (xp >= configRarity.xpToActivate) {
						showType = ShowType.OrderAchieved;
					} else {
						showType = ShowType.OrderLearning;
					}
				} else {
					showType = ShowType.OrderLearning;
				}
			} else {
				showType = ShowType.OrderNonLearning;
			}
		}
		return showType; 
	}
	
	public void AchievedIcon()
	{
		// None and both Achieved states map to themselves; every other state maps to the achieved
		// state of its own family.
		var showType = this.nowShowType;
		switch (this.nowShowType) {
		case ShowType.None:
			break;
		case ShowType.OrderNonAssign:
		case ShowType.OrderNonLearning:
		case ShowType.OrderLearning:
			showType = ShowType.OrderAchieved;
			break;
		case ShowType.OrderAchieved:
			break;
		case ShowType.UniqueNonLearning:
		case ShowType.UniqueLearning:
			showType = ShowType.UniqueAchieved;
			break;
		case ShowType.UniqueAchieved:
			break;
		}

		var animate = nowShowType != showType;

		// Always rebuilds with use3d, so a fresh animation is created even when the state is
		// unchanged; it is then kept until the next SetupShow or destruction.
		SetupShow(showType, true);

		if (animate && m_UnlockAnimation != null) {
			// When the animation reports completion it is despawned, which also hides
			// chainLearningObj3d.
			m_UnlockAnimation.Animate(() => {
				DestroyUnlockAnimation();
			});
		}
	}

	public static KadaiItemUnlockAnimation CreateUnlockAnimation(UITexture texture)
	{
		// Spawned with no parent; the texture, when given, is bound to the animation's render
		// texture.
		var animation = KadaiItemUnlockAnimation.Create(null);
		if (texture != null) {
			texture.mainTexture = animation.renderTexture;
		}
		return animation;
	}

	private void OnApplicationFocus(bool focus)
	{
		// Only focus gain sets the flag; losing focus never clears it.
		if (focus) {
			m_CanCreateRenderTexture = true;
		}
	}

	private void DestroyUnlockAnimation()
	{
		if (m_UnlockAnimation != null) {
			// The UITexture reference is cleared before despawning so it no longer points at the
			// render texture the animation destroys.
			if (chainLearningObj3d != null) {
				var texture = chainLearningObj3d.GetComponent<UITexture>();
				if (texture != null) {
					texture.mainTexture = null;
				}
			}

			SpawnPoolUtility.SafeDespawn(m_UnlockAnimation);
			m_UnlockAnimation = null;
		}

		// Runs even with no animation, so calling this always leaves the 3D chain hidden.
		if (chainLearningObj3d != null) {
			chainLearningObj3d.SetActive(false);
		}
	}

	private void OnDestroy()
	{
		DestroyUnlockAnimation();
	}

	private void Update()
	{
		// After a lost render texture is rebuilt, the new one must be reassigned to the UITexture
		// or it keeps showing the old one.
		if (m_CanCreateRenderTexture && m_UnlockAnimation != null) {
			if (m_UnlockAnimation.NeedReCreateRenderTexture()) {
				if (chainLearningObj3d != null) {
					var texture = chainLearningObj3d.GetComponent<UITexture>();
					if (texture != null) {
						m_UnlockAnimation.ReCreateRenderTexture();
						texture.mainTexture = m_UnlockAnimation.renderTexture;
					}
				}
			}
		}
	}
}
