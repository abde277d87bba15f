/*
 * Extension that turns a Rhino ETL row into one string per column, in Columns order, with null
 * kept for null values.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.Etl.Core;

namespace DataPipe;

public static class RowValues
{
    public static List<string> ToStrings(this Row row)
    {
        var values = from column
                     in row.Columns
                 select row[column] == null
                            ? null
                            : row[column].ToString();

        return values.ToList();
    }
}
