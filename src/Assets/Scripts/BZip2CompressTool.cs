using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

// BZip2 packing of saves sent to / fetched from the server and of packed settings files.
public static class BZip2CompressTool
{
	// level: block size 1 (fast) .. 9 (small)
	public static byte[] Compress(byte[] data, int level = 9)
	{
		using (MemoryStream input = new MemoryStream(data))
		using (MemoryStream output = new MemoryStream())
		{
			BZip2.Compress(input, output, false, level);
			return output.ToArray();
		}
	}

	public static byte[] Decompress(byte[] data)
	{
		using (MemoryStream input = new MemoryStream(data))
		using (MemoryStream output = new MemoryStream())
		{
			BZip2.Decompress(input, output, false);
			return output.ToArray();
		}
	}
}
