// Stand-in for Unity's JsonUtility: Unity's serializer rules (which fields, which types) over Newtonsoft.Json.
// Fields only, never properties: public ones and [SerializeField] non-public ones of the class and its base
// classes, not static, const, readonly or [NonSerialized], and only of types Unity serializes (primitives,
// enums as numbers, strings, [Serializable] classes and structs, arrays and List<T> of those).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => new List<MemberInfo>(SerializedFields(objectType));

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            /// <summary>The parameterless constructor runs where there is one; otherwise the fields start blank.</summary>
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                bool hasDefault = objectType.IsValueType || objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
                contract.DefaultCreator = hasDefault ? () => Activator.CreateInstance(objectType, true) : () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        /// <summary>The fields Unity's serializer keeps, base classes first.</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                int at = 0;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool exposed = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (exposed && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && IsSerializable(f.FieldType))
                        fields.Insert(at++, f);
                }
            }
            return fields;
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            // Jagged arrays such as int[][] pass this check, as do nested lists such as
            // List<List<int>>; Unity's serializer skips both.
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            // Fields that reference a UnityEngine.Object are left out here, while Unity's
            // JsonUtility writes them as an instanceID.
            if (type.IsAbstract || typeof(Object).IsAssignableFrom(type) || (type.Namespace ?? string.Empty).StartsWith("System")) return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            // A null field of a [Serializable] class is written as null here, while Unity writes a
            // default instance in its place.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
