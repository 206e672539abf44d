/*
 * Sends "echo" calls to the "typeddemohub" hub and listens for its "Echo" messages, storing a
 * status string from each callback. Draw shows both strings with Unity's immediate-mode GUI.
 */
using UnityEngine;

internal class EchoHub : CallSite
{
    private string invokedText = string.Empty;
    private string typedCallbackText = string.Empty;

    public EchoHub() : base("typeddemohub")
    {
        On("Echo", new TypedHandler(OnEcho));
    }

    public void Echo(string message)
    {
        // The message is the only argument; OnEchoInvoked runs when the call completes and ignores
        // the response.
        Call("echo", new Handler(OnEchoInvoked), new object[] { message });
    }

    private void OnEchoInvoked(CallSite hub, InvocationFrame frame, ChatResponse response)
    {
        invokedText = "TypedDemoHub.Echo(string message) invoked!";
    }

    private void OnEcho(CallSite hub, ConfigDocument message)
    {
        // Reads entries 0 and 1, so entries "hi" and 3 give "hi #3 triggered!".
        typedCallbackText = string.Format("{0} #{1} triggered!", message.Entries[0], message.Entries[1]);
    }

    public void Draw()
    {
        GUILayout.Label("Typed callback", new GUILayoutOption[0]);
        GUILayout.BeginHorizontal(new GUILayoutOption[0]);
        // Indents the two status labels by 20 pixels under the heading.
        GUILayout.Space(20f);
        GUILayout.BeginVertical(new GUILayoutOption[0]);
        GUILayout.Label(invokedText, new GUILayoutOption[0]);
        GUILayout.Label(typedCallbackText, new GUILayoutOption[0]);
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.Space(10f);
    }
}
