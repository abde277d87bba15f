using System;
using FlexCel.Core;
#if (COMPACTFRAMEWORK && !(WINCE || WINDOWS_UWP))
using System.Windows.Media;
#elif(COMPACTFRAMEWORK)
using FlexCel.Core.CompactFramework;
#elif(WPF)
using System.Windows.Media;
#else
using System.Drawing;
#endif
namespace FlexCel.XlsAdapter
{
#if (WPF)
    public
#endif
    static class TBiff8GradientConverter
    {
        public static TExcelGradient FromBiff8(byte[] p, int Pos)
        {
            TExcelGradient Ret = null;
            int type = BitOps.GetWord(p, Pos);
            if (type == 0)
            {
                Ret = new TExcelLinearGradient();
                ((TExcelLinearGradient)Ret).RotationAngle = BitConverter.ToDouble(p, Pos + 2);
            }
            else if (type == 1)
            {
                TExcelRectangularGradient g = new TExcelRectangularGradient();
                g.Left = BitConverter.ToDouble(p, Pos + 2);
                g.Right = BitConverter.ToDouble(p, Pos + 10);
                g.Top = BitConverter.ToDouble(p, Pos + 18);
                g.Bottom = BitConverter.ToDouble(p, Pos + 26);
                Ret = g;
            }
            else return null;

            Ret.Stops = new TGradientStop[BitOps.GetWord(p, Pos + 34)];
            int colorpos = Pos + 36;
            for (int i = 0; i < Ret.Stops.Length; i++)
            {
                Ret.Stops[i].Position = BitConverter.ToDouble(p, colorpos + 0);
                Ret.Stops[i].Color = TExcelColor.FromBiff8(p, colorpos, colorpos + 8, colorpos + 9, colorpos + 10, false, 0);
                colorpos += 12;
            }

            return Ret;

        }
    }
}
