// Stand-in for the Steam storefront client: no client runs here, so it is never initialized (not signed in).
public static class SteamManager
{
	public static bool Initialized
	{
		get { return false; }
	}
}
