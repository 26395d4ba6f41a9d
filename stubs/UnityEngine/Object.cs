// Stand-in for the Unity engine (UnityEngine): the base Object (fake-null, Instantiate, Destroy, FindObjectOfType) and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        private string _name = "";

        internal bool destroyed;

        // Set while OnDisable/OnDestroy run, so a second Destroy of the same object does nothing.
        internal bool destroying;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        /// <summary>
        /// Clones a GameObject tree, then puts the copy in the scene and wakes it, parents first.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            var source = original as GameObject;
            if (source == null)
            {
                throw new ArgumentException("Cannot instantiate an object of type " + original.GetType().FullName);
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    SerializedFields.Copy(from, pair.Value, map);
                }
            }
            root.EnterScene();
            return root;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.Attach(parent);
            }
            foreach (Component component in source.Components())
            {
                if (component is Transform)
                {
                    continue;
                }
                Component componentCopy = copy.CreateComponent(component.GetType());
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)componentCopy).enabledValue = behaviour.enabledValue;
                }
                map[component] = componentCopy;
            }
            foreach (Transform child in source.transform.Children())
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Destroys a GameObject and all below it at once (OnDisable, OnDestroy); from then on they
        /// equal null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null && !obj.destroying && obj is GameObject gameObject)
            {
                gameObject.DestroyTree();
            }
        }

        /// <summary>
        /// There is only one scene, so nothing is ever unloaded; kept as the marker Unity code sets.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// The first component (or GameObject) of type T on an active GameObject in the scene.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            GameObject[] objects;
            lock (UnityHost.Sync)
            {
                objects = UnityHost.SceneObjects.ToArray();
            }
            foreach (GameObject gameObject in objects)
            {
                if (!gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (gameObject is T found)
                {
                    return found;
                }
                foreach (Component component in gameObject.Components())
                {
                    if (component is T match)
                    {
                        return match;
                    }
                }
            }
            return null;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull && (ReferenceEquals(x, null) || ReferenceEquals(y, null) || ReferenceEquals(x, y));
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public override bool Equals(object other)
        {
            if (other is Object otherObject)
            {
                return this == otherObject;
            }
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }
    }

    /// <summary>
    /// A data asset, loaded from a Resources ".asset" file.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (!typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("Cannot create a ScriptableObject of type " + type.FullName);
            }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
