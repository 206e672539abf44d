/*
 * Serializable store credentials: app ID, key and test flag, empty by default.
 */
using System;

namespace AppStoresSupport
{
	[Serializable]
	public class AppStoreSetting
	{
		public bool IsTestMode;
		public string AppID = string.Empty;
		public string AppKey = string.Empty;

		public AppStoreSetting()
		{
		}
	}
}
