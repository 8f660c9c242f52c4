using System;
using System.Reflection;
using INE;

// The window's private methods and fields, reached by name: the tests drive it as its own code does.
static class Form1Access
{
	const BindingFlags Membres = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public static object Call(Form1 f, string name, params object[] args)
	{
		foreach (MethodInfo m in typeof(Form1).GetMethods(Membres))
			if (m.Name == name && m.GetParameters().Length == args.Length)
				return m.Invoke(f, args);
		throw new MissingMethodException(name);
	}

	public static T Get<T>(Form1 f, string name)
	{
		return (T)typeof(Form1).GetField(name, Membres).GetValue(f);
	}

	public static void Set(Form1 f, string name, object value)
	{
		typeof(Form1).GetField(name, Membres).SetValue(f, value);
	}
}
