// Stand-in for Unity (UnityEngine): plain replacement so the game's code runs without the engine; renders nothing.
// Resources: files under "Resources" beside the program. A prefab is a plain text view file; the other assets are
// blank placeholders. Also the assets themselves (TextAsset, Texture, Texture2D, Sprite) and WWW.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>Loads assets from the Resources folder; a missing file gives null</summary>
	public static class Resources
	{
		/// <summary>One line of a view: an object, its components and values, its children</summary>
		internal sealed class ViewNode
		{
			public string name;
			public string where;
			public List<Type> components = new List<Type>();
			public List<string[]> values = new List<string[]>();
			public List<ViewNode> children = new List<ViewNode>();
		}

		private static Dictionary<string, Type> f_componentTypes;

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>path.* under Resources: a view for a GameObject, else a placeholder named by the path</summary>
		public static Object Load(string path, Type type)
		{
			string view = null, other = null;
			foreach (string file in _FindFiles(path)) {
				if (file.EndsWith(".view")) view = view ?? file;
				else other = other ?? file;
			}
			if (view != null && type.IsAssignableFrom(typeof(GameObject))) {
				ViewNode root = _ParseView(view, path);
				return Build(root, root.name, false);
			}
			if (other == null) {
				return null;
			}
			Object asset;
			if (type == typeof(TextAsset) || type == typeof(Object)) asset = new TextAsset(File.ReadAllText(other));
			else if (type == typeof(AudioClip)) asset = new AudioClip();
			else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(1, 1);
			else if (type == typeof(Sprite)) asset = new Sprite();
			else return null;
			asset.name = path;
			return asset;
		}

		/// <summary>Nothing is cached here: nothing to free</summary>
		public static void UnloadUnusedAssets()
		{
		}

		/// <summary>A tree built from a view: an asset (not in the scene) or a scene tree whose components are then awoken</summary>
		internal static GameObject Build(ViewNode view, string rootName, bool inScene)
		{
			List<Component> created = new List<Component>();
			GameObject root = _Build(view, null, inScene, created);
			root.name = rootName;
			root.f_view = view;
			if (inScene) {
				foreach (Component c in created) PlayerLoop.Awake(c);
			}
			return root;
		}

		private static GameObject _Build(ViewNode node, Transform parent, bool inScene, List<Component> created)
		{
			GameObject go = new GameObject(node.name, inScene);
			go.transform.SetParent(parent);
			foreach (Type type in node.components) {
				created.Add(go.AddComponentQuietly(type));
			}
			foreach (string[] pair in node.values) {
				_Apply(go, pair[0], pair[1], node.where);
			}
			foreach (ViewNode child in node.children) {
				_Build(child, go.transform, inScene, created);
			}
			return go;
		}

		private static string[] _FindFiles(string path)
		{
			if (string.IsNullOrEmpty(path)) {
				return new string[0];
			}
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) {
				return new string[0];
			}
			List<string> files = new List<string>();
			foreach (string file in Directory.GetFiles(dir, stem + ".*")) {
				if (Path.GetFileNameWithoutExtension(file) == stem) files.Add(file);
			}
			files.Sort(StringComparer.Ordinal);
			return files.ToArray();
		}

		// ---- view file: one object a line, depth = leading tabs, "name | Components | key=value; key=value"

		private static ViewNode _ParseView(string file, string path)
		{
			ViewNode root = null;
			List<ViewNode> open = new List<ViewNode>();		// open[d] = last object at depth d
			string[] lines = File.ReadAllLines(file, Encoding.UTF8);
			for (int i = 0; i < lines.Length; i++) {
				string line = lines[i];
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;

				int depth = 0;
				while (line[depth] == '\t') depth++;
				string[] parts = line.Substring(depth).Split('|');
				ViewNode node = new ViewNode { name = parts[0].Trim(), where = path + ".view line " + (i + 1) };
				if (parts.Length > 1) {
					foreach (string name in parts[1].Split((char[])null, StringSplitOptions.RemoveEmptyEntries)) {
						node.components.Add(_ComponentType(name, node.where));
					}
				}
				if (parts.Length > 2) {
					foreach (string pair in parts[2].Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
						int eq = pair.IndexOf('=');
						if (eq < 0) throw new FormatException(node.where + ": expected key=value, got '" + pair + "'");
						node.values.Add(new[] { pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim() });
					}
				}

				if (depth == 0) {
					if (root != null) throw new FormatException(node.where + ": a view has one root");
					root = node;
				}
				else if (depth > open.Count) {
					throw new FormatException(node.where + ": indented too deep");
				}
				else {
					open[depth - 1].children.Add(node);
				}
				open.RemoveRange(depth, open.Count - depth);
				open.Add(node);
			}
			if (root == null) {
				throw new FormatException(path + ".view: empty");
			}
			return root;
		}

		// tag, x; else a public field or property of the first component that has it
		private static void _Apply(GameObject go, string key, string value, string where)
		{
			switch (key) {
			case "tag": go.tag = value; return;
			case "x": go.transform.localPosition = new Vector3(float.Parse(value, CultureInfo.InvariantCulture), 0f); return;
			}
			foreach (Component c in go.f_components) {
				FieldInfo field = c.GetType().GetField(key, BindingFlags.Instance | BindingFlags.Public);
				if (field != null) {
					field.SetValue(c, _Convert(value, field.FieldType));
					return;
				}
				PropertyInfo property = c.GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public);
				if (property != null && property.CanWrite) {
					property.SetValue(c, _Convert(value, property.PropertyType));
					return;
				}
			}
			throw new FormatException(where + ": no component of '" + go.name + "' has '" + key + "'");
		}

		private static object _Convert(string value, Type type)
		{
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		// among all loaded types deriving from Component (null = more than one of that name)
		private static Type _ComponentType(string name, string where)
		{
			if (f_componentTypes == null || !f_componentTypes.ContainsKey(name)) {
				f_componentTypes = new Dictionary<string, Type>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types) {
						if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Component).IsAssignableFrom(t)) continue;
						f_componentTypes[t.Name] = f_componentTypes.ContainsKey(t.Name) ? null : t;
					}
				}
			}
			Type type;
			if (!f_componentTypes.TryGetValue(name, out type)) throw new FormatException(where + ": no component type '" + name + "'");
			if (type == null) throw new FormatException(where + ": more than one component type named '" + name + "'");
			return type;
		}
	}

	/// <summary>A text file of Resources</summary>
	public class TextAsset : Object
	{
		internal TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	/// <summary>Blank pixels; EncodeToPNG gives a real PNG of that size</summary>
	public class Texture2D : Texture
	{
		private static readonly byte[] f_signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Signature, IHDR (8-bit RGBA), IDAT (zlib), IEND</summary>
		public byte[] EncodeToPNG()
		{
			// each row: filter 0, then blank RGBA pixels
			byte[] raw = new byte[(width * 4 + 1) * height];
			// Unity encodes the texture's own pixels; this always writes transparent zeros.
			MemoryStream idat = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(idat, CompressionLevel.Optimal, true)) {
				zlib.Write(raw, 0, raw.Length);
			}
			byte[] ihdr = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(0), width);
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 6;	// RGBA

			MemoryStream png = new MemoryStream();
			png.Write(f_signature, 0, f_signature.Length);
			_Chunk(png, "IHDR", ihdr);
			_Chunk(png, "IDAT", idat.ToArray());
			_Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// length, type, data, CRC32 of type + data
		private static void _Chunk(Stream png, string type, byte[] data)
		{
			byte[] head = new byte[8];
			BinaryPrimitives.WriteInt32BigEndian(head.AsSpan(0), data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			uint crc = _Crc32(_Crc32(0xFFFFFFFF, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFF;
			byte[] tail = new byte[4];
			BinaryPrimitives.WriteUInt32BigEndian(tail, crc);
			png.Write(head, 0, 8);
			png.Write(data, 0, data.Length);
			png.Write(tail, 0, 4);
		}

		private static uint _Crc32(uint crc, byte[] data, int start, int count)
		{
			for (int i = start; i < start + count; i++) {
				crc ^= data[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return crc;
		}
	}

	/// <summary>Downloads: file:// URLs are read from disk at once</summary>
	public class WWW : IDisposable
	{
		public WWW(string url)
		{
			// Unity's WWW also fetches http and https; this stub sets an error for any other
			// scheme.
			if (url == null || !url.StartsWith("file://")) {
				error = "stand-in: only file:// URLs can be read";
				return;
			}
			try {
				bytes = File.ReadAllBytes(url.Substring("file://".Length));
			}
			catch (Exception e) {
				error = e.Message;
			}
		}

		/// <summary>
		/// Unity's WWW is not done until the read completes on a later frame; here it is done at
		/// once.
		/// </summary>
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }

		/// <summary>Lets the downloaded bytes go</summary>
		public void Dispose()
		{
			bytes = null;
		}
	}
}
