using UnityEngine;

/// <summary>
/// Log wrapper that takes format arguments. With args the line is string.Format(format, args);
/// without them the text is logged as given, so braces in a plain message are kept.
/// </summary>
public static class DEBUG
{
	public static void Log(string format, params object[] args)
	{
		Debug.Log(Format(format, args));
	}

	public static void LogError(string format, params object[] args)
	{
		Debug.LogError(Format(format, args));
	}

	public static void LogWarning(string format, params object[] args)
	{
		Debug.LogWarning(Format(format, args));
	}

	static string Format(string format, object[] args)
	{
		if (args == null || args.Length == 0)
			return format;
		return string.Format(format, args);
	}
}
