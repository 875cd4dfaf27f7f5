/*
 * Groups seven integer settings, from deckNumber to training, into one protobuf-net message, with
 * tags 1 to 7 following the alphabetical order of the property names.
 */
namespace FOX3api
{
    [ProtoBuf.ProtoContractAttribute()]
    public class ConfigInitialUser : FOX3api.ConfigBaseObject
    {
        /// <summary>
        /// Every member here is an int with TwosComplement, the plain varint: values 0 to 127 take
        /// one byte, values 128 to 16383 take two, and any negative value takes ten.
        /// </summary>
        private int _deckNumber;
        [ProtoBuf.ProtoMemberAttribute(1, Name=@"deckNumber", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int deckNumber
        {
            get { return this._deckNumber; }
            set { this._deckNumber = value; }
        }
        private int _defaultKadaiManagerId;
        [ProtoBuf.ProtoMemberAttribute(2, Name=@"defaultKadaiManagerId", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int defaultKadaiManagerId
        {
            get { return this._defaultKadaiManagerId; }
            set { this._defaultKadaiManagerId = value; }
        }
        private int _inventorySize;
        [ProtoBuf.ProtoMemberAttribute(3, Name=@"inventorySize", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int inventorySize
        {
            get { return this._inventorySize; }
            set { this._inventorySize = value; }
        }
        /// <summary>
        /// Under protobuf-net's default rules a zero is not written, so a reader sees 0 both for an
        /// explicit zero and for a field the sender never set.
        /// </summary>
        private int _maxChallengeTickets;
        [ProtoBuf.ProtoMemberAttribute(4, Name=@"maxChallengeTickets", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int maxChallengeTickets
        {
            get { return this._maxChallengeTickets; }
            set { this._maxChallengeTickets = value; }
        }
        private int _scout;
        [ProtoBuf.ProtoMemberAttribute(5, Name=@"scout", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int scout
        {
            get { return this._scout; }
            set { this._scout = value; }
        }
        /// <summary>
        /// A new setting should take tag 8 rather than an alphabetical slot, because moving an
        /// existing tag would make old data load into the wrong property.
        /// </summary>
        private int _soccerCoins;
        [ProtoBuf.ProtoMemberAttribute(6, Name=@"soccerCoins", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int soccerCoins
        {
            get { return this._soccerCoins; }
            set { this._soccerCoins = value; }
        }
        private int _training;
        [ProtoBuf.ProtoMemberAttribute(7, Name=@"training", DataFormat=ProtoBuf.DataFormat.TwosComplement)]
        public int training
        {
            get { return this._training; }
            set { this._training = value; }
        }
    }
}
