/*
 * Lets the process load an assembly that is stored as a manifest resource of the executing
 * assembly, and answers resource lookups from that loaded assembly. The static constructor hooks
 * both AppDomain resolve events and then loads the embedded assembly by name. When normal probing
 * fails for that name, the runtime raises AssemblyResolve, and the handler builds the assembly
 * from the resource bytes.
 */
namespace A {
  using System.IO;
  using System.Reflection;
  using System;

  internal class EmbeddedAssemblyResolver {
    private static readonly Assembly embeddedAssembly;

    // Methods
    static EmbeddedAssemblyResolver() {
      // Both handlers are attached before the Assembly.Load below, because that load depends on
      // OnAssemblyResolve to find the name.
      AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(EmbeddedAssemblyResolver.OnResourceResolve);
      AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(EmbeddedAssemblyResolver.OnAssemblyResolve);
      Assembly exec = Assembly.GetExecutingAssembly();
      string str = EmbeddedAssemblyResolver.GetResourceName(exec);
      EmbeddedAssemblyResolver.embeddedAssembly = Assembly.Load(str);
    }

    public EmbeddedAssemblyResolver() {
    }

    /// <summary>
    /// The empty body is enough: the first call to any static member runs the static constructor,
    /// once.
    /// </summary>
    internal static void Initialize() {
    }

    private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
      Assembly assembly;
      Assembly exec = Assembly.GetExecutingAssembly();
      string name = EmbeddedAssemblyResolver.GetResourceName(exec);
      // A requested name that starts with the resource name is served from the resource, after
      // SNC.IC turns the stream into bytes. Any other request returns null.
      if (args.Name.StartsWith(name)) {
        Stream resourceStream = exec.GetManifestResourceStream(name);
        byte[] buffer = SNC.IC(97L, resourceStream);
        assembly = Assembly.Load(buffer);
      }
      else {
        assembly = null;
      }
      return assembly;
    }

    /// <summary>
    /// Keeps the text before the first comma of the full name and swaps dots for underscores, so
    /// "Foo.Bar, Version=..." becomes Foo_Bar. That string is used both as the resource name and as
    /// the assembly name to load.
    /// </summary>
    private static string GetResourceName(Assembly assembly) {
      string name = assembly.FullName;
      int firstComma = name.IndexOf(',');
      if (firstComma >= 0) {
        name = name.Substring(0, firstComma);
      }
      return name.Replace(".", "_");
    }

    private static Assembly OnResourceResolve(object sender, ResolveEventArgs e) {
      // Returns the embedded assembly only when one of its resource names equals the requested
      // name exactly. If the assembly was never loaded, the field is null and so is the result.
      if (EmbeddedAssemblyResolver.embeddedAssembly != null) {
        string[] strArrays = EmbeddedAssemblyResolver.embeddedAssembly.GetManifestResourceNames();
        int num = 0;
        while (num < strArrays.Length) {
          string str = strArrays[num];
          if (str == e.Name) {
            return EmbeddedAssemblyResolver.embeddedAssembly;
          }
          num++;
        }
        return null;
      }
      return EmbeddedAssemblyResolver.embeddedAssembly;
    }
  }
}
