// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass (the bridge to Java code): there is no Java VM, so each
// call is recorded (class, method, args) in NativeCalls, printed and kept for the tests. A native plugin's answer comes
// back as UnitySendMessage, that is GameObject.SendMessage (the player's `send OBJECT METHOD ARG`).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		protected AndroidJavaObject(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) => NativeCalls.Record(className, methodName, args);
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	/// <summary>Not a Unity type: the calls made to native plugins (Java classes, the iOS popups), in order.</summary>
	public static class NativeCalls
	{
		public sealed record Call(string ClassName, string Method, object[] Args);

		public static readonly List<Call> All = new List<Call>();

		public static void Record(string className, string method, object[] args)
		{
			lock (All) All.Add(new Call(className, method, args));
			Console.WriteLine("Native: " + className + "." + method + "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a)) + ")");
		}
	}
}
