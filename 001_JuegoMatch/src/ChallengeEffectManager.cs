/*
 * Keeps the JuegoMatch.ChallengeEffect components for the current scene and drives them in two
 * stages. SetEffectFirst clears earlier effects and shows the offense and defense player names for
 * the scene. It then creates one effect per qualifying focus-scene entry under a shared
 * "ChallengeEffect" parent. SetEffectSecond later forwards message ids to each live effect. The
 * EffectSetting stored by SetEffectSetting is handed to each effect when it is created, so it must
 * be set before SetEffectFirst to apply. Use Create rather than AddComponent alone, because Init
 * builds the parent object the effects attach to.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Torravan;
using JuegoMatch;
using FOX3api;

public class ChallengeEffectManager : SingletonMono<ChallengeEffectManager>
{
    /// <summary>
    /// Container built in Init; every ChallengeEffect is created beneath it, so it stays null until
    /// Create has run.
    /// </summary>
    GameObject parent = null;
    JuegoMatch.ChallengeEffect.EffectSetting effectSetting = null;
    /// <summary>
    /// Filled by SetEffectFirst and emptied by DestroyAllEffect, which SetEffectFirst calls first
    /// so effects from an earlier scene never pile up.
    /// </summary>
    List<JuegoMatch.ChallengeEffect> challengeEffectList = new List<JuegoMatch.ChallengeEffect>();

    public static ChallengeEffectManager Create(GameObject go)
    {
        var inst = go.AddComponent<ChallengeEffectManager>();
        inst.Init();
        return inst;
    }

    void Init()
    {
        parent = new GameObject("ChallengeEffect");
        parent.transform.SetParent(transform);
    }

    void Update()
    {
    }

    public void DestroyAllEffect()
    {
        for (int i = 0; i < challengeEffectList.Count; i++)
        {
            // Unity's overloaded bool check skips entries whose component was already destroyed
            // elsewhere.
            if (challengeEffectList[i])
            {
                challengeEffectList[i].DestroyAllEffect();
                // The component is destroyed only after it has been asked to tear down its own
                // effects.
                Destroy(challengeEffectList[i]);
            }
        }
        challengeEffectList.Clear();
    }

    public void SetPause(bool flag)
    {
        for (int i = 0; i < challengeEffectList.Count; i++)
        {
            challengeEffectList[i].SetPause(flag);
        }
    }


    /// <summary>
    /// Finds the configScene entry whose id equals the current scene name parsed as an integer,
    /// e.g. scene "1203" selects id 1203, and shows the names for its offKey and defKey. Nothing is
    /// shown if the name isn't numeric, no entry matches, either key stays -1, or
    /// MatchUIManager.instance is null.
    /// </summary>
    void DispMatchupName()
    {
        int offKey   = -1;
        int defKey   = -1;

        var db = ServerMasterData.GetDatabase();
        if (db.ConfigScenarioFlow != null)
        {
            // scenarioId取得
            String sceneName = JuegoSceneManager.instance.currentSceneName;
            var cscfList = db.ConfigScenarioFlow.configScene;
            int iSceneName = 0;
            if (Int32.TryParse(sceneName, out iSceneName) == true)
            {
                ConfigScene config = null;
                for (int i = 0; i < cscfList.Count; i++)
                {
                    ConfigScene cscf = cscfList[i];
                    if (cscf.id == iSceneName)
                    {
                        config = cscf;
                        break;
                    }
                }

                if (config != null)
                {
                    offKey   = config.offKey;
                    defKey   = config.defKey;
                }
            }
        }

        if (MatchUIManager.instance != null)
        {
            if (offKey >= 0 && defKey >= 0)
            {
                string offName = string.Empty;
                string defName = string.Empty;
                // In the offense phase the offense key belongs to the player's team and the names
                // show on the Home side; otherwise the keys swap teams and show on the Away side.
                if (JuegoSceneManager.instance.currentScenePhase == MatchDef.MatchPhase.Offense)
                {
                    // 前半は自分のチームから見る
                    offName = GetPlayerName(MatchDef.TeamSide.Player, offKey);
                    defName = GetPlayerName(MatchDef.TeamSide.Opponent, defKey);
                    MatchUIManager.instance.ShowMatchUpPlayersName(MatchDef.Side.Home, offName, defName);
                }
                else
                {
                    // 後半は相手チームから見る
                    offName = GetPlayerName(MatchDef.TeamSide.Opponent, offKey);
                    defName = GetPlayerName(MatchDef.TeamSide.Player, defKey);
                    MatchUIManager.instance.ShowMatchUpPlayersName(MatchDef.Side.Away, offName, defName);
                }
            }
        }
    }

    /// <summary>
    /// Turns the per-side id into an inventory id, resolves that to a Player, then returns its
    /// ConfigPlayer short name; local players come from PlayerProxy and opponents from the
    /// dictionary keyed by inventory id.
    /// </summary>
    private string GetPlayerName(MatchDef.TeamSide teamSide, int juegoId)
    {
        string playerName = string.Empty;

        int invId = JuegoSceneManager.instance.GetInventoryIdFromJuegoPlayerId(teamSide, juegoId);
        if (teamSide == MatchDef.TeamSide.Player)
        {
            //ローカルキャラ
            Player     p  = PlayerProxy.instance.GetLocalPlayer(invId);
            ConfigPlayer cp = PlayerProxy.instance.GetPlayerByConfigId(p.id);
            playerName = cp.nameShort;
        }
        else
        {
            //対戦相手キャラ
            Dictionary<int, Player>     dict = MatchProxy.instance.GetOpponentPlayersByInvId();
            Player    p  = dict[invId];
            ConfigPlayer cp = PlayerProxy.instance.GetPlayerByConfigId(p.id);
            playerName = cp.nameShort;
        }

        return playerName;
    }


    /// <summary>
    /// Rebuilds the effects from scratch on each call. A null focus-scene list yields one default
    /// Player-side effect. Otherwise only the first USER entry and every OPPONENT entry marked
    /// SUPPORTED each get an effect.
    /// </summary>
    public void SetEffectFirst(EventJson ej)
    {
        var matchPhase = JuegoSceneManager.instance.currentScenePhase;
        DestroyAllEffect();

        // 自分と相手の名前を表示
        DispMatchupName();

        List<FOX3api.FocusSceneKadai> focusSceneKadais = JuegoMatch.ChallengeEffect.GetFocusSceneKadais();
        if (focusSceneKadais == null)
        {
            var ce = JuegoMatch.ChallengeEffect.Create(this.parent, MatchDef.TeamSide.Player, matchPhase, ej, this.effectSetting);
            challengeEffectList.Add(ce);
        }
        else
        {
            Dictionary<MatchDef.TeamSide, int> kadaiPlayerPosIdDict = new Dictionary<MatchDef.TeamSide, int>()
            {
                {MatchDef.TeamSide.Player,      -1},
                {MatchDef.TeamSide.Opponent,    -1},
            };

            // 攻め指示
            for (int i = 0; i < focusSceneKadais.Count; i++)
            {
                var ske = focusSceneKadais[i];
                if (ske.side == FOX3api.GoalSide.USER)
                {
                    // 自分側
                    var teamSide = MatchDef.TeamSide.Player;
                    kadaiPlayerPosIdDict[teamSide] = ske.kadaiPlayerPosId;
                    var ce = JuegoMatch.ChallengeEffect.Create(this.parent, teamSide, matchPhase, ej, this.effectSetting, ske);
                    challengeEffectList.Add(ce);
                    // Later USER entries are ignored, so the player side gets at most one effect.
                    break;
                }
            }

            // 守り指示
            for (int i = 0; i < focusSceneKadais.Count; i++)
            {
                var ske = focusSceneKadais[i];
                if (ske.side == FOX3api.GoalSide.OPPONENT &&
                    ske.kadaiEffect == FOX3api.KadaiEffect.SUPPORTED)
                {
                    // 相手側
                    var teamSide = MatchDef.TeamSide.Opponent;
                    kadaiPlayerPosIdDict[teamSide] = ske.kadaiPlayerPosId;
                    var ce = JuegoMatch.ChallengeEffect.Create(this.parent, teamSide, matchPhase, ej, this.effectSetting, ske);
                    challengeEffectList.Add(ce);
                }
            }

            // An empty non-null list normally yields no effect; with isCheckChallengeEffect set, a
            // default Player effect is shown instead.
            if (focusSceneKadais.Count         == 0 &&
                GameConfig.juegoMatchConfig.isCheckChallengeEffect == true)
            {
                // テストで指示が入っていない場合はディフォルトの指示のエフェクトを表示して確認する
                var ce = JuegoMatch.ChallengeEffect.Create(this.parent, MatchDef.TeamSide.Player, matchPhase, ej, this.effectSetting);
                challengeEffectList.Add(ce);
            }
        }
    }

    /// <summary>
    /// Second stage: passes the message ids to each effect that hasn't been destroyed.
    /// </summary>
    public void SetEffectSecond(List<int> messageIds)
    {
        for (int i = 0; i < challengeEffectList.Count; i++)
        {
            if (challengeEffectList[i])
            {
                challengeEffectList[i].SetTrigger(messageIds);
            }
        }
    }

    public void SetEffectSetting(JuegoMatch.ChallengeEffect.EffectSetting effectSetting)
    {
        this.effectSetting = effectSetting;
    }

    public JuegoMatch.ChallengeEffect.EffectSetting GetEffectSetting()
    {
        return effectSetting;
    }
}
