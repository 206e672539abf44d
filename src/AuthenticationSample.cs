/*
 * Connects a Unity scene to a set of seven RoomClient hubs, draws their messages in an
 * immediate-mode GUI and lets the user log in. Start builds the ConnectionOptions and attaches an
 * AuthenticatedUser only when both username and roles are filled in. While no provider is set,
 * OnGUI shows the credential fields. Log in closes the current connection and reruns Start with
 * the typed values. Once connected, each hub subscribes through SubscribeInvokedFromClient, and
 * every GUI pass asks each hub to draw its label.
 */
using System;

using UnityEngine;

sealed class AuthenticationSample : MonoBehaviour
{
    private readonly Uri Uri = new Uri("https://besthttpsignalr.azurewebsites.net/signalr");
    private string username = string.Empty;
    /// <summary>
    /// Both start empty, so the first Start connects unauthenticated; the OnGUI text fields fill
    /// them in.
    /// </summary>
    private string roles = string.Empty;

    /// <summary>
    /// Rebuilt on every Start call, including the one made by RestartWithAuthentication.
    /// </summary>
    ConnectionOptions signalRConnection;

    private Vector2 scrollPos;

    #region Unity Events

    void Start()
    {
        signalRConnection = new ConnectionOptions(Uri, new CallSite[]
        {
            new RoomClient("noauthhub", "Messages"),
            new RoomClient("invokeauthhub", "Messages Invoked By Admin or Invoker"),
            new RoomClient("authhub", "Messages Requiring Authentication to Send or Receive"),
            new RoomClient("inheritauthhub", "Messages Requiring Authentication to Send or Receive Because of Inheritance"),
            new RoomClient("incomingauthhub", "Messages Requiring Authentication to Send"),
            new RoomClient("adminauthhub", "Messages Requiring Admin Membership to Send or Receive"),
            new RoomClient("userandroleauthhub", "Messages Requiring Name to be \"User\" and Role to be \"Admin\" to Send or Receive")
        });

        // Both must be non-empty: username "User" with empty roles still leaves
        // AuthenticationProvider null.
        if (!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(roles))
            signalRConnection.AuthenticationProvider = new AuthenticatedUser(username, roles);

        signalRConnection.OnConnected += signalRConnection_OnConnected;
        signalRConnection.Open();
    }

    private void OnDestroy()
    {
        signalRConnection.Close();
    }

    private void OnGUI()
    {
        GuiLayoutUtility.DrawBoxedSection(GuiLayoutUtility.PanelRect, true, () =>
        {
            // Kept in a field because OnGUI runs many times per frame and the position must
            // persist between calls.
            scrollPos = GUILayout.BeginScrollView(scrollPos, false, false, new GUILayoutOption[] { });
                GUILayout.BeginVertical();

                    // Test if we are authenticated
                    if (signalRConnection.AuthenticationProvider == null)
                    {
                        // These fields appear only while AuthenticationProvider is null, so they
                        // vanish after a successful login.
                        GUILayout.BeginHorizontal();
                            GUILayout.Label("Username (Enter 'User'):");
                            username = GUILayout.TextField(username, new GUILayoutOption[] { GUILayout.MinWidth(100) });
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                            GUILayout.Label("Roles (Enter 'Invoker' or 'Admin'):");
                            roles = GUILayout.TextField(roles, new GUILayoutOption[] { GUILayout.MinWidth(100) });
                        GUILayout.EndHorizontal();

                        // With empty fields the restart yields no provider, and the fields show
                        // again.
                        if (GUILayout.Button("Log in"))
                            RestartWithAuthentication();
                    }

                    // display messages
                    for (int i = 0; i < signalRConnection.Hubs.Length; ++i)
                        (signalRConnection.Hubs[i] as RoomClient).DrawRoomLabel();

                GUILayout.EndVertical();
            GUILayout.EndScrollView();
        });
    }
    #endregion

    #region SignalR Events

    private void signalRConnection_OnConnected(ConnectionOptions manager)
    {
        // The handler reads the field rather than its argument; every hub built in Start is a
        // RoomClient, so the cast holds.
        for (int i = 0; i < signalRConnection.Hubs.Length; ++i)
            (signalRConnection.Hubs[i] as RoomClient).SubscribeInvokedFromClient();
    }
    #endregion

    #region Button Implementations

    private void RestartWithAuthentication()
    {
        // Detached first because the handler uses the field, which Start replaces; a late event
        // from the old connection would otherwise touch the new connection's hubs.
        signalRConnection.OnConnected -= signalRConnection_OnConnected;
        signalRConnection.Close();
        signalRConnection = null;

        Start();
    }
    #endregion
}
