/*
 * Reads a single start or end date from the Sage data source over ODBC. Both public methods run
 * their query through TryReadDate. When no date comes back, they return a default DateTime passed
 * through DateTimeDefaults.Reset.
 */
using System;
using System.Data.Odbc;

namespace DataProviderSage
{
    public class SageUkDateReader
    {
        public static DateTime ReadStartDate(string connectionString)
        {
            DateTime date;
            if (TryReadDate(connectionString, out date, "<start date query>"))
                return date;

            var empty = default(DateTime);
            DateTimeDefaults.Reset(ref empty);
            return empty;
        }

        public static DateTime ReadEndDate(string connectionString)
        {
            DateTime date;
            if (TryReadDate(connectionString, out date, "<end date query>"))
                return date;

            var empty = default(DateTime);
            DateTimeDefaults.Reset(ref empty);
            return empty;
        }

        /// <summary>
        /// Returns the first non-null value in the first column, scanning rows in order and
        /// skipping null ones; an empty result or an all-null column yields false. Connection and
        /// query errors are not caught and reach the caller.
        /// </summary>
        private static bool TryReadDate(string connectionString, out DateTime date, string query)
        {
            using (var odbcConn = new OdbcConnection(connectionString))
            {
                odbcConn.Open();
                using (var odbcCmd = new OdbcCommand(query, odbcConn))
                {
                    using (var odbcReader = odbcCmd.ExecuteReader())
                    {
                        while (odbcReader.Read())
                        {
                            if (!odbcReader.IsDBNull(0))
                            {
                                date = odbcReader.GetDateTime(0);
                                return true;
                            }
                        }
                    }
                }
            }

            date = default(DateTime);
            DateTimeDefaults.Reset(ref date);
            return false;
        }
    }
}
