using System;
using System.Linq;
using System.Windows.Forms;
using DataAccessDB;
using Telerik.WinControls.UI;
using TReport;
using Xunit;

namespace Tests.TReportTests
{
    public class TReportTests
    {
        /// <summary>The program's database with budget 7 (chart 3) of two departments, one in a division.</summary>
        static void MakeBudget()
        {
            using (var model = TestDatabase.Fresh())
            {
                model.ExecuteCommand("INSERT INTO ReportChart (Id, Name, ClientId, CreatedDate, IsPandLOnly) VALUES (3, {0}, 1, {1}, 1)", "Main P&L", new DateTime(2024, 1, 1));
                model.ExecuteCommand("INSERT INTO Budget (Id, Name, Description, ClientId, ReportChartId, CreatedDate, BudgetType) VALUES (7, {0}, {1}, 1, 3, {2}, 1)", "Budget 2025", "Plan", new DateTime(2024, 12, 1));
                model.ExecuteCommand("INSERT INTO Department (ClientId, Id, SageId, SageReferenceId, Name, Deleted) VALUES (1, 1, 20, 200, {0}, 0), (1, 2, 10, 100, {1}, 0)", "Workshop", "Sales");
                model.ExecuteCommand("INSERT INTO BudgetDivision (Id, Name, Description, BudgetId) VALUES (1, {0}, {1}, 7)", "North", "Northern");
                model.ExecuteCommand("INSERT INTO BudgetDepartment (BudgetId, DepartmentId, DivisionId, Included) VALUES (7, 1, NULL, 0), (7, 2, 1, 1)");
            }
        }

        [Fact]
        public void BudgetReportDataReadsTheBudgetWithItsChartAndItsDepartmentsByDivision()
        {
            MakeBudget();

            BudgetReport budget = new BudgetReportBo().Load(7).Single();
            Assert.Equal("Budget 2025", budget.BudgetName);
            Assert.Equal("Main P&L", budget.ChartName);
            Assert.True(budget.IsPandLOnly);
            Assert.Empty(new BudgetReportBo().Load(8));

            // Ordered by Sage id; a department outside any division keeps NULL division columns.
            var departments = new BudgetDepartmentReportBo().Load(7).ToList();
            Assert.Equal(new[] { "Sales", "Workshop" }, departments.Select(d => d.DepartmentName));
            Assert.Equal("North", departments[0].DivisionName);
            Assert.True(departments[0].Included);
            Assert.Null(departments[1].DivisionId);
            Assert.False(departments[1].Included);
        }

        [Fact]
        public void ReportDatePromptGivesTheDateAndJournalChoiceEntered()
        {
            var timer = new Timer { Interval = 300 };
            timer.Tick += (sender, e) =>
            {
                Form prompt = Application.OpenForms.OfType<Windows>().FirstOrDefault();
                if (prompt == null) return;
                timer.Stop();
                var date = (RadDateTimePicker)prompt.Controls.Find("_dtpDate", false).Single();
                var journals = (CheckBox)prompt.Controls.Find("chkHideJournals", false).Single();
                date.Focus();
                date.Value = new DateTime(2025, 3, 31);
                journals.Focus();
                journals.Checked = false;
                var ok = (Button)prompt.AcceptButton;
                ok.Focus();
                ok.PerformClick();
            };
            timer.Start();
            var parameters = new DateToParameterBo { DateTo = new DateTime(2025, 1, 1) };

            Assert.True(parameters.EnquireParameters());
            Assert.Equal(new DateTime(2025, 3, 31), parameters.DateTo);
            Assert.True(parameters.UseUnposted);
        }
    }
}
