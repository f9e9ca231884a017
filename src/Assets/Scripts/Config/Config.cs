namespace Assets.Scripts.Config
{
	/// <summary>
	/// Game-wide settings.
	/// </summary>
	public static class Config
	{
		/// <summary>
		/// Whether engine log messages are reported to the error server.
		/// </summary>
		public static bool IsLogError = true;
	}
}
