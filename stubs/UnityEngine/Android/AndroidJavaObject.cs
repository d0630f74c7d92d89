// Stands in for Unity's Android bridge: AndroidJavaObject, AndroidJavaClass and AndroidJNI. A class the
// host registered (Headless.RegisterJavaClass) answers through its JavaClassStandIn; any other class
// answers defaults (0, false, "", a dummy object for object results) and logs the call as
// "[android] <class>.<method>(<args>)". getLaunchIntentForPackage answers an intent only for a package
// installed on the device (Headless.InstallPackage), else null (no such app).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal static readonly Dictionary<string, JavaClassStandIn> standIns = new Dictionary<string, JavaClassStandIn>();
        internal static readonly HashSet<string> installedPackages = new HashSet<string>();
        private readonly string className;

        /// <summary>
        /// The arguments are ignored and no Java constructor runs, whereas Unity passes them to the
        /// Java constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Answer(methodName, typeof(ReturnType), args);
        }

        public void Call(string methodName, params object[] args)
        {
            Answer(methodName, null, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Answer(methodName, typeof(ReturnType), args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Answer(methodName, null, args);
        }

        /// <summary>
        /// Reads the value as a static field, unlike Unity, whose Get reads an instance field of
        /// the Java object.
        /// </summary>
        public FieldType Get<FieldType>(string fieldName)
        {
            return GetStatic<FieldType>(fieldName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (standIns.TryGetValue(className, out JavaClassStandIn standIn))
            {
                return (FieldType)(standIn.GetStatic(fieldName, typeof(FieldType)) ?? Default(typeof(FieldType), fieldName));
            }
            Headless.Log("[android] " + className + "." + fieldName);
            return (FieldType)Default(typeof(FieldType), fieldName);
        }

        private object Answer(string methodName, Type returnType, object[] args)
        {
            if (standIns.TryGetValue(className, out JavaClassStandIn standIn))
            {
                return standIn.CallStatic(methodName, returnType, args) ?? Default(returnType, methodName);
            }
            Headless.Log("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "getLaunchIntentForPackage")
            {
                return installedPackages.Contains((string)args[0]) ? new AndroidJavaObject("android.content.Intent") : null;
            }
            return Default(returnType, methodName);
        }

        private object Default(Type type, string member)
        {
            if (type == null)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return "";
            }
            if (typeof(AndroidJavaObject).IsAssignableFrom(type))
            {
                return new AndroidJavaObject(className + "." + member);
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public override string ToString()
        {
            return className;
        }

        /// <summary>
        /// Releases nothing; Unity's Dispose frees the Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
