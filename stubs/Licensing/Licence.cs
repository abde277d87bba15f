// Stand-in for the licence library that the licence dialog A.FO reads (SS, LO, MS, BS): no licence
// server or key store is rebuilt. It accepts no key and reports no trial left, so the dialog's gate
// never passes.
using System;

namespace A
{
    /// <summary>Start mode of the dialog: O opens on the trial information panel.</summary>
    public enum LO { O, J }

    /// <summary>Result of checking a key: O invalid, J stored.</summary>
    public enum BS { O, J }

    [Flags]
    public enum MS
    {
        UsageDaysExceeded = 1,
        UniqueUsageDaysExceeded = 2,
        ExecutionsExceeded = 4,
        Expired = 8,
        SerialCodeInvalid = 16
    }

    /// <summary>The licence: a trial limit is on, no trial is left and no key is valid.</summary>
    public class SS
    {
        public string VJ { get; set; }
        public string UG { get; set; }
        public MS RO { get; set; }
        public bool PG { get; set; }
        public DateTime OG { get; set; }
        public DateTime WG { get; set; }
        public bool KW { get; set; }
        public int JW { get; set; }
        public int WW { get; set; }
        public bool UW { get; set; }
        public int VW { get; set; }
        public int XW { get; set; }
        public bool AW { get; set; }
        public int RW { get; set; }
        public int FW { get; set; }
        public string FV { get; set; }
        public string MX { get; set; }
        public string PJ { get; set; }
        public string XV { get; set; }
        public string HP { get; set; }
        public string YV { get; set; }
        public string TV { get; set; }

        public bool ZX() { return true; }
        public bool UJ() { return false; }
        public bool SX() { return true; }
        public string YG() { return string.Empty; }
        public BS IK(string key, string name) { return BS.O; }
        public Exception UK(MS status) { return null; }
        public void JO() { }
        public void PV(SS other) { }
        public void QO() { }
        public void BX() { }
    }
}
