// Stand-in for Unity (UnityEngine): plain replacement so the game's code runs without the engine; renders nothing.
// Java calls: each Java class name goes to a C# stand-in class of the device marked [JavaClass("java.class.Name")].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Marks the C# stand-in of a Java class (looked up in the stubs assembly)</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class JavaClassAttribute : Attribute
	{
		internal readonly string f_name;

		public JavaClassAttribute(string name) { f_name = name; }
	}

	/// <summary>A Java object: a C# object whose members are found by name (methods by name and argument count)</summary>
	public class AndroidJavaObject : IDisposable
	{
		private const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions;
		private static Dictionary<string, Type> f_classes;

		private readonly Type f_type;
		private readonly object f_object;		// null for a class

		public AndroidJavaObject(string className, params object[] args)
		{
			f_type = FindClass(className);
			f_object = Activator.CreateInstance(f_type, BindingFlags.Instance | ANY, null, args, CultureInfo.InvariantCulture);
		}

		internal AndroidJavaObject(Type type, object obj)
		{
			f_type = type;
			f_object = obj;
		}

		public void Call(string methodName, params object[] args) { _Invoke(methodName, false, args); }
		public T Call<T>(string methodName, params object[] args) { return _Return<T>(_Invoke(methodName, false, args)); }
		public void CallStatic(string methodName, params object[] args) { _Invoke(methodName, true, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return _Return<T>(_Invoke(methodName, true, args)); }
		public T Get<T>(string fieldName) { return _Return<T>(_Get(fieldName, false)); }
		public T GetStatic<T>(string fieldName) { return _Return<T>(_Get(fieldName, true)); }

		/// <summary>Nothing to free off a JVM</summary>
		public void Dispose()
		{
		}

		internal static Type FindClass(string className)
		{
			if (f_classes == null) {
				f_classes = new Dictionary<string, Type>();
				foreach (Type t in typeof(JavaClassAttribute).Assembly.GetTypes()) {
					JavaClassAttribute attribute = t.GetCustomAttribute<JavaClassAttribute>();
					if (attribute != null) f_classes[attribute.f_name] = t;
				}
			}
			Type type;
			if (!f_classes.TryGetValue(className, out type)) {
				throw new TypeLoadException("stand-in: java class not found: " + className);
			}
			return type;
		}

		private object _Invoke(string methodName, bool isStatic, object[] args)
		{
			args = args ?? new object[0];
			foreach (MethodInfo m in f_type.GetMethods(_Flags(isStatic))) {
				ParameterInfo[] parameters = m.GetParameters();
				if (m.Name != methodName || parameters.Length != args.Length) continue;
				object[] converted = new object[args.Length];
				for (int i = 0; i < args.Length; i++) {
					AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
					converted[i] = _Convert(wrapped != null ? wrapped.f_object : args[i], parameters[i].ParameterType);
				}
				return m.Invoke(_Target(isStatic), ANY, null, converted, null);
			}
			throw new MissingMethodException("stand-in: java class " + f_type.Name + " has no method " + methodName + " with " + args.Length + " argument(s)");
		}

		// a field or a property
		private object _Get(string fieldName, bool isStatic)
		{
			FieldInfo field = f_type.GetField(fieldName, _Flags(isStatic));
			if (field != null) return field.GetValue(_Target(isStatic));
			PropertyInfo property = f_type.GetProperty(fieldName, _Flags(isStatic));
			if (property != null) return property.GetValue(_Target(isStatic), ANY, null, null, null);
			throw new MissingFieldException("stand-in: java class " + f_type.Name + " has no field " + fieldName);
		}

		private object _Target(bool isStatic)
		{
			if (!isStatic && f_object == null) {
				throw new InvalidOperationException("stand-in: " + f_type.Name + " is a class: static access only");
			}
			return isStatic ? null : f_object;
		}

		private static BindingFlags _Flags(bool isStatic)
		{
			return (isStatic ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance) | ANY;
		}

		// a returned object asked for as AndroidJavaObject is wrapped
		private static T _Return<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T) return (T)value;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value.GetType(), value);
			return (T)_Convert(value, typeof(T));
		}

		private static object _Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (type == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>A Java class: static members only</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), null) {}
	}

	/// <summary>Nothing to do off a JVM</summary>
	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
		public static int PushLocalFrame(int capacity) { return 0; }
		public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
	}
}
