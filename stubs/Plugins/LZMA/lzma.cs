// Stand-in for the LZMA plugin's static `lzma` class: buffers in the LZMA-alone layout (5 property
// bytes, the 8-byte little-endian unpacked size, then the stream), handed on to SharpCompress.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

public static class lzma
{
	public static void compressBuffer(byte[] inBuffer, ref byte[] outBuffer, bool makeHeader)
	{
		var packed = new MemoryStream();
		byte[] properties;
		using (var encoder = new LzmaStream(new LzmaEncoderProperties(), false, packed))
		{
			encoder.Write(inBuffer, 0, inBuffer.Length);
			properties = encoder.Properties;
		}
		var output = new MemoryStream();
		if (makeHeader)
		{
			output.Write(properties, 0, properties.Length);
			output.Write(BitConverter.GetBytes((long)inBuffer.Length), 0, 8);
		}
		byte[] body = packed.ToArray();
		output.Write(body, 0, body.Length);
		outBuffer = output.ToArray();
	}

	public static byte[] decompressBuffer(byte[] inBuffer, bool hasHeader = true, int bufferSize = 0)
	{
		byte[] properties = new byte[5];
		Array.Copy(inBuffer, properties, 5);
		long size = BitConverter.ToInt64(inBuffer, 5);
		var input = new MemoryStream(inBuffer, 13, inBuffer.Length - 13);
		var output = new MemoryStream();
		using (var decoder = new LzmaStream(properties, input, input.Length, size))
			decoder.CopyTo(output);
		return output.ToArray();
	}
}
