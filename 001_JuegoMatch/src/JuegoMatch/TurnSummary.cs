/*
 * Turns server-simulated match scenarios into per-turn snapshots of player and ball positions on a
 * 15 by 15 block field grid, and replays them as tweened icon movement. The build pass reads each
 * scenario's turns, converts server block coordinates into field positions, places the ball and
 * its holder from active actions, and attaches matchup data. A second pass then moves defenders
 * onto the ball path and spreads players who share a block, using the previous turn's finished
 * positions. Playback copies one snapshot onto pooled player and ball objects. AdvanceTurn then
 * starts iTween moves to the next snapshot, and Update stays in the Move step until the ball and
 * 22 player finish flags have been reported. The scenario and turn indices, the turnData table and
 * the stored scenarios are shared state that the accessors index directly, so a build must finish
 * before playback or queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Torravan;
using Pathfinding.Serialization.JsonFx;
using FOX3api;

namespace JuegoMatch
{
    /// <summary>
    /// Summary driver component. It should be made through Create so that Init builds the object
    /// tree and the first data before Update runs, because Update, the playback methods and the
    /// accessors index playerData, playerParent, ballTransform and turnData without null checks.
    /// </summary>
    public class TurnSummary : SingletonMono<TurnSummary>
    {
        /// <summary>
        /// Playback phase. The field starts as Init by default until Init sets Update. Only Move
        /// does work in Update: it waits for the completion flags and then switches back to Update.
        /// Nothing in this class assigns End.
        /// </summary>
        enum Step
        {
            Init,
            Update,
            Move,
            End
        }
        private Step step;
        /// <summary>
        /// Invoked by Callback with the matchup of the player whose action triggered it; a null
        /// callback is skipped there.
        /// </summary>
        public delegate void CallbackMatchup(MatchupData matchupData);
        private CallbackMatchup callback = null;

        private GameObject turnSummaryObject;
        public Transform ballTransform;
        public int currentTurn;
        public int currentScenario;
        /// <summary>
        /// Completion flags for the current turn's tweens. Only entries that are true are counted
        /// in Update, and ClearMoveFinish empties them at the start of each AdvanceTurn so flags
        /// from the previous turn do not count.
        /// </summary>
        private bool isBallMoveFinish;
        Dictionary<MatchDef.TeamSide, Dictionary<int, bool>> isPlayerMoveFinish = new Dictionary<MatchDef.TeamSide, Dictionary<int, bool>>();

        /// <summary>
        /// One player's matchup in one turn. SetMatchupData fills only the position id of the team
        /// whose status carried the matchup and leaves the other id at -1. The properties below
        /// translate the raw matchup into user and opponent terms using the turn's side
        /// (turnData.teamSide) and the action.
        /// </summary>
        [Serializable]
        public class MatchupData
        {
            public FOX3api.MatchUp matchUp;
            public TurnData turnData;
            public int scenarioNo;
            public int turnNo;
            public int playerPositionId = -1;
            public int opponentPositionId = -1;

            /// <summary>
            /// On a Player turn the user player is playerPositionId only for SHOOT; for every other
            /// action it is matchUp.target. On an Opponent turn this is reversed. When the matchup
            /// came from an opponent status, playerPositionId is still -1, so the SHOOT branch on a
            /// Player turn yields -1.
            /// </summary>
            public int UserPlayerPositionId
            {
                get
                {
                    if (turnData.teamSide == MatchDef.TeamSide.Player)
                    {
                        return (matchUp.action == PlayerActionType.SHOOT) ? playerPositionId : matchUp.target;
                    }
                    else
                    {
                        return (matchUp.action == PlayerActionType.SHOOT) ? matchUp.target : playerPositionId;
                    }
                }
            }

            /// <summary>
            /// Mirror of UserPlayerPositionId. On an Opponent turn a SHOOT gives opponentPositionId
            /// and any other action gives matchUp.target; on a Player turn a SHOOT gives the target
            /// and other actions give opponentPositionId.
            /// </summary>
            public int OpponentPlayerPositionId
            {
                get
                {
                    if (turnData.teamSide == MatchDef.TeamSide.Opponent)
                    {
                        return (matchUp.action == PlayerActionType.SHOOT) ? opponentPositionId : matchUp.target;
                    }
                    else
                    {
                        return (matchUp.action == PlayerActionType.SHOOT) ? matchUp.target : opponentPositionId;
                    }
                }
            }

            /// <summary>
            /// Offense ids belong to whichever side owns the turn and defense ids to the other
            /// side. A missing list and an empty list both come back as null, so callers only need
            /// a null test.
            /// </summary>
            public List<int> PlayerKadaiIds
            {
                get
                {
                    List<int> playerKadaiIds = (turnData.teamSide == MatchDef.TeamSide.Player) ? matchUp.offKadaiIds : matchUp.defKadaiIds;
                    if (playerKadaiIds == null || playerKadaiIds.Count == 0)
                    {
                        return null;
                    }
                    else
                    {
                        return playerKadaiIds;
                    }
                }
            }

            /// <summary>
            /// Same selection as PlayerKadaiIds from the opponent's point of view: offense ids on
            /// Opponent turns, defense ids on Player turns, with empty collapsed to null.
            /// </summary>
            public List<int> OpponentKadaiIds
            {
                get
                {
                    List<int> opponentKadaiIds = (turnData.teamSide == MatchDef.TeamSide.Opponent) ? matchUp.offKadaiIds : matchUp.defKadaiIds;
                    if (opponentKadaiIds == null || opponentKadaiIds.Count == 0)
                    {
                        return null;
                    }
                    else
                    {
                        return opponentKadaiIds;
                    }
                }
            }

            /// <summary>
            /// The outcome is read from the user's point of view. A Player turn succeeds on Win,
            /// and an Opponent turn succeeds on Lose, meaning the user defended.
            /// </summary>
            public bool IsSuccess
            {
                get
                {
                    if (turnData.teamSide == MatchDef.TeamSide.Player)
                    {
                        return (matchUp.outcome == Outcome.Win) ? true : false;
                    }
                    else
                    {
                        return (matchUp.outcome == Outcome.Lose) ? true : false;
                    }
                }
            }

            /// <summary>
            /// The stored rate is converted to the side that owns the turn. For example, 30 on a
            /// Player turn stays 30, while on an Opponent turn it becomes 100 - 30 = 70.
            /// </summary>
            public int SuccessRate
            {
                get
                {
                    if (turnData.teamSide == MatchDef.TeamSide.Player)
                    {
                        return matchUp.successRate;
                    }
                    else
                    {
                        return 100 - matchUp.successRate;
                    }
                }
            }

            /// <summary>
            /// Only Player turns expose a dropped entry; on Opponent turns this is null whatever
            /// the matchup holds.
            /// </summary>
            public FOX3api.MatchUpDroppedKadai DroppedKadai
            {
                get
                {
                    return (turnData.teamSide == MatchDef.TeamSide.Player) ? matchUp.matchUpDroppedKadai : null;
                }
            }

            /// <summary>
            /// Like DroppedKadai, only Player turns return upgrades, and an empty list is reported
            /// as null.
            /// </summary>
            public List<MatchUpUpgradedKadai> UpgradedKadais
            {
                get
                {
                    List<MatchUpUpgradedKadai> upgradedKadais = (turnData.teamSide == MatchDef.TeamSide.Player) ? matchUp.matchUpUpgradedKadais : null;
                    if (upgradedKadais == null || upgradedKadais.Count == 0)
                    {
                        return null;
                    }
                    else
                    {
                        return upgradedKadais;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a pooled slot transform with the SummaryPlayer created on it. Init builds one per
        /// team and position id; later code only reuses them.
        /// </summary>
        public class PlayerData
        {
            public Transform playerTransform;
            public SummaryPlayer summaryPlayer;
        }

        /// <summary>
        /// State of one player in one turn snapshot. The builders fill it from a server status; the
        /// adjustment passes then move pos and may shorten moveTime.
        /// </summary>
        [Serializable]
        public class PlayerInfo
        {
            public MatchDef.TeamSide teamSide;
            public int positionId;
            int inventoryId;

            /// <summary>
            /// -1 means not resolved yet. The getter then looks the id up by positionId in the
            /// chosen deck (Player) or the opponent deck and caches it. A new instance starts at 0,
            /// not -1, so builders set -1 explicitly to trigger the lookup.
            /// ResetPlayerInfoAfterOpponentSubstitution sets -1 again to force a fresh lookup.
            /// </summary>
            public int InventoryId
            {
                get
                {
                    if (inventoryId == -1)
                    {
                        FOX3api.Deck deck = (teamSide == MatchDef.TeamSide.Player) ? MatchProxy.instance.GetChosenDeck() : MatchProxy.instance.GetOpponentDeck();
                        inventoryId = DeckProxy.instance.GetInventoryIdByPositionId(deck, positionId);
                    }
                    return inventoryId;
                }
                set { inventoryId = value; }
            }

            /// <summary>
            /// Local position under the team parent. It starts at the centre of the status block
            /// and is then moved by the overlap, defense and same-block passes.
            /// </summary>
            public Vector3 pos;
            public int staminaPercentage;
            public FOX3api.PlayerStatus status;
            public string statusJson;
            /// <summary>
            /// Set by AdjustSameBlock when the player has been grouped into a block, so later calls
            /// for the same turn skip it. The flag stays set even when the group had fewer than two
            /// members.
            /// </summary>
            public bool isAdjust;
            // serialize
            [SerializeField]
            public List<Vector3> markPlayerPos;
            /// <summary>
            /// Tween duration for this player's move into the turn. It defaults to turnTime and is
            /// set to a fraction of it for MA interceptors, so they arrive when the ball passes.
            /// </summary>
            public float moveTime;
            public MatchupData matchupData;
            public string matchupJson;
            public bool isBallHolder;

            /// <summary>
            /// Stores JSON text of the status and, when present, of the raw matchup in the string
            /// fields. The sibling string fields hold nothing until this is called.
            /// </summary>
            public void CloneServerData()
            {
                statusJson = JsonWriter.Serialize(status);
                if (matchupData != null)
                {
                    matchupJson = JsonWriter.Serialize(matchupData.matchUp);
                }
            }
        }

        /// <summary>
        /// Ball state for one turn. pos and param come from the active action in
        /// CreateInitialBallPosition. The steal fields, dir, closeLength and rate are written only
        /// by AdjustmentDefensePlayerPosition.
        /// </summary>
        public class BallInfo
        {
            public Vector3 pos;
            public FOX3api.PlayerActionType param;
            public bool isSteal;
            public Vector3 stealPos;
            public MatchDef.TeamSide teamSide;
            public int positionId;
            public Vector3 dir;
            public float closeLength;
            public float rate;
        }

        /// <summary>
        /// Integer block coordinate. x is the column along the field's length and z the row across
        /// its width. Builders pass (status.y, status.x), so the server's y picks the x column.
        /// </summary>
        public struct VectorInt2
        {
            public int x;
            public int z;

            public VectorInt2(int x, int z)
            {
                this.x = x;
                this.z = z;
            }
        }

        /// <summary>
        /// Snapshot of one turn: the side that owns it, ball state, every player's info per team,
        /// the gauge and navigator ids. Only turn 0 of a scenario gets time and, for an empty
        /// scenario, navigator ids.
        /// </summary>
        [Serializable]
        public class TurnData
        {
            public MatchDef.TeamSide teamSide;
            public BallInfo ballInfo;
            [SerializeField]
            public Dictionary<MatchDef.TeamSide, Dictionary<int, PlayerInfo>> playerInfo;
            public FOX3api.Gauge chanceGauge;
            public List<int> navigatorDetailIds;
            public MatchTime time;

            /// <summary>
            /// Indexed as [4 - large block x][4 - large block z] by GetStartAreaNo, so both axes
            /// are read in reverse.
            /// </summary>
            readonly int[][] startAreaNoTable =
            {
                new [] {  4, 10, 18, 25, 30 },
                new [] {  3,  9, 17, 24, 29 },
                new [] {  2,  8, 16, 23, 28 },
                new [] {  1,  7, 15, 22, 27 },
                new [] { 31,  6, 14, 21, 32 },
            };

            /// <summary>
            /// For example, a ball at the origin is in large block (2,2), which reads row 2, column
            /// 2 and gives 16. A ball near (-52,0,-33) is in (0,0) and reads [4][4], which gives
            /// 32.
            /// </summary>
            public int GetStartAreaNo()
            {
                VectorInt2 p = TurnSummary.GetLargeBlockVectorInt2(ballInfo.pos);
                int area = startAreaNoTable[4 - p.x][4 - p.z];
                return area;
            }

            /// <summary>
            /// Only the Player table is tested. The placeholder that CreateTurnSummaryFromServer
            /// builds for a scenario without turns has empty tables, so it reports empty.
            /// </summary>
            public bool IsEmpty()
            {
                if (playerInfo[MatchDef.TeamSide.Player].Count == 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Number of pooled slots per team, ids 0 to 29. Server position ids must fall in this
        /// range, because playerData lookups are not guarded.
        /// </summary>
        const int maxPositionId = 30;
        /// <summary>
        /// Icon footprint used by every overlap test. Only x and z are compared, so two icons
        /// overlap when they are less than 1 apart in x and less than 3 apart in z.
        /// </summary>
        public readonly Vector3 playerIconSize = new Vector3(1.0f, 0.0f, 3.0f);
        private readonly int turnNum = 10;
        /// <summary>
        /// Distance of 3 units. MA interception points sit this far inside each end of the pass,
        /// and IsInAreaMarkArea uses it as the mark radius.
        /// </summary>
        public readonly float defenseInterval = 3.0f;
        /// <summary>
        /// The field is centred on the origin, so x runs from -52.4 to 52.4 and z from -33.9 to
        /// 33.9. All block maths offsets by half of this size.
        /// </summary>
        static readonly Vector3 fieldSize = new Vector3(104.8f, 0.0f, 67.8f);

        /// <summary>
        /// Demo formation for the Player side, indexed by position id 0 to 10. ResetPos mirrors
        /// both axes for the opponent and snaps every entry to a block centre.
        /// </summary>
        static readonly Vector3[] defaultPos =
        {
            new Vector3(-48.7f,  0f, 0f),   //GK

            //DF
            new Vector3(-37.6f,  0f, -26.4f),//LB
            new Vector3(-37.6f,  0f,  -10.9f),//CB
            new Vector3(-37.6f,  0f,  10.9f),//CB
            new Vector3(-37.6f,  0f,  26.4f),//RB

            //MF
            new Vector3(-23.5f,  0f, -18f),//LH
            new Vector3(-23.5f,  0f,  0f),//CH
            new Vector3(-23.5f,  0f,  18.0f),//RH

            //FW
            new Vector3(-7.7f,  0f, -16.8f),//LW
            new Vector3(-7.7f,  0f,  0f),//FW
            new Vector3(-7.7f,  0f,  16.8f),//RW
        };

        /// <summary>
        /// Players per team in the demo data. Update also uses it to expect 2 × 11 = 22 finished
        /// player flags before leaving Move.
        /// </summary>
        static readonly int playerNum = 11;
        private readonly string easeType = "easeOutQuad";
        public readonly float turnTime = 1.2f;
        /// <summary>
        /// Fine grid of 15 × 15 blocks, so blockSizeX is about 6.987 and blockSizeZ is 4.52. Server
        /// status coordinates address these blocks.
        /// </summary>
        static readonly int divX = 15;
        static readonly int divZ = 15;
        static float blockSizeX = fieldSize.x / divX;
        static float blockSizeZ = fieldSize.z / divZ;

        /// <summary>
        /// Coarse 5 × 5 grid used only by GetStartAreaNo. Blocks are 20.96 by 13.56.
        /// </summary>
        static readonly int largeDivX = 5;
        static readonly int largeDivZ = 5;
        static float largeBlockSizeX = fieldSize.x / largeDivX;
        static float largeBlockSizeZ = fieldSize.z / largeDivX;

        /// <summary>
        /// Adds the component to go and runs Init at once, so the object tree and the first data
        /// exist before the caller gets the instance back.
        /// </summary>
        public static TurnSummary Create(GameObject go, GameObject parent, CallbackMatchup callback = null)
        {
            TurnSummary ts = go.AddComponent<TurnSummary>();
            ts.Init(parent, callback);
            return ts;
        }

        /// <summary>
        /// Builds the hierarchy: summary root, Player and Opponent parents, 30 slots per team and
        /// the ball. Then it prepares the completion flags and builds the data. The order matters,
        /// because CreateTurnSummary ends in CopyTurnData or ResetPos, which write to the slots and
        /// ballTransform created here. Without a parent, the root goes under the current scene
        /// object.
        /// </summary>
        void Init(GameObject parent, CallbackMatchup callback)
        {
            this.callback = callback;
            GameObject backSceneGo = SceneManager.instance.GetNowSceneGameObject();
            GameObject summaryGo = new GameObject("TurnSummaryObject");
            if (parent != null)
            {
                summaryGo.transform.SetParent(parent.transform);
                summaryGo.transform.localPosition = Vector3.zero;
            }
            else
            {
                summaryGo.transform.SetParent(backSceneGo.transform);
                summaryGo.transform.localPosition = Vector3.zero;
            }
            turnSummaryObject = summaryGo;

            GameObject playerGo = new GameObject("Player");
            playerParent[MatchDef.TeamSide.Player] = playerGo;
            playerGo.transform.SetParent(summaryGo.transform);
            playerGo.transform.localPosition = Vector3.zero;
            playerGo = new GameObject("Opponent");
            playerParent[MatchDef.TeamSide.Opponent] = playerGo;
            playerGo.transform.SetParent(summaryGo.transform);
            playerGo.transform.localPosition = Vector3.zero;

            // playerParent was filled only for Player and Opponent just above, and the loop reads
            // it by each enum value.
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                playerData[teamSide] = new Dictionary<int, PlayerData>();
                GameObject playerParentGo = playerParent[teamSide];
                Dictionary<int, PlayerData> playerDataTbl = playerData[teamSide];
                for (int i = 0; i < maxPositionId; ++i)
                {
                    // Each slot is named by its two-digit id ("00" to "29") and starts at the
                    // centre block of the origin, which is (0,0,0). It stays inactive until
                    // CopyTurnData or RecreateTurnSummaryAfterDeckChange turns it on.
                    GameObject go = new GameObject();
                    go.name = i.ToString("d2");
                    go.transform.SetParent(playerParentGo.transform);
                    go.transform.localPosition = GetBlockCenter(go.transform.localPosition);
                    PlayerData pd = new PlayerData();
                    pd.playerTransform = go.transform;
                    go.SetActive(false);
                    playerDataTbl[i] = pd;

                    pd.summaryPlayer = SummaryPlayer.Create(go);
                }

            }

            {
                GameObject ballGo = new GameObject("Ball");
                this.ballTransform = ballGo.transform;
                ballGo.transform.SetParent(summaryGo.transform);
                ballGo.transform.localPosition = Vector3.zero;
                SummaryBall.Create(ballGo);
            }

            // Creates the two flag dictionaries. ClearMoveFinish and SetPlayerMoveFinish index
            // them, so this must run before any AdvanceTurn.
            InitMoveFinish();

            // Tries the server result first. If the match data is missing, it builds a 10-turn
            // random demo instead, so a summary always exists after Init.
            CreateTurnSummary(true);

            step = Step.Update;
        }

        /// <summary>
        /// Stops the ball's tween and every slot's tween, and puts the step back to Update so
        /// IsMove no longer reports movement. Completion flags and turn indices are left as they
        /// are.
        /// </summary>
        public void Clear()
        {
            iTween.Stop(ballTransform.gameObject);
            foreach (var teamData in playerData)
            {
                foreach (var data in teamData.Value)
                {
                    PlayerData pd = data.Value;
                    if (pd != null)
                    {
                        iTween.Stop(pd.playerTransform.gameObject);
                    }
                }
            }
            step = Step.Update;
        }

        /// <summary>
        /// Moves the whole summary under another transform and resets its local offset. Players and
        /// ball keep their local positions.
        /// </summary>
        public void ChangeParent(Transform parent)
        {
            turnSummaryObject.transform.parent = parent;
            turnSummaryObject.transform.localPosition = Vector3.zero; 
        }

        public void SetCallback(CallbackMatchup callback)
        {
            this.callback = callback;
        }

        void InitMoveFinish()
        {
            isPlayerMoveFinish[MatchDef.TeamSide.Player] = new Dictionary<int, bool>();
            isPlayerMoveFinish[MatchDef.TeamSide.Opponent] = new Dictionary<int, bool>();
            isBallMoveFinish = false;
        }

        /// <summary>
        /// Empties both flag tables and lowers the ball flag. This keeps the dictionaries in place,
        /// unlike InitMoveFinish, which replaces them.
        /// </summary>
        void ClearMoveFinish()
        {
            isPlayerMoveFinish[MatchDef.TeamSide.Player].Clear();
            isPlayerMoveFinish[MatchDef.TeamSide.Opponent].Clear();
            isBallMoveFinish = false;
        }

        /// <summary>
        /// Keyed by position id, so reporting the same player twice still counts once in Update.
        /// </summary>
        public void SetPlayerMoveFinish(MatchDef.TeamSide teamSide, int positionId, bool flag)
        {
            isPlayerMoveFinish[teamSide][positionId] = flag;
        }

        public void SetBallMoveFinish(bool flag)
        {
            isBallMoveFinish = flag;
        }

        void Update()
        {
            if (SingletonMono<JuegoSceneManager>.instance)
            {
                // Playback speed from the scene manager is applied to every iTween each frame when
                // that manager exists.
                iTween.SetTimeScale(SingletonMono<JuegoSceneManager>.instance.speedPlayback);
            }

            switch (step)
            {
            case Step.Init:
                break;
            case Step.Update:
                break;
            case Step.Move:
                // Counts player flags that are true across both teams. The turn ends only when the
                // ball flag is also true and the count reaches 22. With fewer reports, the step
                // stays Move and AdvanceTurn keeps returning false.
                int playerFinishCount = 0;
                foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
                {
                    foreach (var info in isPlayerMoveFinish[teamSide])
                    {
                        if (info.Value)
                        {
                            playerFinishCount++;
                        }
                    }
                }
                if (isBallMoveFinish && playerFinishCount == playerNum * 2)
                {
                    step = Step.Update;
                }
                break;
            case Step.End:
                break;
            }

            // Runs every frame whatever the step, so shadows follow camera moves that happen
            // outside turn playback too.
            UpdateShadowDistance();
        }

        /// <summary>
        /// Draws the 16 column lines and 16 row lines of the fine grid, offset by the summary
        /// root's world position, with Debug.DrawLine. The lines last one frame.
        /// </summary>
        void DrawDebugLine()
        {
            Color color = Color.green;
            Vector3 pos = turnSummaryObject.transform.position;
            for (int x = 0; x <= divX; x++)
            {
                Vector3 startPos = new Vector3();
                Vector3 endPos = new Vector3();
                startPos.x = -fieldSize.x * 0.5f + blockSizeX * x;
                startPos.z = -fieldSize.z * 0.5f;
                endPos.x = startPos.x;
                endPos.z = fieldSize.z * 0.5f;
                Debug.DrawLine(startPos + pos, endPos + pos, color);
            }
            for (int z = 0; z <= divZ; z++)
            {
                Vector3 startPos = new Vector3();
                Vector3 endPos = new Vector3();
                startPos.x = -fieldSize.x * 0.5f;
                startPos.z = -fieldSize.z * 0.5f + blockSizeZ * z;
                endPos.x = fieldSize.x * 0.5f;
                endPos.z = startPos.z;
                Debug.DrawLine(startPos + pos, endPos + pos, color);
            }
        }


        /// <summary>
        /// Demo turn 0. For example, GK (-48.7,0,0) falls in column 0, whose centre is about
        /// -48.91, so it sits at (-48.91,0,0). The mirrored opponent GK at 48.7 falls in column 14
        /// and sits at about 48.91. The ball goes to the centre block at the origin.
        /// </summary>
        void ResetPos(TurnData td)
        {
            td.ballInfo = new BallInfo();
            ballTransform.localPosition = GetBlockCenter(td.ballInfo.pos);

            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                for (int id = 0; id < playerNum; id++)
                {
                    var pd = playerData[teamSide][id];
                    td.playerInfo[teamSide][id] = new PlayerInfo();
                    if (teamSide == MatchDef.TeamSide.Player)
                    {
                        td.playerInfo[teamSide][id].pos = GetBlockCenter(defaultPos[id]);
                    }
                    else
                    {
                        Vector3 pos = defaultPos[id];
                        pos.x = -pos.x;
                        pos.z = -pos.z;
                        td.playerInfo[teamSide][id].pos = GetBlockCenter(pos);
                    }
                    pd.playerTransform.localPosition = td.playerInfo[teamSide][id].pos;
                    pd.summaryPlayer.SetCurrentPlayerInfo(td.playerInfo[teamSide][id]);
                }
            }
        }

        /// <summary>
        /// Pooled slots per team, keyed 0 to 29. They are filled once in Init and shared by every
        /// snapshot.
        /// </summary>
        public Dictionary<MatchDef.TeamSide, Dictionary<int, PlayerData>> playerData = new Dictionary<MatchDef.TeamSide, Dictionary<int, PlayerData>>();
        Dictionary<MatchDef.TeamSide, GameObject> playerParent = new Dictionary<MatchDef.TeamSide, GameObject>();

        /// <summary>
        /// Scenario key to array of turn snapshots. Most accessors index it with currentScenario
        /// and currentTurn without a guard.
        /// </summary>
        public Dictionary<int, TurnData[]> turnData = new Dictionary<int, TurnData[]>();
        /// <summary>
        /// Raw scenarios. CreateJuegoSceneList keys them by list index, while RecreateTurnSummary
        /// keys them by scenario id.
        /// </summary>
        Dictionary<int, FOX3api.SimulationScenario> simulationScenarios = new Dictionary<int, FOX3api.SimulationScenario>();

        /// <summary>
        /// Turn count of the current scenario, or 0 when that key is absent, for example once
        /// AdvanceScenario has moved past the last scenario.
        /// </summary>
        public int maxTurn
        {
            get
            {
                if (!turnData.ContainsKey(currentScenario))
                {
                    return 0;
                }
                else
                {
                    return turnData[currentScenario].Length;
                }
            }
        }

        /// <summary>
        /// Counts keys. AdvanceScenario and GetInitialTurnScenarioIndex treat this as the range 0
        /// to Count-1.
        /// </summary>
        public int maxScenario
        {
            get
            {
                return turnData.Keys.Count;
            }
        }

        public TurnData[] currentScenarioTurnData
        {
            get
            {
                return turnData[currentScenario];
            }
        }

        /// <summary>
        /// Only turn 0 carries time, through CreateTimeSetting or RecreateTurnSummary.
        /// </summary>
        public MatchTime currentScenarioTime
        {
            get
            {
                return this.turnData[currentScenario][0].time;
            }
        }

        /// <summary>
        /// Focus scene ids of the current scenario as strings. The list is empty when the scenario
        /// has no focus sequence.
        /// </summary>
        public List<string> currentJuegoSceneList
        {
            get
            {
                List<string> ret = new List<string>();
                FOX3api.FocusSequence fs = SingletonMono<TurnSummary>.instance.GetCurrentScenarioFocusSequence();
                if (fs != null)
                {
                    for (int i = 0; i < fs.focusScenes.Count; ++i)
                    {
                        ret.Add(fs.focusScenes[i].id.ToString());
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Replaces the stored scenarios with the match list, keyed by position in that list.
        /// </summary>
        private void CreateJuegoSceneList(FOX3api.StartMatchOutDto smod)
        {
            simulationScenarios.Clear();
            for (int i = 0; i < smod.scenarios.Count; ++i)
            {
                var scenario = smod.scenarios[i];
                simulationScenarios[i] = scenario;
            }
        }

        public FOX3api.FocusSequence GetCurrentScenarioFocusSequence()
        {
            FOX3api.FocusSequence fs = GetScenarioFocusSequence(currentScenario);
            return fs;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an index that was never stored.
        /// </summary>
        public FOX3api.FocusSequence GetScenarioFocusSequence(int scenarioNo)
        {
            return simulationScenarios[scenarioNo].focusSequence;
        }

        /// <summary>
        /// Reads the scenario from the stored match result by list index and builds it;
        /// CreateTurnSummaryFromServer(bool) loops over this.
        /// </summary>
        private void CreateTurnSummaryFromServer(int scenarioNo)
        {
            FOX3api.BaseDto bd = MatchProxy.instance.StartMatchOutDto;
            FOX3api.StartMatchOutDto smod = (FOX3api.StartMatchOutDto)bd;

            SimulationScenario ss = smod.scenarios[scenarioNo];

            CreateTurnSummaryFromServer(scenarioNo, ss);
        }

        /// <summary>
        /// Creates the snapshot for one turn and fills every listed player of both teams with
        /// status, stamina, turnTime and the centre of the status block, with server y as column
        /// and x as row. It ends with the overlap pass for this turn only. The ball and matchups
        /// are added later by CreateInitialBallPosition.
        /// </summary>
        void CreateInitialPlayerPosition(int scenarioNo, int turnNo, FOX3api.SimulationScenario ss)
        {
            FOX3api.SimulationTurn simulationTurn = ss.turns[turnNo];

            TurnData td = new TurnData();
            turnData[scenarioNo][turnNo] = td;

            if (simulationTurn.side == FOX3api.GoalSide.USER)
            {
                td.teamSide = MatchDef.TeamSide.Player;
            }
            else
            {
                td.teamSide = MatchDef.TeamSide.Opponent;
            }

            td.playerInfo = new Dictionary<MatchDef.TeamSide, Dictionary<int, PlayerInfo>>();
            td.playerInfo[MatchDef.TeamSide.Player] = new Dictionary<int, PlayerInfo>();
            td.playerInfo[MatchDef.TeamSide.Opponent] = new Dictionary<int, PlayerInfo>();

            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                var teamSideTbl = td.playerInfo[teamSide];
                Dictionary<int, FOX3api.PlayerStatus> teamPlayerStatuses = null;
                if (teamSide == MatchDef.TeamSide.Player)
                {
                    teamPlayerStatuses = simulationTurn.userPlayerStatuses;
                }
                else
                {
                    teamPlayerStatuses = simulationTurn.opponentPlayerStatuses;
                }
                foreach (var kv in teamPlayerStatuses)
                {
                    int id = kv.Key;
                    FOX3api.PlayerStatus status = kv.Value;
                    var info = new PlayerInfo();
                    teamSideTbl[id] = info;

                    info.teamSide = teamSide;
                    info.isBallHolder = false;
                    info.positionId = id;
                    info.InventoryId = -1;
                    info.status = status;
                    info.moveTime = turnTime;
                    info.staminaPercentage = status.staminaPercentage;
                    VectorInt2 v2 = new VectorInt2(status.y, status.x);
                    info.pos = GetVector3(v2);
                }
            }

            // This runs before the ball pass and before the defense pass, so the previous turn it
            // compares against holds overlap-adjusted but not yet defense-adjusted positions.
            AdjustmentInitialPlayerPosition(scenarioNo, turnNo);
        }

        /// <summary>
        /// Separates basePlayerInfo from every other player whose status block is within one block
        /// of it and whose icon overlaps it. If applying the back-offset would still leave them
        /// less than one icon width apart in x, both are pushed to either side of their midpoint.
        /// Otherwise only the base player moves by the offset.
        /// </summary>
        private void Adjust(MatchDef.TeamSide baseTeamSide, PlayerInfo basePlayerInfo, TurnData td, TurnData prevTd)
        {
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                var tbl = td.playerInfo[teamSide];
                foreach (var info in tbl)
                {
                    int positionId = info.Key;

                    //同じチームの同じポジションならば
                    if (teamSide == baseTeamSide && positionId == basePlayerInfo.positionId)
                    {
                        continue;
                    }

                    //明らかに隣じゃない->調整必要なし。
                    if (Math.Abs(basePlayerInfo.status.x - info.Value.status.x) > 1 || Math.Abs(basePlayerInfo.status.y - info.Value.status.y) > 1)
                    {
                        continue;
                    }

                    //重なり判定
                    if (IsOverlapIcon(basePlayerInfo.pos, info.Value.pos))
                    {
                        //pos修正
                        if (prevTd != null && !prevTd.playerInfo[baseTeamSide].ContainsKey(basePlayerInfo.positionId))
                        {
                            Torravan.DebugUtils.LogError("no key", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
                        }
                        // With no previous turn the offset stays zero. Overlap already means less
                        // than 1 apart in x, so on turn 0 the symmetric split is taken every time.
                        Vector3 offset = Vector3.zero;
                        if (prevTd != null)
                        {
                            offset = CalcOverlapOffset(prevTd.playerInfo[baseTeamSide][basePlayerInfo.positionId].pos, basePlayerInfo.pos, info.Value.pos);
                        }


                        // Example: base at x 0 and other at x 0.4 on the Player side. The midpoint
                        // is 0.2 and the half gap is 0.51, so the base goes to -0.31 and the other
                        // to 0.71, ending 1.02 apart, just over the icon width. For a base on the
                        // Opponent side the half gap is negative, so the two sides swap.
                        float offsetDistX = Mathf.Abs(basePlayerInfo.pos.x + offset.x - info.Value.pos.x);
                        if (offsetDistX < playerIconSize.x)
                        {
                            Vector3 v3 = info.Value.pos - basePlayerInfo.pos;
                            float basePosX = (info.Value.pos.x + basePlayerInfo.pos.x) * 0.5f;
                            float offsetX = 0;
                            if (baseTeamSide == MatchDef.TeamSide.Player)
                            {
                                offsetX = playerIconSize.x * 0.51f;
                            }
                            else
                            {
                                offsetX = -playerIconSize.x * 0.51f;
                            }

                            if (v3.x >= 0)
                            {
                                basePlayerInfo.pos.x = basePosX - offsetX;
                                info.Value.pos.x = basePosX + offsetX;
                            }
                            else
                            {
                                basePlayerInfo.pos.x = basePosX + offsetX;
                                info.Value.pos.x = basePosX - offsetX;
                            }
                        }
                        else
                        {
                            basePlayerInfo.pos += offset;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each player of both teams acts as base once, in dictionary order. Later bases see
        /// positions already moved by earlier ones, and a push can create a new overlap that has
        /// already been checked.
        /// </summary>
        private void AdjustmentInitialPlayerPosition(int scenarioNo, int turnNo)
        {
            TurnData td = turnData[scenarioNo][turnNo];

            TurnData prevTd = null;
            if (turnNo > 0)
            {
                prevTd = turnData[scenarioNo][turnNo - 1];
            }
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                var tbl = td.playerInfo[teamSide];
                foreach (var data0 in tbl)
                {
                    Adjust(teamSide, data0.Value, td, prevTd);

                }
            }
        }

        /// <summary>
        /// Both tests are strict, so icons exactly 1 apart in x or 3 apart in z do not overlap.
        /// </summary>
        bool IsOverlapIcon(Vector3 pos0, Vector3 pos1)
        {
            if (Mathf.Abs(pos0.x - pos1.x) < playerIconSize.x)
            {
                if (Mathf.Abs(pos0.z - pos1.z) < playerIconSize.z)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first other player, from either team, whose icon overlaps the given one, or
        /// null. On turn 0 it returns the player itself, but its caller,
        /// AdjustmentDefensePlayerPosition, returns before reaching this for turn 0.
        /// </summary>
        private PlayerInfo GetOverlapPlayer(MatchDef.TeamSide myTeamSide, int myPositionId, int scenarioNo, int turnNo)
        {
            TurnData td = turnData[scenarioNo][turnNo];
            var tbl0 = td.playerInfo[myTeamSide];
            if (turnNo == 0)
            {
                return tbl0[myPositionId];
            }

            PlayerInfo basePlayerInfo = tbl0[myPositionId];

            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                var tbl = td.playerInfo[teamSide];
                foreach (var info in tbl)
                {
                    int positionId = info.Key;

                    //同じチームの同じポジションならば
                    if (teamSide == myTeamSide && positionId == myPositionId)
                    {
                        continue;
                    }

                    //重なり判定
                    if (IsOverlapIcon(basePlayerInfo.pos, info.Value.pos))
                    {
                        return info.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The back-offset points from the current position to the previous one. When the target
        /// overlaps, each axis is replaced by just the overlap depth in that direction. Example:
        /// current (0,0,0), previous (-5,0,-2), target (0.4,0,1) gives depths -0.6 and -2, so it
        /// returns (-0.6,0,-2) and moving by it leaves the icons exactly 1 and 3 apart. Without
        /// overlap, it returns the whole back-offset.
        /// </summary>
        Vector3 CalcOverlapOffset(Vector3 myPrevPos, Vector3 myCurrentPos, Vector3 moveTargetPos)
        {
            Vector3 offset = myPrevPos - myCurrentPos;
            offset.y = 0;
            Vector3 overlapOffset = offset;
            Vector3 targetDifference = myCurrentPos - moveTargetPos;
            float diffX = Mathf.Abs(targetDifference.x) - playerIconSize.x;
            float diffZ = Mathf.Abs(targetDifference.z) - playerIconSize.z;
            if (diffX < 0 && diffZ < 0)
            {
                if (overlapOffset.x >= 0)
                {
                    overlapOffset.x = -diffX;
                }
                else
                {
                    overlapOffset.x = diffX;
                }
                if (overlapOffset.z >= 0)
                {
                    overlapOffset.z = -diffZ;
                }
                else
                {
                    overlapOffset.z = diffZ;
                }
            }
            return overlapOffset;
        }

        /// <summary>
        /// Fills the ball for one turn from active actions and attaches matchup data to each player
        /// whose status has one. The per-player fields are written again from the status, but pos
        /// is left as the overlap pass set it.
        /// </summary>
        void CreateInitialBallPosition(int scenarioNo, int turnNo, FOX3api.SimulationScenario ss)
        {
            FOX3api.SimulationTurn simulationTurn = ss.turns[turnNo];
            TurnData td = turnData[scenarioNo][turnNo];

            if (simulationTurn.side == FOX3api.GoalSide.USER)
            {
                td.teamSide = MatchDef.TeamSide.Player;
            }
            else
            {
                td.teamSide = MatchDef.TeamSide.Opponent;
            }

            td.chanceGauge = simulationTurn.gauge;
            td.ballInfo = new BallInfo();
            // Holder decided by a PK, applied only after the loop (see below).
            MatchDef.TeamSide backTeam = MatchDef.TeamSide.Player;
            int backId = -1;
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                var teamSideTbl = td.playerInfo[teamSide];
                Dictionary<int, FOX3api.PlayerStatus> targetTeamPlayerStatuses = null;
                if (teamSide == MatchDef.TeamSide.Player)
                {
                    targetTeamPlayerStatuses = simulationTurn.userPlayerStatuses;
                }
                else
                {
                    targetTeamPlayerStatuses = simulationTurn.opponentPlayerStatuses;
                }
                foreach (var kv in targetTeamPlayerStatuses)
                {
                    int id = kv.Key;
                    FOX3api.PlayerStatus status = kv.Value;
                    PlayerInfo info = teamSideTbl[id];
                    info.isBallHolder = false;
                    info.positionId = id;
                    info.InventoryId = -1;
                    info.status = status;
                    info.moveTime = turnTime;
                    info.staminaPercentage = status.staminaPercentage;

                    VectorInt2 ballV2 = new VectorInt2(status.y, status.x);

                    // GOALKEEPING, RP and CC put the ball on the acting player and make that
                    // player the holder. PK is handled separately below. Any other action leaves
                    // the ball as it was.
                    if (status.active != null)
                    {
                        switch (status.active.action)
                        {
                        case FOX3api.PlayerActionType.GOALKEEPING:
                            td.ballInfo.param = status.active.action;
                            td.ballInfo.pos = GetVector3(ballV2);
                            info.isBallHolder = true;
                            break;
                        // For a PK the ball moves to the target teammate's block centre, and that
                        // teammate becomes holder after the loop. Each iteration clears its own
                        // player's holder flag first, so setting the target's flag here could be
                        // undone when the target's own status comes up later.
                        case FOX3api.PlayerActionType.PK:
                        case FOX3api.PlayerActionType.RP:
                        case FOX3api.PlayerActionType.CC:
                            td.ballInfo.param = status.active.action;
                            td.ballInfo.pos = GetVector3(ballV2);
                            if (status.active.action == FOX3api.PlayerActionType.PK)
                            {
                                int targetPlayerId = status.active.target;
                                VectorInt2 newBallV2 = new VectorInt2(targetTeamPlayerStatuses[targetPlayerId].y, targetTeamPlayerStatuses[targetPlayerId].x);
                                td.ballInfo.pos = GetVector3(newBallV2);
                                backTeam = teamSide;
                                backId = targetPlayerId;
                            }
                            else
                            {
                                info.isBallHolder = true;
                            }
                            break;
                        }
                    }

                    if (status.matchUp != null)
                    {
                        SetMatchupData(scenarioNo, turnNo, teamSide, td, status.matchUp, info);
                    }
                }
            }
            // No PK in this turn leaves backId at -1, so no extra holder is set.
            if (backId >= 0)
            {
                var tbl = td.playerInfo[backTeam];
                tbl[backId].isBallHolder = true;
            }
        }

        /// <summary>
        /// Rebuilds one scenario's turn array in two passes. The first pass creates every turn's
        /// players, ball and navigator ids. The second pass runs the defense and same-block
        /// adjustments, which read the previous turn and so need it fully built. Going in ascending
        /// order also means a turn's steal point from the defense pass is set before the next turn
        /// reads it.
        /// </summary>
        private void CreateTurnSummaryFromServer(int scenarioNo, FOX3api.SimulationScenario ss)
        {
            if (ss.turns == null || ss.turns.Count == 0)
            {
                // A scenario without turns still gets one snapshot with empty tables. This makes
                // IsEmpty true and stops playerInfo lookups from hitting null, while keeping its
                // navigator ids.
                turnData[scenarioNo] = new TurnData[1];
                var emptyTd = new TurnData();

                //何もデータが無かったことにする(*playerInfo[teamSide]がnullになるのを防ぐため)
                emptyTd.ballInfo = new BallInfo();
                emptyTd.playerInfo = new Dictionary<MatchDef.TeamSide, Dictionary<int, PlayerInfo>>();
                emptyTd.playerInfo[MatchDef.TeamSide.Player] = new Dictionary<int, PlayerInfo>();
                emptyTd.playerInfo[MatchDef.TeamSide.Opponent] = new Dictionary<int, PlayerInfo>();
                if (ss.navigatorDetailIds != null)
                {
                    emptyTd.navigatorDetailIds = ServerMasterData.CsvToInt(ss.navigatorDetailIds);
                }

                turnData[scenarioNo][0] = emptyTd;
                return;
            }
            turnData[scenarioNo] = new TurnData[ss.turns.Count];

            for (int i = 0; i < ss.turns.Count; ++i)
            {
                CreateInitialPlayerPosition(scenarioNo, i, ss);
                CreateInitialBallPosition(scenarioNo, i, ss);

                if (ss.turns[i].navigatorDetailIds != null)
                {
                    turnData[scenarioNo][i].navigatorDetailIds = ServerMasterData.CsvToInt(ss.turns[i].navigatorDetailIds);
                }
            }

            for (int i = 0; i < ss.turns.Count; ++i)
            {
                AdjustmentDefensePlayerPosition(scenarioNo, i);
                AdjustmentPlayerPosition(scenarioNo, i);
            }
        }


        /// <summary>
        /// Creates the matchup record for info, filling only the position id of the team that
        /// carried it; the other id stays -1.
        /// </summary>
        private void SetMatchupData(int scenarioNo, int turnNo, MatchDef.TeamSide teamSide, TurnData turnData, FOX3api.MatchUp matchup, PlayerInfo info)
        {
            MatchupData data = new MatchupData();
            data.scenarioNo = scenarioNo;
            data.turnNo = turnNo;
            if (teamSide == MatchDef.TeamSide.Player)
            {
                data.playerPositionId = info.positionId;
            }
            else
            {
                data.opponentPositionId = info.positionId;
            }
            info.matchupData = data;
            info.matchupData.matchUp = matchup;
            info.matchupData.turnData = turnData;
        }

        /// <summary>
        /// Writes time on turn 0 of each built scenario. The turnData key is used as an index into
        /// smod.scenarios, so keys must equal list positions here.
        /// </summary>
        void CreateTimeSetting(FOX3api.StartMatchOutDto smod)
        {
            foreach (var vkv in turnData)
            {
                int id = vkv.Key;
                TurnData[] tds = vkv.Value;
                TurnData td = tds[0];
                SimulationScenario scenario = smod.scenarios[id];
                int sec = scenario.time;
                td.time = ConvertMatchTime(sec);
            }
        }

        /// <summary>
        /// Seconds below 2700 are treated as the first half and anything else as the second half.
        /// For example, 2699 gives FirstHalf and 2700 gives SecondHalf; the total seconds are
        /// passed on unchanged.
        /// </summary>
        MatchTime ConvertMatchTime(int second)
        {
            MatchTime mt = new MatchTime();
            MatchDef.MatchPeriod matchPeriod = (second < 2700) ? MatchDef.MatchPeriod.FirstHalf : MatchDef.MatchPeriod.SecondHalf;
            mt.SetTotalSecond(matchPeriod, second);
            return mt;
        }

        /// <summary>
        /// Rebuilds each scenario in the substitution result under its own id, sets its time and
        /// stores it. It then drops stored scenarios with higher ids, redraws turn 0 of the first
        /// rebuilt scenario, and moves player objects to match a changed formation. Returns the
        /// first rebuilt id, or -1 if the list was empty.
        /// </summary>
        public int RecreateTurnSummary(FOX3api.SubstitutePlayersOutDto dto)
        {
            int firstScenarioNo = -1;
            int maxScenarioNo = 0;
            for (int i = 0; i < dto.scenarios.Count; i++)
            {
                FOX3api.SimulationScenario scenario = dto.scenarios[i];
                int scenarioNo = scenario.id;
                if (firstScenarioNo < 0)
                {
                    firstScenarioNo = scenarioNo;
                }
                int targetScenarioNo = scenarioNo;
                CreateTurnSummaryFromServer(targetScenarioNo, scenario);
                turnData[targetScenarioNo][0].time = ConvertMatchTime(scenario.time);
                simulationScenarios[targetScenarioNo] = scenario;

                maxScenarioNo = targetScenarioNo;
            }
            // Removes consecutive keys above the last rebuilt id. For example, with ids 3 and 4
            // rebuilt and keys 0 to 7 present, keys 5, 6 and 7 go and the loop stops at the
            // missing key 8. Keys after a gap stay.
            int lastScenarioNo = maxScenarioNo;
            while (true)
            {
                lastScenarioNo++;
                if (turnData.ContainsKey(lastScenarioNo))
                {
                    turnData.Remove(lastScenarioNo);
                    simulationScenarios.Remove(lastScenarioNo);
                }
                else
                {
                    break;
                }
            }

            // Only slots listed in the first rebuilt scenario's turn 0 are moved and refreshed.
            // Other slots keep their state and active flag.
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                var playerDataTable = playerData[teamSide];
                var turnInfoTbl = turnData[firstScenarioNo][0].playerInfo[teamSide];
                for (int i = 0; i < maxPositionId; ++i)
                {
                    var monoTrans = playerDataTable[i].playerTransform;
                    if (turnInfoTbl.ContainsKey(i))
                    {
                        monoTrans.localPosition = turnInfoTbl[i].pos;
                        var sp = playerDataTable[i].summaryPlayer;
                        sp.SetCurrentPlayerInfo(turnInfoTbl[i]);
                        sp.UpdateScenarioTurn();
                    }
                }
            }
            ballTransform.localPosition = turnData[firstScenarioNo][0].ballInfo.pos;

            // update the transform when formation changed
            var oldPositionsToNewPositions = Torravan.SingletonMono<MatchSummaryProxy>.instance.OldPositionsToNewPositions;

            var userPlayerDataTable = playerData[MatchDef.TeamSide.Player];

            // Moves are collected first and reparented in a second loop. In a swap such as 2 to 5
            // and 5 to 2, reparenting at once would change which object GetChild(0) returns for a
            // slot read later in the same loop.
            var changedTable = new Dictionary<Transform, Transform>();

            foreach (var oldPositionToNewPosition in oldPositionsToNewPositions)
            {
                var oldPosition = oldPositionToNewPosition.Key;
                var newPosition = oldPositionToNewPosition.Value;

                if (oldPosition != newPosition)
                {
                    var oldTransform = userPlayerDataTable[oldPosition].playerTransform;
                    var newTransform = userPlayerDataTable[newPosition].playerTransform;

                    Torravan.DebugUtils.Log("formation changed: old " + oldPosition + " => new " + newPosition, Torravan.DebugUtils.Hockey.SEND_NEVER);
                    // The slot's first child holds the SummaryPlayer. It gets the new position id
                    // before it moves.
                    var oldSummaryPlayer = oldTransform.transform.GetChild(0).GetComponent<JuegoMatch.MatchSummary.SummaryPlayer>();
                    oldSummaryPlayer.PositionId = newPosition;
                    changedTable.Add(oldSummaryPlayer.transform, newTransform);
                }
            }

            // SetParent with its default keeps world placement, so local position, rotation and
            // scale are saved and restored. This keeps the object at the same offset inside its
            // new slot.
            foreach (var pair in changedTable)
            {
                var summaryPlayTransform = pair.Key;
                var targetPositionTransform = pair.Value;

                var localPosition = summaryPlayTransform.transform.localPosition;
                var localRotation = summaryPlayTransform.transform.localRotation;
                var localScale = summaryPlayTransform.transform.localScale;

                summaryPlayTransform.SetParent(targetPositionTransform);

                summaryPlayTransform.transform.localPosition = localPosition;
                summaryPlayTransform.transform.localRotation = localRotation;
                summaryPlayTransform.transform.localScale = localScale;
            }

            return firstScenarioNo;
        }

        /// <summary>
        /// After a deck change, only slots whose position ids appear in the chosen or opponent deck
        /// stay active. Then one stored scenario is rebuilt from its raw data and its time is
        /// reset. Positions are not copied to the slots here.
        /// </summary>
        public void RecreateTurnSummaryAfterDeckChange(int firstIndex)
        {
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                var playerDataTable = playerData[teamSide];
                foreach (var kv in playerDataTable)
                {
                    PlayerData pd = kv.Value;
                    pd.playerTransform.gameObject.SetActive(false);
                }
                FOX3api.Deck deck = null;
                if (teamSide == MatchDef.TeamSide.Player)
                {
                    deck = MatchProxy.instance.GetChosenDeck();
                }
                else
                {
                    deck = MatchProxy.instance.GetOpponentDeck();
                }

                var positionTable = DeckProxy.instance.ConvertPlayerPositionIdToInvIds(deck);

                foreach (var kv in positionTable)
                {
                    int i = kv.Key;
                    playerDataTable[i].playerTransform.gameObject.SetActive(true);
                }

            }

            FOX3api.SimulationScenario simulationScenario = simulationScenarios[firstIndex];
            CreateTurnSummaryFromServer(firstIndex, simulationScenario);
            turnData[firstIndex][0].time = ConvertMatchTime(simulationScenario.time);
        }

        /// <summary>
        /// Sets the inventory id of every opponent in the current snapshot back to -1, so the next
        /// InventoryId read looks it up again in the opponent deck. It does nothing when the
        /// current scenario or turn is out of range.
        /// </summary>
        public void ResetPlayerInfoAfterOpponentSubstitution()
        {
            if (turnData != null && turnData.ContainsKey(currentScenario) && currentTurn < this.turnData[currentScenario].Length)
            {
                foreach (KeyValuePair<int, TurnSummary.PlayerInfo> kv in this.turnData[currentScenario][currentTurn].playerInfo[MatchDef.TeamSide.Opponent])
                {
                    TurnSummary.PlayerInfo pinfo = kv.Value;
                    pinfo.InventoryId = -1;
                }
            }

        }


        /// <summary>
        /// Builds every scenario from the stored match result and shows scenario 0 turn 0. It
        /// returns false, and CreateTurnSummary then falls back to the demo, when there is no
        /// result or no scenario list. In the second case turnData has already been cleared.
        /// </summary>
        public bool CreateTurnSummaryFromServer(bool isAddHalfTimeScene)
        {
            BaseDto bd = MatchProxy.instance.StartMatchOutDto;
            if (bd == null)
            {
                return false;
            }
            StartMatchOutDto smod = (StartMatchOutDto)bd;

            turnData.Clear();

            if (smod.scenarios == null)
            {
                return false;
            }

            for (int i = 0; i < smod.scenarios.Count; ++i)
            {
                CreateTurnSummaryFromServer(i);
            }

            CreateTimeSetting(smod);

            CreateJuegoSceneList(smod);


            CopyTurnData(0, 0); //すでに作成されているもの

            currentTurn = 0;
            currentScenario = 0;

            step = Step.Update;
            return true;
        }


        /// <summary>
        /// Projects point onto the segment and clamps to its ends. Example: segment (0,0,0) to
        /// (10,0,0) and point (4,0,3) gives a cosine of 0.8 and a projection length of 4, so
        /// (4,0,0). Point (-2,0,1) gives lineStart, and (12,0,0) gives lineEnd. A zero-length
        /// segment or a point on lineStart returns lineStart.
        /// </summary>
        Vector3 CalcClosestPoint(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
        {
            Vector3 finalPoint = (lineStart + lineEnd) * 0.5f;
            Vector3 v1 = point - lineStart;
            Vector3 v2 = lineEnd - lineStart;

            if (v1.magnitude == 0.0f || v2.magnitude == 0.0f)
                return lineStart;

            float kaku = Vector3.Dot(v1, v2) / (v1.magnitude * v2.magnitude);
            Vector3 v3 = v1.magnitude * kaku * v2.normalized;
            if (kaku < 0.0f)
            {
                finalPoint = lineStart;
            }
            else if (v3.magnitude > v2.magnitude)
            {
                finalPoint = lineEnd;
            }
            else
            {
                finalPoint = lineStart + v3;
            }

            return finalPoint;
        }

        /// <summary>
        /// For turns after the first, each player whose status has a matchup is moved onto the
        /// ball's path from the previous turn's ball point to this turn's. MA picks an interception
        /// point and times the run. MD runs at the ball, with the steal point found by sampling. A
        /// lost matchup records the steal on this turn's ball.
        /// </summary>
        void AdjustmentDefensePlayerPosition(int scenarioNo, int turnNo)
        {
            TurnData td = turnData[scenarioNo][turnNo];
            if (turnNo == 0)
            {
                return;
            }

            TurnData prevTd = turnData[scenarioNo][turnNo - 1];
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                Dictionary<int, PlayerInfo> playerTbl = td.playerInfo[teamSide];
                Dictionary<int, PlayerInfo> prevPlayerTbl = prevTd.playerInfo[teamSide];
                foreach (var kv in playerTbl)
                {
                    int id = kv.Key;
                    MatchUp mu = playerTbl[id].status.matchUp;
                    if (mu != null)
                    {
                        // If the previous turn ended in a steal, the ball's path starts from where
                        // it was stolen, not from its block position.
                        Vector3 ballPos = prevTd.ballInfo.pos;
                        if (prevTd.ballInfo.isSteal)
                        {
                            ballPos = prevTd.ballInfo.stealPos;
                        }
                        Vector3 ballNextPos = td.ballInfo.pos;
                        Vector3 myPos;
                        Vector3 crossOverPos;
                        float crossLength;
                        PlayerInfo overlapPlayer;

                        Vector3 vec;
                        float length;
                        Vector3 ballVec;
                        Vector3 finalPos;
                        float percent;
                        switch (mu.action)
                        {
                        // Example: a grounder from (0,0,0) to (12,0,0) with the defender
                        // previously at (5,0,4). The window becomes x 3 to 9, the closest point is
                        // (5,0,0), and iTweenPercent gives about 0.236. The defender therefore
                        // moves in about 0.28 seconds, when the eased ball passes.
                        case PlayerActionType.MA:
                            vec = ballNextPos - ballPos;
                            length = vec.magnitude;
                            percent = 1.0f;
                            finalPos = ballPos;
                            // The window only applies to passes longer than 2 × 3 = 6 units. Each
                            // end keeps 3 units free, so the defender never stands on the kicker
                            // or receiver.
                            if (length > defenseInterval * 2.0f)
                            {
                                ballVec = (ballNextPos - ballPos);
                                Vector3 packetPos0 = ballVec.normalized * defenseInterval + ballPos;
                                Vector3 packetPos1 = (-ballVec.normalized) * defenseInterval + ballNextPos;

                                // A grounder moves with ease-out in AdvanceTurnBall, so the timing
                                // is inverted through easeOutQuadValue. A lofted pass moves
                                // linearly along its arc, so the defender waits at the nearer
                                // window end and uses the linear fraction.
                                if (IsGrounderPass(ballVec.magnitude))
                                {
                                    finalPos = CalcClosestPoint(packetPos0, packetPos1, prevPlayerTbl[id].pos);
                                    percent = iTweenPercent(ballPos, ballNextPos, finalPos);
                                }
                                else
                                {
                                    Vector3 v30 = prevPlayerTbl[id].pos - packetPos0;
                                    float l0 = v30.magnitude;
                                    Vector3 v31 = prevPlayerTbl[id].pos - packetPos1;
                                    float l1 = v31.magnitude;
                                    if (l0 < l1)
                                    {
                                        finalPos = packetPos0;
                                    }
                                    else
                                    {
                                        finalPos = packetPos1;
                                    }

                                    percent = iTweenLinerPercent(ballPos, ballNextPos, finalPos);
                                }
                            }
                            else
                            {
                                // Short passes are met at their midpoint.
                                finalPos = (ballNextPos + ballPos) * 0.5f;
                                percent = iTweenPercent(ballPos, ballNextPos, finalPos);
                            }
                            playerTbl[id].pos = finalPos;//自キャラ

                            playerTbl[id].moveTime = turnTime * percent;

                            // Outcome Lose records the steal at the interception point with
                            // positionId -1. The next turn's ball path then starts there.
                            if (mu.outcome == Outcome.Lose)
                            {
                                td.ballInfo.isSteal = true;
                                td.ballInfo.stealPos = finalPos;
                                td.ballInfo.teamSide = teamSide;
                                td.ballInfo.positionId = -1;

                                //ボールが重なっている選手が居て、そいつがボールを止めた場合は、さらに特別な調整が必要
                                overlapPlayer = GetOverlapPlayer(teamSide, id, scenarioNo, turnNo);

                                // If another icon overlaps the interceptor, the interceptor is
                                // pushed out by the overlap depth toward where it came from.
                                if (overlapPlayer != null)
                                {
                                    Vector3 overlapAdjustPos = CalcOverlapOffset(prevPlayerTbl[id].pos, playerTbl[id].pos, overlapPlayer.pos);
                                    playerTbl[id].pos += overlapAdjustPos;
                                }
                            }

                            break;
                        // CalcStealPosition gives the run's end point, which overshoots the ball
                        // by 2 units, and the sampled point where runner and ball come closest.
                        // The runner uses the full turnTime. On Lose that closest point becomes
                        // the steal point together with its distance and fraction.
                        case PlayerActionType.MD:
                            percent = 0.0f;
                            CalcStealPosition(ballPos, ballNextPos, prevPlayerTbl[id].pos, out percent, out myPos, out crossOverPos, out crossLength);
                            playerTbl[id].pos = myPos;
                            playerTbl[id].moveTime = turnTime;
                            // steal motion
                            if (mu.outcome == Outcome.Lose)
                            {
                                td.ballInfo.isSteal = true;
                                td.ballInfo.stealPos = crossOverPos;
                                td.ballInfo.closeLength = crossLength;
                                td.ballInfo.rate = percent;
                                td.ballInfo.teamSide = teamSide;
                                td.ballInfo.positionId = id;
                            }
                            // If the runner ends on top of the player it marks, it is pushed back
                            // along its run. The closest approach is then found again on the new
                            // straight run, and the steal values are overwritten with it.
                            int targetId = mu.target;
                            MatchDef.TeamSide targetTeamSide = MatchDef.GetOtherTeamSide(teamSide);
                            var otherPlayerTbl = td.playerInfo[targetTeamSide];
                            if (IsOverlapIcon(otherPlayerTbl[targetId].pos, playerTbl[id].pos))
                            {
                                Vector3 overlapOffset = CalcOverlapOffset(prevPlayerTbl[id].pos, playerTbl[id].pos, kv.Value.pos);
                                playerTbl[id].pos += overlapOffset;
                                CalcClosestPosition(ballPos, ballNextPos, prevPlayerTbl[id].pos, playerTbl[id].pos, out percent, out crossOverPos, out crossLength);
                                td.ballInfo.stealPos = crossOverPos;
                                td.ballInfo.closeLength = crossLength;
                                td.ballInfo.rate = percent;
                            }

                            // Run direction for this turn, from the previous position to the final
                            // one.
                            td.ballInfo.dir = playerTbl[id].pos - prevPlayerTbl[id].pos;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Samples p from 0.1 up to 0.9 in steps of 0.05. At each p the runner heads for a point 2
        /// units past the eased ball position, and the p where runner and ball are closest wins.
        /// Example: runner at the origin and ball sample (4,0,3), 5 away, gives the target
        /// (5.6,0,4.2).
        /// </summary>
        void CalcStealPosition(Vector3 Bs, Vector3 Be, Vector3 Ps, out float rate, out Vector3 endPos, out Vector3 stealPos, out float closeLength)
        {
            closeLength = float.MaxValue;
            stealPos = Bs;
            endPos = Ps;
            rate = 0.0f;

            float overSize = 2.0f;
            for (float p = 0.1f; p <= 0.9f; p += 0.05f)
            {
                p = Mathf.Clamp01(p);
                Vector3 b = easeOutQuad(Bs, Be, p);
                Vector3 v0 = b - Ps;
                float l0 = v0.magnitude;
                Vector3 pe = Vector3.zero;
                if (l0 > 0.0f)
                {
                    pe = Ps + v0 + v0.normalized * overSize;
                }
                else
                {
                    pe = Ps;
                }

                Vector3 p0 = easeOutQuad(Ps, pe, p);
                Vector3 v1 = b - p0;
                float l1 = v1.magnitude;

                if (l1 < closeLength)
                {
                    closeLength = l1;
                    stealPos = p0;
                    endPos = pe;
                    rate = p;
                }
            }
        }

        /// <summary>
        /// Same sampling as CalcStealPosition, but the runner's path Ps to Pe is given instead of
        /// aimed at the ball.
        /// </summary>
        void CalcClosestPosition(Vector3 Bs, Vector3 Be, Vector3 Ps, Vector3 Pe, out float rate, out Vector3 stealPos, out float closeLength)
        {
            closeLength = float.MaxValue;
            stealPos = Bs;
            rate = 0.0f;

            for (float p = 0.1f; p <= 0.9f; p += 0.05f)
            {
                p = Mathf.Clamp01(p);
                Vector3 b = easeOutQuad(Bs, Be, p);
                Vector3 p0 = easeOutQuad(Ps, Pe, p);
                Vector3 v1 = b - p0;
                float l1 = v1.magnitude;

                if (l1 < closeLength)
                {
                    closeLength = l1;
                    stealPos = p0;
                    rate = p;
                }
            }
        }

        /// <summary>
        /// Fraction of the way along the larger axis. Example: start x 0, end x 12, target x 9
        /// gives 0.75. The MA caller only uses it for passes longer than 6, so the divisor is not
        /// zero.
        /// </summary>
        float iTweenLinerPercent(Vector3 start, Vector3 end, Vector3 targetPos)
        {
            float retPercent = 0.0f;
            float diffX = Mathf.Abs(start.x - end.x);
            float diffZ = Mathf.Abs(start.z - end.z);
            if (diffX > diffZ)
            {
                retPercent = Mathf.Abs(targetPos.x - start.x) / diffX;
            }
            else
            {
                retPercent = Mathf.Abs(targetPos.z - start.z) / diffZ;
            }
            retPercent = Mathf.Clamp01(retPercent);
            return retPercent;
        }

        /// <summary>
        /// Time fraction at which an ease-out tween along the larger axis reaches the target,
        /// clamped to 0 to 1.
        /// </summary>
        float iTweenPercent(Vector3 start, Vector3 end, Vector3 targetPos)
        {
            float retPercent = 0.0f;
            float diffX = Mathf.Abs(start.x - end.x);
            float diffZ = Mathf.Abs(start.z - end.z);
            if (diffX > diffZ)
            {
                retPercent = easeOutQuadValue(start.x, end.x, targetPos.x);
            }
            else
            {
                retPercent = easeOutQuadValue(start.z, end.z, targetPos.z);
            }
            retPercent = Mathf.Clamp01(retPercent);
            return retPercent;
        }

        /// <summary>
        /// For turns after the first, each player not yet grouped whose status block changed since
        /// the previous turn triggers a spread of everyone now in that block.
        /// </summary>
        void AdjustmentPlayerPosition(int scenarioNo, int turnNo)
        {
            TurnData td = turnData[scenarioNo][turnNo];
            if (turnNo == 0)
            {
                return;
            }

            TurnData prevTd = turnData[scenarioNo][turnNo - 1];

            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                Dictionary<int, PlayerInfo> currentTeamPlayerInfoTable = td.playerInfo[teamSide];
                Dictionary<int, PlayerInfo> prevTeamPlayerInfoTable = prevTd.playerInfo[teamSide];
                foreach (var kv in currentTeamPlayerInfoTable)
                {
                    int positionId = kv.Key;
                    var currentPlayerInfo = currentTeamPlayerInfoTable[positionId];
                    var prevPlayerInfo = prevTeamPlayerInfoTable[positionId];
                    if (currentPlayerInfo.isAdjust)
                    {
                        continue;
                    }

                    if (currentPlayerInfo.status.x != prevPlayerInfo.status.x || currentPlayerInfo.status.y != prevPlayerInfo.status.y)
                    {
                        AdjustSameBlock(td, prevTd, currentPlayerInfo.status.x, currentPlayerInfo.status.y);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the ungrouped players of both teams in block (x,y), marks them grouped, and
        /// leaves if fewer than two. Otherwise each player's new position is its previous-turn
        /// offset from the block centre, scaled down so the farthest previous offset lands on the
        /// block edge. Players doing GOALKEEPING, PK, RP or CC keep their positions.
        /// </summary>
        void AdjustSameBlock(TurnData td, TurnData prevTd, int x, int y)
        {
            Dictionary<int, PlayerInfo> infoDataTbl = new Dictionary<int, PlayerInfo>();
            Dictionary<int, PlayerInfo> prevInfoDataTbl = new Dictionary<int, PlayerInfo>();

            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                Dictionary<int, PlayerInfo> playerTbl = td.playerInfo[teamSide];
                Dictionary<int, PlayerInfo> prevPlayerTbl = prevTd.playerInfo[teamSide];
                foreach (var kv in playerTbl)
                {
                    int id = kv.Key;
                    PlayerStatus status = playerTbl[id].status;
                    if (playerTbl[id].isAdjust == false)
                    {
                        if (status.x == x && status.y == y)
                        {
                            infoDataTbl[id] = playerTbl[id];
                            prevInfoDataTbl[id] = prevPlayerTbl[id];
                            playerTbl[id].isAdjust = true;
                        }
                    }
                }
            }
            if (infoDataTbl.Count < 2)
            {
                return;
            }

            VectorInt2 v2 = new VectorInt2(y, x);
            Vector3 blockCenterPos = GetVector3(v2);
            Vector3 maxsa = Vector3.zero;

            //単純計算、ブロック範囲を超えていたら範囲内に侵入。前と比べて超えるかどうかではない。


            foreach (var vkv in prevInfoDataTbl)
            {
                PlayerInfo inf0 = vkv.Value;
                Vector3 pos0 = inf0.pos;
                maxsa.x = Mathf.Max(Mathf.Abs(pos0.x - blockCenterPos.x), maxsa.x);
                maxsa.z = Mathf.Max(Mathf.Abs(pos0.z - blockCenterPos.z), maxsa.z);
            }

            Vector3 scale = Vector3.one;

            // Example: half a column is about 3.493. If the farthest previous x offset is 7,
            // scale.x is about 0.499, so 7 maps to 3.493 and 2 maps to about 1.0. When every
            // offset is inside half a block, the scale stays 1 and previous positions are reused.
            if (maxsa.x > blockSizeX * 0.5f)
            {
                scale.x = (blockSizeX * 0.5f) / maxsa.x;
            }
            if (maxsa.z > blockSizeZ * 0.5f)
            {
                scale.z = (blockSizeZ * 0.5f) / maxsa.z;
            }

            foreach (var kv in infoDataTbl)
            {
                int id = kv.Key;

                PlayerInfo info = infoDataTbl[id];
                PlayerInfo prevInfo = prevInfoDataTbl[id];

                Vector3 pos0 = prevInfo.pos;
                if (info.status.active != null)
                {
                    switch (info.status.active.action)
                    {
                    case FOX3api.PlayerActionType.GOALKEEPING:
                    case FOX3api.PlayerActionType.PK:
                    case FOX3api.PlayerActionType.RP:
                    case FOX3api.PlayerActionType.CC:
                        continue;
                    }
                }
                info.pos.x = (pos0.x - blockCenterPos.x) * scale.x + blockCenterPos.x;
                info.pos.z = (pos0.z - blockCenterPos.z) * scale.z + blockCenterPos.z;
            }
        }

        /// <summary>
        /// Runs the same-block pass over every scenario and turn of the stored match result.
        /// Players already marked isAdjust are skipped.
        /// </summary>
        void AdjustmentPlayerPosition()
        {
            FOX3api.BaseDto bd = MatchProxy.instance.StartMatchOutDto;
            FOX3api.StartMatchOutDto smod = (FOX3api.StartMatchOutDto)bd;
            for (int i = 0; i < smod.scenarios.Count; ++i)
            {
                FOX3api.SimulationScenario ss = smod.scenarios[i];
                for (int j = 0; j < ss.turns.Count; ++j)
                {
                    AdjustmentPlayerPosition(i, j);
                }
            }
        }

        /// <summary>
        /// Places the ball and every player listed in one snapshot, activating their slots. Slots
        /// not listed keep their previous active state and position.
        /// </summary>
        public void CopyTurnData(int scenarioNo, int turnNo)
        {
            TurnData td = turnData[scenarioNo][turnNo];
            ballTransform.localPosition = td.ballInfo.pos;

            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                foreach (var vkv in td.playerInfo[teamSide])
                {
                    PlayerInfo data = vkv.Value;
                    PlayerData pd = playerData[teamSide][data.positionId];
                    pd.playerTransform.gameObject.SetActive(true);
                    pd.playerTransform.localPosition = vkv.Value.pos;
                    pd.summaryPlayer.SetCurrentPlayerInfo(data);
                }
            }
        }

        /// <summary>
        /// Demo fallback with 10 turns in scenario 0. Turn 0 is the reset formation, and each later
        /// turn moves the ball by up to 14 and players by up to 7 from the turn before, snapped to
        /// block centres. Demo snapshots have no status, matchups or time.
        /// </summary>
        public void CreateTurnSummary(bool isAddHalfTimeScene)
        {
            if (CreateTurnSummaryFromServer(isAddHalfTimeScene))
            {
                return;
            }

            turnData.Clear();
            turnData[0] = new TurnData[turnNum];

            for (int i = 0; i < turnNum; ++i)
            {
                TurnData td = new TurnData();

                td.ballInfo = new BallInfo();

                td.playerInfo = new Dictionary<MatchDef.TeamSide, Dictionary<int, PlayerInfo>>();
                td.playerInfo[MatchDef.TeamSide.Player] = new Dictionary<int, PlayerInfo>();
                td.playerInfo[MatchDef.TeamSide.Opponent] = new Dictionary<int, PlayerInfo>();
                if (i == 0)
                {
                    ResetPos(td);
                }
                else
                {
                    TurnData prevTd = turnData[0][i - 1];
                    RandomMove(td, prevTd);
                }
                turnData[0][i] = td;
            }

            currentTurn = 0;
            currentScenario = 0;

            step = Step.Update;
        }

        void RandomMove(TurnData td, TurnData prevTd)
        {
            float range = 14;

            float value = UnityEngine.Random.Range(-range, range);
            float value1 = UnityEngine.Random.Range(-range, range);
            Vector3 ballmove = new Vector3(value, 0, value1);

            td.ballInfo = new BallInfo();
            td.ballInfo.pos = prevTd.ballInfo.pos + ballmove;

            td.ballInfo.pos = GetBlockCenter(td.ballInfo.pos);

            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                for (int i = 0; i < playerNum; ++i)
                {
                    float range0 = 7;

                    float value0 = UnityEngine.Random.Range(-range0, range0);
                    float value00 = UnityEngine.Random.Range(-range0, range0);
                    Vector3 plmove = new Vector3(value0, 0, value00);
                    td.playerInfo[teamSide][i] = new PlayerInfo();
                    td.playerInfo[teamSide][i].pos = prevTd.playerInfo[teamSide][i].pos + plmove;

                    td.playerInfo[teamSide][i].pos = GetBlockCenter(td.playerInfo[teamSide][i].pos);
                }
            }
        }

        /// <summary>
        /// Moves to turn 0 of the next scenario, resuming tweens first, and returns true. From the
        /// last scenario it steps currentScenario once to maxScenario and returns false; later
        /// calls leave it there.
        /// </summary>
        public bool AdvanceScenario()
        {
            if (currentScenario < maxScenario - 1)
            {
                SetPause(false);
                currentTurn = 0;
                currentScenario++;
                CopyTurnData(currentScenario, currentTurn);
                return true;
            }
            else
            {
                if (currentScenario < maxScenario)
                {
                    currentScenario++;
                }
                return false;
            }
        }

        /// <summary>
        /// Passes shorter than 30% of the field width, about 20.34 units, count as ground passes.
        /// </summary>
        public bool IsGrounderPass(float length)
        {
            if (length < fieldSize.z * 0.3f)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Length is measured from the ball's current object position, not from the previous
        /// snapshot. Longer passes, except RP, follow a three-point path lifted to height 5 at the
        /// midpoint with linear easing; the rest move straight with ease-out. Every ball move lasts
        /// turnTime.
        /// </summary>
        void AdvanceTurnBall(TurnData prevTd, TurnData td)
        {
            Hashtable args = new Hashtable();
            float length = (ballTransform.localPosition - td.ballInfo.pos).magnitude;
            if (!IsGrounderPass(length) && td.ballInfo.param != FOX3api.PlayerActionType.RP)
            {
                List<Vector3> vectorList = new List<Vector3>();
                vectorList.Add(ballTransform.localPosition);
                Vector3 vec = (td.ballInfo.pos + ballTransform.localPosition) * 0.5f;
                vec.y = 5.0f;
                vectorList.Add(vec);
                vectorList.Add(td.ballInfo.pos);

                Vector3[] bezPath = vectorList.ToArray();

                args.Add("path", bezPath);
                args.Add("time", turnTime);
                args.Add("easetype", "linear");
                args.Add("movetopath", false);
            }
            else
            {
                args.Add("position", (td.ballInfo.pos));
                args.Add("easetype", easeType);
                args.Add("time", turnTime);
            }

            // iTween sends OnComplete and OnUpdate by name to components on the ball object. The
            // update parameter is the displacement still to cover at start.
            args.Add("islocal", true);
            args.Add("oncomplete", "OnComplete");
            args.Add("oncompletetarget", ballTransform.gameObject);
            args.Add("oncompleteparams", "test");

            args.Add("onupdate", "OnUpdate");
            args.Add("onupdatetarget", ballTransform.gameObject);
            args.Add("onupdateparams", (td.ballInfo.pos - ballTransform.localPosition));

            iTween.MoveTo(ballTransform.gameObject, args);
        }

        /// <summary>
        /// Starts one tween per listed player toward its snapshot position, lasting its own
        /// moveTime. The player's matchup, or the string "dummy", goes to the slot's OnComplete.
        /// The SummaryPlayer gets the new info when the move starts, not when it ends.
        /// </summary>
        void AdvanceTurnPlayer(MatchDef.TeamSide teamSide, TurnData prevTd, TurnData td)
        {
            foreach (var kv in td.playerInfo[teamSide])
            {
                PlayerInfo info = kv.Value;
                PlayerData pd = playerData[teamSide][info.positionId];
                Hashtable args = new Hashtable();
                args.Add("position", (info.pos));
                args.Add("isLocal", true);
                args.Add("easetype", easeType);
                args.Add("time", info.moveTime);
                MatchupData data = td.playerInfo[teamSide][kv.Key].matchupData;

                args.Add("oncomplete", "OnComplete");
                args.Add("oncompletetarget", pd.playerTransform.gameObject);
                if (data != null)
                {
                    args.Add("oncompleteparams", data);
                }
                else
                {
                    args.Add("oncompleteparams", "dummy");
                }

                args.Add("onupdate", "OnUpdate");
                args.Add("onupdatetarget", pd.playerTransform.gameObject);
                args.Add("onupdateparams", "dummy");

                iTween.MoveTo(pd.playerTransform.gameObject, args);
                pd.summaryPlayer.SetCurrentPlayerInfo(info);
            }
        }

        /// <summary>
        /// True when targetPos is closer than 3 units to any mark position.
        /// </summary>
        bool IsInAreaMarkArea(List<Vector3> markPlayerPos, Vector3 targetPos)
        {
            foreach (Vector3 markPos in markPlayerPos)
            {
                float length = (markPos - targetPos).magnitude;
                if (length < defenseInterval)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rotates the target about basePos by angleY, up to six times, until it leaves every mark
        /// area. If it is still inside after six turns, the last rotated point is returned anyway.
        /// For example, with 30 degrees per turn it sweeps at most 180 degrees.
        /// </summary>
        Vector3 SearchMoveTargetCandidate(Vector3 basePos, List<Vector3> markPlayerPos, Vector3 targetPos, float angleY)
        {
            for (int a = 0; a < 6; ++a)
            {
                if (IsInAreaMarkArea(markPlayerPos, targetPos))
                {
                    Vector3 v0 = (targetPos - basePos);
                    Quaternion q = Quaternion.Euler(new Vector3(0, angleY, 0));
                    v0 = q * v0;
                    targetPos = basePos + v0;
                }
                else
                {
                    break;
                }
            }
            return targetPos;
        }

        /// <summary>
        /// Returns false at the last turn or while moving or paused. Otherwise it clears the flags,
        /// advances currentTurn, starts the ball and player tweens from the finished snapshot
        /// toward the next, and enters Move.
        /// </summary>
        public bool AdvanceTurn()
        {
            if (currentTurn >= turnData[currentScenario].Length - 1)
            {
                return false;
            }
            if (IsMove())
            {
                return false;
            }

            ClearMoveFinish();

            TurnData prevTd = turnData[currentScenario][currentTurn];
            currentTurn++;
            TurnData td = turnData[currentScenario][currentTurn];

            AdvanceTurnBall(prevTd, td);
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                AdvanceTurnPlayer(teamSide, prevTd, td);
            }

            step = Step.Move;

            return true;
        }

        /// <summary>
        /// When the immediate-finish setting is on, any turn past 0 counts as finished. A missing
        /// scenario also counts as finished.
        /// </summary>
        public bool IsFinishTurn()
        {
            if (GameConfig.juegoMatchConfig.isFinisuSummaryImmediate)
            {
                if (currentTurn > 0)
                {
                    return true;
                }
            }
            if (!turnData.ContainsKey(currentScenario))
            {
                return true;
            }
            return currentTurn == turnData[currentScenario].Length - 1;
        }

        /// <summary>
        /// A paused tween counts as moving, so AdvanceTurn cannot start a turn while paused.
        /// </summary>
        public bool IsMove()
        {
            if (IsPause())
            {
                return true;
            }
            return step == Step.Move;
        }


        /// <summary>
        /// Offsets to the field corner, divides by block size and clamps, so positions off the
        /// field snap to edge blocks. Example: x 10 gives 62.4 / 6.987 = 8.93, so column 8. x 60
        /// gives 16.09, clamped to 14.
        /// </summary>
        static public VectorInt2 GetBlockVectorInt2(Vector3 p3d)
        {
            float x = p3d.x + fieldSize.x * 0.5f;
            float z = p3d.z + fieldSize.z * 0.5f;

            VectorInt2 p2d = new VectorInt2();

            p2d.x = (int)(x / blockSizeX);
            p2d.x = Mathf.Clamp(p2d.x, 0, divX - 1);

            p2d.z = (int)(z / blockSizeZ);
            p2d.z = Mathf.Clamp(p2d.z, 0, divZ - 1);

            return p2d;
        }

        /// <summary>
        /// Same mapping on the 5 × 5 grid.
        /// </summary>
        static public VectorInt2 GetLargeBlockVectorInt2(Vector3 p3d)
        {
            float x = p3d.x + fieldSize.x * 0.5f;
            float z = p3d.z + fieldSize.z * 0.5f;

            VectorInt2 p2d = new VectorInt2();

            p2d.x = (int)(x / largeBlockSizeX);
            p2d.x = Mathf.Clamp(p2d.x, 0, largeDivX - 1);

            p2d.z = (int)(z / largeBlockSizeZ);
            p2d.z = Mathf.Clamp(p2d.z, 0, largeDivZ - 1);

            return p2d;
        }

        /// <summary>
        /// Centre of a block in local coordinates, with y left at 0. Column 7 and row 7 give
        /// (0,0,0).
        /// </summary>
        Vector3 GetVector3(VectorInt2 p2d)
        {
            return new Vector3()
            {
                x = p2d.x * blockSizeX + blockSizeX * 0.5f - fieldSize.x * 0.5f,
                z = p2d.z * blockSizeZ + blockSizeZ * 0.5f - fieldSize.z * 0.5f
            };
        }

        /// <summary>
        /// Snaps a position to its block centre. For example, x 10 becomes column 8, whose centre
        /// is about 6.987.
        /// </summary>
        Vector3 GetBlockCenter(Vector3 p)
        {
            VectorInt2 v0 = GetBlockVectorInt2(p);
            p = GetVector3(v0);
            return p;
        }

        /// <summary>
        /// Returns the current scenario's group list, or null when it is missing, empty, or nothing
        /// is stored.
        /// </summary>
        public List<FOX3api.GroupKadai> GetGroupKadais()
        {
            if (simulationScenarios.Count > 0)
            {
                List<GroupKadai> groupKadais = simulationScenarios[currentScenario].groupKadais;
                if (groupKadais == null || groupKadais.Count == 0)
                {
                    return null;
                }

                return groupKadais;
            }

            return null;
        }

        /// <summary>
        /// Returns null for an out-of-range scenario or an empty list. Exceptions are logged and
        /// also become null.
        /// </summary>
        public List<FOX3api.OpponentSub> GetOpponentSubs()
        {
            if (simulationScenarios.Count <= 0 || currentScenario >= simulationScenarios.Count)
            {
                return null;
            }
            try
            {
                List<OpponentSub> opponentSubs = simulationScenarios[currentScenario].opponentSubs;
                if (opponentSubs == null || opponentSubs.Count == 0)
                {
                    return null;
                }

                return opponentSubs;
            }
            catch (System.Exception e)
            {
                Torravan.DebugUtils.LogError(e.ToString(), Torravan.DebugUtils.Hockey.SEND_ALWAYS);
                return null;
            }
        }

        /// <summary>
        /// Side owning the final turn of the current scenario.
        /// </summary>
        public MatchDef.TeamSide GetLastTurnSide()
        {
            TurnData td = turnData[currentScenario][turnData[currentScenario].Length - 1];
            return td.teamSide;
        }

        /// <summary>
        /// Walks back from the scenario before the current one to the first whose turn 0 is not an
        /// empty placeholder. If none is found it asserts and returns -1.
        /// </summary>
        public int GetSubstitutedScenarioId()
        {
            for (int scenarioId = currentScenario - 1; 0 <= scenarioId; scenarioId--)
            {
                if (!turnData[scenarioId][0].IsEmpty())
                {
                    return scenarioId;
                }
            }
            Torravan.DebugUtils.Assert(false, "Unknown substituted scenario id", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
            return -1;
        }

        /// <summary>
        /// Any lookup failure is logged and reported as the Player side.
        /// </summary>
        public MatchDef.TeamSide GetCurrentTurnSide()
        {
            try
            {
                return turnData[currentScenario][currentTurn].teamSide;
            }
            catch (System.Exception e)
            {
                Torravan.DebugUtils.LogError(e.ToString(), Torravan.DebugUtils.Hockey.SEND_ALWAYS);
                return MatchDef.TeamSide.Player;
            }
        }

        /// <summary>
        /// Searches turn 0 of the current scenario on the side that owns it. Returns null and logs
        /// when no holder flag was set there.
        /// </summary>
        public PlayerInfo GetCurrentSceneStartingBallHolder()
        {
            TurnData td = turnData[currentScenario][0];
            foreach (var kv in td.playerInfo[td.teamSide])
            {
                PlayerInfo pif = kv.Value;
                if (pif.isBallHolder)
                {
                    return pif;
                }
            }
            Torravan.DebugUtils.LogError("unknown ball holder", Torravan.DebugUtils.Hockey.SEND_ALWAYS);
            return null;

        }

        public FOX3api.Telop GetCurrentSceneTelop()
        {
            if (simulationScenarios.Count > 0 && currentScenario < simulationScenarios.Count)
            {
                return simulationScenarios[currentScenario].telop;
            }
            return Telop.created;
        }

        /// <summary>
        /// Accepts currentScenario equal to the stored count, so it still works after
        /// AdvanceScenario has stepped past the last scenario.
        /// </summary>
        public FOX3api.Telop GetPreviousSceneTelop()
        {
            if (simulationScenarios.Count > 0 && 1 <= currentScenario && currentScenario <= simulationScenarios.Count)
            {
                return simulationScenarios[currentScenario - 1].telop;
            }
            return Telop.created;
        }

        /// <summary>
        /// Ids stored on turn 0, or null when the scenario had none.
        /// </summary>
        public List<int> GetCurrentSceneNavigatorDetails()
        {
            return turnData[currentScenario][0].navigatorDetailIds;
        }

        /// <summary>
        /// Rounded up to a whole percent. For example, 3 of 7 points gives 42.86, so 43.
        /// </summary>
        public int GetCurrentChanceGaugeRate(MatchDef.TeamSide side)
        {
            Gauge g = turnData[currentScenario][currentTurn].chanceGauge;
            if (side == MatchDef.TeamSide.Player)
                return Mathf.CeilToInt(g.userPoints * 100.0f / g.maxPoints);
            else
                return Mathf.CeilToInt(g.opponentPoints * 100.0f / g.maxPoints);
        }

        /// <summary>
        /// True when any player of that side in the current snapshot has a matchup with raw data.
        /// </summary>
        public bool HasMatchUpData(MatchDef.TeamSide side)
        {
            foreach (var pair in turnData[currentScenario][currentTurn].playerInfo[side])
            {
                TurnSummary.PlayerInfo playerInfo = pair.Value;

                if (playerInfo.matchupData != null && playerInfo.matchupData.matchUp != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasMatchUpDataBothTeam()
        {
            return HasMatchUpData(MatchDef.TeamSide.Player) || HasMatchUpData(MatchDef.TeamSide.Opponent);
        }

        /// <summary>
        /// Pauses or resumes every tween under both team parents and the ball, including children.
        /// </summary>
        public void SetPause(bool flag)
        {
            foreach (MatchDef.TeamSide teamSide in Enum.GetValues(typeof(MatchDef.TeamSide)))
            {
                GameObject go = playerParent[teamSide];
                if (flag)
                {
                    iTween.Pause(go, true);
                }
                else
                {
                    iTween.Resume(go, true);
                }
            }
            GameObject ballGo = ballTransform.gameObject;
            if (flag)
            {
                iTween.Pause(ballGo, true);
            }
            else
            {
                iTween.Resume(ballGo, true);
            }
        }

        /// <summary>
        /// Only the ball's iTween component is checked. Without one, nothing counts as paused.
        /// </summary>
        public bool IsPause()
        {
            GameObject ballGo = ballTransform.gameObject;
            var comp = ballGo.GetComponent<iTween>();
            if (comp)
            {
                return comp.isPaused;
            }
            return false;
        }

        /// <summary>
        /// Plays a short 0.3 second reaction when the matchup is not a Win. The opposing player is
        /// taken from the other team than the turn's side, using the id stored on the matchup. For
        /// MD and MA the ball flies to that player and the player holds its spot; otherwise the
        /// ball drops to the ground where it is and the player runs to it. Both completion flags
        /// are lowered first.
        /// </summary>
        public void MoveMatchupPlayer(MatchupData matchupData)
        {
            if (matchupData.matchUp.outcome == Outcome.Win)
            {
                return;
            }

            PlayerInfo playerEnemy = null;
            MatchDef.TeamSide teamSide;
            if (matchupData.turnData.teamSide == MatchDef.TeamSide.Player)
            {
                teamSide = MatchDef.TeamSide.Opponent;
                playerEnemy = matchupData.turnData.playerInfo[MatchDef.TeamSide.Opponent][matchupData.opponentPositionId];
            }
            else
            {
                teamSide = MatchDef.TeamSide.Player;
                playerEnemy = matchupData.turnData.playerInfo[MatchDef.TeamSide.Player][matchupData.playerPositionId];

            }
            float time = 0.3f;


            Vector3 ball = ballTransform.localPosition;
            ball.y = 0.0f;

            SetBallMoveFinish(false);
            Hashtable ballMoveArgs = new Hashtable();

            if (matchupData.matchUp.action == PlayerActionType.MD || matchupData.matchUp.action == PlayerActionType.MA)
            {
                ballMoveArgs.Add("position", (playerEnemy.pos));
            }
            else
            {
                ballMoveArgs.Add("position", (ball));
            }
            ballMoveArgs.Add("easetype", easeType);
            ballMoveArgs.Add("time", time);
            ballMoveArgs.Add("islocal", true);
            ballMoveArgs.Add("oncomplete", "OnCompleteMatchup");
            ballMoveArgs.Add("oncompletetarget", ballTransform.gameObject);
            ballMoveArgs.Add("oncompleteparams", "test");
            iTween.MoveTo(ballTransform.gameObject, ballMoveArgs);

            PlayerInfo enemyInfo = playerEnemy;
            SetPlayerMoveFinish(teamSide, enemyInfo.positionId, false);
            PlayerData pd = playerData[teamSide][enemyInfo.positionId];

            Hashtable enemyMoveArgs = new Hashtable();
            if (matchupData.matchUp.action == PlayerActionType.MD || matchupData.matchUp.action == PlayerActionType.MA)
            {
                enemyMoveArgs.Add("position", (enemyInfo.pos));
            }
            else
            {
                enemyMoveArgs.Add("position", (ball));
            }
            enemyMoveArgs.Add("isLocal", true);
            enemyMoveArgs.Add("easetype", easeType);
            enemyMoveArgs.Add("time", time);
            enemyMoveArgs.Add("oncomplete", "OnComplete");
            enemyMoveArgs.Add("oncompletetarget", pd.playerTransform.gameObject);
            enemyMoveArgs.Add("oncompleteparams", "matchup dummy");
            iTween.MoveTo(pd.playerTransform.gameObject, enemyMoveArgs);
        }

        /// <summary>
        /// With the summary matchup break setting on, it logs and breaks before forwarding to the
        /// registered callback.
        /// </summary>
        public void Callback(MatchupData matchupData)
        {
            if (GameConfig.juegoMatchConfig.isSummaryMatchupBreak)
            {
                Torravan.DebugUtils.LogAndBreak("Matchup Break !!");
            }
            if (callback != null)
            {
                callback(matchupData);
            }
        }

        /// <summary>
        /// Ease-out curve from start to end. Example: value 0.5 gives 0.5 × 1.5 = 0.75 of the way.
        /// </summary>
        Vector3 easeOutQuad(Vector3 start, Vector3 end, float value)
        {
            end -= start;
            return -end * value * (value - 2) + start;
        }

        /// <summary>
        /// Inverts easeOutQuad for one axis by solving t² - 2t + d = 0, where d is the covered
        /// fraction. Example: start 0, end 12, target 5 gives d of about 0.417, and the roots are
        /// about 1.764 and 0.236, so it returns 0.236. A target behind start gives 0, and one at or
        /// past end gives 1.
        /// </summary>
        float easeOutQuadValue(float start, float end, float p)
        {
            float c = end - start;
            if (c == 0.0f)
            {
                return 0.0f;
            }

            float target = p - start;
            if ((c * target) < 0.0f)
            {
                return 0.0f;
            }
            else if (Mathf.Abs(c) <= Mathf.Abs(target))
            {
                return 1.0f;
            }

            float a = 1.0f;
            float b = -2.0f;

            float d = (float)(p - start) / (float)(c);
            float D = b * b - 4.0f * a * d;
            if (D < 0.0f)
            {
                return 0.0f;
            }
            float sD = Mathf.Sqrt(D);
            float p0 = (-b + sD) / (2.0f * a);
            float p1 = (-b - sD) / (2.0f * a);

            if ((p0 >= 0.0f && p0 <= 1.0f) && (p1 >= 0.0f && p1 <= 1.0f))
            {
                if (Mathf.Abs(p - start) < Mathf.Abs(c))
                {
                    if (p0 < p1)
                    {
                        return p0;
                    }
                    else
                    {
                        return p1;
                    }
                }
                else
                {
                    if (p0 < p1)
                    {
                        return p1;
                    }
                    else
                    {
                        return p0;
                    }
                }
            }
            if (p0 >= 0.0f && p0 <= 1.0f) return p0;
            if (p1 >= 0.0f && p1 <= 1.0f) return p1;
            return 0.0f;
        }

        /// <summary>
        /// First scenario index whose turn 0 is not a placeholder, assuming keys 0 to Count-1, or
        /// -1 when all are empty.
        /// </summary>
        public int GetInitialTurnScenarioIndex()
        {
            for (int i = 0; i < this.turnData.Count; ++i)
            {
                if (!this.turnData[i][0].IsEmpty())
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Largest camera depth among active slots of one team. It is float.MinValue when none are
        /// active, so the ball then decides.
        /// </summary>
        float GetFarPlayerPositionZ(MatchDef.TeamSide teamSide)
        {
            Camera cam = SingletonMono<JuegoMatch.MatchSummary.SummaryRailCamera>.instance.currentCamera;
            float farZ = float.MinValue;
            foreach (var pair in playerData[teamSide])
            {
                PlayerData data = pair.Value;
                if (data.playerTransform.gameObject.activeSelf)
                {
                    Vector3 screenPos = cam.WorldToScreenPoint(data.playerTransform.position);
                    farZ = Mathf.Max(farZ, screenPos.z);
                }
            }
            return farZ;
        }

        const float minShadowDistance = 10.0f;
        const float maxShadowDistance = 150.0f;
        const float marginShadowDistance = 5.0f;
        /// <summary>
        /// Sets shadow distance to the farthest depth among players and ball plus 5, clamped to 10
        /// to 150. For example, a depth of 60 gives 65, 3 gives 10 and 200 gives 150. It skips the
        /// update when there is no rail camera.
        /// </summary>
        void UpdateShadowDistance()
        {
            if (SingletonMono<JuegoMatch.MatchSummary.SummaryRailCamera>.instance == null)
            {
                return;
            }
            float playerZ = GetFarPlayerPositionZ(MatchDef.TeamSide.Player);
            float opponentZ = GetFarPlayerPositionZ(MatchDef.TeamSide.Opponent);
            float ballZ = 0.0f;

            Vector3 worldBallPos = ballTransform.position;
            worldBallPos.z = 0.0f; // must set floor position

            Camera cam = SingletonMono<JuegoMatch.MatchSummary.SummaryRailCamera>.instance.currentCamera;

            Vector3 ballScreenPos = cam.WorldToScreenPoint(worldBallPos);
            ballZ = ballScreenPos.z;

            // recalc shadow distance
            float shadowDistance = Mathf.Max(Mathf.Max(playerZ, opponentZ), ballZ);
            shadowDistance += marginShadowDistance;
            shadowDistance = Mathf.Clamp(shadowDistance, minShadowDistance, maxShadowDistance);
            QualitySettings.shadowDistance = shadowDistance;
        }

        /// <summary>
        /// Writes the turns of scenario 1 into the current scenario just after the current turn,
        /// overwriting and then appending, and copies its focus sequence. Example: current turn 2,
        /// five existing turns and four source turns replace turns 3 and 4 and append two, giving
        /// seven. The stored match result is changed in place, then the scenario is rebuilt.
        /// </summary>
        public void TestRecreateAbilitySummary()
        {
            int createScenarioId = 1;
            int srcOffset = 0;

            BaseDto bd = MatchProxy.instance.StartMatchOutDto;
            StartMatchOutDto smod = (StartMatchOutDto)bd;

            FOX3api.SimulationScenario srcScenario = smod.scenarios[createScenarioId];

            int dstScenarioIndex = this.currentScenario;
            int offset = currentTurn + 1;

            FOX3api.SimulationScenario ss = smod.scenarios[dstScenarioIndex];

            ss.focusSequence = srcScenario.focusSequence;

            List<FOX3api.SimulationTurn> turns = new List<SimulationTurn>();
            for (int i = 0; i < ss.turns.Count; ++i)
            {
                turns.Add(ss.turns[i]);
            }
            for (int i = srcOffset; i < srcScenario.turns.Count; ++i)
            {
                if (offset < ss.turns.Count)
                {
                    turns[offset] = srcScenario.turns[i];
                }
                else
                {
                    turns.Add(srcScenario.turns[i]);
                }
                offset++;
            }

            ss.turns = turns;

            CreateTurnSummaryFromServer(dstScenarioIndex, ss);
        }

        /// <summary>
        /// Copies the scenario's fields into a new object with a new turn list. The list holds the
        /// same turn objects, so editing a turn changes both.
        /// </summary>
        private FOX3api.SimulationScenario CloneSimulationScenario(FOX3api.SimulationScenario src)
        {
            FOX3api.SimulationScenario ret = new SimulationScenario();

            ret.focusSequence = src.focusSequence;
            ret.fullTime = src.fullTime;
            ret.groupKadais = src.groupKadais;
            ret.id = src.id;
            ret.opponentSubs = src.opponentSubs;
            ret.telop = src.telop;
            ret.time = src.time;

            ret.turns = new List<SimulationTurn>();
            for (int i = 0; i < src.turns.Count; ++i)
            {
                ret.turns.Add(src.turns[i]);
            }

            return ret;
        }
    }
}
