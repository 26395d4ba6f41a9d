// Stand-in for the Unity engine (UnityEngine): Resources (prefabs and ScriptableObject assets read from JSON files) and ResourceRequest.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads "&lt;path&gt;.prefab" (a GameObject tree) or "&lt;path&gt;.asset" (a ScriptableObject's
    /// fields) under UnityHost.ResourcesPath. A missing file gives null.
    /// </summary>
    public static class Resources
    {
        private static readonly ConcurrentDictionary<string, Type> _types = new ConcurrentDictionary<string, Type>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            Type type = systemTypeInstance ?? typeof(Object);
            string filePath = Path.Combine(UnityHost.ResourcesPath, path);

            bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
            if ((wantsGameObject || typeof(Component).IsAssignableFrom(type)) && File.Exists(filePath + ".prefab"))
            {
                var root = JObject.Parse(File.ReadAllText(filePath + ".prefab"));
                // Each call parses the file and builds a new GameObject tree in this stub, unlike
                // Unity, which hands back the same loaded asset object for a path until it is
                // unloaded.
                GameObject prefab = BuildPrefab(root, null, Path.GetFileName(path));
                return wantsGameObject ? prefab : prefab.GetComponent(type);
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && File.Exists(filePath + ".asset"))
            {
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = Path.GetFileName(path);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(filePath + ".asset"), asset);
                return asset;
            }

            return null;
        }

        /// <summary>
        /// Loads in the next frame; the request's completed event is raised then.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest(path, typeof(T));
            UnityHost.AddOperation(request);
            return request;
        }

        // A prefab node: {"name", "active", "components": [{"type", "fields"}], "children": [...]}.
        // The result is an asset: not in the scene, no lifecycle.
        private static GameObject BuildPrefab(JObject node, Transform parent, string defaultName)
        {
            var gameObject = new GameObject((string)node["name"] ?? defaultName, false);
            JToken active = node["active"];
            gameObject.activeSelfValue = active == null || active.Type == JTokenType.Null || (bool)active;
            if (parent != null)
            {
                gameObject.transform.Attach(parent);
            }

            // Components a [RequireComponent] added that a later entry of the same type may claim.
            var listed = new HashSet<Component>();
            if (node["components"] is JArray components)
            {
                foreach (JToken entry in components)
                {
                    string typeName = (string)entry["type"];
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                    {
                        Debug.LogWarning("The referenced script (" + typeName + ") on prefab object '" + gameObject.name + "' is missing!");
                        continue;
                    }
                    Component component = Array.Find(gameObject.Components(), c => c.GetType() == type && !listed.Contains(c))
                        ?? gameObject.AddWithRequirements(type, new HashSet<Type>());
                    listed.Add(component);
                    if (entry["fields"] is JObject fields)
                    {
                        JsonUtility.FromJsonOverwrite(fields.ToString(), component);
                    }
                }
            }

            if (node["children"] is JArray children)
            {
                foreach (JToken child in children)
                {
                    BuildPrefab((JObject)child, gameObject.transform, "GameObject");
                }
            }
            return gameObject;
        }

        // A full type name looked up in every loaded assembly.
        private static Type FindType(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }
            Type found;
            if (_types.TryGetValue(fullName, out found))
            {
                return found;
            }
            found = Type.GetType(fullName, false);
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (found != null)
                {
                    break;
                }
                found = assembly.GetType(fullName, false);
            }
            if (found != null)
            {
                _types[fullName] = found;
            }
            return found;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly string _path;
        private readonly Type _type;
        private readonly long _frame;
        private Object _asset;

        internal ResourceRequest(string path, Type type)
        {
            _path = path;
            _type = type;
            _frame = UnityHost.FrameCount + 1;
        }

        /// <summary>
        /// The loaded asset (null while loading, and when there is none).
        /// </summary>
        public Object asset
        {
            // Stays null until the request finishes in the next frame in this stub, unlike Unity,
            // where reading asset before isDone blocks until the load is done.
            get { return _asset; }
        }

        internal override bool IsReadyToFinish()
        {
            return UnityHost.FrameCount >= _frame;
        }

        internal override void TakeResult()
        {
            try
            {
                _asset = Resources.Load(_path, _type);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
