// Stand-in for Unity (UnityEngine): not the real engine. Resources: assets the host registered by path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Paths are like "Prefabs/Items/Log" (no extension, case ignored); an unknown path gives null.</summary>
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();
        static string Norm(string path) => path.Replace('\\', '/').Trim('/');

        /// <summary>Host side: makes an asset loadable at the path (replacing one already there).</summary>
        public static void Register(string path, Object asset)
        {
            assets.RemoveAll(a => Same(a.Key, path));
            assets.Add(new KeyValuePair<string, Object>(Norm(path), asset));
        }
        static bool Same(string a, string b) => string.Equals(Norm(a), Norm(b), StringComparison.OrdinalIgnoreCase);

        public static Object Load(string path) => assets.FirstOrDefault(a => Same(a.Key, path)).Value;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>Every asset at the path or below it, in the order registered.</summary>
        public static Object[] LoadAll(string folder)
        {
            string prefix = Norm(folder) + "/";
            return assets.Where(a => Same(a.Key, folder) || a.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(a => a.Value).ToArray();
        }
        internal static void Reset() => assets.Clear();
    }
}
