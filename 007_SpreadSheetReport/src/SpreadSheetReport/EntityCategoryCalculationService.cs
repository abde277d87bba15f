/*
 * Adds the reporting entity and its department ids to category beans. SetReportingEntity stores
 * both and marks the service departmental. BuildBeans then lets the base build the lines and, for
 * any entity type other than Department, copies the type and the ids onto each one.
 */
using System.Collections.Generic;
using SpreadSheetReport.Beans;
using FlexCel.LiveTable;

namespace SpreadSheetReport {
    public class EntityCategoryCalculationService : CategoryCalculationService {
        private DataAccessDB.ReportingEntityType reportingEntity = (DataAccessDB.ReportingEntityType)(-1);
        private int[] departmentIds;

        public EntityCategoryCalculationService() : base() {
        }

        protected DataAccessDB.ReportingEntityType ReportingEntity {
            get {
                return this.reportingEntity;
            }
            set {
                this.reportingEntity = value;
            }
        }

        protected int[] DepartmentIds {
            get {
                return this.departmentIds;
            }
            set {
                this.departmentIds = value;
            }
        }

        public void SetReportingEntity(DataAccessDB.ReportingEntityType entityType, int[] departmentIds) {
            base.IsDepartmental = true;
            this.ReportingEntity = entityType;
            // The array is stored by reference, so changes to it show in every line that received
            // it.
            this.DepartmentIds = departmentIds;
        }

        public override List<DRZ> BuildBeans(LiveDataTable table, int columnLeft, int rowTop, int columnRight, int rowBottom) {
            List<DRZ> unitOrReportStructure = base.BuildBeans(table, columnLeft, rowTop, columnRight, rowBottom);
            // Department lines rely on the single DepartmentId set by the base and are returned as
            // the base built them.
            if (this.ReportingEntity != DataAccessDB.ReportingEntityType.Department) {
                foreach (DRZ line in unitOrReportStructure) {
                    line.ReportingEntity = this.ReportingEntity;
                    line.DepartmentIds = this.DepartmentIds;
                }
            }

            return unitOrReportStructure;
        }
    }
}
