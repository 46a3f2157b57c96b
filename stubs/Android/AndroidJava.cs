// Stand-in for Unity's bridge to Android Java (UnityEngine.AndroidJavaObject/AndroidJavaClass): instead of a JVM,
// each Java class the game names is a small C# class in this folder marked [JavaClass("name")], called by method name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClassAttribute : Attribute
	{
		public readonly string Name;
		public JavaClassAttribute(string name) { Name = name; }
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		private static Dictionary<string, Type> s_classes;
		protected readonly Type m_type;
		protected readonly object m_instance;

		public AndroidJavaObject(string className, params object[] args) : this(className, true, args) { }
		protected AndroidJavaObject(string className, bool create, object[] args)
		{
			m_type = Lookup(className);
			if (create) m_instance = Activator.CreateInstance(m_type, args != null && args.Length > 0 ? args : null);
		}

		private static Type Lookup(string className)
		{
			if (s_classes == null)
			{
				s_classes = new Dictionary<string, Type>();
				foreach (Type t in typeof(AndroidJavaObject).Assembly.GetTypes())
					foreach (JavaClassAttribute a in t.GetCustomAttributes(typeof(JavaClassAttribute), false)) s_classes[a.Name] = t;
			}
			Type type;
			if (!s_classes.TryGetValue(className, out type)) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return type;
		}

		private object Invoke(object target, string method, object[] args, bool isStatic)
		{
			if (args == null) args = new object[0];
			BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in m_type.GetMethods(flags))
			{
				if (m.Name != method || m.GetParameters().Length != args.Length) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] conv = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
					conv[i] = args[i] == null || ps[i].ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], ps[i].ParameterType);
				try { return m.Invoke(target, conv); }
				catch (TargetInvocationException e) { throw e.InnerException; }
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_type.Name + "." + method + " with " + args.Length + " arguments");
		}

		public void Call(string methodName, params object[] args) { Invoke(m_instance, methodName, args, false); }
		public T Call<T>(string methodName, params object[] args) { return (T)Invoke(m_instance, methodName, args, false); }
		public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args, true); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(null, methodName, args, true); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false, null) { }
	}
}
