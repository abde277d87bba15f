/*
 * Loads an assembly carried as a manifest resource of the executing assembly and hooks it into the
 * AppDomain's resolution. The static constructor registers both resolve handlers and then loads
 * the assembly by its derived resource name, which OnAssemblyResolve answers from the resource
 * stream. OnResourceResolve then returns that embedded assembly for any resource request that one
 * of its resource names ends with.
 */
using System;
using System.IO;
using System.Reflection;

namespace AppState
{
    internal class EmbeddedAssemblyLoader
    {
        static EmbeddedAssemblyLoader()
        {
            // The handlers are registered before Assembly.Load, so that load can fall through to
            // OnAssemblyResolve.
            AppDomain.CurrentDomain.ResourceResolve += EmbeddedAssemblyLoader.OnResourceResolve;
            AppDomain.CurrentDomain.AssemblyResolve += EmbeddedAssemblyLoader.OnAssemblyResolve;
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string text = EmbeddedAssemblyLoader.GetResourceName(executingAssembly);
            EmbeddedAssemblyLoader.embeddedAssembly = Assembly.Load(text);
        }
        public EmbeddedAssemblyLoader()
        {
        }
        /// <summary>
        /// The body is empty. Calling it only makes sure the static constructor has run, and that
        /// happens once per AppDomain.
        /// </summary>
        internal static void Initialize()
        {
        }
        /// <summary>
        /// Handles only requests whose name starts with the derived resource name. It loads the
        /// bytes produced from that resource's stream and returns null for every other request, so
        /// normal resolution continues.
        /// </summary>
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string text = EmbeddedAssemblyLoader.GetResourceName(executingAssembly);
            bool flag = args.Name.StartsWith(text);
            Assembly result;
            if (flag)
            {
                Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(text);
                byte[] array = MW.JB(97L, manifestResourceStream);
                result = Assembly.Load(array);
            }
            else
            {
                result = null;
            }
            return result;
        }
        /// <summary>
        /// Keeps the simple name before the first comma of the full name (for example "App" from
        /// "App, Version=...") and passes it to AK.Z together with the two '&amp;' characters.
        /// </summary>
        private static string GetResourceName(Assembly assembly)
        {
            string fullName = assembly.FullName;
            int num = fullName.IndexOf(',');
            bool flag = num >= 0;
            if (flag)
            {
                fullName = fullName.Substring(0, num);
            }
            return AK.Z(fullName, new char?('&'), new char?('&'));
        }
        /// <summary>
        /// Returns null when no embedded assembly was loaded or when none of its resource names
        /// ends with the requested name. Otherwise it returns at the first match.
        /// </summary>
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)
        {
            bool flag = EmbeddedAssemblyLoader.embeddedAssembly == null;
            Assembly result;
            if (flag)
            {
                result = EmbeddedAssemblyLoader.embeddedAssembly;
            }
            else
            {
                foreach (string text in EmbeddedAssemblyLoader.embeddedAssembly.GetManifestResourceNames())
                {
                    bool flag2 = text.EndsWith(args.Name);
                    if (flag2)
                    {
                        result = EmbeddedAssemblyLoader.embeddedAssembly;
                        return result;
                    }
                }
                result = null;
            }
            return result;
        }
        private static readonly Assembly embeddedAssembly;
    }
}
