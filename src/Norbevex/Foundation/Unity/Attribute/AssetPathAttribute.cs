/*
 * Property attribute holding an asset type and a resource flag; the parameterless form uses
 * TextAsset and the type-only form passes false.
 */
using UnityEngine;

using System;

namespace Norbevex.Foundation.Unity.Attribute
{
	public class AssetPathAttribute : PropertyAttribute
	{
		public Type type;
		public bool treatAsResource;

		public AssetPathAttribute() 
        {
			type = typeof(TextAsset);
		}

		public AssetPathAttribute(Type type) : this(type, false) { }

		public AssetPathAttribute(Type type, bool treatAsResource)
        {
            this.type = type;
			this.treatAsResource = treatAsResource;
		}
	}
}
