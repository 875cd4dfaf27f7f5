/*
 * Adds a url string at tag 1 to ConfigBaseObject2, a different base from the ConfigBaseObject used
 * by most records here.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigLink : FOX3api.ConfigBaseObject2
    {
        private string _url;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"url", DataFormat=ProtoBuf.DataFormat.Default)]
        public string url
        {
            get { return this._url; }
            set { this._url = value; }
        }
    }
}
