/*
 * Hooks the application domain's assembly and resource resolution so that an assembly stored as a
 * manifest resource of the executing assembly can be loaded on demand. The static constructor
 * registers both handlers before it loads that assembly by a derived name, so ResolveAssembly
 * answers the load. Resource lookups are then served from the loaded assembly when it lists the
 * requested name. The file also declares code-analysis and platform attributes whose constructors
 * ignore their arguments.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Resources;
using FlexCel.XlsAdapter;




namespace A
{
	[SecuritySafeCritical]
	internal class ZPB
	{
		static private readonly System.Reflection.Assembly EmbeddedAssembly;
		static ZPB()
		{
			// Both handlers must be registered before the load below, because no ordinary file
			// carries the derived name and only ResolveAssembly can satisfy it.
			AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(ResolveResource);
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);
			Assembly currentAssembly = Assembly.GetExecutingAssembly();
			string assemblyName = GetEmbeddedName(currentAssembly);
			EmbeddedAssembly = Assembly.Load(assemblyName);
		}

		/// <summary>
		/// Empty on purpose: calling any static member first runs the static constructor, so this
		/// call is enough to install the handlers.
		/// </summary>
		internal static void O()
		{
		}

		static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
		{
			Assembly currentAssembly = Assembly.GetExecutingAssembly();
			string assemblyName = GetEmbeddedName(currentAssembly);
			// StartsWith accepts requests that carry version or culture text after the simple
			// name; any other name returns null so normal resolution continues.
			if (args.Name.StartsWith(assemblyName))
			{
				Stream manifestResourceStream = currentAssembly.GetManifestResourceStream(assemblyName);
				byte[] buffer = IXB.JB(97L, manifestResourceStream);
				return Assembly.Load(buffer);
			}
			return null;
		}
		static private string GetEmbeddedName(Assembly assembly)
		{
			// Keeps the simple name and appends two ampersands, e.g. "Lib, Culture=neutral"
			// becomes "Lib&&", which is also used as the resource name.
			string t = assembly.FullName;
			int i = t.IndexOf(',');
			if (i >= 0) t = t.Substring(0, i);
			return t + '&' + '&';
		}

		static private Assembly ResolveResource(object sender, ResolveEventArgs args)
		{
			// Returns the assembly only when one of its resource names matches exactly; if it is
			// null, null is returned.
			if (ZPB.EmbeddedAssembly != null)
			{
				foreach (string s in EmbeddedAssembly.GetManifestResourceNames())
					if (s == args.Name) return ZPB.EmbeddedAssembly;
				return null;
			}
			return EmbeddedAssembly;
		}
	}

}

namespace System.Diagnostics.CodeAnalysis
{
	public sealed class DynamicallyAccessedMembersAttribute : Attribute
	{
		public DynamicallyAccessedMembersAttribute(DynamicallyAccessedMemberTypes memberTypes)
		{
		}
	}
}

namespace System.Diagnostics.CodeAnalysis
{

	public sealed class RequiresUnreferencedCodeAttribute : Attribute
	{
		public RequiresUnreferencedCodeAttribute(string message)
		{
		}
	}
}

namespace System.Diagnostics.CodeAnalysis
{

	public sealed class RequiresDynamicCodeAttribute : Attribute
	{
		public RequiresDynamicCodeAttribute(string message)
		{
		}
	}
}

namespace System.Runtime.Versioning
{

	public class SupportedOSPlatformAttribute : Attribute
	{
		public SupportedOSPlatformAttribute(string platform)
		{
		}
	}
}
