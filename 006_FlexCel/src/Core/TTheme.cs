/*
 * Holds a theme as a name, a version number and an element set, and maps between theme versions
 * and Excel file formats. Clone rebuilds a theme through the private constructor around a cloned
 * element set, and FileFormat walks the version thresholds in the direction opposite to
 * GetThemeVersion.
 */
using System;


namespace FlexCel.Core
{
   public partial class TTheme
   {
      string FName;
      int FThemeVersion;
      readonly TThemeElements FElements;

      public TTheme()
         : base()
      {
         FElements = new TThemeElements();
         // The default name is read from the string resource for the standard theme.
         Name = Csb.LoadStr(LoadSt.xcdStandardTheme);
         FThemeVersion = TThemeElements.ThemeVersion2019;
      }

      TTheme(int aThemeVersion, TThemeElements NewElements, string aName)
         : base()
      {
         FElements = NewElements;
         FName = aName;
         FThemeVersion = aThemeVersion;
      }

      public string Name
      {
         get { return FName; }
         set { FName = value; }
      }

      public TThemeElements Elements
      {
         get { return FElements; }
      }

      public int ThemeVersion
      {
         get { return FThemeVersion; }
         set { FThemeVersion = value; }
      }


      /// <summary>
      /// True when the minor font's Latin typeface contains the Calibri resource string anywhere,
      /// ignoring case.
      /// </summary>
      bool UsesCalibri
      {
         get { return Elements.FontScheme.MinorFont.Latin.Typeface.IndexOf(Csb.LoadStr(LoadSt.xcdCalibri), StringComparison.OrdinalIgnoreCase) >= 0; }
      }


      public TTheme Clone()
      {
         TTheme Result = new TTheme(FThemeVersion, Elements.Clone(), FName);
         return Result;
      }

      public static int GetThemeVersion(TExcelFileFormat excelVersion)
      {
          switch (excelVersion)
          {
              case TExcelFileFormat.v2003: return TThemeElements.ThemeVersion2003;
              case TExcelFileFormat.v2007: return TThemeElements.ThemeVersion2007;
              // Excel 2010 reuses the 2007 theme version, and any format not listed gets the 2010
              // version.
              case TExcelFileFormat.v2010: return TThemeElements.ThemeVersion2007;
              case TExcelFileFormat.v2013: return TThemeElements.ThemeVersion2013;
              case TExcelFileFormat.v2016: return TThemeElements.ThemeVersion2016;
              case TExcelFileFormat.v2019:
              case TExcelFileFormat.v2021: return TThemeElements.ThemeVersion2019;
              case TExcelFileFormat.v2023: return TThemeElements.ThemeVersion2023;
              default: return TThemeElements.ThemeVersion2010;
          }
      }


      /// <summary>
      /// The first threshold the version falls below decides the format. Only versions at or past
      /// ThemeVersion2023 reach the content checks, which give 2007, then 2010 for a Calibri minor
      /// font, and 2023 otherwise.
      /// </summary>
      public TExcelFileFormat FileFormat()
      {
         if (FThemeVersion < TThemeElements.ThemeVersion2007) return TExcelFileFormat.v2003;
         if (FThemeVersion < TThemeElements.ThemeVersion2013) return TExcelFileFormat.v2010;
         if (FThemeVersion < TThemeElements.ThemeVersion2016) return TExcelFileFormat.v2013;
         if (FThemeVersion < TThemeElements.ThemeVersion2019) return TExcelFileFormat.v2016;
         if (FThemeVersion < TThemeElements.ThemeVersion2023) return TExcelFileFormat.v2021;

         if (IsStandard2007) return TExcelFileFormat.v2007;
         if (UsesCalibri) return TExcelFileFormat.v2010;

         return TExcelFileFormat.v2023;
      }

   }

}
