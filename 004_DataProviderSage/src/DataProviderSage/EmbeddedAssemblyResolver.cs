/*
 * Answers the application domain's assembly and resource resolve events from this assembly's
 * contents. A requested assembly whose name starts with this assembly's short name is loaded from
 * the embedded resource of that name. A requested resource is answered with resAssembly when that
 * assembly lists a resource of exactly that name. The static constructor wires both handlers and
 * loads resAssembly, and the empty Load only forces that constructor to run.
 */
using System;
using System.Data.Odbc;
using System.Xml.Serialization;
using System.Data.SqlTypes;
using System.Xml.Schema;
using System.Reflection;

namespace DataProviderSage
{
    internal class EmbeddedAssemblyResolver
    {
        static Assembly resAssembly = null;

        static EmbeddedAssemblyResolver()
        {
            // Both handlers are attached before the load at the end of this constructor. A lookup
            // that fails during that load therefore already reaches them, and they stay attached
            // even if the load throws.
            AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(currentDomain_ResourceResolve);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);

            Assembly a = Assembly.GetExecutingAssembly();
            string resName = GetAssemblyShortName(a);

            resAssembly = Assembly.Load(resName);
        }

        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            string primaryAssembly = GetAssemblyShortName(a);

            // This is a prefix test, so a request for any name beginning with the short name is
            // served the same embedded bytes.
            if (args.Name.StartsWith(primaryAssembly))
            {
                System.IO.Stream file = a.GetManifestResourceStream(primaryAssembly);

                byte[] buff = (new System.IO.BinaryReader(file)).ReadBytes((int)file.Length);

                return Assembly.Load(buff);
            }
            return null;
        }

        static string GetAssemblyShortName(Assembly assembly)
        {
            String name = assembly.FullName;

            int firstComma = name.IndexOf(',');
            if (firstComma >= 0)
            {
                name = name.Substring(0, firstComma);
            }

            return name.Replace('&', '&');
        }

        static Assembly currentDomain_ResourceResolve(object sender, ResolveEventArgs args)
        {
            if (resAssembly == null)
            {
                return resAssembly;
            }

            foreach (string str in resAssembly.GetManifestResourceNames())
            {
                if (str == args.Name)
                {
                    return resAssembly;
                }
            }

            return null;
        }

        static internal void Load()
        {
        }
    }
}
