using UnityEngine;

namespace Torravan
{
    /// <summary>システム用コンフィグファイル。</summary>
    public class SystemConfig : ConfigBase<SystemConfig>
    {
        //スタートシーン
        public const SceneManager.SceneName startSceneName = SceneManager.SceneName.Licenses;

        // ログ出力設定
	    //「Debug.Log」メソッドの出力を行うかどうか。
	    public bool isUseLog = false;

        //Debug出力
        public bool isDebugDisp = false;

        //ログを出力するか
        public bool isUseLogFile = false;

        /// <summary>ログ出力のレベル。</summary>
        public LogLevel logLevel = LogLevel.ERROR;
    }
}
