namespace A {
  using System.Data.Odbc;

  public class AccessInfoReader {
    // Constructors
    public AccessInfoReader() {
    }

    // Methods
    public virtual DAC ReadAccessInfo(OdbcConnection connection) {
      connection.Open();
      DAC info = default;
      using (OdbcCommand command = new OdbcCommand("SELECT TILL_NAME,BRANCH_TELEPHONE_1,BRANCH_TELEPHONE_2,BRANCH_FAX,BRANCH_EMAIL,LICENSE_COMPANY_NAME,BRANCH_NAME,BRANCH_WEBSITE FROM PEW_ACCESS_INFO", connection)) {
        using (OdbcDataReader reader = command.ExecuteReader()) {
          // Initialises the record before reading, so an empty result still returns an initialised
          // value.
          REC.O(ref info);
          // Each row overwrites the fields; with several rows only the last one survives.
          while (reader.Read()) {
            info.O = reader.GetString(0);
            // Telephone and fax columns are read as Int32, so a NULL or non-integer value throws.
            info.Z = reader.GetInt32(1);
            info.T = reader.GetInt32(2);
            info.J = reader.GetInt32(3);
            info.BC = reader.GetString(4);
            info.CC = reader.GetString(5);
            info.RC = reader.GetString(6);
            info.HC = reader.GetString(7);
          }
          connection.Close();
          return info;
        }
      }
    }
  }
}
