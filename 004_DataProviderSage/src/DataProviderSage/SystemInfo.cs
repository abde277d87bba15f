namespace DataProviderSage
{
    /// <summary>
    /// The package's system settings as SystemInfoReader reads them.
    /// </summary>
    public class SystemInfo
    {
        public string SystemCountry { get; set; }
        public int AccountDefaultCatSCustomer { get; set; }
        public int AccountDefaultCatSSupplier { get; set; }
        public int AccountDefaultCatPCustomer { get; set; }
        public string DefaultNomSCode { get; set; }
        public string DefaultNomPCode { get; set; }
        public string FirstPeriodDate { get; set; }
        public string SystemDBFlags { get; set; }
    }
}
