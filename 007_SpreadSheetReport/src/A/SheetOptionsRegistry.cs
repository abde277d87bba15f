using DataAccessDB;

using SpreadsheetGear;

using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>Looks up department names by their Sage id and keeps the options of each sheet</summary>
    public class SheetOptionsRegistry
    {
        /// <summary>
        /// This stays null until Adorn(Client) runs, and DepartmentFor throws before then.
        /// ToDictionary throws if two departments share a Sage id.
        /// </summary>
        private Dictionary<int, string> deptSageDB;

        /// <summary>
        /// The key is the sheet instance, and setting the options again for the same sheet replaces
        /// the earlier ones.
        /// </summary>
        private Dictionary<ISheet, SpreadsheetOptions> spo = new Dictionary<ISheet, SpreadsheetOptions>();

        /// <summary>
        /// Dictionary of the options of each sheet
        /// </summary>
        /// <returns>the internal spreadsheet options instance</returns>
        public Dictionary<ISheet, SpreadsheetOptions> SheetOptions => spo;
        /// <summary>
        /// Adds the department sage names of the client.
        /// </summary>
        /// <param name="client"></param>
        public void Adorn(Client client) => deptSageDB =
             client.Departments.ToDictionary(k => k.SageId, d => d.Name);

        /// <summary>
        /// Adorns sheet options
        /// </summary>
        /// <param name="isheet"></param>
        /// <param name="spreadsheetOptions"></param>
        public void Adorn(ISheet isheet,
                                               SpreadsheetOptions spreadsheetOptions)
                => SheetOptions[isheet] = spreadsheetOptions;
        /// <summary>
        /// Resloves department name query and return
        /// </summary>
        /// <param name="departmentSageId"></param>
        /// <returns>the department name, or null when it is unknown</returns>
        public string DepartmentFor(int departmentSageId)
        {
            var bounds = deptSageDB.TryGetValue(departmentSageId, out var departmentName);
            // An unknown Sage id gives null rather than throwing.
            if (!bounds)
                return default;
            return departmentName;
        }
    }

    public class SpreadsheetOptions
    {
        private readonly ReportingEntityType reportingEntityType;
        private ISheet sheet;

        private int[] ids;
        private readonly string divName;
        /// <summary>
        /// This keeps the single department as a one-element array, so DepartmentId and
        /// DepartmentIds agree.
        /// </summary>
        public SpreadsheetOptions(ReportingEntityType reportingEntityType, int deptId)
        {
            this.reportingEntityType = reportingEntityType;
            ids = new[] { deptId };
        }
        public SpreadsheetOptions(ReportingEntityType reportingEntityType, int[] deptIds, string dn) =>
            (this.reportingEntityType, ids, divName) = (reportingEntityType, deptIds, dn);
        /// <summary>
        /// This form sets no ids, so DepartmentId throws and DepartmentIds returns null.
        /// </summary>
        public SpreadsheetOptions(ReportingEntityType reportingEntityType) =>
            this.reportingEntityType = reportingEntityType;

        public ReportingEntityType ReportingEntityType => reportingEntityType;

        public ISheet Sheet { get => sheet; set => sheet = value; }

        /// <summary>
        /// This is the first id of the list, and it throws when the list is empty or null.
        /// </summary>
        public int DepartmentId => ids[0];

        public int[] DepartmentIds => ids;

        public string DivisionName => divName;
    }
}
