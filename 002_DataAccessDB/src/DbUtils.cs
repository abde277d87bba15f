/*
 * Looks up a named connection string in the application configuration file and returns its text.
 */
using System;
using System.Configuration;

namespace DataAccessDB
{
    public class DbUtils
    {
        public static String GetConnectionString(String connectionStringName)
        {
            ConnectionStringSettings connectionStringSettings =
                ConfigurationManager.ConnectionStrings[connectionStringName];

            // A missing name fails here, with the name in the message, instead of returning null.
            if (connectionStringSettings == null)
                throw new InvalidOperationException(
                    "Connection string \"" + connectionStringName + "\" could not be found in the configuration file.");

            return connectionStringSettings.ConnectionString;
        }
    }
}
