/*
 * Holds small value types used when parsing report LINQ sources. TColumnAndOrder turns a
 * comma-separated sort string into column names with a direction, while the other two structs wrap
 * filter expressions and pair a token with a function that combines two expressions.
 */
namespace FlexCel.Report;

using System;
using System.Linq.Expressions;
using FlexCel.Core;

#nullable enable

#pragma warning disable format

internal struct TColumnAndOrder
{
    internal string? Column;
    internal bool Descending;

    /// <summary>
    /// Null input gives null, while an empty string gives one entry whose column is empty. For
    /// example, "Name desc, Age" yields Name descending, then Age ascending.
    /// </summary>
    public static TColumnAndOrder[]? GetSortFields(string? SortStr)
    {
        if (SortStr == null) return null;
        var s = SortStr.Split(',');
        var Result = new TColumnAndOrder[s.Length];

        for (int i = 0; i < Result.Length; i++)
        {
            Result[i] = new TColumnAndOrder();
            string sCol = s[i].Trim();
            int AscPos = sCol.LastIndexOf(' ');
            Result[i].Column = sCol;
            // Only a trailing ASC or DESC word is treated as a direction. In "First Name", the
            // suffix "Name" is neither, so the whole text stays the column name.
            if (AscPos > 0 && AscPos < sCol.Length - 1)
            {
                string sOrder = sCol.Substring(AscPos + 1).Trim();
                if (String.Equals(sOrder, "DESC", StringComparison.OrdinalIgnoreCase))
                {
                    Result[i].Descending = true;
                    Result[i].Column = sCol.Substring(0, AscPos).Trim();
                }
                else if (String.Equals(sOrder, "ASC", StringComparison.OrdinalIgnoreCase))
                {
                    Result[i].Column = sCol.Substring(0, AscPos).Trim();
                }
            }
        }

        return Result;
    }
}
internal struct TFilterExpression
{
    internal Expression Expr;

    internal TFilterExpression(Expression aExpr)
    {
        Expr = aExpr;
    }
}
internal struct TTokenAndExpr
{
    internal string Token;
    /// <summary>
    /// Builds the combined expression from a left and right operand for this token.
    /// </summary>
    internal Func<Expression, Expression, Expression> Exp;

    internal TTokenAndExpr(string aToken, Func<Expression, Expression, Expression> aExp)
    {
        Token = aToken;
        Exp = aExp;
    }
}
#pragma warning restore format
