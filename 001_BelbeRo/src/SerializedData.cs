/*
 * Stores an object as JsonUtility text together with its type. It keeps the assembly-qualified
 * type name so the object can be rebuilt later, even after the runtime Type reference is gone.
 */
using System;
using UnityEngine;

namespace BelbeRo
{
    /// <summary>
    /// Serialized Data Structure
    /// </summary>
    [Serializable]
    public class SerializedData
    {
        /// <summary>
        /// Unity's serializer does not save System.Type, so after a reload this can be null. The
        /// string below keeps the type recoverable.
        /// </summary>
        public Type type;
        public string data;
        public string assemblyQualifiedName;

        /// <summary>
        /// obj must not be null, because GetType is called on it.
        /// </summary>
        public static SerializedData Serialize(object obj)
        {
            SerializedData serializedData = new SerializedData
            {
                type = obj.GetType(),
                data = JsonUtility.ToJson(obj),
                assemblyQualifiedName = obj.GetType().AssemblyQualifiedName
            };

            return serializedData;
        }

        /// <summary>
        /// When type is null, it is rebuilt from the stored name and cached on the passed instance,
        /// and then used to parse the JSON.
        /// </summary>
        public static object Deserialize(SerializedData data)
        {
            if (data.type == null)
                data.type = Type.GetType(data.assemblyQualifiedName);
            return JsonUtility.FromJson(data.data, data.type);
        }

        public static object Deserialize(string jsonData, string assemblyQualifiedName)
        {
            return JsonUtility.FromJson(jsonData, Type.GetType(assemblyQualifiedName));
        }
    }
}
