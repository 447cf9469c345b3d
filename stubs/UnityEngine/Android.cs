// Stand-in for Unity's Android interop: a device stand-in that records each call. Objects it hands
// back stand for Java objects; a Runnable passed to runOnUiThread runs at once, as the UI thread would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		// Every call made, as "class.method(arg, ...)", in order.
		public static readonly List<string> Calls = new List<string>();
		// Every proxy handed to Java, so that a test can answer as the device would.
		public static readonly List<AndroidJavaProxy> Proxies = new List<AndroidJavaProxy>();

		public readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Record("new", args);
		}

		void Record(string method, object[] args)
		{
			foreach (var p in args.OfType<AndroidJavaProxy>()) Proxies.Add(p);
			Calls.Add(className + "." + method + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a)) + ")");
		}

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			foreach (var r in args.OfType<AndroidJavaRunnable>()) r();
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Record(methodName, args);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(methodName.StartsWith("set") ? this : new AndroidJavaObject(className + "." + methodName));
			return default(T);
		}

		public T GetStatic<T>(string fieldName)
		{
			Record(fieldName, new object[0]);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// A C# object that implements a Java interface; Java calls reach it through Invoke.
	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

		public virtual AndroidJavaObject Invoke(string methodName, object[] args)
		{
			var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m.Invoke(this, args);
			return null;
		}
	}
}
