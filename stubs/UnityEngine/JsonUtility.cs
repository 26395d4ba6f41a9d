// Stand-in for the Unity engine (UnityEngine): JsonUtility and the serialization rules (which fields Unity serializes) that Instantiate shares.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// JSON of the fields Unity serializes (public ones and [SerializeField] ones; no properties),
    /// done with Newtonsoft.Json.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Serializes with Newtonsoft.Json through a resolver that takes the fields
        /// SerializedFields.Of picks, the same fields Instantiate's deep copy uses, so the JSON
        /// form and the copy follow one set of rules.
        /// </summary>
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var writer = new StringWriter();
            using (var json = new JsonTextWriter(writer))
            {
                json.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
                json.Indentation = 4;
                JsonSerializer.Create(_settings).Serialize(json, obj);
            }
            return writer.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            }
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            // Unity's FromJson throws when the JSON is not an object, for example a bare array or
            // number. Newtonsoft reads such input into any type that can take it.
            return JsonConvert.DeserializeObject(json, type, _settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            JsonConvert.PopulateObject(json, objectToOverwrite, _settings);
        }

        /// <summary>
        /// Objects are made of their serialized fields only. Fields holding scene objects (GameObjects
        /// and components) are left out: their JSON form (an instance id) means nothing outside the
        /// engine. An asset such as an AnimationClip is the JSON of its own fields.
        /// </summary>
        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                foreach (FieldInfo field in SerializedFields.Of(objectType))
                {
                    if (!SerializedFields.HoldsSceneObjects(field.FieldType))
                    {
                        members.Add(field);
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.PropertyName = member.Name;
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                return property;
            }
        }
    }

    /// <summary>
    /// Unity's rules for serialized fields, and the deep copy Instantiate makes of them.
    /// </summary>
    internal static class SerializedFields
    {
        /// <summary>
        /// Instance fields that are public or [SerializeField], not readonly, not [NonSerialized],
        /// of a type Unity can serialize; base class fields first.
        /// </summary>
        internal static List<FieldInfo> Of(Type type)
        {
            var levels = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                levels.Insert(0, t);
            }
            var fields = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type level in levels)
            {
                foreach (FieldInfo field in level.GetFields(flags))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(field.FieldType))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableElement(type.GetGenericArguments()[0]);
            }
            return IsSerializableElement(type);
        }

        private static bool IsSerializableElement(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray || type.IsInterface || type.IsAbstract || type.IsPointer || typeof(Delegate).IsAssignableFrom(type)
                || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                return false;
            }
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool HoldsSceneObjects(Type type)
        {
            if (type.IsArray)
            {
                type = type.GetElementType();
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                type = type.GetGenericArguments()[0];
            }
            return typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type);
        }

        /// <summary>
        /// Copies every serialized field from one object to another of the same type. Engine objects
        /// found in the map (the copied tree) are replaced by their copies; serializable classes,
        /// arrays and lists are copied deeply.
        /// </summary>
        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in Of(from.GetType()))
            {
                field.SetValue(to, CopyValue(field.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object engineObject)
            {
                Object copy;
                return map.TryGetValue(engineObject, out copy) ? copy : engineObject;
            }
            if (value is Array array)
            {
                Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            if (value is IList list)
            {
                var listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    listCopy.Add(CopyValue(item, map));
                }
                return listCopy;
            }
            object instance = value.GetType().IsValueType ? value : NewInstance(value.GetType());
            Copy(value, instance, map);
            return instance;
        }

        private static object NewInstance(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
