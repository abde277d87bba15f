using System;

namespace DataProviderSage
{
    public static class DateTimeDefaults
    {
        /// <summary>
        /// Sets the date to the package's empty date, 1 January 1900.
        /// </summary>
        public static void Reset(ref DateTime date)
        {
            date = new DateTime(1900, 1, 1);
        }
    }
}
