/*
 * Looks up the handler class by the IpcObject's Name and builds it with that object as its only
 * constructor argument. It then awaits the handler's Execute and stores the handler's kill flag
 * under the object it returned, so ShouldKillProcess can read that flag once after the reply. The
 * name-to-type table is static and is built once for the whole process. Each instance keeps its
 * own flag map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Shire.Android.Ipc
{
    /// <summary>
    /// Finds the [IpcMethod] class named by the IpcObject (in the loaded assemblies), builds it over the object
    /// and runs it; remembers whether that method asked for the process to end once its reply is sent.
    /// </summary>
    public class IpcMethodHandler
    {
        static readonly object methodsLock = new object();
        static Dictionary<string, Type> methods;

        /// <summary>
        /// IpcObject does not override equality, so entries match by reference. Callers must pass
        /// the very object HandleMethodCall returned. An entry stays until ShouldKillProcess reads
        /// it.
        /// </summary>
        readonly Dictionary<IpcObject, bool> killAfter = new Dictionary<IpcObject, bool>();

        public async Task<IpcObject> HandleMethodCall(IpcObject ipcObject)
        {
            var type = FindMethod(ipcObject.Name);
            if (type == null)
            {
                // An unknown or empty name is answered on the request object itself. No kill flag
                // is stored, so ShouldKillProcess later returns false.
                ipcObject.Data = "";
                ipcObject.Error = $"No IpcMethod named {ipcObject.Name}";
                return ipcObject;
            }

            // The handler needs a public constructor that takes one IpcObject.
            var method = (BaseIpcMethod)Activator.CreateInstance(type, ipcObject);
            // If Execute returns null, the request object becomes the reply.
            var result = await method.Execute() ?? ipcObject;
            lock (killAfter)
                killAfter[result] = method.ShouldKillProcessWhenDone;
            return result;
        }

        public bool ShouldKillProcess(IpcObject ipcObject)
        {
            lock (killAfter)
            {
                if (ipcObject == null || !killAfter.TryGetValue(ipcObject, out var kill))
                    return false;
                // The entry is removed on read, so a second call for the same object returns
                // false.
                killAfter.Remove(ipcObject);
                return kill;
            }
        }

        static Type FindMethod(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            lock (methodsLock)
            {
                // Only the assemblies loaded at the first lookup are scanned. Types in assemblies
                // loaded later are never found.
                if (methods == null)
                {
                    methods = new Dictionary<string, Type>();
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try
                        {
                            types = assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException ex)
                        {
                            // If some types fail to load, the ones that did load are still
                            // registered.
                            types = ex.Types.Where(t => t != null).ToArray();
                        }
                        // Types are keyed by simple class name, so when two namespaces hold the
                        // same name, the type scanned last wins.
                        foreach (var t in types.Where(t => !t.IsAbstract && typeof(BaseIpcMethod).IsAssignableFrom(t) && t.GetCustomAttribute<IpcMethodAttribute>() != null))
                            methods[t.Name] = t;
                    }
                }
                return methods.TryGetValue(name, out var type) ? type : null;
            }
        }
    }
}
