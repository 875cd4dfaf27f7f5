/*
 * Holds a built-in sound configuration and the enum labels that name music and effect sounds. The
 * static defaultClientSound object bundles four tables: music ids to names, screen names to a
 * music id, effect ids to names, and event names to an effect id. Every id in the two lookup lists
 * is also a key in the matching id table. The two static helpers return a name for a label by
 * forwarding it to the SoundProxy instance reached through Torravan.SingletonMono, so they depend
 * on that instance when called. Each enum reserves -1 for its none member and gives the others
 * fixed integer values.
 */
using System.Collections.Generic;
using FOX3api;

/// <summary>
/// Not marked static, yet every member here is static or a nested enum, so callers use it through
/// the type name and never need an instance.
/// </summary>
public class SoundLabel
{
    /// <summary>
    /// Shared default configuration, built once when the type initializes. Collection initializers
    /// call Add, so a repeated key in either dictionary throws ArgumentException during type
    /// initialization, which the runtime reports as TypeInitializationException. Because the field
    /// is public, static and not readonly, any code can replace the object or edit its tables, and
    /// every later reader sees that change. In both dictionaries each key equals the id stored in
    /// its value, such as key 7 holding id 7, and new entries need to keep that equality.
    /// </summary>
    public static ClientSound defaultClientSound = new ClientSound
    {
        configBGM = new Dictionary<int, ConfigBGM>
        {
            {
                0,
                new ConfigBGM
                {
                    id = 0,
                    name = "bgm00"
                }
            },
            {
                1,
                new ConfigBGM
                {
                    id = 1,
                    name = "bgm01"
                }
            },
            {
                2,
                new ConfigBGM
                {
                    id = 2,
                    name = "bgm02"
                }
            },
            {
                3,
                new ConfigBGM
                {
                    id = 3,
                    name = "bgm03"
                }
            },
            {
                4,
                new ConfigBGM
                {
                    id = 4,
                    name = "bgm04"
                }
            },
            {
                5,
                new ConfigBGM
                {
                    id = 5,
                    name = "bgm05"
                }
            },
            {
                6,
                new ConfigBGM
                {
                    id = 6,
                    name = "bgm06"
                }
            },
            {
                7,
                new ConfigBGM
                {
                    id = 7,
                    name = "bgm07"
                }
            },
            {
                8,
                new ConfigBGM
                {
                    id = 8,
                    name = "bgm08"
                }
            },
            {
                9,
                new ConfigBGM
                {
                    id = 9,
                    name = "bgm09"
                }
            },
            {
                10,
                new ConfigBGM
                {
                    id = 10,
                    name = "bgm10"
                }
            },
            {
                11,
                new ConfigBGM
                {
                    id = 11,
                    name = "bgm11"
                }
            },
            {
                12,
                new ConfigBGM
                {
                    id = 12,
                    name = "bgm12"
                }
            },
            {
                13,
                new ConfigBGM
                {
                    id = 13,
                    name = "bgm13"
                }
            }
        },
        configScreenToBGM = new List<ConfigScreenToBGM>
        {
            new ConfigScreenToBGM
            {
                // All three screen entries carry id 0, so Title, TitleOption and Download all
                // point at the configBGM entry keyed 0, named "bgm00". This is a List, not a
                // dictionary, so a screen name added twice raises no error and nothing here keeps
                // names unique.
                id = 0,
                screenName = "Title"
            },
            new ConfigScreenToBGM
            {
                id = 0,
                screenName = "TitleOption"
            },
            new ConfigScreenToBGM
            {
                id = 0,
                screenName = "Download"
            }
        },
        configSE = new Dictionary<int, ConfigSE>
        {
            {
                0,
                new ConfigSE
                {
                    id = 0,
                    name = "se000"
                }
            },
            {
                1,
                new ConfigSE
                {
                    id = 1,
                    name = "se001"
                }
            },
            {
                2,
                new ConfigSE
                {
                    id = 2,
                    name = "se002"
                }
            },
            {
                3,
                new ConfigSE
                {
                    id = 3,
                    name = "se003"
                }
            },
            {
                4,
                new ConfigSE
                {
                    id = 4,
                    name = "se004"
                }
            },
            {
                5,
                new ConfigSE
                {
                    id = 5,
                    name = "se005"
                }
            },
            {
                6,
                new ConfigSE
                {
                    id = 6,
                    name = "se006"
                }
            },
            {
                7,
                new ConfigSE
                {
                    id = 7,
                    name = "se007"
                }
            },
            {
                8,
                new ConfigSE
                {
                    id = 8,
                    name = "se008"
                }
            },
            {
                9,
                new ConfigSE
                {
                    id = 9,
                    name = "se009"
                }
            },
            {
                10,
                new ConfigSE
                {
                    id = 10,
                    name = "se010"
                }
            },
            {
                11,
                new ConfigSE
                {
                    id = 11,
                    name = "se011"
                }
            },
            {
                12,
                new ConfigSE
                {
                    id = 12,
                    name = "se012"
                }
            },
            {
                13,
                new ConfigSE
                {
                    id = 13,
                    name = "se013"
                }
            },
            {
                14,
                new ConfigSE
                {
                    id = 14,
                    name = "se014"
                }
            },
            {
                15,
                new ConfigSE
                {
                    id = 15,
                    name = "se015"
                }
            },
            {
                100,
                new ConfigSE
                {
                    id = 100,
                    name = "se100"
                }
            },
            {
                101,
                new ConfigSE
                {
                    id = 101,
                    name = "se101"
                }
            },
            {
                102,
                new ConfigSE
                {
                    id = 102,
                    name = "se102"
                }
            },
            {
                103,
                new ConfigSE
                {
                    id = 103,
                    name = "se103"
                }
            },
            {
                104,
                new ConfigSE
                {
                    id = 104,
                    name = "se104"
                }
            },
            {
                105,
                new ConfigSE
                {
                    id = 105,
                    name = "se105"
                }
            },
            {
                106,
                new ConfigSE
                {
                    id = 106,
                    name = "se106"
                }
            },
            {
                107,
                new ConfigSE
                {
                    id = 107,
                    name = "se107"
                }
            },
            {
                108,
                new ConfigSE
                {
                    id = 108,
                    name = "se108"
                }
            },
            {
                109,
                new ConfigSE
                {
                    id = 109,
                    name = "se109"
                }
            },
            {
                110,
                new ConfigSE
                {
                    id = 110,
                    name = "se110"
                }
            },
            {
                111,
                new ConfigSE
                {
                    id = 111,
                    name = "se111"
                }
            },
            {
                112,
                new ConfigSE
                {
                    id = 112,
                    name = "se112"
                }
            },
            {
                113,
                new ConfigSE
                {
                    id = 113,
                    name = "se113"
                }
            },
            {
                114,
                new ConfigSE
                {
                    id = 114,
                    name = "se114"
                }
            },
            {
                115,
                new ConfigSE
                {
                    id = 115,
                    name = "se115"
                }
            },
            {
                116,
                new ConfigSE
                {
                    id = 116,
                    name = "se116"
                }
            },
            {
                117,
                new ConfigSE
                {
                    id = 117,
                    name = "se117"
                }
            },
            {
                118,
                new ConfigSE
                {
                    id = 118,
                    name = "se118"
                }
            },
            {
                119,
                new ConfigSE
                {
                    id = 119,
                    name = "se119"
                }
            },
            {
                120,
                new ConfigSE
                {
                    id = 120,
                    name = "se120"
                }
            },
            {
                121,
                new ConfigSE
                {
                    id = 121,
                    name = "se121"
                }
            },
            {
                122,
                new ConfigSE
                {
                    id = 122,
                    name = "se122"
                }
            },
            {
                123,
                new ConfigSE
                {
                    id = 123,
                    name = "se123"
                }
            },
            {
                124,
                new ConfigSE
                {
                    id = 124,
                    name = "se124"
                }
            },
            {
                125,
                new ConfigSE
                {
                    id = 125,
                    name = "se125"
                }
            },
            {
                126,
                new ConfigSE
                {
                    id = 126,
                    name = "se126"
                }
            },
            {
                127,
                new ConfigSE
                {
                    id = 127,
                    name = "se127"
                }
            },
            {
                128,
                new ConfigSE
                {
                    id = 128,
                    name = "se128"
                }
            },
            {
                129,
                new ConfigSE
                {
                    id = 129,
                    name = "se129"
                }
            },
            {
                130,
                new ConfigSE
                {
                    id = 130,
                    name = "se130"
                }
            },
            {
                131,
                new ConfigSE
                {
                    id = 131,
                    name = "se131"
                }
            },
            {
                132,
                new ConfigSE
                {
                    id = 132,
                    name = "se132"
                }
            },
            {
                133,
                new ConfigSE
                {
                    id = 133,
                    name = "se133"
                }
            },
            {
                134,
                new ConfigSE
                {
                    id = 134,
                    name = "se134"
                }
            },
            {
                135,
                new ConfigSE
                {
                    id = 135,
                    name = "se135"
                }
            },
            {
                136,
                new ConfigSE
                {
                    id = 136,
                    name = "se136"
                }
            },
            {
                137,
                new ConfigSE
                {
                    id = 137,
                    name = "se137"
                }
            },
            {
                138,
                new ConfigSE
                {
                    id = 138,
                    name = "se138"
                }
            },
            {
                139,
                new ConfigSE
                {
                    id = 139,
                    name = "se139"
                }
            },
            {
                140,
                new ConfigSE
                {
                    id = 140,
                    name = "se140"
                }
            },
            {
                141,
                new ConfigSE
                {
                    id = 141,
                    name = "se141"
                }
            },
            {
                142,
                new ConfigSE
                {
                    id = 142,
                    name = "se142"
                }
            },
            {
                143,
                new ConfigSE
                {
                    id = 143,
                    name = "se143"
                }
            },
            {
                144,
                new ConfigSE
                {
                    id = 144,
                    name = "se144"
                }
            },
            {
                145,
                new ConfigSE
                {
                    id = 145,
                    name = "se145"
                }
            },
            {
                146,
                new ConfigSE
                {
                    id = 146,
                    name = "se146"
                }
            },
            {
                147,
                new ConfigSE
                {
                    id = 147,
                    name = "se147"
                }
            },
            {
                148,
                new ConfigSE
                {
                    id = 148,
                    name = "se148"
                }
            },
            {
                149,
                new ConfigSE
                {
                    id = 149,
                    name = "se149"
                }
            },
            {
                150,
                new ConfigSE
                {
                    id = 150,
                    name = "se150"
                }
            },
            {
                151,
                new ConfigSE
                {
                    id = 151,
                    name = "se151"
                }
            },
            {
                152,
                new ConfigSE
                {
                    id = 152,
                    name = "se152"
                }
            },
            {
                153,
                new ConfigSE
                {
                    id = 153,
                    name = "se153"
                }
            },
            {
                154,
                new ConfigSE
                {
                    id = 154,
                    name = "se154"
                }
            },
            {
                155,
                new ConfigSE
                {
                    id = 155,
                    name = "se155"
                }
            },
            {
                156,
                new ConfigSE
                {
                    id = 156,
                    name = "se156"
                }
            },
            {
                157,
                new ConfigSE
                {
                    id = 157,
                    name = "se157"
                }
            },
            {
                158,
                new ConfigSE
                {
                    id = 158,
                    name = "se158"
                }
            },
            {
                159,
                new ConfigSE
                {
                    id = 159,
                    name = "se159"
                }
            },
            {
                160,
                new ConfigSE
                {
                    id = 160,
                    name = "se160"
                }
            },
            {
                161,
                new ConfigSE
                {
                    id = 161,
                    name = "se161"
                }
            }
        },
        configEventToSE = new List<ConfigEventToSE>
        {
            new ConfigEventToSE
            {
                // Each id in this list is also a key of configSE, covering 0 to 15 and 100 to 161
                // like that table, 78 entries in each. For example, Goal has id 7, which keys the
                // entry named "se007", and Decide has id 100, which keys "se100". Like the screen
                // list, this is a List, so duplicate event names are not rejected.
                id = 0,
                eventName = "UserLevelUp"
            },
            new ConfigEventToSE
            {
                id = 1,
                eventName = "ClubGradeUp"
            },
            new ConfigEventToSE
            {
                id = 2,
                eventName = "SpTrainSuccess"
            },
            new ConfigEventToSE
            {
                id = 3,
                eventName = "GachaPlay"
            },
            new ConfigEventToSE
            {
                id = 4,
                eventName = "GachaResult_1_3"
            },
            new ConfigEventToSE
            {
                id = 5,
                eventName = "GachaResult_4_6"
            },
            new ConfigEventToSE
            {
                id = 6,
                eventName = "GachaResultLimited"
            },
            new ConfigEventToSE
            {
                id = 7,
                eventName = "Goal"
            },
            new ConfigEventToSE
            {
                id = 8,
                eventName = "GetReward"
            },
            new ConfigEventToSE
            {
                id = 9,
                eventName = "Win"
            },
            new ConfigEventToSE
            {
                id = 10,
                eventName = "Draw"
            },
            new ConfigEventToSE
            {
                id = 11,
                eventName = "Lose"
            },
            new ConfigEventToSE
            {
                id = 12,
                eventName = "SpKadaiGet"
            },
            new ConfigEventToSE
            {
                id = 13,
                eventName = "SpKadaiSuccess"
            },
            new ConfigEventToSE
            {
                id = 14,
                eventName = "BreakThrough"
            },
            new ConfigEventToSE
            {
                id = 15,
                eventName = "Revolution"
            },
            new ConfigEventToSE
            {
                id = 100,
                eventName = "Decide"
            },
            new ConfigEventToSE
            {
                id = 101,
                eventName = "Cancel"
            },
            new ConfigEventToSE
            {
                id = 102,
                eventName = "Back"
            },
            new ConfigEventToSE
            {
                id = 103,
                eventName = "Tap"
            },
            new ConfigEventToSE
            {
                id = 104,
                eventName = "Swipe"
            },
            new ConfigEventToSE
            {
                id = 105,
                eventName = "Select"
            },
            new ConfigEventToSE
            {
                id = 106,
                eventName = "SelectClear"
            },
            new ConfigEventToSE
            {
                id = 107,
                eventName = "Invalid"
            },
            new ConfigEventToSE
            {
                id = 108,
                eventName = "WindowOpen"
            },
            new ConfigEventToSE
            {
                id = 109,
                eventName = "WindowClose"
            },
            new ConfigEventToSE
            {
                id = 110,
                eventName = "RaiseGauge"
            },
            new ConfigEventToSE
            {
                id = 111,
                eventName = "PlayerLevelUp"
            },
            new ConfigEventToSE
            {
                id = 112,
                eventName = "TrainSuccess"
            },
            new ConfigEventToSE
            {
                id = 113,
                eventName = "TrainSuccessBig"
            },
            new ConfigEventToSE
            {
                id = 114,
                eventName = "TrainSuccessSuper"
            },
            new ConfigEventToSE
            {
                id = 115,
                eventName = "TransitionShort"
            },
            new ConfigEventToSE
            {
                id = 116,
                eventName = "TransitionLong"
            },
            new ConfigEventToSE
            {
                id = 117,
                eventName = "KickMiddle"
            },
            new ConfigEventToSE
            {
                id = 118,
                eventName = "KickStrong"
            },
            new ConfigEventToSE
            {
                id = 119,
                eventName = "TrapWeak"
            },
            new ConfigEventToSE
            {
                id = 120,
                eventName = "TrapStrong"
            },
            new ConfigEventToSE
            {
                id = 121,
                eventName = "Sliding"
            },
            new ConfigEventToSE
            {
                id = 122,
                eventName = "PostBar"
            },
            new ConfigEventToSE
            {
                id = 123,
                eventName = "WhistleStart"
            },
            new ConfigEventToSE
            {
                id = 124,
                eventName = "WhistleFaul"
            },
            new ConfigEventToSE
            {
                id = 125,
                eventName = "WhistleEnd"
            },
            new ConfigEventToSE
            {
                id = 126,
                eventName = "KadaiSign"
            },
            new ConfigEventToSE
            {
                id = 127,
                eventName = "KadaiGet"
            },
            new ConfigEventToSE
            {
                id = 128,
                eventName = "KadaiProgress"
            },
            new ConfigEventToSE
            {
                id = 129,
                eventName = "KadaiSuccess"
            },
            new ConfigEventToSE
            {
                id = 130,
                eventName = "KadaiShoot"
            },
            new ConfigEventToSE
            {
                id = 131,
                eventName = "KadaiPass"
            },
            new ConfigEventToSE
            {
                id = 132,
                eventName = "KadaiDribble"
            },
            new ConfigEventToSE
            {
                id = 133,
                eventName = "KadaiDefence"
            },
            new ConfigEventToSE
            {
                id = 134,
                eventName = "KadaiPhysical"
            },
            new ConfigEventToSE
            {
                id = 135,
                eventName = "KadaiSpecial"
            },
            new ConfigEventToSE
            {
                id = 136,
                eventName = "KadaiCoop"
            },
            new ConfigEventToSE
            {
                id = 137,
                eventName = "MatchUpUI"
            },
            new ConfigEventToSE
            {
                id = 138,
                eventName = "MatchUpAbility"
            },
            new ConfigEventToSE
            {
                id = 139,
                eventName = "SpKick"
            },
            new ConfigEventToSE
            {
                id = 140,
                eventName = "SpPlayer"
            },
            new ConfigEventToSE
            {
                id = 141,
                eventName = "SpBallStart"
            },
            new ConfigEventToSE
            {
                id = 142,
                eventName = "SpBallEnd"
            },
            new ConfigEventToSE
            {
                id = 143,
                eventName = "SpDribbleBall"
            },
            new ConfigEventToSE
            {
                id = 144,
                eventName = "SummaryNormal"
            },
            new ConfigEventToSE
            {
                id = 145,
                eventName = "SummaryPerfect"
            },
            new ConfigEventToSE
            {
                id = 146,
                eventName = "SummaryBad"
            },
            new ConfigEventToSE
            {
                id = 147,
                eventName = "SummarySuccess"
            },
            new ConfigEventToSE
            {
                id = 148,
                eventName = "SummaryFailure"
            },
            new ConfigEventToSE
            {
                id = 149,
                eventName = "SummaryFocusOF"
            },
            new ConfigEventToSE
            {
                id = 150,
                eventName = "SummaryFocusDF"
            },
            new ConfigEventToSE
            {
                id = 151,
                eventName = "TrainingUI"
            },
            new ConfigEventToSE
            {
                id = 152,
                eventName = "TrainingGetItem"
            },
            new ConfigEventToSE
            {
                id = 153,
                eventName = "TrainingSuccess"
            },
            new ConfigEventToSE
            {
                id = 154,
                eventName = "TrainingSuccessBig"
            },
            new ConfigEventToSE
            {
                id = 155,
                eventName = "GachaPrepare"
            },
            new ConfigEventToSE
            {
                id = 156,
                eventName = "GachaStart"
            },
            new ConfigEventToSE
            {
                id = 157,
                eventName = "GachaDevide"
            },
            new ConfigEventToSE
            {
                id = 158,
                eventName = "GachaFly"
            },
            new ConfigEventToSE
            {
                id = 159,
                eventName = "GachaHitCircle"
            },
            new ConfigEventToSE
            {
                id = 160,
                eventName = "GachaFlash"
            },
            new ConfigEventToSE
            {
                id = 161,
                eventName = "GachaDecision"
            }
        }
    };

    /// <summary>
    /// Returns whatever SoundProxy.GetSeClipNameFromLabel gives for the label. This class adds no
    /// lookup, cache or check of its own, so SoundProxy alone decides the result for SE_NONE or for
    /// an integer cast to SELabel that matches no member.
    /// </summary>
    public static string GetSeClipName(SoundLabel.SELabel label)
    {
        // The instance is read anew on every call, so each call uses whatever
        // Torravan.SingletonMono<SoundProxy>.instance returns at that moment.
        return Torravan.SingletonMono<SoundProxy>.instance.GetSeClipNameFromLabel(label);
    }

    /// <summary>
    /// Music counterpart of GetSeClipName: it returns what SoundProxy.GetBgmClipNameFromLabel gives
    /// for the label, BGM_NONE included, with no handling in this class.
    /// </summary>
    public static string GetBgmClipName(SoundLabel.BGMLabel label)
    {
        return Torravan.SingletonMono<SoundProxy>.instance.GetBgmClipNameFromLabel(label);
    }

    /// <summary>
    /// Event names with implicit values. None is -1, and each later member is one more than the
    /// member before it, ending at GachaDecision = 78. No member after None has an explicit value,
    /// so inserting or removing a member shifts every value after it. That matters wherever these
    /// values are stored or compared as integers.
    /// </summary>
    public enum SEEvent
    {
        /// <summary>
        /// With None at -1, the next member, UserLevelUp, gets 0 by the one-more-than-previous
        /// rule.
        /// </summary>
        None = -1,
        UserLevelUp,
        ClubGradeUp,
        SpTrainSuccess,
        GachaPlay,
        GachaResult_1_3,
        GachaResult_4_6,
        GachaResultLimited,
        Goal,
        GetReward,
        Win,
        Draw,
        Lose,
        SpKadaiGet,
        SpKadaiSuccess,
        BreakThrough,
        /// <summary>
        /// Revolution is 15, the same number as the id of the configEventToSE entry named
        /// Revolution; from UserLevelUp through here, enum value and table id agree.
        /// </summary>
        Revolution,
        /// <summary>
        /// Takes 16 by implicit numbering.
        /// </summary>
        BreakThrough_Failed,
        /// <summary>
        /// Decide is 17 here, while the configEventToSE entry named Decide carries id 100. From
        /// this member on, the enum value and the table id for the same name are different numbers
        /// and cannot stand in for each other.
        /// </summary>
        Decide,
        Cancel,
        Back,
        Tap,
        Swipe,
        Select,
        SelectClear,
        Invalid,
        WindowOpen,
        WindowClose,
        RaiseGauge,
        PlayerLevelUp,
        TrainSuccess,
        TrainSuccessBig,
        TrainSuccessSuper,
        TransitionShort,
        TransitionLong,
        KickMiddle,
        KickStrong,
        TrapWeak,
        TrapStrong,
        Sliding,
        PostBar,
        WhistleStart,
        WhistleFaul,
        WhistleEnd,
        KadaiSign,
        KadaiGet,
        KadaiProgress,
        KadaiSuccess,
        KadaiShoot,
        KadaiPass,
        KadaiDribble,
        KadaiDefence,
        KadaiPhysical,
        KadaiSpecial,
        KadaiCoop,
        MatchUpUI,
        MatchUpAbility,
        SpKick,
        SpPlayer,
        SpBallStart,
        SpBallEnd,
        SpDribbleBall,
        SummaryNormal,
        SummaryPerfect,
        SummaryBad,
        SummarySuccess,
        SummaryFailure,
        SummaryFocusOF,
        SummaryFocusDF,
        TrainingUI,
        TrainingGetItem,
        TrainingSuccess,
        TrainingSuccessBig,
        GachaPrepare,
        GachaStart,
        GachaDevide,
        GachaFly,
        GachaHitCircle,
        GachaFlash,
        /// <summary>
        /// Last member: Decide's 17 plus the 61 members after it gives 78.
        /// </summary>
        GachaDecision
    }

    /// <summary>
    /// Music labels whose digits match their value: BGM_NONE is -1, BGM_0000 is 0, and implicit
    /// numbering carries on one by one to BGM_0016 at 16. GetBgmClipName hands one of these to
    /// SoundProxy.
    /// </summary>
    public enum BGMLabel
    {
        BGM_NONE = -1,
        BGM_0000,
        BGM_0001,
        BGM_0002,
        BGM_0003,
        BGM_0004,
        BGM_0005,
        BGM_0006,
        BGM_0007,
        BGM_0008,
        BGM_0009,
        BGM_0010,
        BGM_0011,
        BGM_0012,
        BGM_0013,
        BGM_0014,
        BGM_0015,
        /// <summary>
        /// BGM_0016 reaches 16 purely by counting up from BGM_0000, so a member inserted earlier in
        /// the list would renumber it.
        /// </summary>
        BGM_0016
    }

    /// <summary>
    /// Effect labels in two runs, 0 to 16 and 100 to 161. In every member the four digits in the
    /// name equal the numeric value; for example, SE_0123 is 123. GetSeClipName hands one of these
    /// to SoundProxy.
    /// </summary>
    public enum SELabel
    {
        /// <summary>
        /// SE_NONE is -1, so SE_0000 starts the first run at 0.
        /// </summary>
        SE_NONE = -1,
        SE_0000,
        SE_0001,
        SE_0002,
        SE_0003,
        SE_0004,
        SE_0005,
        SE_0006,
        SE_0007,
        SE_0008,
        SE_0009,
        SE_0010,
        SE_0011,
        SE_0012,
        SE_0013,
        SE_0014,
        SE_0015,
        /// <summary>
        /// SE_0016 is 16; without the explicit value on the next member, SE_0100 would have become
        /// 17.
        /// </summary>
        SE_0016,
        /// <summary>
        /// The explicit 100 restarts the count, so 17 to 99 belong to no member. Each later member
        /// counts up from here, so SE_0161 is 100 + 61.
        /// </summary>
        SE_0100 = 100,
        SE_0101,
        SE_0102,
        SE_0103,
        SE_0104,
        SE_0105,
        SE_0106,
        SE_0107,
        SE_0108,
        SE_0109,
        SE_0110,
        SE_0111,
        SE_0112,
        SE_0113,
        SE_0114,
        SE_0115,
        SE_0116,
        SE_0117,
        SE_0118,
        SE_0119,
        SE_0120,
        SE_0121,
        SE_0122,
        SE_0123,
        SE_0124,
        SE_0125,
        SE_0126,
        SE_0127,
        SE_0128,
        SE_0129,
        SE_0130,
        SE_0131,
        SE_0132,
        SE_0133,
        SE_0134,
        SE_0135,
        SE_0136,
        SE_0137,
        SE_0138,
        SE_0139,
        SE_0140,
        SE_0141,
        SE_0142,
        SE_0143,
        SE_0144,
        SE_0145,
        SE_0146,
        SE_0147,
        SE_0148,
        SE_0149,
        SE_0150,
        SE_0151,
        SE_0152,
        SE_0153,
        SE_0154,
        SE_0155,
        SE_0156,
        SE_0157,
        SE_0158,
        SE_0159,
        SE_0160,
        /// <summary>
        /// Last member, 161, which is also the highest key in configSE.
        /// </summary>
        SE_0161
    }
}
