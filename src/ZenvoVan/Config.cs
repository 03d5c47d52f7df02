/*
 * Holds shared static settings: fixed endpoint and token constants, a session token that starts
 * empty, and host and port values for a master server and a NAT facilitator.
 */
namespace ZenvoVan
{
    public abstract class Config
    {
        public const string hostingAddress = "http://api.game-backend.example/gameapi/";
        public const string accessToken = "YOUR_ACCESS_TOKEN";

        public static string sessionToken = string.Empty;

		public static bool IsMasterServerLive = false;
		public static string MasterServerIP = "nothing";
		public static int MasterServerPort = 0;
		public static string NatFaciliatorIP = "nothing";
		public static int NatFaciliatorPort = 0;
    }
}
