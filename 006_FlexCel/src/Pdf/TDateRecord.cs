/*
 * Builds PDF date text from a local time and appends its UTC offset, and supplies the current
 * local time to stamp with.
 */
using System;
using System.Globalization;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	#region TDateRecord
	internal static class TDateRecord
	{
        internal static string GetDate(DateTime local_d)
        {
            // Only the offset's Hours are used, so a +05:30 zone gives +05 and fixed 00 minutes.
            return (local_d.ToString("yyyyMMddHHmmss" 
                + (System.TimeZoneInfo.Local.GetUtcOffset(local_d).Hours).ToString("+00;-00", CultureInfo.InvariantCulture) + "'00" + "'", CultureInfo.InvariantCulture));
        }

        internal static DateTime GetLocalNow()
        {
            return DateTime.Now;
        }
	}
	#endregion
}
