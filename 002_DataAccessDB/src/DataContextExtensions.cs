/*
 * Extension helpers that look up related entities: computed data by id, the Sage ids of a budget's
 * included departments, and a client's consolidation members.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace DataAccessDB
{
    public static class DataContextExtensions{

        public static ComputedData ComputedData(this BudgetAccountsDocument budgetAccountsDocument, CoreDataModel dataContext)
        {
            // Single throws unless exactly one ComputedData matches the id.
            return (from p in dataContext.ComputedDatas
                    where p.Id == budgetAccountsDocument.ComputedDataId
                    select p).Single();
        }
        public static ComputedData ComputedDataYearToDate(this BudgetAccountsDocument budgetAccountsDocument, CoreDataModel dataContext)
        {
            return (from p in dataContext.ComputedDatas
                    where p.Id == budgetAccountsDocument.ComputedDataIdYearToDate
                    select p).Single();
        }

        public static int[] DepartmentSageIds(this Budget budget)
        {
           // Departments whose Included flag is false are left out.
           return budget.BudgetDepartments.Where(p => p.Included).Select(p => p.Department.SageId).ToArray();
        }

        public static bool IsConsolidatedClient(this Client client)
        {
            return(client.ClientType == ClientType.ConsolidatedCompany);

        }
        public static IEnumerable<Client> GetClientsInConsolidation(this Client client)
        {
            // ToList runs the query at once, so the caller gets a fixed list.
            return client.ClientConsolidationMembers.Select(p => p.MemberClientOfConsolidation)
                .ToList();

        }
    }
}
