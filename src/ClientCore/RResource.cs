/*
 * Serves as a generic singleton base for resource loaders. Load passes the path and the type
 * argument to Resources.Load. Fullname joins a folder and a name through one
 * shared static builder.
 */
using System.Text;
using UnityEngine;

namespace ClientCore
{
    public abstract class RResource<T> : TSingleton<T>
    {
        private static StringBuilder fullname = new StringBuilder(string.Empty);

        protected RResource()
        { }

        public UnityEngine.Object Load(string path, System.Type systemTypeInstance)
        {
             return systemTypeInstance == null ? Resources.Load(path) : Resources.Load(path, systemTypeInstance);
        }

        public static string Fullname(string path, string name)
        {
            if (string.IsNullOrEmpty(path))
                return name;

            fullname.Remove(0, fullname.Length);
            fullname.Append(path);
            // Example: "Materials" and "Red" give "Materials/Red". "Materials/" gets no second
            // slash.
            if (path.LastIndexOf('/') != (path.Length - 1))
                fullname.Append("/");
            fullname.Append(name);

            return fullname.ToString();
        }

        public static bool IsValid(string text)
        {
            // Treats null, empty, "0" and "-1" as invalid.
            return !(string.IsNullOrEmpty(text) || text.Equals("0") || text.Equals("-1"));
        }
    }
}
