// Stand-in for the install-tracking plug-in: PT_Start keeps that tracking was started and sends nothing.
public static class PT
{
	public static bool started;

	public static void PT_Start()
	{
		started = true;
	}
}
