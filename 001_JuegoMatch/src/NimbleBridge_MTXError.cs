/// <summary>
/// Holds the error domain string NimbleMTXError together with an int-backed Code enum whose 22
/// values run consecutively from 20000 (BILLING_NOT_AVAILABLE) to 20021 (EMPTY_BILLING_CATALOG), so
/// casting a Code to int yields these numbers, for example (int)Code.USER_CANCELED is 20003. The
/// parameterless constructor does nothing.
/// </summary>
public class NimbleBridge_MTXError
{
    public const string ERROR_DOMAIN = "NimbleMTXError";

    public NimbleBridge_MTXError()
    {
    }

    public enum Code : int
    {
        BILLING_NOT_AVAILABLE = 20000,
        ITEM_ALREADY_OWNED = 20001,
        ITEM_NOT_OWNED = 20002,
        USER_CANCELED = 20003,
        VERIFICATION_ERROR = 20004,
        GET_NONCE_ERROR = 20005,
        NON_CRITICAL_INTERRUPTION = 20006,
        INTERNAL_STATE = 20007,
        TRANSACTION_PENDING = 20008,
        TRANSACTION_NOT_RESUMABLE = 20009,
        UNRECOGNIZED_TRANSACTION_ID = 20010,
        INVALID_TRANSACTION_STATE = 20011,
        UNABLE_TO_CONSTRUCT_REQUEST = 20012,
        PLATFORM_ERROR = 20013,
        INVALID_SERVER_RESPONSE = 20014,
        GETTING_PREPURCHASE_INFO = 20015,
        ITEM_UNAVAILABLE = 20016,
        INVALID_SKU = 20017,
        TRANSACTION_DEFERRED = 20018,
        TRANSACTION_SUPERSEDED = 20019,
        EMPTY_SYNERGY_CATALOG = 20020,
        EMPTY_BILLING_CATALOG = 20021
    }
}
