/*
 * Flags for reporting entity kinds; the powers of two combine, e.g. Department | Company is 5.
 */
using System;

namespace DataAccessDB
{
    [Flags]
    public enum ReportingEntityType
    {
        Department = 1,
        Division = 2,
        Company = 4,
        Project = 8,
    }
}
