// Stand-in for the Unity Editor's assets and menus: AssetDatabase, EditorUtility, EditorApplication and the
// MenuItem and InitializeOnLoad attributes. Paths are relative to the project folder (the current folder).
// An asset file holds JsonUtility.ToJson(obj, true); beside it, "<path>.meta" names the asset's type.
// Host-side: EditorApplication.ExecuteMenuItem(path) runs a [MenuItem] method, or for
// "Assets/Create/<menuName>" creates the [CreateAssetMenu] type as an asset in Assets/ named by its fileName.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MenuItem : Attribute
    {
        public string menuItem;
        public int priority;

        public MenuItem(string itemName) { menuItem = itemName; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class InitializeOnLoadAttribute : Attribute { }

    public static class AssetDatabase
    {
        private static readonly Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();

        public static void CreateAsset(UnityEngine.Object asset, string path)
        {
            asset.name = Path.GetFileNameWithoutExtension(path);
            loaded[path] = asset;
            Write(path, asset);
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object
        {
            if (!loaded.TryGetValue(assetPath, out UnityEngine.Object asset) && File.Exists(assetPath))
            {
                Type type = Type.GetType(File.ReadAllText(assetPath + ".meta"));
                asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(assetPath), asset);
                asset.name = Path.GetFileNameWithoutExtension(assetPath);
                loaded[assetPath] = asset;
            }
            return asset as T;
        }

        /// <summary>Writes each asset marked with EditorUtility.SetDirty.</summary>
        public static void SaveAssets()
        {
            foreach (var pair in loaded.Where(p => EditorUtility.dirty.Remove(p.Value)).ToList())
                Write(pair.Key, pair.Value);
        }

        /// <summary>There is nothing to import: scripts are compiled at the next start.</summary>
        public static void Refresh() { }

        private static void Write(string path, UnityEngine.Object asset)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonUtility.ToJson(asset, true));
            File.WriteAllText(path + ".meta", asset.GetType().AssemblyQualifiedName);
        }
    }

    public static class EditorUtility
    {
        internal static readonly HashSet<UnityEngine.Object> dirty = new HashSet<UnityEngine.Object>();

        public static void SetDirty(UnityEngine.Object target) => dirty.Add(target);

        /// <summary>Stands for the user accepting the dialog's default: directory/defaultName.extension.</summary>
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) => Path.Combine(directory, defaultName + "." + extension);

        /// <summary>Puts the message on the front window's screen; the user answers OK.</summary>
        public static bool DisplayDialog(string title, string message, string ok)
        {
            EditorWindow.front?.ShowNotification(new GUIContent(title + ": " + message));
            return true;
        }
    }

    public static class EditorApplication
    {
        /// <summary>The types of the loaded assemblies built against Unity (those referencing UnityEngine), where the editor looks for attributes.</summary>
        internal static IEnumerable<Type> AllTypes()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.GetReferencedAssemblies().Any(a => a.Name == "UnityEngine")) continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type type in types)
                    if (type != null) yield return type;
            }
        }

        public static bool ExecuteMenuItem(string menuItemPath)
        {
            IEnumerable<Type> types = AllTypes();
            const string create = "Assets/Create/";
            if (menuItemPath.StartsWith(create))
            {
                Type assetType = types.FirstOrDefault(t => t.GetCustomAttribute<CreateAssetMenuAttribute>()?.menuName == menuItemPath.Substring(create.Length));
                if (assetType == null) return false;
                string name = assetType.GetCustomAttribute<CreateAssetMenuAttribute>().fileName, path = "Assets/" + name + ".asset";
                for (int i = 1; File.Exists(path); i++) path = "Assets/" + name + " " + i + ".asset";
                AssetDatabase.CreateAsset(ScriptableObject.CreateInstance(assetType), path);
                return true;
            }
            MethodInfo method = types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.GetCustomAttribute<MenuItem>()?.menuItem == menuItemPath);
            method?.Invoke(null, null);
            return method != null;
        }
    }
}
