/// <summary>
/// Turns hub events for a room into lines of a scrolling log and draws that log indented under the
/// room's title with Unity's GUILayout. The constructor registers one handler per event name, and
/// each handler formats the message's first two entries into a log line. SubscribeInvokedFromClient
/// passes a success callback and a failure callback that only write to the logger.
/// </summary>
internal class RoomClient : global::CallSite
{
	private string title;

	private global::ScrollingLogView messages = new global::ScrollingLogView();

	public RoomClient(string name, string displayTitle) : base(name)
	{
		title = displayTitle;
		On("joined", new TypedHandler(OnJoined));
		On("rejoined", new TypedHandler(OnRejoined));
		On("left", new TypedHandler(OnLeft));
		On("invoked", new TypedHandler(OnInvoked));
	}

	public void DrawRoomLabel()
	{
		global::UnityEngine.GUILayout.Label(title);
		// Begin and End calls must stay paired or GUILayout's layout groups fall out of step.
		global::UnityEngine.GUILayout.BeginHorizontal();
		global::UnityEngine.GUILayout.Space(20f);
		// Width subtracts the 20-pixel indent, so an 800-pixel screen gives a 780-by-100 log area.
		messages.DrawMessages99((float)global::UnityEngine.Screen.width - 20f, 100f);
		global::UnityEngine.GUILayout.EndHorizontal();
	}

	public void SubscribeInvokedFromClient()
	{
		NHIPPOHJPCE("invokedFromClient", new Handler(OnInvokedFromClientSucceeded), new RetryPolicy(OnInvokedFromClientFailed));
	}

	private void OnLeft(global::CallSite hub, ConfigDocument message)
	{
		// Entries are read by position, so each message needs at least two of them.
		messages.AppendMessage71(string.Format("{0} left at {1}", message.Entries[0], message.Entries[1]));
	}

	private void OnRejoined(global::CallSite hub, ConfigDocument message)
	{
		messages.AppendMessage71(string.Format("{0} reconnected at {1}", message.Entries[0], message.Entries[1]));
	}

	private void OnInvoked(global::CallSite hub, ConfigDocument message)
	{
		messages.AppendMessage71(string.Format("{0} invoked hub method at {1}", message.Entries[0], message.Entries[1]));
	}

	private void OnJoined(global::CallSite hub, ConfigDocument message)
	{
		// A non-dictionary third entry or a missing key throws at lookup.
		global::System.Collections.Generic.Dictionary<string, object> a = message.Entries[2] as global::System.Collections.Generic.Dictionary<string, object>;
		messages.AppendMessage71(string.Format("{0} joined at {1}\n\tIsAuthenticated: {2} IsAdmin: {3} UserName: {4}", new object[]{message.Entries[0], message.Entries[1], a["IsAuthenticated"], a["IsAdmin"], a["UserName"]}));
	}

	private void OnInvokedFromClientSucceeded(global::CallSite hub, global::InvocationFrame frame, global::ChatResponse result)
	{
		global::Logger.Log((object)(hub.Name + " invokedFromClient success!"));
	}

	private void OnInvokedFromClientFailed(global::CallSite hub, global::InvocationFrame frame, global::ServerResponse error)
	{
		global::Logger.LogWarning((object)(hub.Name + " " + error.Text));
	}
}
