/*
 * Keeps an in-memory list of text messages and draws them with Unity's immediate-mode GUILayout as
 * labels inside a scroll view. Append methods add a message and overwrite the vertical scroll
 * offset with a fixed value. Clear methods empty the list. Draw methods render every stored
 * message in insertion order each time they run. The scroll offset is shared state: appends set
 * it, and each draw passes it to BeginScrollView and stores the result, so user scrolling carries
 * over between frames. Draw methods use GUILayout, so they belong inside an OnGUI call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollingLogView {
    /// <summary>
    /// Current scroll position. Appends keep x and replace y; draws replace both with whatever
    /// BeginScrollView returns.
    /// </summary>
    Vector2 scrollViewVector = Vector2.zero;

    /// <summary>
    /// Messages in the order they were added; duplicate and null entries are stored as given.
    /// </summary>
    List<string> strings = new List<string>();
  
    /// <summary>
    /// Adds the message at the end and sets the vertical offset to 1657 while keeping the
    /// horizontal one, so the next draw starts from that y.
    /// </summary>
    public void AppendMessage32(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1657f);
    }

    public void AppendMessage37(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1130f);
    }

    public void AppendMessage94(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1080f);
    }

    public void AppendMessage77(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1308f);
    }

    public void AppendMessage98(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1317f);
    }

    /// <summary>
    /// Empties the list only; scrollViewVector keeps its last value, so a later draw starts from
    /// the old offset.
    /// </summary>
    public void ClearMessages35() {
        strings.Clear();
    }

    public void ClearMessages46() {
        strings.Clear();
    }

    /// <summary>
    /// Draws through DrawMessages58 with each label at least the screen width in pixels and the
    /// scroll view at least 1327 high.
    /// </summary>
    public void DrawMessagesAtScreenWidth101() {
        DrawMessages58(Screen.width, 1327f);
    }

    public void AppendMessage25(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 49f);
    }

    public void ClearMessages11() {
        strings.Clear();
    }

    public void ClearMessages84() {
        strings.Clear();
    }

    /// <summary>
    /// Screen.width is an int and is cast to float for the width argument.
    /// </summary>
    public void DrawMessagesAtScreenWidth21() {
        DrawMessages99((float)Screen.width, 1555f);
    }

    public void AppendMessage8(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 344f);
    }

    public void AppendMessage71(string inputString) {
        strings.Add(inputString);
        // float.MaxValue asks for the largest possible vertical offset rather than a fixed one
        // like the other appends.
        scrollViewVector = new Vector2(scrollViewVector.x, float.MaxValue);
    }

    public void AppendMessage75(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1642f);
    }

    public void AppendMessage89(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1743f);
    }

    public void ClearMessages1() {
        strings.Clear();
    }

    public void ClearMessages26() {
        strings.Clear();
    }

    public void ClearMessages12() {
        strings.Clear();
    }

    public void AppendMessage27(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 41f);
    }

    public void ClearMessages15() {
        strings.Clear();
    }

    public void DrawMessagesAtScreenWidth16() {
        DrawMessages100(Screen.width, 1258f);
    }

    public void ClearMessages18() {
        strings.Clear();
    }

    public void AppendMessage19(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 645f);
    }

    public void AppendMessage82(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1515f);
    }

    public void AppendMessage67(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1996f);
    }

    public void AppendMessage57(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1535f);
    }

    /// <summary>
    /// Uses something as the minimum width of every label and lines as the minimum height of the
    /// scroll view; both scrollbars are forced visible.
    /// </summary>
    public void DrawMessages54(float something, float lines) {
        // Storing the returned position is what keeps user drags; without it the view would return
        // each frame to the value set by the last append.
        scrollViewVector = GUILayout.BeginScrollView(scrollViewVector, true, true, GUILayout.MinHeight(lines));
        // Each message becomes one label; with an empty list the scroll view is drawn with no
        // content.
        for (int i = 0; i < strings.Count; i++) {
            GUILayout.Label(strings[i], GUILayout.MinWidth(something));
        }
        // Must pair with BeginScrollView within the same call, or GUILayout's layout groups go out
        // of balance.
        GUILayout.EndScrollView();
    }

    public void ClearMessages79() {
        strings.Clear();
    }

    public void ClearMessages31() {
        strings.Clear();
    }

    public void DrawMessages95(float something, float lines) {
        // Only the vertical scrollbar is forced; the horizontal one appears only when the content
        // needs it.
        scrollViewVector = GUILayout.BeginScrollView(scrollViewVector, false, true, GUILayout.MinHeight(lines));
        for (int i = 0; i < strings.Count; i++) {
            GUILayout.Label(strings[i], GUILayout.MinWidth(something));
        }
        GUILayout.EndScrollView();
    }

    public void DrawMessagesAtScreenWidth42() {
        // Passing 0 as the minimum height puts no lower bound on the view's height.
        DrawMessages99((float)Screen.width, 0f);
    }

    public void ClearMessages34() {
        strings.Clear();
    }

    public void ClearMessages39() {
        strings.Clear();
    }

    public void ClearMessages51() {
        strings.Clear();
    }

    public void AppendMessage50(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 328f);
    }

    public void ClearMessages105() {
        strings.Clear();
    }

    public void ClearMessages72() {
        strings.Clear();
    }

    public void ClearMessages52() {
        strings.Clear();
    }

    public void DrawMessages58(float something, float lines) {
        // Forces the horizontal scrollbar only. For example, with Screen.width 1920 coming from
        // DrawMessagesAtScreenWidth101, each label is at least 1920 wide and the view at least
        // 1327 high.
        scrollViewVector = GUILayout.BeginScrollView(scrollViewVector, true, false, GUILayout.MinHeight(lines));
        for (int i = 0; i < strings.Count; i++) {
            string someString = strings[i];
            GUILayout.Label(someString, GUILayout.MinWidth(something));
        }
        GUILayout.EndScrollView();
    }

    public void ClearMessages43() {
        strings.Clear();
    }

    public void ClearMessages61() {
        strings.Clear();
    }

    public void ClearMessages87() {
        strings.Clear();
    }

    public void AppendMessage62(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 961f);
    }

    public void AppendMessage63(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1634f);
    }

    public void ClearMessages78() {
        strings.Clear();
    }

    public void ClearMessages69() {
        strings.Clear();
    }

    /// <summary>
    /// Like the other appends, this grows the list without limit; only the Clear methods remove
    /// entries.
    /// </summary>
    public void AppendMessage68(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1945f);
    }

    public void ClearMessages102() {
        strings.Clear();
    }

    public void AppendMessage9(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1772f);
    }

    public void ClearMessages83() {
        strings.Clear();
    }

    public void ClearMessages90() {
        strings.Clear();
    }

    public void DrawMessagesAtScreenWidth109() {
        // Uses DrawMessages54, which forces both scrollbars, with a minimum height of 1022.
        DrawMessages54(Screen.width, 1022f);
    }

    public void AppendMessage41(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1387f);
    }

    public void AppendMessage13(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 298f);
    }

    public void AppendMessage14(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1059f);
    }

    public void AppendMessage55(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1752f);
    }

    public void AppendMessage73(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1579f);
    }

    public void AppendMessage80(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1633f);
    }

    public void AppendMessage88(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 1453f);
    }

    public void AppendMessage93(string inputString) {
        strings.Add(inputString);
        scrollViewVector = new Vector2(scrollViewVector.x, 421f);
    }

    public void ClearMessages103() {
        strings.Clear();
    }

    public void DrawMessages99(float something, float lines) {
        // Neither scrollbar is forced, so each shows only when the content overflows in that
        // direction.
        scrollViewVector = GUILayout.BeginScrollView(scrollViewVector, false, false, GUILayout.MinHeight(lines));
        for (int i = 0; i < strings.Count; i++) {
            GUILayout.Label(strings[i], GUILayout.MinWidth(something));
        }
        GUILayout.EndScrollView();
    }

    public void DrawMessages100(float something, float lines) {
        // Same layout as DrawMessages54: both scrollbars are always visible, and the stored
        // position carries user scrolling to the next frame.
        scrollViewVector = GUILayout.BeginScrollView(scrollViewVector, true, true, GUILayout.MinHeight(lines));
        for (int i = 0; i < strings.Count; i++) {
            GUILayout.Label(strings[i], GUILayout.MinWidth(something));
        }
        GUILayout.EndScrollView();
    }
}
