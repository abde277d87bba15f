// Verbs of part 008 (TReport): the report-date prompt and the budget report data.
using System;
using System.Globalization;
using TReport;

namespace Start
{
    public static partial class Program
    {
        static partial void ReportVerbs(string verb, string[] args, ref int? result)
        {
            switch (verb)
            {
                case "report-dates": result = ReportDates(); break;
                case "budget-report": result = BudgetReport(int.Parse(args[1])); break;
                case "budget-department-report": result = BudgetDepartmentReport(int.Parse(args[1])); break;
            }
        }

        static int ReportDates()
        {
            var parameters = new DateToParameterBo { DateTo = DateTime.Today };
            if (!parameters.EnquireParameters())
            {
                Console.WriteLine("Cancelled");
                return 1;
            }
            Console.WriteLine("DateTo: " + parameters.DateTo.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ", UseUnposted: " + parameters.UseUnposted);
            return 0;
        }

        static int BudgetReport(int budgetId)
        {
            foreach (var row in new BudgetReportBo().Load(budgetId))
                Console.WriteLine(row.BudgetId + "\t" + row.BudgetName + "\t" + row.BudgetDescription + "\t" + row.ChartName + "\tP&L only: " + row.IsPandLOnly);
            return 0;
        }

        static int BudgetDepartmentReport(int budgetId)
        {
            foreach (var row in new BudgetDepartmentReportBo().Load(budgetId))
                Console.WriteLine(row.SageId + "\t" + row.DepartmentName + "\t" + row.DivisionName + "\tincluded: " + row.Included);
            return 0;
        }
    }
}
