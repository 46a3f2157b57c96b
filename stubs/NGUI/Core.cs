// Stand-in for NGUI's helpers (global namespace): BetterList<T>, EventDelegate (a method called by name on a
// behaviour, with parameters set by the caller) and NGUITools. Plain containers and reflection; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class BetterList<T>
{
	public T[] buffer;
	public int size;

	public T this[int i] { get { return buffer[i]; } }

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, Math.Max(32, size * 2));
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		if (buffer == null) return false;
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; i++)
		{
			if (!cmp.Equals(buffer[i], item)) continue;
			size--;
			Array.Copy(buffer, i + 1, buffer, i, size - i);
			buffer[size] = default(T);
			return true;
		}
		return false;
	}

	public void Clear()
	{
		if (buffer != null) Array.Clear(buffer, 0, buffer.Length);
		size = 0;
	}

	public T[] ToArray()
	{
		T[] a = new T[size];
		if (size > 0) Array.Copy(buffer, a, size);
		return a;
	}
}

/// <summary>A method of a behaviour, called by name; parameters[i].value (obj, or a field of obj) is passed as argument i.</summary>
[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		/// <summary>When set, the argument is this field of obj (as the inspector picks a component's field).</summary>
		public string field;
		public Parameter() { }
		public Parameter(UnityEngine.Object obj) { this.obj = obj; }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }

		public object value
		{
			get
			{
				if (obj == null || string.IsNullOrEmpty(this.field)) return obj;
				FieldInfo f = obj.GetType().GetField(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				return f != null ? f.GetValue(obj) : null;
			}
		}
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters = new Parameter[0];

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		MethodInfo m = FindMethod();
		int count = m == null ? 0 : m.GetParameters().Length;
		parameters = new Parameter[count];
		for (int i = 0; i < count; i++) parameters[i] = new Parameter();
	}

	private MethodInfo FindMethod()
	{
		if (ReferenceEquals(target, null) || string.IsNullOrEmpty(methodName)) return null;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == methodName) return m;
		return null;
	}

	/// <summary>Calls the method; false when the target is gone or has no such method. Exceptions reach the caller.</summary>
	public bool Execute()
	{
		if (target == null) return false;
		MethodInfo m = FindMethod();
		if (m == null) return false;
		ParameterInfo[] info = m.GetParameters();
		object[] args = null;
		if (info.Length > 0)
		{
			args = new object[info.Length];
			for (int i = 0; i < info.Length; i++)
			{
				object v = parameters != null && i < parameters.Length && parameters[i] != null ? parameters[i].value : null;
				if (v is UnityEngine.Object && (UnityEngine.Object)v == null) v = null;
				if (v == null && info[i].ParameterType.IsValueType) v = Activator.CreateInstance(info[i].ParameterType);
				args[i] = v;
			}
		}
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	/// <summary>Runs each delegate of the list in turn.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}

public static class NGUITools
{
	/// <summary>Marks an object changed for the editor: nothing to do in a player.</summary>
	public static void SetDirty(UnityEngine.Object obj) { }
}
