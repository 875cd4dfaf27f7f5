/*
 * Shared FlatBuffers constant: a file identifier is exactly four characters long.
 */
namespace FlatBuffers
{
    public static class FlatBufferConstants
    {
        public const int FileIdentifierLength = 4;
    }
}
