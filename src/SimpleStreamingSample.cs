using System;
using UnityEngine;

/// <summary>
/// Connects to a streaming endpoint and lists the received messages, state changes and errors.
/// </summary>
internal sealed class SimpleStreamingSample : MonoBehaviour
{
    // URI to the streaming connection
    private readonly Uri _uri = new Uri("http://besthttpsignalr.azurewebsites.net/streaming-connection");

    // Connection instance
    private ConnectionOptions _manager;

    private ScrollingLogView _guiHelper = new ScrollingLogView();

    /// <summary>
    /// Setup event handlers, and initiate connection to the server
    /// </summary>
    private void Start()
    {
        _manager = new ConnectionOptions(this._uri);

        // Set subscriptions
        this._manager.OnNonHubMessage += new ObjectEventHandler(this.OnMessage);
        this._manager.OnStateChanged += new StateChangedHandler2(this.OnStateChanged);
        this._manager.OnError += new StringEventHandler(this.OnError);

        this._manager.Open();
    }

    /// <summary>
    /// Called when a message sent by the server
    /// </summary>
    private void OnMessage(ConnectionOptions connection, object data)
    {
        this._guiHelper.AppendMessage71("[Server Message] " + data.ToString());
    }

    /// <summary>
    /// Called when the state of the connection changes
    /// </summary>
    private void OnStateChanged(ConnectionOptions connection, ConnectionState2 oldState, ConnectionState2 newState)
    {
        this._guiHelper.AppendMessage71(string.Format("[State Change] {0} => {1}", oldState, newState));
    }

    /// <summary>
    /// Called when some error occures
    /// </summary>
    private void OnError(ConnectionOptions connection, string error)
    {
        this._guiHelper.AppendMessage71("[Error] " + error);
    }

    /// <summary>
    /// Called from Unity when the GameObject is destroyed
    /// </summary>
    private void OnDestroy()
    {
        // Close the connection
        this._manager.Close();
    }

    private void OnGUI()
    {
        GuiLayoutUtility.DrawBoxedSection(GuiLayoutUtility.PanelRect, true, new Action(this.DrawMessages));
    }

    private void DrawMessages()
    {
        GUILayout.Label("Messages");
        GUILayout.BeginHorizontal();
        GUILayout.Space(20f);
        this._guiHelper.DrawMessages99((float)(Screen.width - 20), 0f);
        GUILayout.EndHorizontal();
    }
}
