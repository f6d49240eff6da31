using System.Text;

// MD5 of a string's UTF-8 bytes as lower-case hex (the format the server stores for passwords)
public static class MD5
{
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(strToEncrypt);
		byte[] hashBytes;
		using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
		{
			hashBytes = md5.ComputeHash(bytes);
		}

		StringBuilder hashString = new StringBuilder(hashBytes.Length * 2);
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString.Append(hashBytes[i].ToString("x2"));
		}
		return hashString.ToString();
	}
}
