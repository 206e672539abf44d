namespace Selravex.Social {
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// The social session: the current social user (a ConfigEntry "uid|photo|first last") and the calls that
	/// SocialActionBridge forwards. Init signs the user in through the network's sign-in (SocialSignIn); the wrapper
	/// keeps the session's state.
	/// </summary>
	public class SocialWrapper {
		public static ConfigEntry CurrentUser { get; set; }

		public bool Initialized { get; private set; }

		public bool Enabled { get; private set; }

		public string AppId { get; private set; }

		/// <summary>What Send and SendWithHeaders handed on since the last Complete.</summary>
		public readonly List<string[]> Outgoing = new List<string[]>();

		public void Init(string appId) {
			AppId = appId;
			Enabled = true;
			Initialized = true;
			CurrentUser = ConfigEntry.ParseByCaretKey(SocialSignIn.SignIn(appId)).Values.FirstOrDefault();
		}

		public void SetEnabled(bool enabled) {
			Enabled = enabled;
		}

		public void Send(string[] items) {
			Outgoing.Add(items);
		}

		public void SendWithHeaders(string first, string second, string third) {
			Send(new string[] { first, second, third });
		}

		public void Complete() {
			Outgoing.Clear();
		}

		public void Release() {
			CurrentUser = null;
		}

		public void Shutdown() {
			Outgoing.Clear();
			Enabled = false;
			Initialized = false;
		}
	}
}
