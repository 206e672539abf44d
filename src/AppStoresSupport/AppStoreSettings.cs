/*
 * Stores client credentials and one nested per-store setting as a Unity asset and turns them into
 * an AppInfo. BuildAppInfo01 reads the fields at call time, so changes made before a call show up
 * in its result. Each numbered BuildAppInfo method after it only returns BuildAppInfo01's result,
 * so they all yield the same values.
 */
using System;
using UnityEngine;
using UnityEngine.Store;

namespace AppStoresSupport
{
	[Serializable]
	public class AppStoreSettings : ScriptableObject
	{
		public string UnityClientID = string.Empty;
		public string UnityClientKey = string.Empty;
		/// <summary>
		/// Kept on the asset but not copied into the AppInfo by any method here.
		/// </summary>
		public string UnityClientRSAPublicKey = string.Empty;
		/// <summary>
		/// Created in the initializer so BuildAppInfo01 finds a non-null setting on a newly made
		/// asset.
		/// </summary>
		public AppStoreSetting XiaomiAppStoreSetting = new AppStoreSetting();

		public AppStoreSettings()
		{
		}

		/// <summary>
		/// Maps the nested test flag to debug; empty fields pass through as empty strings.
		/// </summary>
		public AppInfo BuildAppInfo01()
		{
			return new AppInfo
			{
				clientId = UnityClientID,
				clientKey = UnityClientKey,
				appId = XiaomiAppStoreSetting.AppID,
				appKey = XiaomiAppStoreSetting.AppKey,
				debug = XiaomiAppStoreSetting.IsTestMode
			};
		}

		/// <summary>
		/// Forwards unchanged, like every method below it.
		/// </summary>
		public AppInfo BuildAppInfo02() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo03() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo04() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo05() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo06() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo07() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo08() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo09() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo10() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo11() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo12() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo13() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo14() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo15() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo16() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo17() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo18() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo19() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo20() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo21() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo22() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo23() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo24() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo25() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo26() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo27() { return BuildAppInfo01(); }
		public AppInfo BuildAppInfo28() { return BuildAppInfo01(); }
	}
}
