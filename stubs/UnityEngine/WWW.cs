// Stand-in for UnityEngine.WWW (partial: the download side lives beside it).
namespace UnityEngine
{
	public partial class WWW : System.IDisposable
	{
		/// <summary>Lets go of the downloaded bytes.</summary>
		public void Dispose() => received = new byte[0];

		/// <summary>URL-escapes text: space becomes '+', other reserved characters %XX.</summary>
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
	}
}
