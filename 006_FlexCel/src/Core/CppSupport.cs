/*
 * Declares internal sealed attribute classes with no behaviour of their own; all but one are empty
 * markers, and nothing here reads them, so any effect depends on code that inspects them.
 */
using System;

namespace FlexCel.Core
{
    [AttributeUsage(AttributeTargets.All)]
    internal sealed class KeepAttribute: Attribute
    {}

    /// <summary>
    /// Limited to fields, so applying it to any other target is a compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class WeakRefAttribute:Attribute
    {}

    /// <summary>
    /// With no AttributeUsage of its own, this and the following attributes fall back to
    /// Attribute's default: any target, once per target.
    /// </summary>
    internal sealed class PropertyOwnsAttribute:Attribute
    {}

    internal sealed class LambdaAliasAttribute: Attribute
    {
        /// <summary>
        /// The only data any of these attributes carry, set once by the constructor.
        /// </summary>
        private readonly string AliasName;
        public LambdaAliasAttribute(string aAliasName)
        {
            AliasName = aAliasName;
        }
    }

    internal sealed class ShouldBeReadOnlyAttribute: Attribute
    {}

    internal sealed class BorrowerAttribute: Attribute
    {}

    internal sealed class OwnerAttribute: Attribute
    {}

    internal sealed class SharedAttribute: Attribute
    {}

    internal sealed class ConstMethodAttribute: Attribute
    {}

    internal sealed class ConstReturnAttribute: Attribute
    {}

    internal sealed class NoConstMethodAttribute: Attribute
    {}

    internal sealed class byvalAttribute: Attribute
    {}

    internal sealed class constexprAttribute: Attribute
    {}

    internal sealed class ToStructAttribute: Attribute
    {}
}
