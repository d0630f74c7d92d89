/*
 * Holds one static registry of services, looked up by type; Init must run before any other call,
 * since every member dereferences the instance and throws NullReferenceException while it is null,
 * including after Clear.
 */
using System;
using System.Collections.Generic;

namespace Norbevex.Foundation.Base
{
    public class ServiceLocator
    {
        private static ServiceLocator instance;
        
        private List<Service> services = new List<Service>();

        public static void Init()
        {
            if(instance == null)
            {
                instance = new ServiceLocator();
            }
        }
        
        public static void Clear()
        {
            instance = null;
        }

        public static void Register(Service service)
        {
            instance.services.Add(service);
        }

        public static void UnRegister(Service service)
        {
            instance.services.Remove(service);
        }

        public static void UnRegister<T>() where T : Service
        {
            // Find throws when no service of type T is registered, so this overload fails on a
            // missing type while UnRegister(Service) just removes nothing.
            T found = Find<T>();
            instance.services.Remove(found);
        }

        public static bool Has<T>() where T : Service
        {
            bool found = false;
            foreach (var service in instance.services)
            {

                if (service is T)
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Returns the first registered service assignable to T, so a type matched by several
        /// services resolves to whichever was registered earliest; it throws rather than returning
        /// null.
        /// </summary>
        public static T Find<T>() where T : Service
        {
            foreach (var service in instance.services)
            {
                if (service is T)
                {
                    return (T)service;
                }
            }

            throw new Exception(string.Format("Service of type '{0}' could not be found.", typeof(T).ToString()));
        }

    }
}
