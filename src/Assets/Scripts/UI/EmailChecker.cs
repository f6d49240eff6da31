using System.Text.RegularExpressions;

// Accepts local-part@domain.tld
public static class EmailChecker
{
	private static readonly Regex emailRegex = new Regex(@"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*\.[A-Za-z]{2,}$");

	public static bool IsEmail(string email)
	{
		return emailRegex.IsMatch(email);
	}
}
