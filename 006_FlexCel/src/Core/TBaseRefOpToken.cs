using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#if (MONOTOUCH)
using MonoTouch.CoreGraphics;
using DrawingRectangleF = global::System.Drawing.RectangleF;
#elif (COCOA)
using MonoMac.CoreGraphics;
using DrawingRectangleF = global::System.Drawing.RectangleF;
#elif (ANDROID)
using DrawingRectangleF = global::System.Drawing.RectangleF;
#elif (WPF)
using System.Windows;
using System.Windows.Media;
using DrawingRectangleF = System.Windows.Rect;
using DrawingGlow = System.Windows.Media.Effects.DropShadowEffect;
using ContentAlignment = FlexCel.Core.FlxContentAlignment;
using ReadingOrder = FlexCel.Core.FlxReadingOrder;
#elif (METRO)
using DrawingRectangleF = global::Windows.Foundation.Rect;
#else

using System.Drawing;
using DrawingRectangleF = global::System.Drawing.RectangleF;
using DrawingGlow = FlexCel.Render.FlxGlowEffect;
#endif

namespace FlexCel.Core
{
    #region TBaseRefOp
    internal abstract class TBaseRefOpToken : TStaticToken
    {
        internal TBaseRefOpToken() : base(FixedTokenSize)
        {
        }

        protected abstract object ManageRange(TAddressList adr1, TAddressList adr2);

        internal override object Evaluate(TParsedTokenList FTokenList, TWorkbookInfo wi, TBaseAggregate f, TCalcState CalcState, TCalcStack CalcStack)
        {
            object o = EvaluateRef(FTokenList, wi, CalcState, CalcStack);
            if (o is TFlxFormulaErrorValue) return o;

            if (o is TAddress[] adr)
            {
                if (wi.Xls != adr[0].Xls || adr[0].Xls != adr[1].Xls) return TFlxFormulaErrorValue.ErrValue;
                return f.Agg(wi, adr[0].BookName, adr[0].Sheet, adr[1].Sheet, adr[0].Row, adr[0].Col, adr[1].Row, adr[1].Col, CalcState, CalcStack);
            }

            if (o is TAddressList adrList)
            {
                object rvalue = null;
                for (int i = 0; i < adrList.Count; i++)
                {
                    if (rvalue is TFlxFormulaErrorValue) return rvalue;
                    adr = adrList[i];

                    if (wi.Xls != adr[0].Xls || adr[0].Xls != adr[1].Xls)
                        return TFlxFormulaErrorValue.ErrValue;

                    rvalue = f.AggValues(rvalue, f.Agg(wi, adr[0].BookName, adr[0].Sheet, adr[1].Sheet, adr[0].Row, adr[0].Col, adr[1].Row, adr[1].Col, CalcState, CalcStack), wi.Dates1904);
                }
                return rvalue;
            }

            return TFlxFormulaErrorValue.ErrValue;
        }

        internal override object EvaluateRef(TParsedTokenList FTokenList, TWorkbookInfo wi, TCalcState CalcState, TCalcStack CalcStack)
        {
            TAddressList list1 = null;
            object[,] r1 = null;
            TFlxFormulaErrorValue err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out list1, out r1, TFlxFormulaErrorValue.ErrValue, true, false, false);
            if (err != TFlxFormulaErrorValue.ErrNA) return err;

            TAddressList list2 = null;
            err = GetRangeOrArray(FTokenList, wi, CalcState, CalcStack, out list2, out r1, TFlxFormulaErrorValue.ErrValue, true, false, false);
            if (err != TFlxFormulaErrorValue.ErrNA) return err;

            return ManageRange(list1, list2);
        }
    }
    #endregion

    #region TISectToken
    internal class TISectToken : TBaseRefOpToken
    {
        private TISectToken()
        {            
        }

        internal static readonly TISectToken Instance = new TISectToken();

        internal override Ptg GetId => Ptg.ISect;

        protected override object ManageRange(TAddressList adr1, TAddressList adr2)
        {
            List<TAddress[]> addr = new List<TAddress[]>();
            for (int i = 0; i < adr1.Count; i++)
            {
                for (int j = 0; j < adr2.Count; j++)
                {
                    TAddress[] t = IntersectRanges(adr1[i], adr2[j]);
                    if (t != null)
                        addr.Add(t);
                }
            }
            if (addr.Count == 0) return TFlxFormulaErrorValue.ErrNull;
            if (addr.Count == 1) return addr[0];
            return new TAddressList(addr);
       }

        protected static TAddress[] IntersectRanges(TAddress[] c1, TAddress[] c2)
        {
            if (c1[0].Sheet != c1[1].Sheet) return null;
            if (c2[0].Sheet != c1[0].Sheet) return null;
            if (c1[0].Sheet != c2[0].Sheet) return null;
            if (c1[0].BookName != c1[1].BookName) return null;
            if (c2[0].BookName != c1[0].BookName) return null;
            if (c1[0].BookName != c2[0].BookName) return null;

            TAddress[] r = new TAddress[2]
            {
                new TAddress(c1[0].Xls, c1[0].BookName, c1[0].Sheet, Math.Max(Math.Min(c1[0].Row, c1[1].Row), Math.Min(c2[0].Row, c2[1].Row)), Math.Max(Math.Min(c1[0].Col, c1[1].Col), Math.Min(c2[0].Col, c2[1].Col))),
                new TAddress(c1[0].Xls, c1[0].BookName, c1[0].Sheet, Math.Min(Math.Max(c1[0].Row, c1[1].Row), Math.Max(c2[0].Row, c2[1].Row)), Math.Min(Math.Max(c1[0].Col, c1[1].Col), Math.Max(c2[0].Col, c2[1].Col)))
            };

            if (r[0].Col > r[1].Col || r[0].Row > r[1].Row) return null;
            return r;
        }
    }
    #endregion

}
