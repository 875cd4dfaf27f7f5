/*
 * Plays the rarity evolution sequence. StartAnimation tints the shared effect sprites and wraps
 * each consumed player item in a new cost icon and light effect. It also loads the before and
 * after rarity icons and starts the main evolution state. A coroutine then starts each item's icon
 * and light animations one by one, spaced by lightAnimationDelay, and finally starts the training
 * partner animation; only then does it record the animators that SkipAnimation fast-forwards. The
 * end callback runs at most once per StartAnimation, through whichever of SkipAnimation or
 * OnAnimationEnd comes first.
 */
using System.Collections;
using System.Collections.Generic;
using FOX3api;
using UnityEngine;
using Torravan;

public class EvolveAnimation : MonoBehaviour
{
    /// <summary>
    /// The two animators created for one consumed item: its cost icon and its light wrap, which
    /// PlayLightEffects starts together.
    /// </summary>
    private struct Effects
    {
        public Animator PlayerIcon;
        public Animator LightEffect;
    }
    /// <summary>
    /// Render queue 4000 is in Unity's overlay range, so each trail material set to it draws after
    /// regular geometry.
    /// </summary>
    private const int TrailRenderRenderQueue = 4000;

    [SerializeField]
    private Animator evolutionController;

    [SerializeField]
    private Animator rarityIconController;

    [SerializeField]
    public GameObject playerItemBefore;

    [SerializeField]
    public GameObject playerItemAfter;

    [SerializeField]
    private UITexture rarityIconBefore;

    [SerializeField]
    private UITexture rarityIconAfter;
    [SerializeField]
    private UITexture rarityIconAfterCopy;

    [SerializeField]
    private Transform costWrapsTransform;
    [SerializeField]
    private GameObject costWrapPrefab;

    [SerializeField]
    private Transform costItemsTransform;
    [SerializeField]
    private GameObject costItemPrefab;

    [SerializeField, Header("光アニメーションの遅延時間")]
    private float lightAnimationDelay;

    // 続行するとエフェクトが色失わければいけないので 。。。
    [SerializeField]
    private UISprite PlayerItem_Effect;
    [SerializeField]
    private UISprite PlayerItem_BLight;
    [SerializeField]
    private UISprite PlayerItem_RLight1;
    [SerializeField]
    private UISprite PlayerItem_RLight2;
    [SerializeField]
    private UISprite PlayerItem_BFrame1;
    [SerializeField]
    private UISprite PlayerItem_BFrame2;
    [SerializeField]
    private UISprite PlayerItem_BFrame3;
    [SerializeField]
    private UISprite Shock;

    /// <summary>
    /// Indexed by rarity - 1 and clamped to the last entry, as StartAnimation computes it.
    /// </summary>
    [SerializeField, Header("レアリティ毎の色")]
    private RarityColor[] rarityColors;

    [System.Serializable]
    public struct RarityColor
    {
        public Color Light01;
        public Color Light02;
        public Color Light03;
        public Color Light04;
        public Color Trail;
    }

    /// <summary>
    /// Set by each StartAnimation and cleared by InvokeCallback, which keeps the callback from
    /// running twice.
    /// </summary>
    private System.Action endCallback;

    /// <summary>
    /// Both stay null until PlayLightEffects has started every item and the partner; SkipAnimation
    /// checks trainedPlayerAnimation for this.
    /// </summary>
    private Effects[] currentEffects;
    private Animator trainedPlayerAnimation;

    /// <summary>
    /// Main evolution state by rarity - 1: rarities 1 to 3 play Evolution1, 4 and 5 play
    /// Evolution2, and 6 plays Evolution3.
    /// </summary>
    private string[] EvolutionAnimations =
    {
        "Evolution1", "Evolution1", "Evolution1",
        "Evolution2", "Evolution2", "Evolution3"
    };

    private void Reset()
    {
    }

    public void StartAnimation(int rarity, List<PlayerItem> playerItems, Transform trainingPlayersTransform, System.Action endCallback)
    {
        this.endCallback = endCallback;
        int cost = playerItems.Count;
        var effects = new Effects[cost];

        // Example with six colors: rarity 3 uses index 2, and rarity 6 or more uses the last
        // index, 5.
        int rarityColor = rarity < rarityColors.Length ? rarity - 1 : rarityColors.Length - 1;
        RarityColor currentColor = rarityColors[rarityColor];

        // The background effect tint comes from the config of the target rarity, rarity + 1, the
        // same step the after icon uses below.
        ConfigRarity configRarity = SingletonMono<PlayerProxy>.instance.GetConfigRarityForId(rarity + 1);
        Color itemBgEffectColor = MasterDataUtility.RGBToColor(configRarity.itemBgEffectColor);
        PlayerItem_BLight.color = itemBgEffectColor;
        PlayerItem_Effect.color = itemBgEffectColor;
        PlayerItem_BLight.color = itemBgEffectColor;
        PlayerItem_RLight1.color = itemBgEffectColor;
        PlayerItem_RLight2.color = itemBgEffectColor;
        PlayerItem_BFrame1.color = itemBgEffectColor;
        PlayerItem_BFrame2.color = itemBgEffectColor;
        PlayerItem_BFrame3.color = itemBgEffectColor;
        Shock.color = itemBgEffectColor;

        for (int index = 0; index < cost; index++)
        {
            PlayerItem playerItem = playerItems[index];

            // The new icon is placed at the item's world position before reparenting; SetParent
            // keeps world position by default, so the item stays where it was but now belongs to
            // the new cost icon.
            GameObject instanceItem = NGUITools.AddChild(costItemsTransform.gameObject, costItemPrefab);
            instanceItem.transform.position = playerItem.transform.position;

            playerItem.transform.SetParent(instanceItem.transform);
            NGUITools.MarkParentAsChanged(instanceItem.gameObject);

            GameObject instanceWrap = NGUITools.AddChild(costWrapsTransform.gameObject, costWrapPrefab);

            Transform costTransform = instanceWrap.transform.FindChild("Cost");
            costTransform.position = playerItem.transform.position;
            // The wrap starts inactive, and PlayLightEffects activates it when its turn comes.
            instanceWrap.SetActive(false);

            // costWrapPrefab must contain children named Cost, Light_Loop, Light01 to Light04 and
            // Particle System, or FindChild returns null here.
            Transform lights = costTransform.FindChild("Light_Loop");
            lights.FindChild("Light01").GetComponent<UISprite>().color = currentColor.Light01;
            lights.FindChild("Light02").GetComponent<UISprite>().color = currentColor.Light02;
            lights.FindChild("Light03").GetComponent<UISprite>().color = currentColor.Light03;
            lights.FindChild("Light04").GetComponent<UISprite>().color = currentColor.Light04;

            TrailRenderer trail = costTransform.FindChild("Particle System").GetComponent<TrailRenderer>();
            trail.material.SetColor("_TintColor", currentColor.Trail);
            trail.material.renderQueue = TrailRenderRenderQueue;

            effects[index] = new Effects
            {
                PlayerIcon = instanceItem.GetComponent<Animator>(),
                LightEffect = instanceWrap.GetComponent<Animator>(),
            };
        }

        // The icon textures are filled whenever the loader's callbacks run, independently of the
        // animation started below.
        SingletonMono<PlayerItemTextureLoader>.instance.GetRarityIconTexture(rarity, delegate (Texture2D texture)
        {
            rarityIconBefore.mainTexture = texture;
        });

        SingletonMono<PlayerItemTextureLoader>.instance.GetRarityIconTexture(rarity + 1, delegate (Texture2D texture)
        {
            rarityIconAfter.mainTexture = texture;
            rarityIconAfterCopy.mainTexture = texture;
        });

        // rarity must lie between 1 and 6 to index EvolutionAnimations.
        evolutionController.Play(EvolutionAnimations[rarity - 1]);

        // An extra wrap at zero scale plays CostWrap once out of sight, and its parent is
        // destroyed after two seconds.
        GameObject instanceCachedObject = NGUITools.AddChild(base.gameObject);
        instanceCachedObject.name = "CachedAnimation";
        GameObject instanceCachedWrap = NGUITools.AddChild(instanceCachedObject, costWrapPrefab);

        instanceCachedObject.transform.localScale = Vector3.zero;
        Animator cachedAnimation = instanceCachedWrap.GetComponent<Animator>();
        cachedAnimation.gameObject.SetActive(true);
        cachedAnimation.enabled = true;
        cachedAnimation.Play("CostWrap");
        Destroy(instanceCachedObject, 2.0f);

        StartCoroutine(PlayLightEffects(effects, trainingPlayersTransform.GetComponent<Animator>()));
    }

    /// <summary>
    /// The delay follows every item, including the last. With three items and a 0.5 delay, the
    /// partner animation starts about 1.5 seconds in; with an empty list it starts at once.
    /// </summary>
    private IEnumerator PlayLightEffects(Effects[] effects, Animator trainingPlayersAnimator)
    {
        foreach (Effects effect in effects)
        {
            Animator playerIconAnimation = effect.PlayerIcon;
            playerIconAnimation.enabled = true;
            playerIconAnimation.Play("CostIcon");

            Animator lightEffectAnimation = effect.LightEffect;
            lightEffectAnimation.gameObject.SetActive(true);
            lightEffectAnimation.enabled = true;
            lightEffectAnimation.Play("CostWrap");

            yield return new WaitForSeconds(lightAnimationDelay);
        }

        trainingPlayersAnimator.enabled = true;
        trainingPlayersAnimator.Play("TrainingPartner");

        // Stored last, so SkipAnimation is ignored until every item and the partner have started.
        currentEffects = effects;
        trainedPlayerAnimation = trainingPlayersAnimator;
    }

    /// <summary>
    /// Speed 0 freezes both controllers on their current frame; nothing in this class sets the
    /// speed back.
    /// </summary>
    private void PauseAnimation()
    {
        evolutionController.speed = 0;
        rarityIconController.speed = 0;
    }

    public void StopAnimation()
    {
        evolutionController.Play("Idle");
        rarityIconController.Play("Idle");
    }

    public void SkipAnimation()
    {
        // Skipping before the coroutine has finished does nothing, and the callback does not run.
        if (trainedPlayerAnimation == null)
        {
            return;
        }

        // Play with the current state hash, layer 0 and normalized time 1 jumps each animator to
        // the end of its current state.
        evolutionController.Play(evolutionController.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1);
        rarityIconController.Play(rarityIconController.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1);
        trainedPlayerAnimation.Play(trainedPlayerAnimation.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1);

        for (int index = 0; index < currentEffects.Length; index++)
        {
            currentEffects[index].LightEffect.Play(currentEffects[index].LightEffect.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1);
            currentEffects[index].PlayerIcon.Play(currentEffects[index].PlayerIcon.GetCurrentAnimatorStateInfo(0).shortNameHash, 0, 1);
        }

        // The callback runs here; it is cleared once run, so a later OnAnimationEnd does not run
        // it again.
        InvokeCallback();
    }

    /// <summary>
    /// The field is cleared before invoking, so if the callback starts a new animation with a new
    /// callback, that new callback is not wiped out.
    /// </summary>
    private void InvokeCallback()
    {
        if(endCallback != null)
        {
            System.Action callback = endCallback;
            endCallback = null;
            callback();
        }
    }

    public void OnAnimationEnd()
    {
        InvokeCallback();

        PauseAnimation();

        // The copy of the after icon stays shown once the controllers are paused.
        rarityIconAfterCopy.gameObject.SetActive(true);
    }
}
