/*
 * Reads a number's text into flags for exponent, percent and currency, and strips the percent and
 * currency signs. The constructor chains the checks in a fixed order, each taking the string left
 * by the one before, so later checks never see a sign an earlier one removed.
 */
using System;
using System.Globalization;

namespace FlexCel.Core
{
    internal partial struct TNumberFormat
    {
        internal bool HasPercent;
        internal bool HasCurrency;
        internal bool HasNegParent;
        internal bool HasExp;

        internal TNumberFormat(string aValue, CultureInfo Culture, out string sValue)
        {
            HasPercent = false;
            HasCurrency = false;
            HasNegParent = false;
            HasExp = false;
            // Any E or e anywhere in the raw text counts as an exponent, for example "1.5e3".
            HasExp = (aValue.ToUpperInvariant().IndexOf('E') > -1);
            
            CheckNegParent(aValue, Culture.NumberFormat, out sValue);
            CheckPercent(sValue, out sValue);
            CheckCurrency(sValue, Culture.NumberFormat, out sValue);
            CheckNegSign(sValue, Culture.NumberFormat.NegativeSign, out sValue);
        }

        private void CheckPercent(string aValue, out string sValue)
	    {
            // Only the trimmed text is checked and cut; with no percent sign the original,
            // untrimmed string passes on. For example " 50% " becomes "50".
            string l = aValue.Trim();
            
            if (l.StartsWith("%", StringComparison.Ordinal))
            {
                HasPercent = true;
                sValue = l.Substring(1);
            }
            else if (l.EndsWith("%", StringComparison.Ordinal))
            {
                HasPercent = true;
                sValue = l.Substring(0, l.Length - 1);
            }
            else
            {
                sValue = aValue;
                HasPercent = false;
            }            
	    }

        private void CheckCurrency(string aValue, NumberFormatInfo NumberFormat, out string sValue)
	    {
            HasCurrency = false;
            sValue = aValue;
            // A null symbol leaves the text untouched and the flag false.
            if (NumberFormat.CurrencySymbol == null) return;

            string l = aValue.Trim();
            
            int idx = l.IndexOf(NumberFormat.CurrencySymbol, StringComparison.Ordinal);
            if (idx < 0) return;

            // When the symbol is not at the end, it counts only if a '.' or ',' comes before it.
            if (idx < (l.Length - NumberFormat.CurrencySymbol.Length))
            {
                bool canDecide = false;
                for (int i = 0; i < idx; i++)
                {
                    if (l[i] == '.' || l[i] == ',') canDecide = true;
                }

                if (canDecide)
                {
                    HasCurrency = true;
                    sValue = l.Remove(idx, NumberFormat.CurrencySymbol.Length).Trim();
                    return;
                }
            }

            // Otherwise the symbol must end the text, or the culture must put the symbol before
            // the number, and a separator from the symbol onward decides. With pattern 0, "$1,234"
            // finds ',' and becomes "1,234", while "$5" keeps its symbol and the flag stays false.
            if ((idx > (l.Length - NumberFormat.CurrencySymbol.Length - 1)) ||
                (NumberFormat.CurrencyPositivePattern == 0) ||
                (NumberFormat.CurrencyPositivePattern == 1))
            {
                bool canDecide = false;
                for (int i = idx; i < (l.Length - NumberFormat.CurrencySymbol.Length); i++)
                {
                    if (l[i] == '.' || l[i] == ',') canDecide = true;
                }

                if (canDecide)
                {
                    HasCurrency = true;
                    sValue = l.Remove(idx, NumberFormat.CurrencySymbol.Length).Trim();
                }
            }
        }
    }
}
