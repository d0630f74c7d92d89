/*
 * Unity property attribute that stores a System.Type given at declaration.
 */
using UnityEngine;

namespace Advertisement
{
    public class TypeAttribute : PropertyAttribute
    {
        public System.Type type;

        public TypeAttribute(System.Type type)
        {
            this.type = type;
        }
    }
}
