/*
 * Drives one clear animation prefab through an open step and a close step, then reports completion
 * through a callback. Play writes the title to both labels and starts the open state; its callback
 * starts the close state, whose callback is the caller's. Update polls the Animator until the
 * playing state reaches its end, then marks the step Finished and shows the tap button if that
 * step waits for a tap. A tap, or a call to AnimationEventTrigger, runs whichever callback
 * m_Callback currently holds.
 */
using System;
using UnityEngine;
using Torravan;

/// <summary>
/// アドベンチャークリア時の演出管理用クラスです.
/// </summary>
public class AdventureClearedAnimation : MonoBehaviour
{
    enum Step
    {
        Init,
        Animation,
        Finished
    }

    [SerializeField]
    Animator m_Animator;
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_TitleAddLabel;
    [SerializeField]
    UITexture[] m_EmblemTextures;
    [SerializeField]
    Transform m_TapButton;

    Step m_Step;
    Action m_Callback;

    string m_PlayingStateName;
    /// <summary>
    /// True when the end of the current state should reveal the tap button: League and Difficulty
    /// open steps set it, and close steps clear it.
    /// </summary>
    bool m_IsWaitingTap;

    const string DivisionClearStateName = "DivisionClear";
    const string LeagueClearStateName = "LeagueClear";
    const string LeagueEmblemCloseStateName = "EmblemClose";
    const string DifficultyClearStateName = "LeagueConquer";
    const string DifficultyEmblemCloseStateName = "LeagueConquer_EmblemClose";
    /// <summary>
    /// コンポーネントをアタッチした GameObject 内から各種コンポーネントを検索して割り当てます.
    /// </summary>
    void Reset()
    {
        // Unity calls Reset in the editor when the component is added or reset. It fills the
        // serialized fields from child names for three layouts: Label_Reward, a single
        // LeagueEmblem, or LeagueEmblem01 to 05.
        var t = transform;

        m_Animator = GetComponent<Animator>();

        var titleLabel = t.FindChild("Label_Reward");
        if (titleLabel != null)
        {
            // DivisionClear
            m_TitleLabel = titleLabel.GetComponent<UILabel>();
        }

        var titleAddLabel = t.FindChild("Label_Rewardadd");
        if (titleAddLabel != null)
        {
            // DivisionClear
            m_TitleAddLabel = titleAddLabel.GetComponent<UILabel>();
        }

        var emblemTex = t.FindChild("LeagueEmblem");
        if (emblemTex != null)
        {
            m_EmblemTextures = new[]
            {
                emblemTex.GetComponent<UITexture>()
            };

            // An emblem layout rebinds both titles to the League labels, overriding any
            // Label_Reward match above.
            m_TitleLabel = t.FindChild("Label_LeagueClear").GetComponent<UILabel>();
            m_TitleAddLabel = t.FindChild("Label_LeagueClearadd").GetComponent<UILabel>();
        }

        {
            const int LeagueEmblemCount = 5;
            for (var i = 0; i < LeagueEmblemCount; i++)
            {
                // D02 pads the number to two digits, so i = 0 looks up LeagueEmblem01 and i = 4
                // looks up LeagueEmblem05.
                var numberedEmblemTex = t.FindChild("LeagueEmblem" + (i + 1).ToString("D02"));
                if (numberedEmblemTex != null)
                {
                    // LeagueConquer
                    if (m_EmblemTextures == null || m_EmblemTextures.Length != LeagueEmblemCount)
                    {
                        m_EmblemTextures = new UITexture[LeagueEmblemCount];
                        m_TitleLabel = t.FindChild("Label_LeagueClear").GetComponent<UILabel>();
                        m_TitleAddLabel = t.FindChild("Label_LeagueClearadd").GetComponent<UILabel>();
                    }
                    m_EmblemTextures[i] = numberedEmblemTex.GetComponent<UITexture>();
                }
            }
        }

        m_TapButton = t.FindChild("ButtonPanel/Button");
    }

    public static AdventureClearedAnimation Create(GameObject go)
    {
        var adventureClearedAnimation = go.GetComponent<AdventureClearedAnimation>();
        adventureClearedAnimation.Init();
        return adventureClearedAnimation;
    }

    void Init()
    {
        SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(m_TapButton.gameObject, OnButtonPressed);
    }

    public void SetLeagueEmblem(int leagueId)
    {
        if (m_EmblemTextures != null)
        {
            var emblem = SingletonMono<AdventureProxy>.instance.GetEmblemTexture(leagueId);
            // Only slot 0 is set, so at least one emblem texture is expected.
            m_EmblemTextures[0].mainTexture = emblem;
        }
    }

    public void SetLeagueEmblems(int[] leagueIds)
    {
        if (m_EmblemTextures != null)
        {
            for (int i = 0, len = m_EmblemTextures.Length; i < len; i++)
            {
                var emblem = SingletonMono<AdventureProxy>.instance.GetEmblemTexture(leagueIds[i]);
                m_EmblemTextures[i].mainTexture = emblem;
            }
        }
    }

    /// <summary>
    /// Division picks one of three fixed keys by division; League and Difficulty pass the league or
    /// difficulty name as the format argument. Unlisted cases return null.
    /// </summary>
    string CreateTitle(AdventureClearedAnimationTypes type, FOX3api.AdventureDifficulty difficulty, int leagueId, FOX3api.RewardsGroup division)
    {
        LocalizationProxy localize = SingletonMono<LocalizationProxy>.instance;
        switch (type)
        {
            case AdventureClearedAnimationTypes.Division:
                switch (division)
                {
                    case FOX3api.RewardsGroup.DIVISION1:
                        return localize.GetKey("Adventure.ClearedAnimation.Division1.Title");
                    case FOX3api.RewardsGroup.DIVISION2:
                        return localize.GetKey("Adventure.ClearedAnimation.Division2.Title");
                    case FOX3api.RewardsGroup.DIVISION3:
                        return localize.GetKey("Adventure.ClearedAnimation.Division3.Title");
                }
                break;

            case AdventureClearedAnimationTypes.League:
                string leagueName = SingletonMono<PlayerProxy>.instance.GetPlayerLeagueName(leagueId);
                return localize.GetKey("Adventure.ClearedAnimation.League.Title", leagueName);

            case AdventureClearedAnimationTypes.Difficulty:
                string difficultyName = SingletonMono<AdventureProxy>.instance.GetDifficultyName(difficulty);
                return localize.GetKey("Adventure.ClearedAnimation.Difficulty.Title", difficultyName);
        }

        return null;
    }

    /// <summary>
    /// ExpandAnimation の再生が終わった後の処理を呼び出します
    /// </summary>
    /// <param name="callback">callback</param>
    public void Play(AdventureClearedAnimationTypes type, FOX3api.AdventureDifficulty difficulty, int leagueId, FOX3api.RewardsGroup division, Action callback)
    {
        var title = CreateTitle(type, difficulty, leagueId, division);
        m_TitleLabel.text = title;
        m_TitleAddLabel.text = title;
        // The open step's callback starts the close step, and the close step stores the caller's
        // callback, so the caller is notified only after both steps.
        PlayOpenAnimation(type, () => PlayCloseAnimation(type, callback));
    }

    void PlayOpenAnimation(AdventureClearedAnimationTypes type, Action callback = null)
    {
        m_Callback = callback;
        switch (type)
        {
            case AdventureClearedAnimationTypes.Division:
                m_IsWaitingTap = false;
                PlayAnimation(DivisionClearStateName);
                break;
            case AdventureClearedAnimationTypes.League:
                m_IsWaitingTap = true;
                PlayAnimation(LeagueClearStateName);
                break;
            case AdventureClearedAnimationTypes.Difficulty:
                m_IsWaitingTap = true;
                PlayAnimation(DifficultyClearStateName);
                break;
        }
    }

    void PlayCloseAnimation(AdventureClearedAnimationTypes type, Action callback)
    {
        // Replacing m_Callback while the open step's callback is running points the next tap or
        // trigger at the caller's callback.
        m_Callback = callback;
        m_IsWaitingTap = false;
        switch (type)
        {
            case AdventureClearedAnimationTypes.Division:
                // Division has no close state, so it finishes and notifies the caller at once.
                m_Step = Step.Finished;
                OnFinishedAnimation();
                break;
            case AdventureClearedAnimationTypes.League:
                PlayAnimation(LeagueEmblemCloseStateName);
                break;
            case AdventureClearedAnimationTypes.Difficulty:
                PlayAnimation(DifficultyEmblemCloseStateName);
                break;
        }
    }

    /// <summary>
    /// アニメーションを再生します
    /// </summary>
    /// <param name="stateName">ステート</param>
    void PlayAnimation(string stateName)
    {
        m_PlayingStateName = stateName;
        m_Step = Step.Animation;
        // Restarts the state from normalized time 0 on layer 0, even if it is already playing.
        m_Animator.Play(stateName, 0, 0f);
    }

    /// <summary>
    /// 再生しているアニメーションが終わったか確認
    /// </summary>
    /// <param name="animator">animator</param>
    /// <param name="stateName">ステート</param>
    /// <returns>true=終わった</returns>
    bool IsFinishedAnimation(Animator animator, string stateName)
    {
        var state = animator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime reaches 1 at the end of the first full pass. The name check stops a
        // previous state that is already past 1 from counting as finished.
        return 1f <= state.normalizedTime && state.IsName(stateName);
    }

    /// <summary>
    /// 更新.
    /// </summary>
    void Update()
    {
        switch (m_Step)
        {
            case Step.Init:
                break;

            case Step.Animation:
                if (IsFinishedAnimation(m_Animator, m_PlayingStateName))
                {
                    m_Step = Step.Finished;
                    // The button is revealed at most once per step, because Finished is not
                    // polled.
                    if (m_IsWaitingTap)
                    {
                        m_TapButton.gameObject.SetActive(true);
                    }
                }
                break;

            case Step.Finished:
                break;
        }
    }

    void OnFinishedAnimation()
    {
        if (m_Callback != null)
        {
            m_Callback();
        }
    }

    void OnButtonPressed(object param)
    {
        m_TapButton.gameObject.SetActive(false);
        OnFinishedAnimation();
    }

    void AnimationEventTrigger()
    {
        // Runs the stored callback without touching the tap button, so steps that never show it,
        // such as the League close state, can still advance.
        OnFinishedAnimation();
    }
}
