// Stand-in for UnityEngine.Store.AppInfo: the identifiers of an app in a partner app store.
namespace UnityEngine.Store
{
	public class AppInfo
	{
		public string clientId;
		public string clientKey;
		public string appId;
		public string appKey;
		public bool debug;
	}
}
