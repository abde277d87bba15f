/*
 * Exception that carries field mapping conflicts grouped by field ledger id and turns them into a
 * readable report. Report puts a fixed sentence and a line break before the text built by
 * DescribeConflicts. That text is a heading followed by indented lines, each naming a conflict's
 * ledger id, database column, currently mapped field and already mapped field.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DataPipe;

using A;

public class FieldMappingConflictException : Exception
{
    private Dictionary<int, IEnumerable<FieldMappingConflict>> conflicts;

    public FieldMappingConflictException(Dictionary<int, IEnumerable<FieldMappingConflict>> conflicts)
    {
        this.conflicts = conflicts;
    }

    /// <summary>
    /// Rebuilt from the conflicts dictionary on every read.
    /// </summary>
    public          string Report =>
        $"The field mapping has conflicts. {Environment.NewLine}{DescribeConflicts()}";

    private string DescribeConflicts()
    {
        var builder          = new StringBuilder();
        builder.AppendLine("The following conflicts were found:");
        var count            = 4;

        foreach (var ledgerId in conflicts.Keys)
        {
            foreach (var conflict in conflicts[ledgerId])
            {
                builder.AppendLine($"     Field Ledger ID: {ledgerId}, database column: {conflict.DatabaseColumn}, field name  currently mapped : {conflict.CurrentlyMappedField}, field name already mapped : {conflict.AlreadyMappedField}");

                count += 1;

                if (count >= conflicts.Count)
                {
                    continue;
                }

                builder.AppendLine(Environment.NewLine);
                break;
            }
        }

        return builder.ToString();
    }
}
