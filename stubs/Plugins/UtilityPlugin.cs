// Stand-in for the native utility bridge UtilityPlugin: keeps the clipboard text it was given.
public static class UtilityPlugin
{
	public static bool Initialized { get; private set; }
	public static string ClipBoard { get; private set; }

	public static void Initialize()
	{
		Initialized = true;
	}

	public static void CopyClipBoard(string text)
	{
		ClipBoard = text;
	}
}
