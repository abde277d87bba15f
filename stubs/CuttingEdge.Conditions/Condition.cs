// Stand-in for CuttingEdge.Conditions: Requires checks throw the usual argument exceptions,
// Ensures checks throw PostconditionException. A Requires or Ensures without a check does nothing.
using System;

namespace CuttingEdge.Conditions
{
    public static class Condition
    {
        public static ConditionValidator<T> Requires<T>(T value)
        {
            return new ConditionValidator<T>(value, false);
        }

        public static ConditionValidator<T> Ensures<T>(T value)
        {
            return new ConditionValidator<T>(value, true);
        }
    }

    public class ConditionValidator<T>
    {
        public readonly T Value;
        private readonly bool postcondition;

        internal ConditionValidator(T value, bool postcondition)
        {
            Value = value;
            this.postcondition = postcondition;
        }

        /// <summary>
        /// Throws when the check failed: the exception that <paramref name="argumentException"/>
        /// makes for a precondition, a PostconditionException for a postcondition. A caller's
        /// condition description replaces the message.
        /// </summary>
        internal ConditionValidator<T> Check(bool passed, string description, Func<string, string, Exception> argumentException, string conditionDescription = null)
        {
            if (passed)
            {
                return this;
            }
            string message = conditionDescription ?? "value should " + description + ".";
            if (postcondition)
            {
                throw new PostconditionException("Postcondition '" + message + "' failed.");
            }
            throw argumentException("value", message);
        }
    }

    public class PostconditionException : Exception
    {
        public PostconditionException(string message) : base(message)
        {
        }
    }
}
