// A stand-in for the Unity engine (not the engine): the inert shader asset and property ids.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader; only its name is kept.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (one instance per name).</summary>
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var shader) || shader == null)
                found[name] = shader = new Shader { name = name };
            return shader;
        }

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }
}
