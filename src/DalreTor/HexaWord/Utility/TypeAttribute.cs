/*
 * A Unity property attribute that carries a set of types and two display flags. The single-type
 * constructors wrap the type into the array form, and the two-argument one sets showPartialName to
 * true.
 */
using System;
using UnityEngine;

namespace DalreTor.HexaWord.Utility
{
    public class TypeAttribute : PropertyAttribute
    {
        public Type[] types;
        public bool includeAbstracts;
        public bool showPartialName;

        /// <summary>
        /// A null type gives a one-element array holding null, not a null array.
        /// </summary>
        public TypeAttribute(Type type, bool includeAbstracts, bool showPartialName) : this(new[] { type },
            includeAbstracts, showPartialName)
        {
        }

        public TypeAttribute(Type[] types, bool includeAbstracts, bool showPartialName)
        {
            this.types = types;
            this.includeAbstracts = includeAbstracts;
            this.showPartialName = showPartialName;
        }

        public TypeAttribute(Type type, bool includeAbstracts) : this(type, includeAbstracts, true)
        {
        }
    }
}
