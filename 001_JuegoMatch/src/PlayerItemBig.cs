/*
 * Builds a large player or coach card in an NGUI hierarchy from a Player and its config and rarity
 * records, and loads its textures asynchronously. Create or Spawn instantiates the prefab and
 * calls Init, which hides every root and runs SetPlayer. SetPlayer caches the configs, applies
 * colours, fonts and text in UpdateVisuals, then starts the loads in UpdatePlayerImages. Each load
 * callback decrements loadingImageNum, and when it reaches zero OnAllTexturesLoaded applies the
 * glow, reveals the roots for a player or a coach and invokes the loaded callback. Despawn and
 * OnDestroy release the loaded textures through UnloadTextures.
 */
using Torravan;
using FOX3api;
using System;
using UnityEngine;

public class PlayerItemBig : WidgetItem, ISpawnable
{
	/// <summary>
	/// Each constant is the number of OnTextureLoaded calls the matching load path makes. A coach
	/// loads only the portrait. A player loads league emblem, club emblem, portrait, one colour
	/// belt, frame line, frame plate and background, seven in all. Rebirths add the count texture
	/// and the background effect.
	/// </summary>
	public const int REQUIRED_IMAGES_FOR_COACH = 1;
	public const int REQUIRED_IMAGES_FOR_PLAYER = 7;
	public const int REQUIRED_IMAGES_FOR_REBIRTH = 2;

	#region public buttons

	[SerializeField][Header("共通")]
	private Transform commonRoot = null;

	[SerializeField]
	private UILabel jerseyNameLabel = null;

	[SerializeField]
	private UILabel clubNameLabel = null;

	[SerializeField]
	private UITexture framePlate = null;

	[SerializeField]
	private UISprite colorBelt1Club = null;

	[SerializeField]
	private UISprite colorBelt2Club = null;

	[SerializeField]
	private UISprite colorBelt1World = null;

	[SerializeField]
	private UISprite colorBelt2World = null;

	[SerializeField]
	private UITexture bg = null;

	[SerializeField]
	private UIEventTrigger bgEventTrigger = null;

	[SerializeField]
	private PlayerItemBigEffect playerItemBigEffect = null;

	[SerializeField][Header("プレイヤー")]
	private Transform playerRoot = null;

	[SerializeField]
	private UILabel potentialRate = null;

	[SerializeField]
	private UISprite potentialBar = null;

	[SerializeField]
	private UILabel limitedLabel = null;

	[SerializeField]
	private UITexture leagueEmblemTexture = null;

	[SerializeField]
	private UITexture clubEmblemTexture = null;

	[SerializeField]
	private UITexture uiRebirth = null;

	[SerializeField]
	private UITexture playerActionShot = null;

	[SerializeField]
	private UITexture frameLine = null;

	[SerializeField]
	private UITexture playerBundesHeadShot = null;

	[SerializeField]
	private UITexture colorBelt3Club = null;

	[SerializeField]
	private UITexture colorBelt3World = null;

	[SerializeField]
	private UITexture bgRebirthEffect = null;

	[SerializeField][Header("セレクション")]
	private Transform selectionRoot = null;

	[SerializeField]
	private UILabel creditText = null;

	[SerializeField]
	private UISprite selectionPlate = null;

	[SerializeField]
	private UISprite potentialSelectionBar = null;

	[SerializeField][Header("コーチ")]
	private Transform coachRoot = null;

	[SerializeField]
	private UITexture playerCoach = null;

	[SerializeField]
	private UIFont[] m_JerseyNameFonts = null;
	[SerializeField]
	private UIFont[] m_ClubNameFonts = null;

	[SerializeField][Header("アニメーション")]
	private UIAnimRateUp potentialRateAnimation = null;
	#endregion

	/// <summary>
	/// Count of outstanding texture loads. UpdatePlayerImages adds to it rather than resetting it,
	/// so loads still pending from an earlier SetPlayer count toward the same total.
	/// </summary>
	private int loadingImageNum = 0;
	/// <summary>
	/// Set in UpdateVisuals; ActiveForPlayer uses it to show or hide the first two colour belts.
	/// </summary>
	private bool playerHasBelts = false;
	/// <summary>
	/// Chosen by photo type in UpdateVisuals. The active texture receives the portrait material,
	/// and the other is hidden once loading finishes.
	/// </summary>
	private UITexture playerActiveTexture;
	private UITexture playerInactiveTexture;
	private UISprite targetColorBelt1;
	private UISprite targetColorBelt2;
	/// <summary>
	/// Maps a rebirth count, used as the index, to a rebirth background effect step; counts past
	/// the end use the last entry. For example, 4 rebirths give step 2 and 12 rebirths give step 5.
	/// </summary>
	private int[] bgRebirthEffectStep = new int[]{ 0, 1, 1, 2, 2, 3, 3, 4, 4, 5 };
	/// <summary>
	/// Per-card material created in the portrait load callback on the active texture's shader, so
	/// the portrait can be set without changing the texture's own material.
	/// </summary>
	private UnityEngine.Material playerMaterial;
	/// <summary>
	/// The portrait texture's own material, which playerMaterial replaced on it.
	/// </summary>
	private UnityEngine.Material playerTextureMaterial;
	/// <summary>
	/// Decides which belt sprites are used and which third belt texture is loaded; GetColorBeltType
	/// only ever returns CLUB or WORLD.
	/// </summary>
	private PlayerItemEnums.ColorBeltType colorBeltType;
	/// <summary>
	/// Held until OnAllTexturesLoaded. Init sets it to null when none is given, so a reused pooled
	/// card does not call an earlier owner's callback.
	/// </summary>
	private Action<PlayerItemBig> loadedCallback;
	
	/// <summary>
	/// Cached in SetPlayer and read by every later step, including load callbacks that fire
	/// afterwards.
	/// </summary>
	private ConfigPlayer m_configPlayer;
	private ConfigRarity m_configRarity;
	private bool m_isCoach;

	/// <summary>
	/// グロー系
	/// </summary>
	private TextureGlow m_textureGlow = null;

	public Player player { get; private set; }

	/// <summary>
	/// Instantiates the prefab as a new child of parent and initialises it. A scale equal to the
	/// default (0,0) is taken as not given and becomes (1,1).
	/// </summary>
	public static PlayerItemBig Create(UnityEngine.GameObject parent, Player player, bool useEffect, UnityEngine.Vector2 scale = default(UnityEngine.Vector2), Action<PlayerItemBig> loadedCallback = null)
	{
		if (scale == default(UnityEngine.Vector2))
		{
			scale = UnityEngine.Vector2.one;
		}

		var prefab = Torravan.BundleResource.Load<UnityEngine.GameObject>( "Init/Prefabs/SceneUI/PlayerItem/PlayerItemBig.prefab" );
		var instance = NGUITools.AddChild(parent, prefab);

		var playerCard = instance.GetComponent<PlayerItemBig>();

		playerCard.Init(player, useEffect, scale, loadedCallback);

		return playerCard;
	}

	/// <summary>
	/// Same as Create, but the instance comes from the MainUIPool pool, so the card should go back
	/// through Despawn.
	/// </summary>
	public static PlayerItemBig Spawn(UnityEngine.GameObject parent, Player player, bool useEffect = false, UnityEngine.Vector2 scale = default(UnityEngine.Vector2), Action<PlayerItemBig> loadedCallback = null)
	{
		#region validate parameters

		if (scale == default(UnityEngine.Vector2))
		{
			scale = UnityEngine.Vector2.one;
		}

		#endregion

		var prefab = Torravan.BundleResource.Load<UnityEngine.GameObject>( "Init/Prefabs/SceneUI/PlayerItem/PlayerItemBig.prefab" );
		var instance = SpawnPoolUtility.SpawnUI("MainUIPool", prefab, parent.transform);

		var playerCard = instance.GetComponent<PlayerItemBig>();

		playerCard.Init(player, useEffect, scale, loadedCallback);

		return playerCard;
	}

	public void Despawn()
	{
		((ISpawnable)this).Despawn();
	}

	/// <summary>
	/// Returns the card to the pool, releases its textures and clears player. SetGlow returns early
	/// once player is null.
	/// </summary>
	void ISpawnable.Despawn()
	{
		SpawnPoolUtility.DespawnUI("MainUIPool", transform);
		UnloadTextures();
		player = null;
	}

	private void Init(Player player, bool useEffect, UnityEngine.Vector2 scale, Action<PlayerItemBig> loadedCallback)
	{
		if (loadedCallback != null)
		{
			AddLoadedCallback(loadedCallback);
		}
		else
		{
			this.loadedCallback = null;
		}

		gameObject.name = "PlayerItemBig";

		ProfilerUtility.BeginSample("PlayerItemBig::Init()");
		// All four roots stay hidden until OnAllTexturesLoaded calls ActiveForPlayer, so the card
		// is not shown while its textures load.
		commonRoot.gameObject.SetActive(false);
		playerRoot.gameObject.SetActive(false);
		coachRoot.gameObject.SetActive(false);
		selectionRoot.gameObject.SetActive(false);
		SetPlayer(player, useEffect);
		transform.localScale = scale;
		ProfilerUtility.EndSample();
	}

	private void UnloadTextures()
	{
		// Each UI texture is released through PlayerItemUtility. The portrait is handled
		// separately below because playerMaterial holds it, not a UITexture.
		PlayerItemUtility.TryUnloadUITexture(playerCoach);
		PlayerItemUtility.TryUnloadUITexture(colorBelt3Club);
		PlayerItemUtility.TryUnloadUITexture(colorBelt3World);
		PlayerItemUtility.TryUnloadUITexture(frameLine);
		PlayerItemUtility.TryUnloadUITexture(framePlate);
		PlayerItemUtility.TryUnloadUITexture(bg);
		PlayerItemUtility.TryUnloadUITexture(leagueEmblemTexture);
		PlayerItemUtility.TryUnloadUITexture(clubEmblemTexture);
		PlayerItemUtility.TryUnloadUITexture(uiRebirth);
		PlayerItemUtility.TryUnloadUITexture(bgRebirthEffect);

		// The portrait material is made per card in the load callback. Its texture is released
		// here; the material is kept until the next SetPlayer or OnDestroy destroys it.
		if (null != playerMaterial && null != playerMaterial.mainTexture)
		{
			SingletonMono<PlayerItemTextureLoader>.instance.Unload(playerMaterial.mainTexture);
			playerMaterial.mainTexture = null;
		}
	}

	/// <summary>
	/// The configs must be looked up first, because UpdateVisuals and UpdatePlayerImages both read
	/// m_configPlayer, m_configRarity and m_isCoach. Unlike Init, this does not hide the roots.
	/// </summary>
	public void SetPlayer(Player player, bool useEffect = false)
	{
		this.player = player;

		m_configPlayer = SingletonMono<PlayerProxy>.instance.GetPlayerByConfigId(player.id);
		m_configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(player.rarity);

		m_isCoach = PlayerProxy.isPlayerCoach(m_configPlayer);
		
		ProfilerUtility.BeginSample("PlayerItemBig::SetPlayer(). UpdateVisuals");
		UpdateVisuals(useEffect);
		ProfilerUtility.EndSample();

		ProfilerUtility.BeginSample("PlayerItemBig::SetPlayer(). UpdatePlayerImages");
		UpdatePlayerImages();
		ProfilerUtility.EndSample();
	}

	public void ForceBoostEffect(bool boost)
	{
		playerItemBigEffect.SetBoost(boost);
	}

	private void UpdateVisuals(bool useEffect)
	{
		// The material is destroyed and the texture it was set on gets its own back, so the portrait
		// callback creates a new one on the shader of the texture that is active now. Photo type 0
		// shows the action shot, types 1 and 2 the headshot.
		if (playerMaterial != null)
		{
			// This has to run before the switch below reassigns playerActiveTexture, because the
			// saved material belongs to the texture that was active for the previous player.
			playerActiveTexture.material = playerTextureMaterial;
			GameObjectHelper.SafeDestroy(playerMaterial);
		}
		playerMaterial = null;

		var cr = m_configRarity;
		var cp = m_configPlayer;

		// A photo type other than 0, 1 or 2 matches no case and keeps the previous pair of
		// textures.
		switch (cp.photoType)
		{
		case 0:
			playerActiveTexture = playerActionShot;
			playerInactiveTexture = playerBundesHeadShot;
			break;

		case 1:
		case 2:
			playerActiveTexture = playerBundesHeadShot;
			playerInactiveTexture = playerActionShot;
			break;
		}

		// SetTextureOnGlow and SetGlow later write to this glow component on the active portrait.
		m_textureGlow = playerActiveTexture.gameObject.GetComponent<TextureGlow>();

		// Growth types 20 and 30 give WORLD belts and every other id gives CLUB. The unused pair
		// is hidden here; ActiveForPlayer shows or hides the chosen pair.
		colorBeltType = GetColorBeltType(cr.growthTypeId);
		if (colorBeltType == PlayerItemEnums.ColorBeltType.CLUB)
		{
			targetColorBelt1 = colorBelt1Club;
			targetColorBelt2 = colorBelt2Club;

			colorBelt1World.gameObject.SetActive(false);
			colorBelt2World.gameObject.SetActive(false);
		}
		else
		{
			targetColorBelt1 = colorBelt1World;
			targetColorBelt2 = colorBelt2World;

			colorBelt1Club.gameObject.SetActive(false);
			colorBelt2Club.gameObject.SetActive(false);
		}

		// A non-coach with team 0 stops here, so belt colours, text, the limited label and the
		// effect keep what the card showed before. UpdatePlayerImages still runs and logs the same
		// error for the club emblem.
		if( !m_isCoach && cp.teamId == 0 ) {
			DebugUtils.LogError( "player must have a team id to show the team emblem, please confirm master data for player " + cp.id );
			return;
		}
		
		ConfigPlayerTeam playerTeam = SingletonMono<PlayerProxy>.instance.GetConfigPlayerTeam(cp.teamId);

		// Coaches and rarities 1 and 2 use the club sprites with no team colours. Setting
		// playerHasBelts to false makes ActiveForPlayer hide them.
		if ( m_isCoach || player.rarity == 1 || player.rarity == 2 ) {
			//強制的にクラブの色を使用
			targetColorBelt1 = colorBelt1Club;
			targetColorBelt2 = colorBelt2Club;
			playerHasBelts = false;
		} else {
			playerHasBelts = true;
			var color1 = PlayerProxy.TryParseColor(playerTeam.teamColor1);
			var color2 = PlayerProxy.TryParseColor(playerTeam.teamColor2);
			SetBeltColors(color1, color2);
		}

		// Coaches get an empty club name label rather than leaving the previous text in place.
		var jerseyName = m_isCoach ? string.Empty : playerTeam.teamJerseyName;

		var rateColor = cp.isRateUp
			? PlayerProxy.TryParseColor(cr.itemRateNumberUpFontColor)
			: PlayerProxy.TryParseColor(cr.itemRateNumberFontColor);

		SetText(cp.teamJerseyNumber.ToString(), cp.playerJerseyName, jerseyName, rateColor,
				PlayerProxy.TryParseColor(cr.itemJerseyNameFontColor),
				PlayerProxy.TryParseColor(cr.itemClubNameFontColor));

		// The limited label is switched on for limited players and off for all others.
		if (cp.IsLimited())
		{
			limitedLabel.gameObject.SetActive(true);
			limitedLabel.text = cp.limitedText;
			limitedLabel.color = cr.itemLimitedTextColor.RGBAToColor();
		}
		else
		{
			limitedLabel.gameObject.SetActive(false);
		}

		// Init clears the boost before the rarity colour, limited category and the player's boost
		// state are applied.
		if (useEffect)
		{
			playerItemBigEffect.gameObject.SetActive(true);
			playerItemBigEffect.Init();
			playerItemBigEffect.SetBGEffectColor(cr.itemBgEffectColor.RGBToColor());
			playerItemBigEffect.SetCategory(cp.IsLimited());
			playerItemBigEffect.SetBoost(player.IsBoosted());
		}
		else
		{
			playerItemBigEffect.gameObject.SetActive(false);
		}
	}

	private void UpdatePlayerImages()
	{
		// The count is raised before any load starts, so a loader that invokes its callback at
		// once cannot drop it to zero early.
		if (m_isCoach)
		{
			loadingImageNum += REQUIRED_IMAGES_FOR_COACH;
		}
		else
		{
			loadingImageNum += REQUIRED_IMAGES_FOR_PLAYER;
			if (player.rebirths > 0)
			{
				loadingImageNum += REQUIRED_IMAGES_FOR_REBIRTH;
			}
		}

		// Colour from the rarity; SetSelectionInfo may replace it for selection cards.
		creditText.color = PlayerProxy.TryParseColor(m_configRarity.itemCreditColor);

		var textureLoader = SingletonMono<PlayerItemTextureLoader>.instance;
		if (m_isCoach)
		{
			// コーチ
			creditText.gameObject.SetActive(false);

			textureLoader.LoadBigPlayerItemTexture(player.id,
				delegate(UnityEngine.Texture2D texture) {
					playerCoach.mainTexture = texture;
					OnTextureLoaded();
				});
		}
		else
		{
			ConfigSelectionInfo selectionInfo = null;
			if ( m_configPlayer.selectionId != 0 )
			{
				selectionInfo = SingletonMono<PlayerProxy>.instance.GetSelectionInfo( m_configPlayer.selectionId );
			}
			GetPlayerAdditionalTextures(m_configPlayer, m_configRarity, selectionInfo);

			textureLoader.LoadBigPlayerItemTexture(player.id,
				delegate(UnityEngine.Texture2D texture) {
					// Comparing this with null uses Unity's overloaded equality, which is true
					// once the component is destroyed. On that path the callback returns without
					// calling OnTextureLoaded.
					if (this == null || gameObject == null || playerActiveTexture == null)
					{
						// Card has since been destroyed so don't bother trying to load in the texture
						return;
					}
					// The first portrait load for this player saves the texture's own material and
					// swaps in a fresh one on the same shader. Later loads reuse it, and
					// UpdateVisuals restores the saved material.
					if (playerMaterial == null)
					{
						playerTextureMaterial = playerActiveTexture.material;
						playerMaterial = new UnityEngine.Material(playerActiveTexture.material.shader);
						playerActiveTexture.material = playerMaterial;
					}
					playerMaterial.mainTexture = texture;
					// The glow reads its source from the material just assigned, so this must
					// follow the mainTexture assignment.
					SetTextureOnGlow(playerActiveTexture.material.mainTexture);
					OnTextureLoaded();
				});

			// colorBeltType is either CLUB or WORLD, so exactly one of these two loads starts.
			// That matches the single belt counted in REQUIRED_IMAGES_FOR_PLAYER.
			if (colorBeltType == PlayerItemEnums.ColorBeltType.CLUB)
			{
				textureLoader.LoadClubColorBeltTexture( m_configRarity.id,
				                                        delegate(UnityEngine.Texture2D texture) {
					colorBelt3Club.mainTexture = texture;
					OnTextureLoaded();
				});
			}
			if (colorBeltType == PlayerItemEnums.ColorBeltType.WORLD)
			{
				textureLoader.LoadWorldColorBeltTexture( m_configRarity.id,
				                                         delegate(UnityEngine.Texture2D texture) {
					colorBelt3World.mainTexture = texture;
					OnTextureLoaded();
				});
			}

			textureLoader.LoadPlayerItemFrameLineTexture(m_configRarity.id, delegate(UnityEngine.Texture2D texture) {
				frameLine.mainTexture = texture;
				OnTextureLoaded();
			});

			// Unlike the other rarity-keyed frame textures, the plate also depends on photo type.
			textureLoader.LoadPlayerItemFramePlateTexture(m_configRarity.id, m_configPlayer.photoType, delegate(UnityEngine.Texture2D texture) {
				framePlate.mainTexture = texture;
				OnTextureLoaded();
			});

			textureLoader.LoadPlayerItemBGTexture(m_configRarity.id, delegate(UnityEngine.Texture2D texture) {
				bg.mainTexture = texture;
				OnTextureLoaded();
			});
		}
	}

	/// <summary>
	/// Starts the emblem and rebirth loads and sets the rating text and colours. Rate-up players
	/// use the rarity's "Up" colours for both the number and the bar.
	/// </summary>
	private void GetPlayerAdditionalTextures(FOX3api.ConfigPlayer cp, FOX3api.ConfigRarity cr, FOX3api.ConfigSelectionInfo selectionInfo)
	{
		ProfilerUtility.BeginSample("GetPlayerAdditionalTextures");

		var rateTextColor = cp.isRateUp
			? PlayerProxy.TryParseColor(cr.itemRateNumberUpFontColor)
			: PlayerProxy.TryParseColor(cr.itemRateNumberFontColor);

		var rateBarColor = cp.isRateUp
			? PlayerProxy.TryParseColor(cr.itemRateBarUpColor)
			: PlayerProxy.TryParseColor(cr.itemRateBarColor);

		var rebirthCountColor = PlayerProxy.TryParseColor(cr.itemRebirthCountColor);

		// A selection overrides the rarity's emblem type: an itemEmblemBgType of "1" gives 1, and
		// any other value gives 0.
		int emblemType = cr.iconEmblemType;
		if (selectionInfo != null)
		{
			emblemType = (selectionInfo.itemEmblemBgType == "1") ? 1 : 0;
		}

		var textureLoader = SingletonMono<PlayerItemTextureLoader>.instance;
		textureLoader.LoadPlayerLeagueTexture(cp.leagueId, emblemType, delegate(UnityEngine.Texture2D texture) {
			leagueEmblemTexture.mainTexture = texture;
			OnTextureLoaded();
		});
		// With no team the load is skipped, but OnTextureLoaded is still called once so the seven
		// counted loads balance.
		if( cp.teamId != 0 ) {
			textureLoader.LoadBigPlayerClubTexture(cp.teamId, emblemType, delegate(UnityEngine.Texture2D texture) {
				clubEmblemTexture.mainTexture = texture;
				OnTextureLoaded();
			});
		} else {
			DebugUtils.LogError( "player must have a team id to show the team emblem, please confirm master data for player " + cp.id );
			OnTextureLoaded();
		}

		// Both rebirth widgets are shown or hidden together; their two loads are the ones
		// REQUIRED_IMAGES_FOR_REBIRTH counts.
		var hasRebirths = player.rebirths > 0;
		uiRebirth.gameObject.SetActive(hasRebirths);
		bgRebirthEffect.gameObject.SetActive(hasRebirths);

		if (hasRebirths)
		{
			ProfilerUtility.BeginSample("UseRebirth");
			var bgRebirthEffectColor = PlayerProxy.TryParseColor(cr.itemRebirthBgColor);

			textureLoader.LoadRebirthCountTextureSmall(player.rebirths, delegate(UnityEngine.Texture2D texture) {
				uiRebirth.mainTexture = texture;
				OnTextureLoaded();
			});
			uiRebirth.color = rebirthCountColor;
			// The effect texture is chosen by the limited flag (1 or 0) and by the step taken from
			// bgRebirthEffectStep.
			var isLimited = cp.IsLimited() ? 1 : 0;
			var step = (player.rebirths < bgRebirthEffectStep.Length) ? bgRebirthEffectStep[player.rebirths] : bgRebirthEffectStep[bgRebirthEffectStep.Length-1];
			textureLoader.GetPlayerItemPlayerItemBG_RebirthEffectTexture(isLimited, step, delegate(UnityEngine.Texture2D texture) {
				bgRebirthEffect.mainTexture = texture;
				bgRebirthEffect.color = bgRebirthEffectColor;
				OnTextureLoaded();
			});
			ProfilerUtility.EndSample();
		}
		
		// The final rating from PlayerProxy, shown as text. SetPotentialRate or the rate-up
		// animation can replace it later.
		potentialRate.text = SingletonMono<PlayerProxy>.instance.GetPlayerFinalRating(player).ToString();
		potentialRate.color = rateTextColor;
		potentialBar.color = rateBarColor;

		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// Called once per finished load. The &lt;= 0 test fires OnAllTexturesLoaded on reaching zero,
	/// and fires it again on any further call while the count stays at or below zero.
	/// </summary>
	private void OnTextureLoaded()
	{
		--loadingImageNum;
		if (loadingImageNum <= 0)
		{
			OnAllTexturesLoaded();
		}
	}

	/// <summary>
	/// Glow strength is a percentage that SetGlow divides by 100. The loaded callback runs last, so
	/// the receiver sees the roots already revealed.
	/// </summary>
	private void OnAllTexturesLoaded()
	{
		var glow = PlayerProxy.TryParseColor(m_configRarity.itemGlowFilterColor);
		SetGlow(glow, m_configRarity.itemGlowFilterStrength, m_configPlayer.IsLimited());

		ActiveForPlayer(!m_isCoach, playerHasBelts, m_configPlayer.selectionId);

		if (loadedCallback != null)
		{
			ProfilerUtility.BeginSample("OnAllTexturesLoaded callback");
			loadedCallback(this);
			ProfilerUtility.EndSample();
		}
	}

	/// <summary>
	/// Linear search by font name. A missing font fails the assertion and returns null, which is
	/// then assigned to the label.
	/// </summary>
	private UIFont FindFont(UIFont[] fonts, string fontName)
	{
		var num = fonts.Length;
		for (int i = 0; i < num; ++i) {
			if (fonts[i].name == fontName) {
				return fonts[i];
			}
		}
		DebugUtils.Assert(false, "Font not found: fontName=" + fontName);
		return null;
	}

	/// <summary>
	/// Fonts come from the rarity's font names, looked up in the serialized font arrays.
	/// SetSelectionInfo may later override the colours set here.
	/// </summary>
	private void SetText(string jerseyNumber, string jerseyName, string clubName,
	                     UnityEngine.Color rateColor, UnityEngine.Color jerseyNameColor, UnityEngine.Color clubNameColor)
	{
		ProfilerUtility.BeginSample("SetText");
		jerseyNameLabel.text = jerseyName;
		jerseyNameLabel.bitmapFont = FindFont(m_JerseyNameFonts, m_configRarity.itemJerseyNameFont);
		clubNameLabel.text = clubName;
		clubNameLabel.bitmapFont = FindFont(m_ClubNameFonts, m_configRarity.itemClubNameFont);

		jerseyNameLabel.color = jerseyNameColor;
		clubNameLabel.color = clubNameColor;
		ProfilerUtility.EndSample();
	}

	private void SetTextureOnGlow(UnityEngine.Texture tex)
	{
		this.m_textureGlow.originalTexture = tex;
	}

	private void SetBeltColors(UnityEngine.Color belt1, UnityEngine.Color belt2)
	{
		targetColorBelt1.color = belt1;
		targetColorBelt2.color = belt2;
	}

	/// <summary>
	/// For example, a strength of 50 gives a glowAlpha of 0.5. The player check skips the glow on a
	/// card already despawned.
	/// </summary>
	private void SetGlow(UnityEngine.Color glowColor, float alpha, bool isGlow)
	{
		if (this.player == null) {
			return;
		}
		this.m_textureGlow.glowColor = glowColor;
		this.m_textureGlow.glowAlpha = alpha/100.0f;
		this.m_textureGlow.isGlow   = isGlow;
		this.m_textureGlow.ForceUpdateTexture();
	}

	/// <summary>
	/// Coach cards show the coach root and hide the player root. For players, the active portrait
	/// is shown, the other is hidden, both third belts are enabled, and the selection root appears
	/// only when selectionId is nonzero.
	/// </summary>
	private void ActiveForPlayer(bool isPlayer, bool hasBelts, int selectionId)
	{
		ProfilerUtility.BeginSample("ActiveForPlayer");
		commonRoot.gameObject.SetActive(true);
		targetColorBelt1.gameObject.SetActive(hasBelts);
		targetColorBelt2.gameObject.SetActive(hasBelts);
		playerRoot.gameObject.SetActive(isPlayer);
		if (isPlayer)
		{
			playerActiveTexture.gameObject.SetActive(true);
			playerInactiveTexture.gameObject.SetActive(false);
			colorBelt3Club.gameObject.SetActive(true);
			colorBelt3World.gameObject.SetActive(true);

			var setSelectionInfo = (selectionId != 0);
			selectionRoot.gameObject.SetActive(setSelectionInfo);

			if (setSelectionInfo)
			{
				SetSelectionInfo(selectionId);
			}
		}
		coachRoot.gameObject.SetActive(!isPlayer);
		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// This runs after SetText, so the selection's player and team name colours replace the rarity
	/// colours. Each override applies only when its field is non-null, and the credit text needs
	/// both text and colour.
	/// </summary>
	private void SetSelectionInfo(int selectionId)
	{
		ProfilerUtility.BeginSample("SetSelectionInfo");
		var selectionInfo = SingletonMono<PlayerProxy>.instance.GetSelectionInfo(selectionId);
		if (selectionInfo != null)
		{
			if (selectionInfo.itemCreditText != null
				&& selectionInfo.itemCreditTextColor != null)
			{
				creditText.text = selectionInfo.itemCreditText;
				creditText.color = PlayerProxy.TryParseColor(selectionInfo.itemCreditTextColor);
				creditText.gameObject.SetActive(true);
			}

			if (selectionInfo.itemPlateColor != null)
			{
				selectionPlate.color = PlayerProxy.TryParseColor(selectionInfo.itemPlateColor);
				selectionPlate.gameObject.SetActive(true);
			}

			if (selectionInfo.itemRateBarColor != null)
			{
				potentialSelectionBar.color = PlayerProxy.TryParseColor(selectionInfo.itemRateBarColor);
				potentialSelectionBar.gameObject.SetActive(true);
			}

			if (selectionInfo.itemPlayerNameTextColor != null)
			{
				jerseyNameLabel.color = PlayerProxy.TryParseColor(selectionInfo.itemPlayerNameTextColor);
			}

			if (selectionInfo.itemTeamNameTextColor != null)
			{
				clubNameLabel.color = PlayerProxy.TryParseColor(selectionInfo.itemTeamNameTextColor);
			}
		}
		ProfilerUtility.EndSample();
	}

	/// <summary>
	/// The list is cleared first, so only the latest callback runs on release.
	/// </summary>
	public void AddTapCallback(EventDelegate.Callback callback)
	{
		bgEventTrigger.onRelease.Clear();
		bgEventTrigger.onRelease.Add(new EventDelegate(callback));
	}

	/// <summary>
	/// Static, so it needs no card instance. For example, growth type 20 gives WORLD, and 1 or any
	/// unlisted id gives CLUB.
	/// </summary>
	public static PlayerItemEnums.ColorBeltType GetColorBeltType(int growthTypeId)
	{
		PlayerItemEnums.ColorBeltType type = PlayerItemEnums.ColorBeltType.CLUB;
		switch (growthTypeId)
		{
		case 1:
		case 10:
		default:
			type = PlayerItemEnums.ColorBeltType.CLUB;
			break;
		case 20:
		case 30:
			type = PlayerItemEnums.ColorBeltType.WORLD;
			break;
		}
		return type;
	}

	private void AddLoadedCallback(Action<PlayerItemBig> loadedCallback)
	{
		this.loadedCallback = loadedCallback;
	}

	public void SetCollisionEnabled(bool enabled)
	{
		// Only the background's collider is toggled, and nothing happens if it has none.
		var collider = bg.transform.GetComponent<UnityEngine.Collider>();
		if (collider != null)
		{
			collider.enabled = enabled;
		}
	}

	public void PlayPotentialRateAnimation(Action callback, int fromRate, int toRate)
	{
		// The static label is hidden while UIAnimRateUp plays from fromRate to toRate in the
		// label's current colour; StopPotentialRateAnimation shows the label again.
		potentialRate.gameObject.SetActive(false);
		potentialRateAnimation.StartAnimation(callback, fromRate, toRate, potentialRate.color);
	}

	public void SetPotentialRate(int rate)
	{
		potentialRate.text = rate.ToString();
	}

	// Ends the count-up where it is and shows the static number again.
	public void StopPotentialRateAnimation()
	{
		// The number animation is looked up on each call and may be absent; the rate-up controller
		// is hidden either way.
		NumberChangingAnimation numberAnimation = potentialRateAnimation.GetComponentInChildren<NumberChangingAnimation>();
		if (numberAnimation != null)
		{
			numberAnimation.SkipAnimation();
		}
		potentialRateAnimation.rateUpController.gameObject.SetActive(false);
		potentialRate.gameObject.SetActive(true);
	}

	/// <summary>
	/// Releases textures like Despawn does, and also destroys the per-card portrait material that
	/// UnloadTextures keeps.
	/// </summary>
	private void OnDestroy()
	{
		UnloadTextures();
		GameObjectHelper.SafeDestroy(playerMaterial);
	}
}
