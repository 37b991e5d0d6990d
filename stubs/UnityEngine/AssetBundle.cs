// Stand-in for Unity's asset bundles, in a plain form of the stand-in's own (Unity's bundle format can't be had here).
//
// A bundle file is UTF-8 JSON: {"assets": {"<asset name>": <description>, ...}}, each description in the form of
// PrefabLoader (a GameObject tree, or {"type": "TypeName", "fields": {...}} for a ScriptableObject); a piece of art is
// a blank placeholder described by its type alone: {"type": "Sprite"} (or AudioClip, Texture2D, ...).
// LoadAssetAsync finds an asset by its name, ignoring case, or by the file name of that name with or without its
// extension (so "assets/parts/Ball.prefab" is found as "ball").
// The manifest bundle holds an asset named "AssetBundleManifest" described as
//   {"type": "AssetBundleManifest", "fields": {"bundles": [{"name": "craftparts/ball.prefab", "dependencies": ["sprite/ball.spr"]}, ...]}}
// where names are bundle paths as the game's asset informations give them (lower case); GetAllDependencies gives
// the direct and indirect dependencies of a bundle.
// A field may refer to an asset of another bundle: {"bundle": "sprite/ball.spr", "asset": "ball"}. As in Unity, it is
// resolved when the asset is loaded, from the bundles loaded from files then (matched by the end of their path), and
// is left missing (null) when that bundle is not loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		static AssetBundle() { World.OnReset += s_Loaded.Clear; }

		readonly Dictionary<string, string> m_Assets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		string m_Path = "";

		// A bundle from the file's bytes, or null when they are not a bundle of this form.
		internal static AssetBundle FromBytes(byte[] data, string name)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(data))
				{
					AssetBundle bundle = new AssetBundle { name = name };
					foreach (JsonProperty a in doc.RootElement.GetProperty("assets").EnumerateObject()) bundle.m_Assets[a.Name] = a.Value.GetRawText();
					return bundle;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("AssetBundle " + name + ": " + e.Message);
				return null;
			}
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return new AssetBundleCreateRequest(null);
			}
			AssetBundle bundle = FromBytes(File.ReadAllBytes(path), Path.GetFileName(path));
			if (bundle != null)
			{
				bundle.m_Path = Path.GetFullPath(path).Replace('\\', '/');
				s_Loaded.Add(bundle);
			}
			return new AssetBundleCreateRequest(bundle);
		}

		// The asset that a {"bundle", "asset"} reference names, or null while that bundle is not loaded.
		internal static Object Referenced(string bundle, string asset)
		{
			AssetBundle b = s_Loaded.Find(x => x.m_Path.EndsWith("/" + bundle, StringComparison.OrdinalIgnoreCase));
			return b == null ? null : b.LoadAssetAsync(asset).asset;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(FromBytes(binary, ""));
		}

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			foreach (KeyValuePair<string, string> a in m_Assets)
			{
				if (string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileName(a.Key), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.GetFileNameWithoutExtension(a.Key), name, StringComparison.OrdinalIgnoreCase))
				{
					return new AssetBundleRequest(Build(a.Key, a.Value));
				}
			}
			return new AssetBundleRequest(null);
		}

		// A manifest, a blank piece of art (a description with only a "type", such as {"type": "Sprite"}), or PrefabLoader's asset or prefab.
		static Object Build(string name, string json)
		{
			Object o;
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement type;
				string typeName = doc.RootElement.TryGetProperty("type", out type) ? type.GetString() : null;
				Type t = typeName == null || typeName == "AssetBundleManifest" ? null : PrefabLoader.FindType(typeName);
				if (typeName == "AssetBundleManifest") o = AssetBundleManifest.FromJson(doc.RootElement);
				else if (t != null && !typeof(ScriptableObject).IsAssignableFrom(t)) o = (Object)Activator.CreateInstance(t, true);
				else o = PrefabLoader.FromJson(json);
			}
			if (string.IsNullOrEmpty(o.name)) o.name = Path.GetFileNameWithoutExtension(name);
			return o;
		}

		public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; }
		public AssetBundle assetBundle { get; private set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; }
		public Object asset { get; private set; }
	}

	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

		internal static AssetBundleManifest FromJson(JsonElement root)
		{
			AssetBundleManifest m = new AssetBundleManifest();
			foreach (JsonElement b in root.GetProperty("fields").GetProperty("bundles").EnumerateArray())
			{
				List<string> deps = new List<string>();
				JsonElement d;
				if (b.TryGetProperty("dependencies", out d)) foreach (JsonElement x in d.EnumerateArray()) deps.Add(x.GetString());
				m.m_Dependencies[b.GetProperty("name").GetString()] = deps.ToArray();
			}
			return m;
		}

		public string[] GetAllDependencies(string assetBundleName)
		{
			List<string> all = new List<string>();
			Collect(assetBundleName, all);
			return all.ToArray();
		}

		void Collect(string bundle, List<string> all)
		{
			string[] deps;
			if (!m_Dependencies.TryGetValue(bundle, out deps)) return;
			foreach (string d in deps)
			{
				if (all.Contains(d)) continue;
				all.Add(d);
				Collect(d, all);
			}
		}
	}
}
