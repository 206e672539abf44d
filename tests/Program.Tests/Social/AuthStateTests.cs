using System.Collections.Generic;
using Xunit;

namespace Program.Tests.Social
{
	public class AuthStateTests
	{
		class VerifyingAuthState : AuthState
		{
			public void Fail(EventPayload payload) => RaiseVerifyFailed(payload);
		}

		// Auth events reach the listeners registered through EventMachineBase, each with its payload.
		[Fact]
		public void RaisesAuthEventsToListenersWithPayloads()
		{
			AuthState auth = AuthState.CreateFirst();
			var got = new List<string>();
			auth.AddEventListener((int)AuthState.AuthEvent.EVENT_AUTHORIZE_FINISH, x => got.Add("finish " + x));
			auth.AddEventListener((int)AuthState.AuthEvent.EVENT_AUTHORIZE_CANCEL, x => got.Add("cancel " + x));
			auth.RaiseAuthorizeFinish();
			auth.RaiseAuthorizeCancel();
			Assert.Equal(new[] { "finish 0", "cancel 1" }, got);

			var verifying = new VerifyingAuthState();
			object seen = null;
			verifying.AddEventListener((int)AuthState.AuthEvent.EVENT_REQUEST_VERIFICATION_DATA_FAILED, x => seen = x);
			var payload = new AuthState.EventPayload("expired", 5);
			verifying.Fail(payload);
			Assert.Same(payload, seen);
		}
	}
}
