// Stand-in for COM's class registry, called by libole32.so (stubs/ole32/ole32.c): finds the
// stand-in class whose [Guid] is the CLSID, among the assemblies already loaded and those beside
// this one, and hands back its IUnknown.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Stubs
{
    public static class ComActivator
    {
        public static IntPtr CreateInstance(string clsid)
        {
            Guid id = new Guid(clsid);
            string folder = Path.GetDirectoryName(typeof(ComActivator).Assembly.Location);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Concat(Beside(folder)))
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type type in types)
                {
                    if (type.IsClass && !type.IsImport && type.IsDefined(typeof(GuidAttribute), false)
                        && type.GUID == id
                        && type.GetCustomAttributes(typeof(ComVisibleAttribute), false).Cast<ComVisibleAttribute>().Any(a => a.Value))
                    {
                        return Marshal.GetIUnknownForObject(Activator.CreateInstance(type));
                    }
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The assemblies in the folder that are not loaded yet under their name.
        /// </summary>
        private static Assembly[] Beside(string folder)
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name).ToList();
            return Directory.GetFiles(folder)
                .Where(f => f.EndsWith(".dll") || f.EndsWith(".exe"))
                .Where(f => !loaded.Contains(Path.GetFileNameWithoutExtension(f)))
                .Select(f => { try { return Assembly.LoadFrom(f); } catch { return null; } })
                .Where(a => a != null).ToArray();
        }
    }
}
