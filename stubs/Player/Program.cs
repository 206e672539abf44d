// The start: a stand-in for the Unity player. It makes one GameObject per named component type of Assembly-CSharp,
// sets the named fields (the scene's serialized values) before Awake, and runs frames at about 60 a second until
// `quit` on standard input or --seconds S. Standard input: `click LABEL`, `type N TEXT` (into the Nth text field),
// `send OBJECT METHOD ARG`, `quit`. --proxy URL: the proxy of the HTTP library (HttpManager.ProxySettings) and of WWW.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Player
{
	public static int Main(string[] args)
	{
		float seconds = float.PositiveInfinity;
		string proxy = null;
		Assembly game = Assembly.Load("Assembly-CSharp");
		var scene = new System.Collections.Generic.List<(Type type, System.Collections.Generic.List<string> fields)>();
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--seconds": seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
				case "--proxy": proxy = EngineHost.Proxy = args[++i]; break;
				case "--platform": Application.platform = Enum.Parse<RuntimePlatform>(args[++i], true); break;
				case "--data": Application.persistentDataPath = args[++i]; break;
				default:
					if (args[i].Contains('=') && scene.Count > 0)
						scene[^1].fields.Add(args[i]);
					else
					{
						Type t = game.GetTypes().FirstOrDefault(x => x.FullName == args[i]) ?? game.GetTypes().FirstOrDefault(x => x.Name == args[i]);
						if (t == null || !typeof(Component).IsAssignableFrom(t))
						{
							Console.Error.WriteLine("No component type named " + args[i] + " in Assembly-CSharp");
							return 2;
						}
						scene.Add((t, new System.Collections.Generic.List<string>()));
					}
					break;
			}
		}
		if (scene.Count == 0)
		{
			Console.Error.WriteLine("usage: Player [--seconds S] [--proxy URL] [--platform NAME] [--data DIR] Component [field=value ...] [Component ...]");
			return 2;
		}

		if (proxy != null)
			HttpManager.ProxySettings = new ConnectionConfig(new Uri(proxy), null, true);

		foreach (var (type, fields) in scene)
			EngineHost.AddComponent(new GameObject(type.Name), type, c => SetFields(c, fields));

		var input = new ConcurrentQueue<string>();
		new Thread(() => { string line; while ((line = Console.In.ReadLine()) != null) input.Enqueue(line); }) { IsBackground = true }.Start();

		string shownGui = "";
		bool quit = false;
		EngineHost.RunUntil(() =>
		{
			if (EngineHost.GuiText != shownGui)
			{
				shownGui = EngineHost.GuiText;
				Console.Write("--- GUI ---\n" + shownGui + "-----------\n");
			}
			if (quit) return true; // one frame after quit, so that the lines read with it take effect
			while (input.TryDequeue(out string line))
				quit |= Command(line.Trim());
			return false;
		}, seconds);
		Application.Quit();

		foreach (GameObject go in EngineHost.AllGameObjects)
		{
			Transform t = go.transform;
			Console.WriteLine("GameObject \"" + go.name + "\" position " + t.position + " rotation " + t.eulerAngles.ToString("F2") + " scale " + t.localScale);
			foreach (Component c in go.GetComponents<Component>().Where(c => c is not Transform))
				Console.WriteLine("  " + c.GetType().FullName);
		}
		return 0;
	}

	static bool Command(string line)
	{
		string[] parts = line.Split(' ', 2);
		switch (parts[0])
		{
			case "quit":
				return true;
			case "click" when parts.Length > 1:
				EngineHost.Click(parts[1]);
				break;
			case "type" when parts.Length > 1 && int.TryParse(parts[1].Split(' ')[0], out int field):
				EngineHost.Type(field, parts[1].Split(' ', 2).ElementAtOrDefault(1) ?? "");
				break;
			case "send" when parts.Length > 1:
				string[] send = parts[1].Split(' ', 3);
				GameObject target = GameObject.Find(send[0]);
				if (target == null) Console.WriteLine("send: no object " + send[0]);
				else target.SendMessage(send[1], send.Length > 2 ? send[2] : null);
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return false;
	}

	static void SetFields(Component c, System.Collections.Generic.List<string> fields)
	{
		foreach (string pair in fields)
		{
			string name = pair.Substring(0, pair.IndexOf('=')), text = pair.Substring(pair.IndexOf('=') + 1);
			FieldInfo f = null;
			for (Type t = c.GetType(); f == null && t != null; t = t.BaseType)
				f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f == null)
			{
				Console.Error.WriteLine("No field " + name + " on " + c.GetType().Name);
				continue;
			}
			object value = f.FieldType.IsEnum ? Enum.Parse(f.FieldType, text, true) : Convert.ChangeType(text, f.FieldType, CultureInfo.InvariantCulture);
			f.SetValue(c, value);
		}
	}
}
