using System.Collections.Generic;
using FOX3api;

/// <summary>
/// The server response listing master data tables, each with its MD5 and what is needed to download
/// it, plus the master data version.
/// </summary>
public class HttpGetMasterDataResponse : BaseDto
{
    public HttpGetMasterDataResponse()
    {

    }

    /// <summary>
    /// key:マスタ名
    /// value:md5
    /// </summary>
    public Dictionary<string, string> masterDataNameToMd5 { get; set; }

    /// <summary>
    /// key:マスタ名
    /// value:ダウンロードするために必要な情報
    /// </summary>
    public Dictionary<string, HttpGetMasterDataItem> masterDataNameToDescriptor { get; set; }

    /// <summary>
    /// マスタデータバージョン
    /// </summary>
    public long version { get; set; }
}

/// <summary>
/// length is the size before compression and gzipLength the size after it.
/// </summary>
public class HttpGetMasterDataItem
{
    public HttpGetMasterDataItem()
    {

    }

    /// <summary>
    /// md5
    /// </summary>
    public string md5 { get; set; }

    /// <summary>
    /// サイズ
    /// </summary>
    public int length { get; set; }

    /// <summary>
    /// 圧縮後サイズ
    /// </summary>
    public int gzipLength { get; set; }
}
