using System.Security.Cryptography;
using System.Text;

// MD5 of text or bytes as 32 lower-case hex digits, to compare local files with the server's md5.
public static class MD5Tool
{
	public static string GetMD5(string text)
	{
		return GetMD5(Encoding.UTF8.GetBytes(text));
	}

	// null (a file that could not be read) gives an empty md5
	public static string GetMD5(byte[] data)
	{
		if (data == null)
			return string.Empty;
		StringBuilder sb = new StringBuilder(32);
		foreach (byte b in MD5.HashData(data))
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
