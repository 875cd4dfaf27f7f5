using UnityEngine;

namespace Torravan
{
    /// <summary>ヘッダー用パラメータ用コンフィグファイル。</summary>
    public class HttpHeaderConfig : ConfigBase<HttpHeaderConfig>
    {
        // Post時に付与するヘッダのデータ
        public HttpClient.HttpHeader httpHeader = new HttpClient.HttpHeader();
    }
}
