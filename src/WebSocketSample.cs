/*
 * Drives a small immediate-mode GUI panel that opens a WebSocket2 to the typed address, sends the
 * typed text, and appends every callback's outcome to a log string shown in a scroll view. The
 * websocket field is the shared state. While it is null the open button is drawn, and the close
 * and error handlers reset it to null so a new connection can be made. Handlers are attached
 * before Open is called.
 */
using System;

using UnityEngine;

public class WebSocketSample : MonoBehaviour
{
    string address = "ws://echo.websocket.org";
    string message = "Hello World!";

    string log = string.Empty;
    Vector2 scrollViewPosition;

    WebSocket2 websocket;


    #region MonoBehaviour Methods

    /// <summary>
    /// Unity Method called when the GameObject is destroyed
    /// </summary>
    void OnDestroy()
    {

        if (websocket != null)
            websocket.Close();

    }

    /// <summary>
    /// Unity Method to Draw the GUI
    /// </summary>
    void OnGUI()
    {

        GuiLayoutUtility.DrawBoxedSection(GuiLayoutUtility.PanelRect, true, DrawGUI);

    }

    #endregion

    #region Private Methods

    private void DrawGUI()
    {

        scrollViewPosition = GUILayout.BeginScrollView(scrollViewPosition);
        GUILayout.Label(log);
        GUILayout.EndScrollView();

        GUILayout.Space(5);
        GUILayout.FlexibleSpace();

        address = GUILayout.TextField(address);
        // The open button is drawn only while no socket exists. The field is set right after a
        // click, so later frames cannot start a second connection.
        if (websocket == null && GUILayout.Button("Open Web Socket"))
        {

            websocket = new WebSocket2(new Uri(address));
            // When a global proxy is configured, its address and handler are passed to a new
            // ConnectionConfig on the socket's request before opening.
            if (HttpManager.ProxySettings != null)
            {
                websocket.Request.ProxySettings = new ConnectionConfig(HttpManager.ProxySettings.Address, HttpManager.ProxySettings.Handler, false);
            }

            // Handlers are attached before Open, so they are in place as soon as opening starts.
            websocket.Opened += this.OnOpen;
            websocket.MessageReceived += this.OnMessageReceived;
            // OnClosed is attached to ErrorReceived, which matches its (socket, code, message)
            // signature.
            websocket.ErrorReceived += this.OnClosed;
            websocket.Failed += this.OnError;

            websocket.Open();

            log += "Opening Web Socket...\n";
        }

        // The socket may be non-null but not yet open, so Send and Close appear only once IsOpen
        // is true.
        if (websocket != null && websocket.IsOpen)
        {

            GUILayout.Space(10);
            GUILayout.BeginHorizontal();

            message = GUILayout.TextField(message);
            if (GUILayout.Button("Send", GUILayout.MaxWidth(70)))
            {
                log += "Sending message...\n";
                websocket.Send(message);
            }

            GUILayout.EndHorizontal();
            GUILayout.Space(10);

            if (GUILayout.Button("Close"))
            {
                websocket.Close(1000, "Bye!");
            }
        }

    }

    private void OnOpen(WebSocket2 ws)
    {
        log += string.Format("-WebSocket Open!\n", new object[0]);
    }

    private void OnMessageReceived(WebSocket2 ws, string message)
    {
        log += string.Format("-Message received: {0}\n", message);
    }

    private void OnClosed(WebSocket2 ws, UInt16 code, string message)
    {
        log += string.Format("-WebSocket closed! Code: {0} Message: {1}\n", code, message);
        // Clearing the field brings back the open button on the next OnGUI pass.
        websocket = null;
    }

    void OnError(WebSocket2 ws, Exception ex)
    {
        string errorMsg = string.Empty;
        // When Response is null, errorMsg stays empty.
        if (ws.Request.Response != null)
        {
            errorMsg = string.Format("Status Code from Server: {0} and Message: {1}", ws.Request.Response.StatusCode, ws.Request.Response.Message);
        }

        // The status text is used only when ex is null; otherwise only ex.Message is logged.
        log += string.Format("-An error occured: {0}\n", (ex != null ? ex.Message : "Unknown Error " + errorMsg));
        websocket = null;
    }

    #endregion

}
