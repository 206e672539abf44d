// Stand-in for Unity's immediate-mode GUI: GUI and GUILayout record what OnGUI draws as text lines (EngineHost.GuiText);
// Button and SelectionGrid answer the clicks queued with EngineHost.Click(label); TextField takes the text typed
// with EngineHost.Type(field, text).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum TextAnchor { MiddleCenter, MiddleRight }

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { alignment = other.alignment; }
		public TextAnchor alignment { get; set; }
	}

	public sealed class GUISkin
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static void Box(Rect position, string text) => Recorder.Add(text.Length > 0 ? "[box] " + text : null);
		public static void Label(Rect position, string text) => Recorder.Add(text);
	}

	public static class GUILayout
	{
		static readonly GUILayoutOption option = new GUILayoutOption();

		public static GUILayoutOption Width(float width) => option;
		public static GUILayoutOption MinWidth(float minWidth) => option;
		public static GUILayoutOption MinHeight(float minHeight) => option;
		public static GUILayoutOption MaxWidth(float maxWidth) => option;
		public static GUILayoutOption MaxHeight(float maxHeight) => option;

		public static void Label(string text, params GUILayoutOption[] options) => Recorder.Add(text);
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Recorder.Add(text);
		public static void Box(Texture image, params GUILayoutOption[] options) =>
			Recorder.Add(image == null ? "[image]" : "[image " + image.name + " " + image.width + "x" + image.height + "]");
		public static bool Button(string text, params GUILayoutOption[] options) => Recorder.Button(text);
		public static string TextField(string text, params GUILayoutOption[] options)
		{
			text = Recorder.Field() ?? text;
			Recorder.Add("[" + text + "]");
			return text;
		}
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			Recorder.Add("[" + value.ToString(CultureInfo.InvariantCulture) + " in " + leftValue.ToString(CultureInfo.InvariantCulture) + ".." + rightValue.ToString(CultureInfo.InvariantCulture) + "]");
			return value;
		}
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++)
				if (Recorder.Take(texts[i])) selected = i;
			Recorder.Add(string.Join(" ", texts.Select((t, i) => i == selected ? "(" + t + ")" : "[" + t + "]")));
			return selected;
		}
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) => Recorder.BeginRow();
		public static void EndHorizontal() => Recorder.EndRow();
		public static void BeginVertical(params GUILayoutOption[] options) => Recorder.EndRow();
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
		public static void EndScrollView() { }
	}

	internal static class Recorder
	{
		static readonly List<string> lines = new List<string>();
		static readonly List<string> pending = new List<string>();
		static readonly Dictionary<int, string> typed = new Dictionary<int, string>();
		static List<string> row;
		static int fields;

		internal static void Click(string label) { lock (pending) pending.Add(label); }

		internal static void Type(int field, string text) { lock (pending) typed[field] = text; }

		/// <summary>The text typed into the next text field of this frame (numbered from 1), or null.</summary>
		internal static string Field()
		{
			lock (pending) return typed.Remove(++fields, out string text) ? text : null;
		}

		internal static bool Take(string label)
		{
			lock (pending) return pending.Remove(label);
		}

		internal static bool Button(string text)
		{
			Add("[" + text + "]");
			return Take(text);
		}

		internal static void Add(string text)
		{
			if (string.IsNullOrEmpty(text)) return;
			if (row != null) row.Add(text);
			else lines.Add(text);
		}

		internal static void BeginRow()
		{
			EndRow();
			row = new List<string>();
		}

		internal static void EndRow()
		{
			if (row != null && row.Count > 0) lines.Add(string.Join("  ", row));
			row = null;
		}

		internal static void BeginFrame()
		{
			fields = 0;
			lines.Clear();
			row = null;
		}

		internal static string EndFrame()
		{
			EndRow();
			var sb = new StringBuilder();
			foreach (string l in lines) sb.Append(l).Append('\n');
			return sb.ToString();
		}

		internal static void Reset()
		{
			lock (pending) { pending.Clear(); typed.Clear(); }
			lines.Clear();
			row = null;
		}
	}
}
