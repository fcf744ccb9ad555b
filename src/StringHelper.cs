/// <summary>
/// Wraps text in double quotes; null text gives just the two quotes.
/// </summary>
public static class StringHelper
{
	public static string Quoted(string text)
	{
		return "\"" + text + "\"";
	}
}
