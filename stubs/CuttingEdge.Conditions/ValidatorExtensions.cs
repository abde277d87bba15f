// Stand-in for CuttingEdge.Conditions' validators: the checks that the parts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CuttingEdge.Conditions
{
    public static class ValidatorExtensions
    {
        private static readonly Func<string, string, Exception> Null = (name, message) => new ArgumentNullException(name, message);
        private static readonly Func<string, string, Exception> OutOfRange = (name, message) => new ArgumentOutOfRangeException(name, message);
        private static readonly Func<string, string, Exception> Invalid = (name, message) => new ArgumentException(message, name);

        public static ConditionValidator<T> IsNotNull<T>(this ConditionValidator<T> validator, string conditionDescription = null)
        {
            return validator.Check(validator.Value != null, "not be null", Null, conditionDescription);
        }

        public static ConditionValidator<T> IsOfType<T>(this ConditionValidator<T> validator, Type type)
        {
            return validator.Check(type.IsInstanceOfType(validator.Value), "be of type " + type, Invalid);
        }

        public static ConditionValidator<bool> IsFalse(this ConditionValidator<bool> validator)
        {
            return validator.Check(!validator.Value, "be false", Invalid);
        }

        public static ConditionValidator<T> IsEqualTo<T>(this ConditionValidator<T> validator, T value)
        {
            return validator.Check(EqualityComparer<T>.Default.Equals(validator.Value, value), "be equal to " + value, Invalid);
        }

        public static ConditionValidator<T> IsNotEqualTo<T>(this ConditionValidator<T> validator, T value)
        {
            return validator.Check(!EqualityComparer<T>.Default.Equals(validator.Value, value), "not be equal to " + value, Invalid);
        }

        public static ConditionValidator<T> IsGreaterThan<T>(this ConditionValidator<T> validator, T minValue)
        {
            return validator.Check(Comparer<T>.Default.Compare(validator.Value, minValue) > 0, "be greater than " + minValue, OutOfRange);
        }

        public static ConditionValidator<T> IsGreaterOrEqual<T>(this ConditionValidator<T> validator, T minValue)
        {
            return validator.Check(Comparer<T>.Default.Compare(validator.Value, minValue) >= 0, "be greater or equal to " + minValue, OutOfRange);
        }

        public static ConditionValidator<T> IsLessThan<T>(this ConditionValidator<T> validator, T maxValue)
        {
            return validator.Check(Comparer<T>.Default.Compare(validator.Value, maxValue) < 0, "be less than " + maxValue, OutOfRange);
        }

        public static ConditionValidator<T> IsInRange<T>(this ConditionValidator<T> validator, T minValue, T maxValue)
        {
            bool inRange = Comparer<T>.Default.Compare(validator.Value, minValue) >= 0 && Comparer<T>.Default.Compare(validator.Value, maxValue) <= 0;
            return validator.Check(inRange, "be between " + minValue + " and " + maxValue, OutOfRange);
        }

        public static ConditionValidator<T> IsNotLongerThan<T>(this ConditionValidator<T> validator, int maxLength) where T : IEnumerable
        {
            return validator.Check(validator.Value == null || validator.Value.Cast<object>().Count() <= maxLength, "not be longer than " + maxLength + " elements", Invalid);
        }

        public static ConditionValidator<T> IsNotShorterThan<T>(this ConditionValidator<T> validator, int minLength) where T : IEnumerable
        {
            return validator.Check(validator.Value != null && validator.Value.Cast<object>().Count() >= minLength, "not be shorter than " + minLength + " elements", Invalid);
        }
    }
}
