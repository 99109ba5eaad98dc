// Stand-in for FullSerializer's fsTypeCache (the library is not on these machines): finds the type that a "$type"
// names, by its full name, in any assembly that is loaded, as FullSerializer looks it up.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace FullSerializer
{
    internal static class fsTypeCache
    {
        private static readonly ConcurrentDictionary<string, Type> Cache = new ConcurrentDictionary<string, Type>();

        public static Type GetType(string name)
        {
            Type type;
            if (Cache.TryGetValue(name, out type))
                return type;
            try
            {
                type = Type.GetType(name, FindAssembly, FindType, false);
            }
            catch (Exception)
            {
                type = null;
            }
            if (type != null)
                Cache[name] = type;
            return type;
        }

        private static Assembly FindAssembly(AssemblyName name)
        {
            Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == name.Name);
            if (loaded != null)
                return loaded;
            try
            {
                return Assembly.Load(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Type FindType(Assembly assembly, string name, bool ignoreCase)
        {
            if (assembly != null)
                return assembly.GetType(name, false, ignoreCase);
            return Type.GetType(name, false, ignoreCase)
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(candidate => candidate.GetType(name, false, ignoreCase)).FirstOrDefault(found => found != null);
        }
    }
}
