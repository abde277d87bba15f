/*
 * Extension methods that wrap reflection calls on types and delegates: generic and value-type
 * checks, instance property lookups and delegate method names.
 */
using System;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

namespace FlexCel.Core
{
    internal static class ReflectionHelper
	{
		public static bool IsGeneric([Keep]this Type t)
		{
			return t.IsGenericType;
		}

		public static bool IsValue([Keep]this Type t)
		{
			return t.IsValueType;
		}

        public static PropertyInfo[] GetPublicInstanceProperties([Keep][DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)]this Type t)
		{
			// Returns public and non-public instance properties alike, whatever the method name
			// says.
			return t.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase);
		}

        public static PropertyInfo GetPublicPropertyCaseInsensitive([Keep][DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)]this Type t, [Keep] string name)
		{
			// Matches the name ignoring case; GetProperty throws AmbiguousMatchException when more
			// than one property fits and returns null when none does.
			return t.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
		}

		public static string GetMethodName([Keep]this Delegate d)
		{
			return d.Method.Name;
		}
	}
}
