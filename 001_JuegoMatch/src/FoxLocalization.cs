/*
 * Looks up UI text by key and language, reading from the server-supplied localized table once it
 * exists and otherwise from JSON tables embedded in the class, which are parsed lazily and cached
 * per language. GetKey drives the flow: it picks the source, turns escaped newlines into real
 * ones, substitutes numbered {n} placeholders through ConvertParameters, then hands the text to
 * MessageVariable.Convert. A key missing from whichever source was chosen comes back wrapped in
 * braces with isValidKey false and a logged warning, so callers still get displayable text. Only
 * Japanese has its own embedded table; the other languages fall back to the English one.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Torravan;


/// <summary>
/// Every member is static; the only shared state is the per-language cache of parsed embedded
/// tables.
/// </summary>
public class FoxLocalization
{
    // 事前読み込み用
    private const string PRELOADED_TEXT_JPN = @"{""Footer.BackButton"":""戻る"",""ShopMenu.PlayerExtend"":""選手保有枠拡張"",""Download.CreateAccount"":""アカウントを作成しています。"",""Download.ProgressComplete"":""{1}/{2}MB"",""Download.Loading"":""進行中"",""Download.NotEnoughStorage.Message"":""端末の空き容量が足りません。"",""Download.NotEnoughStorage.Title"":""容量不足"",""TeamDeck.SubPlayers"":""サブ選手"",""PlayerMenu.Training"":""選手育成"",""Download.ConnectingToServer"":""サーバに接続しています。"",""MatchMenu.QuestLeague"":""シーズン"",""Pentagon.Shoot"":""シュート"",""Home.Navigator"":""ナビゲーターの台詞がここに表示されます。\nナビゲーターの台詞がここに表示されます。\nナビゲーターの台詞がここに表示されます。\nナビゲーターの台詞が表示されます。"",""Download.DownloadingData"":""サーバーからデータをダウンロードしています。"",""TeamMenu.PlayerManagement"":""監督画面"",""TeamMenu.TeamDeck"":""チーム編成"",""MatchMenu.Exhibition"":""チャレンジ"",""Pentagon.Dribble"":""ドリブル"",""Footer.GoButton"":""決定"",""Pentagon.Pass"":""パス"",""TeamDeck.ReservePlayers"":""リザーブ選手"",""Download.NowDownloading"":""ダウンロード中です\nしばらくお待ちください"",""Download.DownloadFinished"":""ダウンロード成功"",""Download.LogInSuccess"":""ログインしました。"",""ShopMenu.Coin"":""サッカーコイン購入"",""Home.Scroll"":""テキストがスクロールしてながれています。"",""Download.GettingInfo"":""サーバーから情報を取得しています。"",""Footer.SortButton"":""ソート"",""Pentagon.Physical"":""フィジカル"",""PlayerMenu.Transfer"":""移籍"",""Pentagon.Defense"":""ディフェンス"",""PlayerList.SortText"":""すべて・編成順・フィルター"",""Download.LogIn"":""ログインしています。"",""Download.CellularConfirm.Message"":""WiFi接続ではないため、通信料金が発生する可能性があります。\nダウンロードを続行しますか?"",""Download.CellularConfirm.Title"":""ダウンロード確認"",""Common.Licence01"":""NW PLAY™ TORMETRO サッカー プライムスターズ ©2016 Northwind Games Inc. NW, NW PLAY and the NW PLAY logo are trademarks of Northwind Games Inc."",""Common.Licence02"":""OFFICIAL TORMETRO LICENSED PRODUCT. \""© TORMETRO and TORMETRO's Official Licensed Product Logo are copyrights and/or trademarks of TORMETRO. All rights reserved. Manufactured under license by Northwind Games Inc. The use of real player names and likenesses is authorized by Contoso Rights BV."",""Common.Yes"":""はい"",""Common.No"":""いいえ"",""Common.Ok"":""OK"",""Common.Back"":""戻る"",""Common.QuitTitle"":""終了確認"",""Common.QuitMessage"":""アプリを終了してもよろしいですか？"",""Title.Start"":""ゲームスタート"",""Title.Restore"":""ゲームデータ引き継ぎ"",""Title.Option.CacheClear.Explanation"":""ゲームが開始できない等の症状が発生し、キャッシュクリア などを行っても症状が改善しない場合は、下記「メールでのお問い合わせ」より、状況を記載の上、ご連絡ください。"",""Title.Option.Email.Label"":""お問い合わせ"",""Title.Option.Email.Title"":""メールでのお問い合わせ"",""Title.Option.GameId.Label"":""ゲーム内ID"",""Title.Option.Email.Explanation"":""・内容や状況により、ご回答までの日数をいただく場合があります。\n・ご意見、ご要望への個別の返答は行っておりません。ご了承ください。\n・ご意見ご要望以外の問題で、数日経過しても返信がない場合は、返信メールを受信できていない可能性があります。お手数ですが、迷惑メールフィルタの設定や差出元アドレスなどをご確認いただき、再度ご連絡ください。"",""Title.Option.CacheClear.Label"":""キャッシュクリア"",""Account.Confirm"":""ゲームデータ引き継ぎ完了"",""Account.PasswordComplete"":""パスワードの設定が完了しました。"",""Account.RestoreComplete"":""ゲームデータの引き継ぎが完了しました。"",""Account.SetPasswordTitle"":""引き継ぎ用パスワード設定"",""Account.SetPasswordText"":""引き継ぎ用パスワード（8文字以上）を設定してください。"",""Account.RestoreTitle"":""データ引き継ぎ"",""Account.RestoreText"":""ゲーム内IDと、設定したパスワード（8文字以上）を入力してください。"",""Account.GameId.Title"":""ゲーム内ID"",""Account.Password.Title"":""パスワード"",""Http.Error.Disabled.Message"":""サーバに接続できません。インターネット接続を確認して、もう一度お試しください。"",""Http.Error.JsonParse.Message"":""ダウンロードデータに異常がありました。"",""Http.Error.Maintenance.Message"":""現在、サーバーメンテナンス中です。"",""Http.Error.NoData.Message"":""データのダウンロードに失敗しました。インタネット接続を確認して、もう一度お試しください。"",""Http.Error.Server.Message"":""サーバー内部エラーが発生しました。"",""Http.Error.Timeout.Message"":""サーバからの応答がありません。"",""Http.Error.InvalidVersion.Message"":""新しいバージョンがあります。アプリの更新をお願いします。"",""Http.Error.Title"":""注意"",""Http.Error.Title.API_VERSION_INVALID"":""バージョンエラー"",""Http.Error.Title.DEVICE_TRANSFER_INVALID_CONTEXT"":""入力エラー"",""Http.Error.Title.DEVICE_TRANSFER_PASSWORD_MISMATCH"":""入力エラー"",""Http.Error.Title.EVENT_CONDITION_NOT_MEET"":""イベントエラー"",""Http.Error.Title.EVENT_NOT_ACTIVE"":""イベントエラー"",""Http.Error.Title.EVENT_NOT_JOINED"":""イベントエラー"",""Http.Error.Title.FEATURE_DISABLED"":""サーバエラー"",""Http.Error.Title.FRIEND_REQUESTS_RECEIVED_LIMIT"":""フレンド申請エラー"",""Http.Error.Title.FRIEND_REQUESTS_RECEIVED_LIMIT_OTHER_USER"":""フレンド申請エラー"",""Http.Error.Title.FRIEND_REQUESTS_SENT_LIMIT"":""フレンド申請エラー"",""Http.Error.Title.FRIEND_SIZE_LIMIT"":""フレンド申請エラー"",""Http.Error.Title.FRIEND_SIZE_LIMIT_OTHER_USER"":""フレンド申請エラー"",""Http.Error.Title.GACHA_LIMIT_REACHED"":""ガチャエラー"",""Http.Error.Title.INCORRECT_DECK_CONFIGURATION"":""ログインエラー"",""Http.Error.Title.INPUT_TOO_SHORT"":""入力エラー"",""Http.Error.Title.INSUFFICIENT_BANK_BALANCE"":""コイン不足"",""Http.Error.Title.INSUFFICIENT_ITEMS_BALANCE"":""アイテム不足"",""Http.Error.Title.INSUFFICIENT_POINTS_BALANCE"":""試合チケット不足"",""Http.Error.Title.INVALID_FRIEND_OPERATION"":""入力エラー"",""Http.Error.Title.INVALID_INPUT"":""入力エラー"",""Http.Error.Title.INVALID_UID"":""入力エラー"",""Http.Error.Title.JSON_PARSE_ERROR"":""ネットワークエラー"",""Http.Error.Title.LIMIT_REACHED"":""入力エラー"",""Http.Error.Title.MAINTENANCE"":""メンテナンス中"",""Http.Error.Title.MASTER_DATA_VERSION_INVALID"":""データバージョンエラー"",""Http.Error.Title.NETWORK_DISABLED"":""サーバ接続エラー"",""Http.Error.Title.NO_MIGRATION_REPORT"":""データ引き継ぎエラー"",""Http.Error.Title.PVP_INVALID_STATE"":""サーバエラー"",""Http.Error.Title.PVP_UNAVAILABLE"":""サーバ処理中"",""Http.Error.Title.RECEIPT_ALREADY_USED"":""サーバエラー"",""Http.Error.Title.RECEIPT_INVALID"":""サーバエラー"",""Http.Error.Title.RELOGIN"":""サーバエラー"",""Http.Error.Title.RETRY"":""サーバエラー"",""Http.Error.Title.SERIAL_CODE_ALREADY_USED"":""入力エラー"",""Http.Error.Title.SERIAL_CODE_MULTIPLE_CLAIM_RESTRICTION"":""入力エラー"",""Http.Error.Title.SERIAL_CODE_WRONG_CODE"":""入力エラー"",""Http.Error.Title.SERVER_BUSY"":""サーバエラー"",""Http.Error.Title.SERVER_ERROR"":""サーバエラー"",""Http.Error.Title.SERVICE_NOT_AVAILABLE"":""サーバエラー"",""Http.Error.Title.TIMEOUT"":""サーバタイムアウト"",""Http.Error.Title.UNSUFFICIENT_TRAINING_POINTS"":""トレーニングポイント不足"",""Http.Error.Title.UNSUPPORTED_DEVICE"":""入力エラー"",""Http.Error.Title.USER_ALREADY_EXISTS"":""入力エラー"",""Http.Error.Title.USER_BANNED"":""アカウントロック"",""Http.Error.Title.USER_DOES_NOT_EXIST"":""入力エラー"",""Http.Error.Title.USER_NOT_AUTHORIZED"":""入力エラー"",""Http.Error.Title.USER_NULL"":""サーバエラー"",""Http.Error.Title.USER_VERSION_INCORRECT"":""バージョンエラー"",""Http.Error.ToStore.Title"":""アプリ更新"",""Http.Error.Unknown.Message"":""レスポンスが入っていません"",""Home.OtherMenu.Help.Version"":""ver {1}"",""Maintenance.Close.Label"":""閉じる"",""Maintenance.Title"":""メンテナンス中"",""Option.CacheClearConfirm.Title"":""キャッシュクリア実行確認"",""Option.CacheClearConfirm.Message"":""このゲームのキャッシュをクリアしてゲームタイトル画面に戻り、再度必要なゲームデータのダウンロードをおこないます。(キャッシュをクリアすることで、セーブデータが消えることはありません)\n\nキャッシュクリアをおこないますか？"",""Option.CacheClearStatus.Title"":""キャッシュクリア"",""Option.CacheClearStatus.Message.Waiting"":""キャッシュクリア中です。しばらくお待ち下さい。"",""Option.CacheClearStatus.Message.Finished"":""キャッシュクリアが終わりました。"",""Option.Support.Email.Address"":""support@mail.example"",""Option.Support.Email.Body"":""お問い合わせ内容: ゲームID：%ClientId%"",""Option.Support.Email.Title"":""不具合に関するお問い合わせ"",""Option.Support.Email.BodyNoClientId"":""お問い合わせ内容: "",""Tutorial.DefaultUserName"":""あなたのチーム"",""Common.ErrorTitle"":""エラー""}";
    /// <summary>
    /// English embedded table, used for English and as the fallback for every language that has no
    /// embedded table of its own.
    /// </summary>
    private const string PRELOADED_TEXT_ENG = @"{""Footer.BackButton"":""Up"",""ShopMenu.PlayerExtend"":""Increase Player Limit"",""Download.CreateAccount"":""Creating account..."",""Download.ProgressComplete"":""{1}/{2}MB"",""Download.Loading"":""In Progress"",""Download.NotEnoughStorage.Title"":""Capacity Shortage"",""Download.NotEnoughStorage.Message"":""Not enough free space."",""TeamDeck.SubPlayers"":""Subs"",""PlayerMenu.Training"":""Train Players"",""Download.ConnectingToServer"":""Connecting to server..."",""MatchMenu.QuestLeague"":""League"",""Pentagon.Shoot"":""Shooting"",""Home.Navigator"":""Did you know that different coaches can have different contract periods?"",""Download.DownloadingData"":""Downloading data from the server..."",""TeamMenu.PlayerManagement"":""Team Management"",""TeamMenu.TeamDeck"":""Manage Team"",""MatchMenu.Exhibition"":""Challenge"",""Pentagon.Dribble"":""Dribbling"",""Footer.GoButton"":""Confirm"",""Pentagon.Pass"":""Passing"",""TeamDeck.ReservePlayers"":""Reserves"",""Download.NowDownloading"":""Downloading...\nPlease wait."",""Download.DownloadFinished"":""Download complete!"",""Download.LogInSuccess"":""Login successful!"",""ShopMenu.Coin"":""Buy Soccer Coins"",""Home.Scroll"":""Scroll"",""Download.GettingInfo"":""Retrieving data from server..."",""Footer.SortButton"":""Sort"",""Pentagon.Physical"":""Physical"",""PlayerMenu.Transfer"":""Trade"",""Pentagon.Defense"":""Defense"",""PlayerList.SortText"":""All - In Team - Filter"",""Download.LogIn"":""Logging in..."",""Download.CellularConfirm.Message"":""You may be charged connection fees if you are not connected to a Wi-Fi network.\nAre you sure you want to continue with the download?"",""Download.CellularConfirm.Title"":""Confirm Download"",""Common.Licence01"":""NW PLAY™ TORMETRO Soccer: Prime Stars ©2016 Northwind Games Inc. NW, NW PLAY and the NW PLAY logo are trademarks of Northwind Games Inc."",""Common.Licence02"":""OFFICIAL TORMETRO LICENSED PRODUCT. © TORMETRO and TORMETRO's Official Licensed Product Logo are copyrights and/or trademarks of TORMETRO. All rights reserved. Manufactured under license by Northwind Games Inc. The use of real player names and likenesses is authorized by Contoso Rights BV."",""Common.Yes"":""Yes"",""Common.No"":""No"",""Common.Ok"":""OK"",""Common.Back"":""Up"",""Common.QuitTitle"":""Quit Game"",""Common.QuitMessage"":""Are you sure you want to quit the game?"",""Title.Start"":""Start Game"",""Title.Restore"":""Restore"",""Title.Option.CacheClear.Explanation"":""If you are unable to start the app, please clear your device's cache using the button below."",""Title.Option.Email.Label"":""Contact Us"",""Title.Option.Email.Title"":""Support"",""Title.Option.GameId.Label"":""In-Game ID"",""Title.Option.Email.Explanation"":""If you are still unable to start the app due to recurring errors even after clearing the cache, please contact us using the form below. It may take some time for us to respond depending on your issue.\nPlease understand we do not respond to individual feature requests or comments on the app.\nIf you still haven't received a response to your issue after waiting several days, please check your email's spam folder and filter settings before trying to reach us again."",""Title.Option.CacheClear.Label"":""Clear Cache"",""Account.Confirm"":""Operation Completed"",""Account.PasswordComplete"":""Your password has been set."",""Account.RestoreComplete"":""Your account has been restored."",""Account.SetPasswordTitle"":""Set Restore Password"",""Account.SetPasswordText"":""Please enter a password for restoring\nyour account (must be 8 characters or more)."",""Account.RestoreTitle"":""Restore Account"",""Account.RestoreText"":""Please enter an In-Game ID and password (must be 8 characters or more)."",""Account.GameId.Title"":""In-Game ID"",""Account.Password.Title"":""Password"",""Http.Error.Disabled.Message"":""Could not connect to the network. Please check your network settings and try again."",""Http.Error.JsonParse.Message"":""Corrupted download data was found."",""Http.Error.Maintenance.Message"":""The server is currently undergoing maintenance."",""Http.Error.NoData.Message"":""Data failed to download. Please check your connection settings and try again."",""Http.Error.Server.Message"":""A server error has occurred."",""Http.Error.Timeout.Message"":""The server did not respond."",""Http.Error.InvalidVersion.Message"":""A new version is available. Please update your application."",""Http.Error.Title"":""Attention"",""Http.Error.Title.API_VERSION_INVALID"":""Version Error"",""Http.Error.Title.DEVICE_TRANSFER_INVALID_CONTEXT"":""Warning"",""Http.Error.Title.DEVICE_TRANSFER_PASSWORD_MISMATCH"":""Warning"",""Http.Error.Title.EVENT_CONDITION_NOT_MEET"":""Event Error"",""Http.Error.Title.EVENT_NOT_ACTIVE"":""Event Error"",""Http.Error.Title.EVENT_NOT_JOINED"":""Event Error"",""Http.Error.Title.FEATURE_DISABLED"":""Server Error"",""Http.Error.Title.FRIEND_REQUESTS_RECEIVED_LIMIT"":""Friend Request Error"",""Http.Error.Title.FRIEND_REQUESTS_RECEIVED_LIMIT_OTHER_USER"":""Friend Request Error"",""Http.Error.Title.FRIEND_REQUESTS_SENT_LIMIT"":""Friend Request Error"",""Http.Error.Title.FRIEND_SIZE_LIMIT"":""Friend Request Error"",""Http.Error.Title.FRIEND_SIZE_LIMIT_OTHER_USER"":""Friend Request Error"",""Http.Error.Title.GACHA_LIMIT_REACHED"":""Scout Error"",""Http.Error.Title.INCORRECT_DECK_CONFIGURATION"":""Login Error"",""Http.Error.Title.INPUT_TOO_SHORT"":""Warning"",""Http.Error.Title.INSUFFICIENT_BANK_BALANCE"":""Insufficient Coins"",""Http.Error.Title.INSUFFICIENT_ITEMS_BALANCE"":""Insufficient Items"",""Http.Error.Title.INSUFFICIENT_POINTS_BALANCE"":""Insufficient Match Tickets"",""Http.Error.Title.INVALID_FRIEND_OPERATION"":""Warning"",""Http.Error.Title.INVALID_INPUT"":""Warning"",""Http.Error.Title.INVALID_UID"":""Warning"",""Http.Error.Title.JSON_PARSE_ERROR"":""Attention"",""Http.Error.Title.LIMIT_REACHED"":""Warning"",""Http.Error.Title.MAINTENANCE"":""Maintenance Ongoing"",""Http.Error.Title.MASTER_DATA_VERSION_INVALID"":""Data Version Error"",""Http.Error.Title.NETWORK_DISABLED"":""Server Connection Error"",""Http.Error.Title.NO_MIGRATION_REPORT"":""Data Transfer Error"",""Http.Error.Title.PVP_INVALID_STATE"":""Server Error"",""Http.Error.Title.PVP_UNAVAILABLE"":""Server Maintenance In Progress"",""Http.Error.Title.RECEIPT_ALREADY_USED"":""Server Error"",""Http.Error.Title.RECEIPT_INVALID"":""Server Error"",""Http.Error.Title.RELOGIN"":""Server Error"",""Http.Error.Title.RETRY"":""Server Error"",""Http.Error.Title.SERIAL_CODE_ALREADY_USED"":""Warning"",""Http.Error.Title.SERIAL_CODE_MULTIPLE_CLAIM_RESTRICTION"":""Warning"",""Http.Error.Title.SERIAL_CODE_WRONG_CODE"":""Warning"",""Http.Error.Title.SERVER_BUSY"":""Server Error"",""Http.Error.Title.SERVER_ERROR"":""Server Error"",""Http.Error.Title.SERVICE_NOT_AVAILABLE"":""Server Error"",""Http.Error.Title.TIMEOUT"":""Server Timeout"",""Http.Error.Title.UNSUFFICIENT_TRAINING_POINTS"":""Insufficient TP"",""Http.Error.Title.UNSUPPORTED_DEVICE"":""Warning"",""Http.Error.Title.USER_ALREADY_EXISTS"":""Warning"",""Http.Error.Title.USER_BANNED"":""Account Locked"",""Http.Error.Title.USER_DOES_NOT_EXIST"":""Warning"",""Http.Error.Title.USER_NOT_AUTHORIZED"":""Warning"",""Http.Error.Title.USER_NULL"":""Server Error"",""Http.Error.Title.USER_VERSION_INCORRECT"":""Version Error"",""Http.Error.ToStore.Title"":""Update App"",""Http.Error.Unknown.Message"":""There was no response."",""Home.OtherMenu.Help.Version"":""ver {1}"",""Maintenance.Close.Label"":""Close"",""Maintenance.Title"":""Maintenance Ongoing"",""Option.CacheClearConfirm.Title"":""Clear Cache"",""Option.CacheClearConfirm.Message"":""By clearing the game's cache you will return to the Title screen, where any necessary game data will be downloaded again. Clearing the cache does not delete save data.\n\nAre you sure you want to clear the cache?"",""Option.CacheClearStatus.Title"":""Clearing Cache"",""Option.CacheClearStatus.Message.Waiting"":""Clearing Cache. Please wait."",""Option.CacheClearStatus.Message.Finished"":""Cache has been cleared."",""Option.Support.Email.Address"":""support_en@mail.example"",""Option.Support.Email.Body"":""Issue - Game ID: %ClientId%"",""Option.Support.Email.Title"":""Support Request"",""Option.Support.Email.BodyNoClientId"":""Your query: "",""Tutorial.DefaultUserName"":""Your Team"",""Common.ErrorTitle"":""Error""}";


    /// <summary>
    /// Each declared member has an entry in languageName, so GetLanguageName finds every one of
    /// them.
    /// </summary>
    public enum Language
    {
        eng,
        jpn,
        zh_hant,
        th
    }

    /// <summary>
    /// Maps each language to its external code; zh_hant becomes the hyphenated "zh-Hant" while the
    /// others keep the enum spelling.
    /// </summary>
    private static Dictionary<Language, string> languageName = new Dictionary<Language, string>
    {
        {Language.eng,     "eng"},
        {Language.jpn,     "jpn"},
        {Language.zh_hant, "zh-Hant"},
        {Language.th,      "th"},
    };

    /// <summary>
    /// Creates the empty cache before any lookup, so GetPreDownloadKey can test and fill it without
    /// a null check.
    /// </summary>
    static FoxLocalization()
    {
        preloadedJsonNode = new Dictionary<Language, SimpleJSON.JSONNode>();
    }

    /// <summary>
    /// Indexes the map directly, so a Language value cast from an integer outside the four declared
    /// members throws KeyNotFoundException instead of returning null.
    /// </summary>
    public static string GetLanguageName(Language language)
    {
        return languageName[language];
    }

    /// <summary>
    /// Parses a fresh JSON object from the embedded text on every call; GetPreDownloadKey caches
    /// the result, so on the lookup path this parse runs once per language.
    /// </summary>
    public static SimpleJSON.JSONClass GetEmbeddedText(Language language)
    {
        // Defaulting to English covers any value the switch does not list, such as an undeclared
        // cast value.
        string preloadedText = PRELOADED_TEXT_ENG;

        switch (language)
        {
            case Language.jpn:
                preloadedText = PRELOADED_TEXT_JPN;
                break;
            case Language.eng:
                preloadedText = PRELOADED_TEXT_ENG;
                break;
            // Traditional Chinese has no embedded table and shows English text until the server
            // table is available.
            case Language.zh_hant:
                preloadedText = PRELOADED_TEXT_ENG;
                break;
            // Thai likewise falls back to the English embedded text.
            case Language.th:
                preloadedText = PRELOADED_TEXT_ENG;
                break;
        }

        // The as cast yields null if the parsed root is not a JSON object; both embedded strings
        // are objects at the top level.
        return SimpleJSON.JSON.Parse(preloadedText) as SimpleJSON.JSONClass;
    }

    /// <summary>
    /// Filled per language by GetPreDownloadKey and not cleared anywhere in this class, so each
    /// embedded table is parsed at most once.
    /// </summary>
    private static Dictionary<Language, SimpleJSON.JSONNode> preloadedJsonNode;

    /// <summary>
    /// サーバから鯖Localizedファイルをまだ取得していないとき用の値の取得
    /// </summary>
    private static string GetPreDownloadKey(Language language, string key)
    {
        // The first request for a language parses and stores its table; later requests reuse the
        // stored one.
        if (!preloadedJsonNode.ContainsKey(language))
        {
            preloadedJsonNode[language] = GetEmbeddedText(language);
        }

        // Returns the key's string from the cached table; GetKey treats a null result as a missing
        // key.
        return preloadedJsonNode[language][key];
    }

    /// <summary>
    /// 定義ファイルから文字列を読み込む
    /// </summary>
    /// <param name="language">言語</param>
    /// <param name="key">キー</param>
    /// <param name="isValidKey">キーの取得結果</param>
    /// <param name="parameters">置換パラメータ（{1},{2}... や {NAME},{ID} などがあった場合に置換に使用する）</param>
    /// <returns>定義文字列</returns>
    public static string GetKey(Language language, string key, out bool isValidKey, string[] parameters = null)
    {
        // Every return path below closes this sample with one EndSample, keeping the profiler's
        // begin and end calls balanced.
        ProfilerUtility.BeginSample("FoxLocalization::GetKey()");
        // A null ClientLocalizedStrings on the server master data means no server table is
        // available, which switches lookup to the embedded text.
        ServerMasterDatabase db = ServerMasterData.GetDatabase();

        string rst = null;
        if (db.ClientLocalizedStrings == null)
        {
            // Only on this path does the language argument matter, since it selects which embedded
            // table is read.
            rst = GetPreDownloadKey(language, key);
        }
        else if (db.ClientLocalizedStrings.localized.ContainsKey(key) == true)
        {
            // Once the server table exists the language argument is ignored and the embedded
            // tables are no longer consulted, so a key absent from the server table is reported
            // missing even if embedded text has it.
            rst = db.ClientLocalizedStrings.localized[key];
        }

        // Found text first has each literal backslash-n pair turned into a newline, so escaped
        // line breaks left in the stored strings still render as line breaks.
        if (rst != null)
        {
            // 改行文字を置換
            rst = rst.Replace("\\n", "\n");

            // Null or empty parameters skip substitution entirely, leaving placeholders such as
            // {1} in the returned text unchanged.
            if (parameters != null)
            {
                if (parameters.Length > 0)
                {
                    // This nested sample isolates the cost of substitution inside the outer GetKey
                    // sample.
                    ProfilerUtility.BeginSample("FoxLocalization::GetKey() Replace parameters");

                    // フォーマットを置換したものを生成する
                    rst = ConvertParameters(rst, parameters).ToString();

                    ProfilerUtility.EndSample();
                }
            }

            // isValidKey is true whenever text was found, whether or not every placeholder
            // resolved.
            isValidKey = true;

            // MessageVariable.Convert runs after placeholder substitution, so its output is never
            // scanned for {n} placeholders.
            rst = MessageVariable.Convert(rst);

            ProfilerUtility.EndSample();

            return rst;
        }

        // Missing keys come back as the key in braces, for example {Title.Start}, so the gap shows
        // on screen; MessageVariable.Convert is not applied on this path.
        rst = "{" + key + "}";
        isValidKey = false;

        // テキストが設定されていない場合は警告
        string warningMessage = "Missing translation: " + rst;
        // Logged with SEND_NEVER, unlike the placeholder errors in ConvertParameters, which pass
        // SEND_ALWAYS.
        DebugUtils.LogWarning(warningMessage, DebugUtils.Hockey.SEND_NEVER);

        ProfilerUtility.EndSample();

        return rst;
    }

    /// <summary>
    /// Single left-to-right pass with two modes: outside braces characters are copied, and inside
    /// braces they collect into key until the closing brace. A numeric key n is replaced by
    /// parameters[n - 1], and any other brace content, including names like {NAME}, is dropped
    /// together with its braces. Example: "{1}/{2}MB" with ["3", "10"] yields "3/10MB".
    /// </summary>
    private static StringBuilder ConvertParameters(string str, string[] parameters)
    {
        StringBuilder ret = new StringBuilder();

        // Holds the text between the current braces; it is reused and cleared at each opening
        // brace.
        StringBuilder key = new StringBuilder();

        // True while the scan is outside a placeholder.
        var charOutparam = true;

        var length = str.Length;
        for (var i = 0; i < length; ++i)
        {
            var c = str[i];
            if (charOutparam)
            {
                // An opening brace is consumed and never copied, so a brace with no closing
                // partner drops itself and everything after it, e.g. "a{1" becomes "a".
                if (c == '{')
                {
                    key.Clear();
                    charOutparam = false;
                }
                else
                {
                    // Outside a placeholder every character is copied, including a stray closing
                    // brace with no opening one.
                    ret.Append(c);
                }
            }
            else if (c == '}')
            {
                // A closing brace ends the placeholder whether or not it resolves, and the brace
                // itself is never copied.
                charOutparam = true;

                var index = 0;
                // Non-integer content, e.g. {NAME} or an empty {}, is skipped, so the placeholder
                // vanishes from the output; int.TryParse also accepts surrounding spaces and a
                // sign, so { 2 } resolves like {2}.
                if (int.TryParse(key.ToString(), out index) == false)
                {
                    continue;
                }

                DebugUtils.Assert(index >= 1, "str=" + str + ", parameters=" + string.Join(",", parameters), DebugUtils.Hockey.SEND_ALWAYS);
                // Placeholders are one-based: {1} maps to parameters[0].
                var newIndex = index - 1;

                if (parameters == null)
                {
                    DebugUtils.LogError("FoxLocalization:parameters is null", DebugUtils.Hockey.SEND_ALWAYS);
                    continue;
                }

                // An index past the end, e.g. {3} with two parameters, is logged and dropped
                // rather than thrown.
                if (newIndex >= parameters.Length)
                {
                    DebugUtils.LogError("FoxLocalization:parameters out range index. index=" + newIndex + " length=" + parameters.Length, DebugUtils.Hockey.SEND_ALWAYS);
                    continue;
                }

                // Parameter text is appended as-is; braces inside it are not rescanned.
                ret.Append(parameters[newIndex]);

            }
            else
            {
                // Inside a placeholder every other character, including another opening brace,
                // becomes part of the key, so "{{1}" yields key "{1", which fails to parse and is
                // dropped.
                key.Append(c);
            }
        }
        // Returned as a builder; GetKey converts it with ToString.
        return ret;
    }
}
