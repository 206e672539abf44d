/*
 * Forwards social calls to one SocialWrapper, which AssignWrapperOne must set first and one of the
 * two Init methods must then initialize. Every other operation checks the wrapper's Initialized
 * flag and, when it is false, logs a message and returns without acting. The three properties
 * return fixed values whatever the wrapper's state.
 */
using Selravex.Social;

public class SocialActionBridge : CommandBase {

	private SocialWrapper _wrapper;

	public bool IsEnabled {
		get {
			return true;
		}
	}

	public bool IsSupported {
		get {
			return true;
		}
	}

	public SocialProvider CurrentProvider {
		get {
			return SocialProvider.VKontakte;
		}
	}

	/// <summary>
	/// Replaces any wrapper assigned before. Nothing checks for null, so until a wrapper is
	/// assigned every later call throws NullReferenceException.
	/// </summary>
	public void AssignWrapperOne(SocialWrapper wrapper) {

		_wrapper = wrapper;

	}

	public void InitSocialByText(string value) {

		_wrapper.Init(value);
	}

	public void InitSocialByNumber(int value) {

		// Turns the number into text for the same Init call, so 42 arrives as "42".
		_wrapper.Init(value.ToString());
	}

	public void LeaveSocial() {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		_wrapper.SetEnabled(false);
	}

	public void EnableSocialFlag() {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		_wrapper.SetEnabled(true);
	}

	public void SendSingleItem(string item) {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		// Wraps the item in a one-element array so it takes the same Send path as SendInitArgs.
		_wrapper.Send(new string[] { item });
	}

	public void SendInitArgs(string[] args) {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		_wrapper.Send(args);
	}

	public void FinalizeSocial() {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		_wrapper.Complete();
	}

	public void ReleaseSocial() {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		_wrapper.Release();
	}

	public void FinalizeKernel() {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		_wrapper.Shutdown();
	}

	public void SendWithHeaders(string first, string second, string third) {

		if (!_wrapper.Initialized) {
			Logger.LogUnitySocialMessage("you must call Social.Init(..) method first");
			return;
		}

		_wrapper.SendWithHeaders(first, second, third);
	}

}
