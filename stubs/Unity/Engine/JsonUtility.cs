// A stand-in for the Unity engine (not the engine): JSON of an object's serialized fields.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>Writes the serialized fields (public and [SerializeField]) of an object as JSON.</summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new() { ContractResolver = new FieldResolver() };

        /// <summary>The object's serialized fields as compact JSON.</summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
                => SerializedFields.Of(type).Select(f =>
                {
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = true;
                    p.Writable = true;
                    return p;
                }).ToList();
        }
    }
}
