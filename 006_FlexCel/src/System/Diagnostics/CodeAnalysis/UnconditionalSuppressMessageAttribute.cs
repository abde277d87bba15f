/*
 * Declares a repeatable, non-inherited attribute for any target; its constructor ignores both
 * arguments, keeping only Justification.
 */
namespace System.Diagnostics.CodeAnalysis
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
	public sealed class UnconditionalSuppressMessageAttribute : Attribute
	{
		public UnconditionalSuppressMessageAttribute(string category, string checkId) {}
		public string Justification { get; set; }
	}
}
