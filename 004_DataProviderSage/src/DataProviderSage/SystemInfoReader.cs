using System.Data;
using System.Data.Odbc;


namespace DataProviderSage 
{
    public class SystemInfoReader 
    {
        /// <summary>
        /// Opens the given connection itself, so it must arrive closed, and closes it after
        /// reading. Values come from the last row read; with no rows the returned SystemInfo keeps its
        /// defaults. Null columns fall back to '(None)', 1300, 2100 and '01/01/1900'.
        /// </summary>
        public virtual SystemInfo GetInfo(OdbcConnection Conn) 
        {
            Conn.Open();
            SystemInfo ret=new SystemInfo();
            using (OdbcCommand cmd = new OdbcCommand("CHOOSE IF(ISNULL(ac_VatCountry),'(None)',ac_VatCountry), ac_DefaultCatForSCustom,ac_DefaultCatForSSupplier,ac_DefaultCatForPCustom,ISNULL(ac_DefaultNomCodeS, 1300),ISNULL(ac_DefaultNomCodeP, 2100), IF(CAST(b_SysInfo AS VAR(19)) IS NULL,'01/01/1900',CAST(b_SysInfo AS VAR(19))),CHOOSE(_r__com_AccountSystemOptionsBits,12298,6170,12298,10249)  FROM _btsysinfo", Conn))
            using (OdbcDataReader Reader = cmd.ExecuteReader()) 
            {
                while (Reader.Read())
                {
                    ret.SystemCountry = Reader.GetString(0);
                    ret.AccountDefaultCatSCustomer = Reader.GetInt32(1);
                    ret.AccountDefaultCatSSupplier = Reader.GetInt32(2);
                    ret.AccountDefaultCatPCustomer = Reader.GetInt32(3);
                    ret.DefaultNomSCode = Reader.GetString(4);
                    ret.DefaultNomPCode = Reader.GetString(5);
                    ret.FirstPeriodDate = Reader.GetString(6);
                    ret.SystemDBFlags = Reader.GetString(7);
                }
                Conn.Close();
                return ret;
            }
        }




    }


}
