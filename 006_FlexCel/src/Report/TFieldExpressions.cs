/*
 * Builds compiled delegates that read a property of a T and return it boxed as object, for use in
 * place of PropertyInfo.GetValue. The instance form compiles one getter per entry of a fixed
 * PropertyInfo array, lazily and once per index. The static members build a getter that walks a
 * chain of properties, adding a null test before steps whose parent type is not a value type.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using System.Reflection;
using FlexCel.Core;

namespace FlexCel.Report
{
    /// <summary>
    /// Provides generated lamba expressions to access object properties faster than using Reflection.
    /// </summary>
    public class TFieldExpressions<T>
    {
        /// <summary>
        /// Parallel to Fields; an entry stays null until that index is first read.
        /// </summary>
        private readonly Func<T, object>[] Funcs;
        private readonly PropertyInfo[] Fields;

        public TFieldExpressions(PropertyInfo[] aFields)
        {
            Fields = aFields;
            Funcs = new Func<T, object>[aFields.Length];
        }

        public Func<T, object> this[int index]
        {
            get
            {
                // Compiling an expression tree is costly, so the delegate is stored and every
                // later read of the same index reuses it.
                if (Funcs[index] == null) Funcs[index] = GenerateFunc(index);
                return Funcs[index];
            }
        }

        private Func<T, object> GenerateFunc(int index)
        {
            var x = Expression.Parameter(typeof(T), "x");
            var myProp = Expression.Property(x, Fields[index]);
            // Convert boxes value-type properties so every getter fits Func<T, object>.
            UnaryExpression resultValue = Expression.Convert(myProp, typeof(object));
            return Expression.Lambda<Func<T, object>>(resultValue, x).Compile();
        }

        public static Func<T, object> GetNestedProp(PropertyInfo[] Props)
        {
            Type t = typeof(T);
            var x = Expression.Parameter(t, "x");
            Expression nestedExpression = GetInternalNestedProp(Props, x);

            UnaryExpression resultValue = Expression.Convert(nestedExpression, typeof(object));
            return Expression.Lambda<Func<T, object>>(resultValue, x).Compile();
        }

        public static Expression GetNestedPropExpression<Q>(PropertyInfo[] Props, ParameterExpression x)
        {
            return GetInternalNestedProp(Props, x);
        }

        /// <summary>
        /// Props needs at least one entry, each property belonging to the type of the one before.
        /// Example for Customer, Address, City where both links are classes: x.Customer == null ?
        /// default(Address type) : x.Customer.Address, then the same test around .City, so a null
        /// link gives the default of the next type instead of throwing. Types for which
        /// ReflectionHelper.IsValue is true are read without a test.
        /// </summary>
        private static Expression GetInternalNestedProp([FlexCel.Core.Keep]PropertyInfo[] Props, ParameterExpression x)
        {
            Expression nestedExpression = Expression.Property(x, Props[0]);
            for (int i = 1; i < Props.Length; i++)
            {
                if (ReflectionHelper.IsValue(nestedExpression.Type))
                {
                    nestedExpression = Expression.Property(nestedExpression, Props[i]);
                }
                else
                {
                    DefaultExpression defa = Expression.Default(Props[i].PropertyType);
                    nestedExpression = Expression.Condition(Expression.Equal(nestedExpression, Expression.Constant(null, nestedExpression.Type)), defa, Expression.Property(nestedExpression, Props[i]));
                  
                }
            }

            return nestedExpression;
        }
    }

}
