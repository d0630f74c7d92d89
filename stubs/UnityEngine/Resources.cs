// Stands in for UnityEngine.Resources: assets by path. First the host's registered factories (prefabs,
// art), then the JSON asset files copied to <output>/Resources; art that neither provides becomes a
// blank placeholder named after its path. The same path gives the same object.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> factories = new Dictionary<string, Func<Object>>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // A component type asks for that component of a prefab.
        public static Object Load(string path, Type systemTypeInstance)
        {
            // The first load of a path fixes the object kept for it, so a later load of that path
            // with an unrelated type gives null here, where Unity can find another asset of that
            // type under the same path.
            if (!loaded.TryGetValue(path, out Object asset))
            {
                asset = Produce(path, systemTypeInstance);
            }
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return prefab.GetComponent(systemTypeInstance);
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = new ResourceRequest { asset = Load(path, typeof(T)) };
            int started = Engine.frameCount;
            Engine.pending.Add(() =>
            {
                request.isDone = Engine.frameCount > started;
                request.progress = request.isDone ? 1 : 0;
                return request.isDone;
            });
            return request;
        }

        private static Object Produce(string path, Type type)
        {
            Object asset = null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (factories.TryGetValue(path, out Func<Object> factory))
            {
                Engine.assetDepth++;
                try
                {
                    asset = factory();
                }
                finally
                {
                    Engine.assetDepth--;
                }
            }
            else if (File.Exists(file))
            {
                // "$type" names the asset's class when it is a subclass of the one asked for.
                JObject json = JObject.Parse(File.ReadAllText(file));
                asset = (Object)Serialized.Create(json["$type"] == null ? type : FindType((string)json["$type"]));
                asset.name = Path.GetFileName(path);
                loaded[path] = asset;
                JsonUtility.Populate(json, asset);
            }
            else if (!type.IsAbstract && type.Assembly == typeof(Object).Assembly && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = path;
            }
            if (asset != null)
            {
                loaded[path] = asset;
            }
            return asset;
        }

        private static Type FindType(string fullName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type != null)
                {
                    return type;
                }
            }
            throw new TypeLoadException("No type " + fullName);
        }

        internal static void Reset()
        {
            factories.Clear();
            loaded.Clear();
        }
    }
}
