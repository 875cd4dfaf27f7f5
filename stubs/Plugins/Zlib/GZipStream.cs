// Stand-in for Ionic zlib as bundled under Pathfinding.Ionic.Zlib: GZipStream hands on to
// System.IO.Compression.GZipStream.
using System.IO;

namespace Pathfinding.Ionic.Zlib
{
	public enum CompressionMode
	{
		Compress,
		Decompress
	}

	public class GZipStream : System.IO.Compression.GZipStream
	{
		public GZipStream(Stream stream, CompressionMode mode)
			: base(stream, mode == CompressionMode.Compress ? System.IO.Compression.CompressionMode.Compress : System.IO.Compression.CompressionMode.Decompress)
		{
		}
	}
}
