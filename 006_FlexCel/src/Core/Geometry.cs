/*
 * Holds shape connection points, the lookup of preset shape guides by name, and the key items and
 * cell comparer used to sort rows of Excel values. Preset guides are built once from every
 * TShapePresetGuideType value, and FindGuide splits a requested name into a base preset name and
 * numbers before looking it up. TKeyItem compares arrays of cell values column by column through
 * an IComparer. When no comparer is given, it uses a shared TCellComparer for the workbook's 1900
 * or 1904 date system. TCellComparer ranks nulls, ordinary values and error values.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace FlexCel.Core
{
    /// <summary>
    /// A list of ConnectionPoints for a shape.
    /// </summary>
    internal class TShapeConnectionList: List<TShapeConnection>
    {
        public TShapeConnectionList():
            base()
        {}

        /// <summary>
        /// Lists are equal when they hold the same count of connections and each pair at the same
        /// index is equal by object.Equals, so order matters.
        /// </summary>
        public override bool Equals(object obj)
        {
            TShapeConnectionList p = obj as TShapeConnectionList;
            if (p == null) return false;

            if (p.Count != Count) return false;
            for (int i = 0; i < Count; i++)
            {
                if (!object.Equals(this[i], p[i])) return false;                
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Contains a ConnectionPoint for a shape.
    /// </summary>
    internal class TShapeConnection
    {
        internal TShapePoint Position;
        internal TShapeGuide Angle;

        public TShapeConnection()
        {
        }

        public override bool Equals(object obj)
        {
            TShapeConnection p = obj as TShapeConnection;
            if (p == null) return false;

            if (!object.Equals(Position, p.Position)) return false;
            if (!object.Equals(Angle, p.Angle)) return false;
            return true;
        }

        public override int GetHashCode()
        {
            return HashCoder.GetHashObj(Position, Angle);
        }

        /// <summary>
        /// Position must be non-null because it is cloned unconditionally; a null Angle stays null
        /// in the copy. Both parts are cloned against TargetShape.
        /// </summary>
        internal TShapeConnection Clone(TShapeGeom TargetShape)
        {
            TShapeConnection Result = new TShapeConnection();
            Result.Position = Position.Clone(TargetShape);
            if (Angle != null) Result.Angle = Angle.Clone(TargetShape);

            return Result;
        }

    
    }


    /// <summary>
    /// Preset guides for shapes.
    /// </summary>
    internal static class TShapePresetGuides
    {
        /// <summary>
        /// Built once, when the class is first used; each enum value gets a guide whose formula has
        /// the arguments 1 and 1.
        /// </summary>
        private static readonly Dictionary<string, TShapeGuide> Presets = GetPresets();

        private static Dictionary<string, TShapeGuide> GetPresets()
        {
            Dictionary<string, TShapeGuide> result = new Dictionary<string, TShapeGuide>();

            TShapePresetGuideType[] pgs = PlatformSpecific.EnumGetValues<TShapePresetGuideType>();
            for (int i = 0; i < pgs.Length; i++)
            {
                TShapePresetGuideType v = pgs[i];
                string n = GetPresetName(v);
                result.Add(n, new TShapeGuide(n,
                    new TShapePresetFormula(v, 1, 1)));
            }

            return result;
        }

        /// <summary>
        /// The guide name is the enum member name without its first three characters.
        /// </summary>
        private static string GetPresetName(TShapePresetGuideType gt)
        {
            string Result = PlatformSpecific.EnumGetName<TShapePresetGuideType>(gt);

            return Result.Substring(3);
        }

        //http://stackoverflow.com/questions/15699621/algorithm-to-get-a-base-string-and-a-number-from-a-string
        internal static bool FindGuide(string name, out TShapeGuide value)
        {
            double Mult;
            double Divv;
            string n;
            CalcPresetMult(name, out n, out Divv, out Mult);

            if (!Presets.TryGetValue(n, out value)) return false;
            if (Mult != 0 || Divv != 1)
            {
                value = new TShapeGuide(name,
                    new TShapePresetFormula(((TShapePresetFormula)value.Fmla).Preset, Divv, Mult)
                    );
            }
            return true;
        }

        /// <summary>
        /// Skips one leading x or y, reads the digits after it as Mult and the digits at the end as
        /// Divv, and keeps the text between them as BaseName. Example: x3wd4 gives Mult 3, Divv 4
        /// and BaseName wd, with the x dropped.
        /// </summary>
        private static void CalcPresetMult(string name, out string BaseName, out double Mult, out double Divv)
        {
            Mult = 0;
            Divv = 1;
            BaseName = string.Empty;
            int i = 0;
            if (name.Length > 0 && (name[0] == 'x' || name[0] == 'y')) i++;
            int Start = i;

            for (; i < name.Length; i++)
            {
                if (!char.IsDigit(name[i]))
                {
                    break;
                }
            }

            // If the name holds only digits after the optional prefix, BaseName stays empty and
            // the defaults 0 and 1 remain.
            if (i >= name.Length) return;

            int j = name.Length - 1;
            // Stops at index 1, so the first character is never read as a trailing digit.
            for (; j >= 1; j--)
            {
                if (!char.IsDigit(name[j]))
                {
                    break;
                }
            }

            if (j < i) return; //Preset name like adj2


            if (i > Start) Mult = Convert.ToInt32(name.Substring(Start, i - Start), CultureInfo.InvariantCulture);
            if (j < name.Length - 1) Divv = Convert.ToInt32(name.Substring(j + 1), CultureInfo.InvariantCulture);
 
            BaseName = name.Substring(i, j - i + 1);
        }
}

    /// <summary>
    /// Item to sort and order keys
    /// </summary>
    internal class TKeyItem : IComparable<TKeyItem>
    {
        internal int Position;
        internal object[] Values;

        readonly TSortOrder[] SortOrder;
        internal System.Collections.IComparer Comparer;

        /// <summary>
        /// A null comparer falls back to the shared TCellComparer for the 1904 or 1900 date system.
        /// </summary>
        internal TKeyItem(int aPosition, object[] aValues, TSortOrder[] aSortOrder, System.Collections.IComparer aComparer, bool aDates1904)
        {
            Position = aPosition;
            Values = aValues;
            SortOrder = aSortOrder;
            if (aComparer == null)
            {
                if (aDates1904) Comparer = TCellComparer.Instance1904;
                else Comparer = TCellComparer.Instance1900;
            }
            else Comparer = aComparer;
        }

        #region IComparable<TKeyItem> Members

        /// <summary>
        /// A null other item makes this one rank after it, and shorter Values arrays sort before
        /// longer ones. Only arrays of equal length are compared element by element, until one pair
        /// differs.
        /// </summary>
        public int CompareTo(TKeyItem obj2)
        {
            if (obj2 == null) return 1;
            if (Values.Length > obj2.Values.Length) return 1; //shortest goes first
            if (Values.Length < obj2.Values.Length) return -1;
            for (int i = 0; i < Values.Length; i++)
            {
                int Res = Comparer.Compare(Values[i], obj2.Values[i]);
                // Descending reverses the result only when both values are non-null, so a null
                // that the comparer ranks first stays first in descending columns too.
                if (Values[i] != null && obj2.Values[i] != null && SortOrder != null && i < SortOrder.Length &&
                    SortOrder[i] == TSortOrder.Descending) Res = -Res;
                if (Res != 0) return Res;
            }

            return 0;
        }

        #endregion
    }

    /// <summary>
    /// A list of <see cref="TKeyItem"/> used to sort and orderer keys
    /// </summary>
    internal class TKeyList: List<TKeyItem>
    {
        public TKeyList():
            base()
        {
        }        
    }


    /// <summary>
    /// A comparer for excel cells data types in a workbook
    /// </summary>
    internal class TCellComparer: System.Collections.IComparer
    {
        readonly bool FDates1904;
        internal TCellComparer(bool aDates1904)
        {
            FDates1904 = aDates1904;
        }

        internal static readonly TCellComparer Instance1900 = new TCellComparer(false);
        internal static readonly TCellComparer Instance1904 = new TCellComparer(true);

        #region IComparer Members

        /// <summary>
        /// Both values are first converted using the workbook's date system. Nulls come first, then
        /// ordinary values, then error values, which rank among themselves by their integer value.
        /// </summary>
        public int Compare(object x, object y)
        {
            x = TExcelTypes.ConvertToAllowedObject(x, FDates1904);
            y = TExcelTypes.ConvertToAllowedObject(y, FDates1904);

            if (x == null)
                if (y == null) return 0;
                else return -1;
            if (y == null) return 1;

            TFlxFormulaErrorValue e;
            int Result;
            if (x is TFlxFormulaErrorValue)
            {
                if (y is TFlxFormulaErrorValue)
                {
                    return ((int)x).CompareTo((int)y);
                }
                return 1;
            }
            else
                if (y is TFlxFormulaErrorValue) return -1;

            // The comparison result is kept only when CompareValues reports ErrNA in e; any other
            // error value makes x rank after y.
            Result = TBaseParsedToken.CompareValues(x, y, out e);
            if (e == TFlxFormulaErrorValue.ErrNA) return Result;
            return 1;
        }

        #endregion
    }
}
