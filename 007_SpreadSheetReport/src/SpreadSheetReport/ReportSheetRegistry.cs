/*
 * Records, per spreadsheet sheet, which reporting entity and departments it reports on, and
 * resolves department names by their SageId. LoadDepartments fills the name lookup from a Client
 * and must run before GetDepartmentName. AddSheet stores a SheetReportingInfo per ISheet,
 * replacing any earlier entry for the same sheet.
 */
using System.Collections.Generic;
using System.Linq;
using SpreadSheetReport.Beans;
using DataAccessDB;
using SpreadsheetGear;
using FlexCel.LiveTable;

namespace SpreadSheetReport {
    public class ReportSheetRegistry {
        private Dictionary<int, string> departmentNames;
        private Dictionary<ISheet, SheetReportingInfo> sheets = new Dictionary<ISheet, SheetReportingInfo>();

        public ReportSheetRegistry() {
        }

        public Dictionary<ISheet, SheetReportingInfo> Sheets {
            get {
                return this.sheets;
            }
        }

        public void LoadDepartments(Client client) {
            // ToDictionary throws ArgumentException if two departments share a SageId.
            this.departmentNames = client.Departments.ToDictionary(department => department.SageId, department => department.Name);
        }

        public void AddSheet(ISheet sheet, SheetReportingInfo info) {
            this.Sheets[sheet] = info;
        }

        public string GetDepartmentName(int sageId) {
            bool found;
            string name;
            // Returns null for an unknown SageId instead of throwing; before LoadDepartments the
            // dictionary is null and this call throws.
            found = this.departmentNames.TryGetValue(sageId, out name);
            if (!found) {
                return null;
            }
            return name;
        }
    }

    public class SheetReportingInfo {
        private readonly DataAccessDB.ReportingEntityType reportingEntityType;
        private ISheet sheet;
        private int[] departmentIds;
        private readonly string divisionName;

        /// <summary>
        /// Wraps the single department id in a one-element array so DepartmentId and DepartmentIds
        /// both work.
        /// </summary>
        public SheetReportingInfo(DataAccessDB.ReportingEntityType reportingEntityType, int departmentId) {
            this.reportingEntityType = reportingEntityType;
            this.departmentIds = new int[] { departmentId };
        }

        public SheetReportingInfo(DataAccessDB.ReportingEntityType reportingEntityType, int[] departmentIds, string divisionName) {
            this.reportingEntityType = reportingEntityType;
            this.departmentIds = departmentIds;
            this.divisionName = divisionName;
        }

        /// <summary>
        /// Leaves departmentIds and divisionName null, so DepartmentId throws
        /// NullReferenceException for info built this way.
        /// </summary>
        public SheetReportingInfo(DataAccessDB.ReportingEntityType reportingEntityType) {
            this.reportingEntityType = reportingEntityType;
        }

        public DataAccessDB.ReportingEntityType ReportingEntityType {
            get {
                return this.reportingEntityType;
            }
        }

        /// <summary>
        /// No constructor or AddSheet assigns this; it is set only through the setter.
        /// </summary>
        public ISheet Sheet {
            get {
                return this.sheet;
            }
            set {
                this.sheet = value;
            }
        }

        public int DepartmentId {
            get {
                // Returns the first id only; an empty array throws IndexOutOfRangeException.
                return this.departmentIds[0];
            }
        }

        public int[] DepartmentIds {
            get {
                return this.departmentIds;
            }
        }

        public string DivisionName {
            get {
                return this.divisionName;
            }
        }
    }
}
