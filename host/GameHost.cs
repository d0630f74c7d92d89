using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Norbevex.Foundation.Base;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The game as a player or a test uses it: boot it on a data folder, let time pass, tap what
    /// the screen shows, press back, quit.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// A null folder keeps the default persistent-data folder.
        /// </summary>
        public void Boot(string dataFolder)
        {
            if (dataFolder != null)
                Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataFolder);
            Headless.Reset();
            // The other apps on the device: package names, separated by commas.
            foreach (string package in (Environment.GetEnvironmentVariable("INSTALLED_PACKAGES") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                Headless.InstallPackage(package);
            ResetStatics();
            Scenes.Register();
            Popups.Register();
            BazaarPurchasePlugin.Register();
            PurchaseVerificationServer.Register();
            SceneManager.LoadScene(0);
            // The boot scene is built at the end of the first frame, the splash at the end of the
            // second; the third starts it.
            Headless.Run(3 * Headless.FrameTime);
            // Its services live as long as the program, whose end runs no finalizers: a later
            // boot, or a test, drops them without running theirs.
            if (ServiceLocator.Has<RateUsManager>())
                GC.SuppressFinalize(ServiceLocator.Find<RateUsManager>());
        }

        /// <summary>
        /// A boot is a fresh start of the program: the game's static fields begin again from their
        /// initial values, as in a new process.
        /// </summary>
        private static void ResetStatics()
        {
            foreach (var type in typeof(Main).Assembly.GetTypes().Where(type => !type.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsLiteral && !field.IsInitOnly)
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                if (type.TypeInitializer != null)
                    RunAgain(type.TypeInitializer);
            }
        }

        /// <summary>
        /// Reflection runs a type initializer only once per process; a call of its own runs it again.
        /// </summary>
        private static void RunAgain(ConstructorInfo typeInitializer)
        {
            var method = new DynamicMethod(typeInitializer.DeclaringType.Name, null, Type.EmptyTypes, typeInitializer.Module, true);
            var code = method.GetILGenerator();
            code.Emit(OpCodes.Call, typeInitializer);
            code.Emit(OpCodes.Ret);
            method.Invoke(null, null);
        }

        public void Wait(float seconds)
        {
            Headless.Run(seconds);
        }

        public void Tap(string path)
        {
            var components = Tree.Find(path).GetComponents<Component>();
            if (!components.OfType<IPointerClickHandler>().Any())
                throw new ArgumentException(path + " takes no tap");
            var pointer = new PointerEventData(EventSystem.current);
            foreach (var handler in components.OfType<IPointerUpHandler>())
                handler.OnPointerUp(pointer);
            foreach (var handler in components.OfType<IPointerClickHandler>())
                handler.OnPointerClick(pointer);
            Headless.Step();
        }

        /// <summary>
        /// Drags the slider at the path to a value from 0 to 1.
        /// </summary>
        public void Slide(string path, float value)
        {
            Tree.Find(path).GetComponent<Slider>().value = value;
            Headless.Step();
        }

        public void Back()
        {
            Headless.PressKey(KeyCode.Escape);
            Headless.Step();
        }

        public void Quit()
        {
            var roots = Headless.RootObjects.ToList();
            foreach (var root in roots)
                root.BroadcastMessage("OnApplicationPause", true);
            foreach (var root in roots)
                root.BroadcastMessage("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public string Screen()
        {
            return Tree.Print();
        }

        public GameObject Find(string path)
        {
            return Tree.Find(path);
        }

        public T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }
    }
}
