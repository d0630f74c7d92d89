/*
 * ScriptableObject holding a polymorphically serialized Parent reference and a type-name string.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class ParentChild : ScriptableObject
    {
        [SerializeReference] public Parent child;
    
        public string childType = "ChildA";
    }
}
