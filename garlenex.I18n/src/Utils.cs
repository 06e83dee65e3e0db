/*
 * Searches a list of named assemblies, in order, for the first concrete class implementing a given
 * interface, and returns a new instance of it, or null when no assembly has one. TranslatorBuilder
 * uses it to find loaders that were not configured.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace garlenex.I18n
{
    public static class Utils
    {
        public static T TryFindAndGetImplementingInstance<T>(IEnumerable<string> assemblyNamesToCheck, object[] ctorArgs = null) where T : class
        {
            Type tType = typeof(T);
            // Only interfaces are accepted; a class type throws ArgumentException before any
            // assembly is loaded.
            if (!tType.IsInterface)
                throw new ArgumentException("The generic type is no interface: `" + tType.Name + "`");
            
            foreach (var assemblyName in assemblyNamesToCheck)
            {
                Assembly assembly;
                try
                {
                    // An assembly that cannot be found is skipped; other load failures are not
                    // caught and propagate to the caller.
                    assembly = Assembly.Load(assemblyName);
                }
                catch (FileNotFoundException)
                {
                    continue;
                }
                // The first matching type in GetTypes order wins, and later assemblies are not
                // searched once a match is found.
                var implementingType = assembly.GetTypes()
                                 .FirstOrDefault(x => x.IsClass && !x.IsAbstract && tType.IsAssignableFrom(x));
                if (implementingType != null)
                {
                    // A null ctorArgs uses the parameterless constructor; otherwise a constructor
                    // matching the arguments must exist.
                    return (T)Activator.CreateInstance(implementingType, ctorArgs);
                }
            }

            return null;
        }
    }
}
