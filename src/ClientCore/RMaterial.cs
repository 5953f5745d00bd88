/*
 * Loads materials from Resources, defaulting to the "Materials" folder. For example, Load("Red")
 * loads "Materials/Red", and the as cast returns null if that asset isn't a Material.
 */
using UnityEngine;

namespace ClientCore
{
    public class RMaterial : RResource<RMaterial>
    {
        public const string kPrefabPath = "Materials";

        private RMaterial()
        { }

        public Material Load(string name)
        {
            return Load(kPrefabPath, name);
        }

        public Material Load(string path, string name)
        {
            string str = Fullname(path, name);

            Object material = Load(str, typeof(Material));
            return material as Material;
        }
    }
}
