/*
 * Implements a spreadsheet function registered as "Convert" that converts a number from one
 * measurement unit to another. Evaluate reads the value and the two unit names, and DoConversion
 * then strips an optional one-letter scale prefix from each name through GetRealUnit,
 * CanHavePrefix and GetPrefix, scaling the value as it goes. The bare names are looked up in a
 * fixed sequence of category tables. Each table gives a ratio against a common base for its
 * category, and the temperature table also gives an offset. All lookups are case-sensitive, and
 * the class keeps no state between calls.
 */
using System;
using FlexCel.Core;


namespace FlexCel.AddinFunctions
{
    /// <summary>
    /// Has no fields, so each Evaluate call depends only on its arguments.
    /// </summary>
    public class ConvertImpl: TUserDefinedFunction
    {
        #region TUserDefinedFunction Members

        public ConvertImpl()
            :base("Convert")
        {
        }
    

        /// <summary>
        /// Arguments are read in the order value, source unit, target unit. The first one that
        /// fails to convert ends evaluation with that argument's error, so DoConversion runs only
        /// when all three succeed.
        /// </summary>
        public override object Evaluate(TUdfEventArgs arguments, object [] parameters)
        {
            TFlxFormulaErrorValue err;
            if (!CheckParameters(parameters, 3, out err)) return err;

            double value;
            if(!TryGetDouble(arguments.Xls, parameters[0], out value, out err)) return err;


            string FromUnit;
            if (!TryGetString(arguments.Xls, parameters[1], out FromUnit, out err)) return err;

            string ToUnit;
            if (!TryGetString(arguments.Xls, parameters[2], out ToUnit, out err)) return err;


            // DoConversion returns either a double or a TFlxFormulaErrorValue, which is why the
            // result is passed through as object.
            return DoConversion(value, FromUnit, ToUnit);


        }
        #endregion

        /// <summary>
        /// Each category table gives, for each name it knows, how many of that unit make one shared
        /// base quantity. Dividing by the source ratio gives the base amount, and multiplying by
        /// the target ratio gives the result: 1 "ft" to "m" is 1 / 3.2808399 * 1.0 ≈ 0.3048.
        /// Categories are tried in a fixed order, and the first table that knows FromUnit decides
        /// the category, so a name added to two tables would resolve to the earlier one.
        /// </summary>
        private object DoConversion(double value, string FromUnit, string ToUnit)
        {
            // The source prefix multiplies the value and the target prefix divides it. For
            // example, 5 with a source of "km" becomes 5 * 1000 = 5000, and the unit becomes "m".
            FromUnit = GetRealUnit(FromUnit, ref value, true);
            // Both prefixes are folded into value before any lookup, which works for the ratio
            // categories because they are pure products. For example, 2 "kJ" to "cal" gives value
            // 2000 and unit "J", then 2000 / 1.0 * 0.238846180703 ≈ 477.69. For temperature the
            // scaling happens before the offset is subtracted.
            ToUnit = GetRealUnit(ToUnit, ref value, false);

            double toRatio;
            double fromRatio;

            //Mass
            if (ToMass(FromUnit, out toRatio))
            {
                // A source found in this table with a target from another table, or from no table,
                // gives ErrNA at once; the remaining categories are not tried.
                if (!ToMass(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }

            //Distance
            if (ToDistance(FromUnit, out toRatio))
            {
                if (!ToDistance(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }

            //Time
            if (ToTime(FromUnit, out toRatio))
            {
                if (!ToTime(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }

            //Pressure
            if (ToPressure(FromUnit, out toRatio))
            {
                if (!ToPressure(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }

            //Force
            if (ToForce(FromUnit, out toRatio))
            {
                if (!ToForce(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }

            //Energy
            if (ToEnergy(FromUnit, out toRatio))
            {
                if (!ToEnergy(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }

            //Power
            if (ToPower(FromUnit, out toRatio))
            {
                if (!ToPower(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }

            //Magnetism
            if (ToMagnetism(FromUnit, out toRatio))
            {
                if (!ToMagnetism(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }
            
            //Temperature
            if (ToTemperature(FromUnit, out toRatio, out double toSum))
            {
                if (!ToTemperature(ToUnit, out fromRatio, out double fromSum)) return TFlxFormulaErrorValue.ErrNA;
                // Celsius is the base here, with ratio 1 and offset 0, so the source is shifted
                // and scaled to Celsius, then scaled and shifted to the target. Example: 212 "F"
                // to "C" is (212 - 32) / 1.8 * 1.0 + 0 = 100.
                return (value - toSum) / toRatio * fromRatio + fromSum;
            }

            //Volume
            if (ToVolume(FromUnit, out toRatio))
            {
                if (!ToVolume(ToUnit, out fromRatio)) return TFlxFormulaErrorValue.ErrNA;
                return value / toRatio * fromRatio;
            }


            // Reached only when FromUnit is in no table, which gives ErrValue, unlike the ErrNA
            // returned for an unknown or mismatched target.
            return TFlxFormulaErrorValue.ErrValue;
        }

        /// <summary>
        /// Each table below returns true with the unit's ratio for a name it knows and false for
        /// anything else. The 1 assigned on false only satisfies the out parameter and is
        /// overwritten or ignored by DoConversion. Matching is case-sensitive, which is why some
        /// names are listed in two spellings.
        /// </summary>
        private static bool ToMass(string s, out double val)
        {
            switch (s)
            {
                case "t":
                    val = 0.000035273962;
                    return true;
                case "g":
                    val = 0.035273962;
                    return true;
                case "ibm":
                    val = 2.2;
                    return true;
                case "lbm":
                    val = 2.2;
                    return true;
                case "sg":
                    val = 6.85220562500E-05;
                    return true;
                case "u":
                    val = 2.12277130841E-26;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }


        /// <summary>
        /// Meter is the base (ratio 1.0), so each entry is how many of that unit make one meter. No
        /// distance name passes CanHavePrefix, so prefixed forms are looked up whole.
        /// </summary>
        private static bool ToDistance(string s, out double val)
        {
            switch (s)
            {
                case "m":
                    val = 1.0;
                    return true;
                case "mi":
                    val = 0.000621371192;
                    return true;
                case "Nmi":
                    val = 0.000539956803;
                    return true;
                case "in":
                    val = 39.3700787;
                    return true;
                case "ft":
                    val = 3.2808399;
                    return true;
                case "yd":
                    val = 1.0936133;
                    return true;
                case "ang":
                    val = 9999999999.99992;
                    return true;
                case "pica":
                    val = 2834.64567194165;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }


        /// <summary>
        /// Seconds are the base (ratio 1.0), and no time name takes a prefix.
        /// </summary>
        private static bool ToTime(string s, out double val)
        {
            switch (s)
            {
                case "yr":
                    val = 0.0000000317097920;
                    return true;
                case "d":
                    val = 0.0000115740741;
                    return true;
                case "hr":
                    val = 0.000277777778;
                    return true;
                case "mn":
                    val = 0.0166666667;
                    return true;
                case "sec":
                    val = 1.0;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }

        /// <summary>
        /// Pascal is the base; names sharing a case label are aliases with the same ratio.
        /// </summary>
        private static bool ToPressure(string s, out double val)
        {
            switch (s)
            {
                case "Pa":
                case "p":
                    val = 1.0;
                    return true;
                case "atm":
                case "at":
                    val = 0.00000986923266716013;
                    return true;
                case "mmHg":
                case "Torr":
                    val = 0.00750061683;
                    return true;
                case "psi":
                    val = 0.000145037738;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }

        private static bool ToForce(string s, out double val)
        {
            switch (s)
            {
                case "N":
                    val = 1.0;
                    return true;
                case "dyn":
                case "dy":
                    val = 100000.0;
                    return true;
                case "lbf":
                    val = 22.4808926;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }


        private static bool ToEnergy(string s, out double val)
        {
            switch (s)
            {
                case "J":
                    val = 1.0;
                    return true;
                case "e":
                case "erg":
                    val = 9999999.99999;
                    return true;
                case "c":
                case "cal":
                    val = 0.238846180703;
                    return true;
                case "eV":
                    val = 6.24200000000064E+18;
                    return true;
                case "ev":
                    val = 6.24200000000064E+18;
                    return true;
                case "HPh":
                    val = 0.000000372506020;
                    return true;
                case "hh":
                    val = 0.000000372506020;
                    return true;
                case "Wh":
                    val = 0.000277777778;
                    return true;
                case "wh":
                    val = 0.000277777778;
                    return true;
                case "flb":
                    val = 23.7304406;
                    return true;
                case "BTU":
                    val = 0.000947815067;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }

        /// <summary>
        /// Only the quotient of the two ratios matters: 1 "hp" to "W" is 1 / 1.34102208959502E-06 *
        /// 0.001 ≈ 745.7.
        /// </summary>
        private static bool ToPower(string s, out double val)
        {
            switch (s)
            {
                case "HP":
                case "hp":
                    val = 1.34102208959502E-06;
                    return true;
                case "W":
                case "w":
                    val = 0.001;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }

        /// <summary>
        /// Example: 1 "T" to "ga" is 1 / 1E-07 * 0.001 = 10000.
        /// </summary>
        private static bool ToMagnetism(string s, out double val)
        {
            switch (s)
            {
                case "T":
                    val = 1E-07;
                    return true;
                case "ga":
                    val = 0.001;
                    return true;
                default:
                    val = 1;
                    return false;
            }
        }

        /// <summary>
        /// Returns a ratio and an offset against Celsius; the source is brought to Celsius as
        /// (value - sum) / val and the target taken from it as * val + sum. For "K" the ratio 1.0
        /// makes the conversion a pure shift: 0 "C" to "K" is 0 / 1 * 1 + 273.15 = 273.15.
        /// </summary>
        private static bool ToTemperature(string s, out double val, out double sum)
        {
            switch (s)
            {
                case "C":
                case "cel":
                    val = 1.0;
                    sum = 0.0;
                    return true;
                case "F":
                case "fah":
                    val = 9.0 / 5.0;
                    sum = 32.0;
                    return true;
                case "K":
                case "kel":
                    val = 1.0;
                    sum = 273.15;
                    return true;
                case "Rank":
                case "rank":
                    val = 9.0 / 5.0;
                    sum = 491.67;
                    return true;
                case "Reau":
                case "reau":
                    val = 4.0 / 5.0;
                    sum = 0.0;
                    return true;
                default:
                    val = 1;
                    sum = 0;
                    return false;
            }
        }

        

        /// <summary>
        /// Liter is the base (ratio 1.0). Only "l" and "lt" pass CanHavePrefix, so "ml" becomes "l"
        /// with the value scaled by 1E-3, while "m3" is matched whole.
        /// </summary>
        private static bool ToVolume(string s, out double val)
        {
            switch (s)
            {
                case "ang3":
                case "ang^3":
                    val = 1000000000000000000000000000.00;
                    return true;
                case "barrel":
                    val = 0.00000628981077;
                    return true;
                case "bushel":
                    val = 0.0000283775743;
                    return true;
                case "GRT":
                case "regton":
                    val = 0.000353146667;
                    return true;
                case "ft3":
                case "ft^3":
                    val = 0.0353146667;
                    return true;
                case "cuft":
                    val = 0.0353146667;
                    return true;
                case "in3":
                case "in^3":
                    val = 61.0237441;
                    return true;
                case "cuin":
                    val = 61.0237441;
                    return true;
                case "l":
                case "lt":
                    val = 1.0000;
                    return true;
                case "m3":
                case "m^3":
                    val = 0.001;
                    return true;
                case "cumin":
                    val = 0.001;
                    return true;
                case "MTON":
                    val = 0.000353146667;
                    return true;
                case "oz":
                    val = 33.8140227;
                    return true;
                case "pt":
                case "us_pint":
                    val = 2.11337642;
                    return true;
                case "uk_pt":
                    val = 1.75975398;
                    return true;
                case "qt":
                case "us_qt":
                    val = 1.05668821;
                    return true;
                case "uk_qt":
                    val = 0.879876986;
                    return true;
                case "gal":
                case "us_gal":
                    val = 0.264172052;
                    return true;
                case "uk_gal":
                    val = 0.219969157;
                    return true;
                case "Ton": 
                    val = 0.000353146667;
                    return true;
                default:
                    val = 1;
                    return false;
             }
        }

        /// <summary>
        /// A unit can take a prefix only if the text after its first character is a name in this
        /// list. Names shorter than 2 characters never count. A name such as "mm" has a remainder
        /// of "m", which is not listed, so it keeps its full name and then matches no table.
        /// "hp" is horsepower itself, not hecto plus "p" (pascal), so it takes no prefix.
        /// </summary>
        private static bool CanHavePrefix(string s)
        {
            // Only names from the pressure, force, energy, power, magnetism and temperature
            // tables, plus "l" and "lt", appear below, so mass, distance, time and other volume
            // names are always looked up unprefixed.
            if (s.Length < 2 || s == "hp") return false;
            // Substring(1) drops the first character without checking it; GetRealUnit checks it
            // afterwards through GetPrefix.
            switch (s.Substring(1))
            {
                case "Pa":
                case "p":
                case "atm":
                case "at":
                case "mmHg":
                case "Torr":
                case "psi":
                case "N":
                case "dyn":
                case "dy":
                case "lbf":
                case "J":
                case "e":
                case "erg":
                case "c":
                case "cal":
                case "eV":
                case "ev":
                case "HPh":
                case "hh":
                case "Wh":
                case "wh":
                case "flb":
                case "BTU":
                case "HP":
                case "hp":
                case "W":
                case "w":
                case "T":
                case "ga":
                case "C":
                case "cel":
                case "F":
                case "fah":
                case "K":
                case "kel":
                case "Rank":
                case "rank":
                case "Reau":
                case "reau":
                case "l":
                case "lt":
                    return true;

                default:
                    return false;
            }

        }



        /// <summary>
        /// Gets an unprefixed unit from another one, like km would return m
        /// </summary>
        private string GetRealUnit(string ToUnit, ref double value, bool SourcePrefix)
        {
            // A name that cannot take a prefix comes back unchanged, and value is left untouched.
            if (!CanHavePrefix(ToUnit)) return ToUnit;

            double prefix = TryWithPrefix(ToUnit);
            // A first character that is not a known prefix, as in "xJ", also leaves unit and value
            // unchanged, so that name then fails every table lookup.
            if (prefix == 0) return ToUnit;
            if (SourcePrefix) value = value * prefix;
            else value = value/prefix;

            // Example: "MW" as source with value 2 gives value 2E6 and unit "W", whereas "mW"
            // scales by 1E-3, since prefix letters are case-sensitive.
            return ToUnit.Substring(1);
        }

        private double TryWithPrefix(string s)
        {
            // GetRealUnit calls this only after CanHavePrefix has required at least two
            // characters.
            if (s.Length < 1) return 0;

            return GetPrefix(s[0]);
        }

        /// <summary>
        /// Any character that is not a prefix returns 0, which callers test with == 0 as the
        /// no-prefix signal. A lone "T" is never checked here because of the length rule, so it
        /// stays tesla, while "TJ" reads as 1E12 joules.
        /// </summary>
        private static double GetPrefix(char p)
        {
            switch (p)
            {
                case 'E':
                    return 1E18;
                case 'P':
                    return 1E15;
                case 'T':
                    return 1E12;
                case 'G':
                    return 1E9;
                case 'M':
                    return 1E6;
                case 'k':
                    return 1E3;
                case 'h':
                    return 1E2;
                case 'e':
                    return 1E1;
                case 'd':
                    return 1E-1;
                case 'c':
                    return 1E-2;
                case 'm':
                    return 1E-3;
                case 'u':
                    return 1E-6;
                case 'n':
                    return 1E-9;
                case 'p':
                    return 1E-12;
                case 'f':
                    return 1E-15;
                case 'a':
                    return 1E-18;
                default:
                    return 0;
            }
        }
    }
}
