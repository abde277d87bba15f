/*
 * Reads the access-info record from PEW_ACCESS_INFO over ODBC into an AccessInfo value. It opens
 * and closes the connection it is given.
 */
namespace A {
  using System.Data.Odbc;

  public class AccessInfoReader {
    // Constructors
    public AccessInfoReader() {
    }

    // Methods
    public virtual AccessInfo ReadAccessInfo(OdbcConnection connection) {
      connection.Open();
      AccessInfo info = default;
      using (OdbcCommand command = new OdbcCommand("SELECT TILL_NAME,BRANCH_TELEPHONE_1,BRANCH_TELEPHONE_2,BRANCH_FAX,BRANCH_EMAIL,LICENSE_COMPANY_NAME,BRANCH_NAME,BRANCH_WEBSITE FROM PEW_ACCESS_INFO", connection)) {
        using (OdbcDataReader reader = command.ExecuteReader()) {
          // Defaults are set before the loop, so an empty result returns them unchanged. When
          // several rows come back, each row overwrites every field and the last row wins.
          AccessInfoDefaults.Reset(ref info);
          while (reader.Read()) {
            info.TillName = reader.GetString(0);
            // The telephone and fax columns are read with GetInt32, so they must hold integers,
            // not text.
            info.BranchTelephone1 = reader.GetInt32(1);
            info.BranchTelephone2 = reader.GetInt32(2);
            info.BranchFax = reader.GetInt32(3);
            info.BranchEmail = reader.GetString(4);
            info.LicenseCompanyName = reader.GetString(5);
            info.BranchName = reader.GetString(6);
            info.BranchWebsite = reader.GetString(7);
          }
          connection.Close();
          return info;
        }
      }
    }
  }
}
