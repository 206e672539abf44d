/*
 * Draws immediate-mode GUI panels: a boxed area with an optional centered title taken from the
 * selected sample's ObjectName, followed by a caller-supplied drawing callback, plus rows of
 * centered or label/value text. Label styles are built lazily from the current skin on first use,
 * because GUI.skin is only available during OnGUI.
 */
using System;
using UnityEngine;

public static class GuiLayoutUtility {
    private static GUIStyle centeredLabelStyle;
    private static GUIStyle rightLabelStyle;

    public static Rect PanelRect;

    private static void EnsureStyles() {
        // Both styles are created together, so checking one is enough.
        if (centeredLabelStyle == null) {
            centeredLabelStyle = new GUIStyle(GUI.skin.label);
            centeredLabelStyle.alignment = TextAnchor.MiddleCenter;

            rightLabelStyle = new GUIStyle(GUI.skin.label);
            rightLabelStyle.alignment = TextAnchor.MiddleRight;
        }
    }

    public static void DrawBoxedSection(Rect area, bool showTitle, Action drawContent) {
        EnsureStyles();
        GUI.Box(area, string.Empty);
        // Layout inside the callback is positioned relative to this area until EndArea.
        GUILayout.BeginArea(area);
        if (showTitle) {
            DrawCenteredLabel(SampleSelector.SelectedSample.ObjectName);
            GUILayout.Space(5f);
        }

        if (drawContent != null) {
            drawContent();
        }

        GUILayout.EndArea();
    }

    public static void DrawCenteredLabel(string text) {
        EnsureStyles();
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.Label(text, centeredLabelStyle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    public static void DrawLabelPair(string label, string value) {
        EnsureStyles();
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        // The flexible space pushes the value to the row's right edge.
        GUILayout.FlexibleSpace();
        GUILayout.Label(value, rightLabelStyle);
        GUILayout.EndHorizontal();
    }
}
