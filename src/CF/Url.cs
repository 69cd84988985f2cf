// Own code of the in-house framework (CF.Url): the addresses of the framework's own server, apart from the game's server list in URL.cs.
namespace CF {
	public static class Url {
		/// <summary>The framework's server; the WWW stand-in sends every request to GAME_SERVER instead.</summary>
		const string Domain = "https://cf.example";

		/// <summary>
		/// The address of the purchase API named api, e.g. Purchase("GetMstProduct").
		/// </summary>
		public static string Purchase(string api) {
			return Domain + "/purchase/" + api;
		}
	}
}
