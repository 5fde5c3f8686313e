namespace PELLATRA.Core.Services
{
	public static class Settings
	{
		public static string ATIPlatform { get; set; }
		public static string ATIPlatformVersion { get; set; }

		/// <summary>
		/// The backend's address, set by whoever starts the app.
		/// </summary>
		public static string ApiUrl { get; set; }
	}
}
