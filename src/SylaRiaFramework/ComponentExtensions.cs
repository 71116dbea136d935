using UnityEngine;

namespace SylaRiaFramework
{
    public static class ComponentExtensions
    {
        public static GameObject FindDeep(this Component self, string name)
        {
            return self.gameObject.FindDeep(name);
        }

        /// <summary>
        /// The first descendant named name, depth first, inactive ones too; null when none.
        /// </summary>
        public static GameObject FindDeep(this GameObject self, string name)
        {
            foreach (Transform t in self.transform)
            {
                if (t.gameObject.name == name) return t.gameObject;
                GameObject found = t.gameObject.FindDeep(name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
