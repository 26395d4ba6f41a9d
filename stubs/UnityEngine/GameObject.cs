// Stand-in for the Unity engine (UnityEngine): GameObject, Component and Transform (the scene tree, components, activation).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a scene tree of GameObjects, their components and Transform parenting, and runs Awake,
    /// OnEnable, OnDisable and OnDestroy through UnityHost as objects are added, activated,
    /// reparented or destroyed; coroutines stop when an object leaves the active hierarchy. Unlike
    /// Unity, the Transform holds no position, rotation or scale, and only the members shown exist.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        // False for a prefab asset loaded from Resources (and for a copy still being built): such
        // an object runs no lifecycle and is found by no search.
        internal bool inScene;

        private readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            _transform = new Transform();
            _transform.gameObjectValue = this;
            components.Add(_transform);
            if (inScene)
            {
                this.inScene = true;
                lock (UnityHost.Sync)
                {
                    UnityHost.SceneObjects.Add(this);
                }
            }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!inScene || destroyed || !activeSelfValue)
                {
                    return false;
                }
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the component, after the ones its [RequireComponent] attributes ask for; on an
        /// active scene object Awake and OnEnable run at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
            {
                throw new ArgumentNullException(nameof(componentType));
            }
            if (destroyed)
            {
                throw new InvalidOperationException("The GameObject '" + name + "' has been destroyed.");
            }
            return AddWithRequirements(componentType, new HashSet<Type>());
        }

        internal Component AddWithRequirements(Type componentType, HashSet<Type> adding)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent asking for invalid type " + componentType.FullName);
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }

            adding.Add(componentType);
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type needed = require.requiredComponent;
                if (needed != null && !needed.IsAbstract && typeof(Component).IsAssignableFrom(needed)
                    && !adding.Contains(needed) && GetComponent(needed) == null)
                {
                    AddWithRequirements(needed, adding);
                }
            }

            Component component = CreateComponent(componentType);
            if (inScene)
            {
                if (component is MonoBehaviour behaviour)
                {
                    lock (UnityHost.Sync)
                    {
                        UnityHost.Behaviours.Add(behaviour);
                    }
                }
                component.RefreshActivation();
            }
            return component;
        }

        // Makes the component and attaches it; nothing is registered and no lifecycle runs.
        internal Component CreateComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObjectValue = this;
            lock (UnityHost.Sync)
            {
                components.Add(component);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in Components())
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in Components())
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Self first, then the children depth-first; only active GameObjects count.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            foreach (GameObject gameObject in Subtree())
            {
                if (gameObject.activeInHierarchy)
                {
                    foreach (Component component in gameObject.Components())
                    {
                        if (component is T match)
                        {
                            found.Add(match);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            activeSelfValue = value;
            if (inScene)
            {
                RefreshTree();
            }
        }

        /// <summary>
        /// An active GameObject of the scene with that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Unity's GameObject.Find also takes a path such as "Parent/Child" and follows it
            // through the hierarchy. This one compares the whole string with each object's own
            // name, so such a path finds nothing unless an object has that exact name.
            GameObject[] objects;
            lock (UnityHost.Sync)
            {
                objects = UnityHost.SceneObjects.ToArray();
            }
            foreach (GameObject gameObject in objects)
            {
                if (gameObject.name == name && gameObject.activeInHierarchy)
                {
                    return gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Calls the instance method of that name taking one parameter on every component that has
        /// it, whatever its access level.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // When no component has a matching method, this returns without a word. Unity's
            // SendMessage by default (SendMessageOptions.RequireReceiver) logs an error about the
            // missing receiver.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Component component in Components())
            {
                for (Type type = component.GetType(); type != null && type != typeof(Component); type = type.BaseType)
                {
                    MethodInfo method = Array.Find(type.GetMethods(flags), m => m.Name == methodName && Accepts(m, value));
                    if (method != null)
                    {
                        UnityHost.Invoke(method, component, new[] { value });
                        break;
                    }
                }
            }
        }

        private static bool Accepts(MethodInfo method, object value)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length != 1)
            {
                return false;
            }
            Type parameterType = parameters[0].ParameterType;
            return value == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(value);
        }

        // A copy of the component list, taken under the engine lock.
        internal Component[] Components()
        {
            lock (UnityHost.Sync)
            {
                return components.ToArray();
            }
        }

        // This object and all below it, parents first.
        internal List<GameObject> Subtree()
        {
            var result = new List<GameObject>();
            AddSubtree(this, result);
            return result;
        }

        private static void AddSubtree(GameObject gameObject, List<GameObject> result)
        {
            result.Add(gameObject);
            foreach (Transform child in gameObject._transform.Children())
            {
                AddSubtree(child.gameObject, result);
            }
        }

        // Brings every component below here in line with its activeInHierarchy/enabled state.
        internal void RefreshTree()
        {
            foreach (GameObject gameObject in Subtree())
            {
                foreach (Component component in gameObject.Components())
                {
                    component.RefreshActivation();
                    if (component is MonoBehaviour behaviour && !gameObject.activeInHierarchy)
                    {
                        behaviour.StopAllCoroutines();
                    }
                }
            }
        }

        // Puts a finished copy into the scene, then wakes it parents first.
        internal void EnterScene()
        {
            List<GameObject> tree = Subtree();
            lock (UnityHost.Sync)
            {
                foreach (GameObject gameObject in tree)
                {
                    gameObject.inScene = true;
                    UnityHost.SceneObjects.Add(gameObject);
                    foreach (Component component in gameObject.components)
                    {
                        if (component is MonoBehaviour behaviour)
                        {
                            UnityHost.Behaviours.Add(behaviour);
                        }
                    }
                }
            }
            RefreshTree();
        }

        internal void DestroyTree()
        {
            List<GameObject> tree = Subtree();
            foreach (GameObject gameObject in tree)
            {
                gameObject.destroying = true;
                foreach (Component component in gameObject.components)
                {
                    component.destroying = true;
                }
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject.Components())
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviour.StopAllCoroutines();
                        behaviour.Disable();
                    }
                }
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject.Components())
                {
                    if (component is MonoBehaviour behaviour && behaviour.awoken)
                    {
                        UnityHost.CallMethod(behaviour, "OnDestroy");
                    }
                }
            }
            lock (UnityHost.Sync)
            {
                _transform.Detach();
                foreach (GameObject gameObject in tree)
                {
                    UnityHost.SceneObjects.Remove(gameObject);
                    foreach (Component component in gameObject.components)
                    {
                        if (component is MonoBehaviour behaviour)
                        {
                            UnityHost.Behaviours.Remove(behaviour);
                        }
                        component.destroyed = true;
                    }
                    gameObject.destroyed = true;
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue == null ? null : gameObjectValue.transform; }
        }

        public override string name
        {
            get { return gameObjectValue == null ? base.name : gameObjectValue.name; }
            set
            {
                if (gameObjectValue == null)
                {
                    base.name = value;
                }
                else
                {
                    gameObjectValue.name = value;
                }
            }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        // Runs Awake/OnEnable/OnDisable as the object's state asks; only behaviours have any.
        internal virtual void RefreshActivation()
        {
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform _parent;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Unity's SetParent also has a worldPositionStays form. This one takes only the parent and
        /// moves no position, since this Transform stores none.
        /// </summary>
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, _parent))
            {
                return;
            }
            for (Transform up = parent; up != null; up = up._parent)
            {
                if (ReferenceEquals(up, this))
                {
                    throw new InvalidOperationException("A Transform cannot be its own parent or ancestor.");
                }
            }
            lock (UnityHost.Sync)
            {
                Detach();
                Attach(parent);
            }
            if (gameObject.inScene)
            {
                gameObject.RefreshTree();
            }
        }

        internal void Attach(Transform parent)
        {
            _parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        internal void Detach()
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
                _parent = null;
            }
        }

        internal Transform[] Children()
        {
            lock (UnityHost.Sync)
            {
                return children.ToArray();
            }
        }

        /// <summary>
        /// The direct child with that name, or null.
        /// </summary>
        public Transform Find(string name)
        {
            // Unity's Transform.Find also follows a path such as "a/b" down to grandchildren. Here
            // only direct children are compared by name, so such a path gives null.
            return Array.Find(Children(), child => child.name == name);
        }
    }
}
