namespace A {
  /// <summary>
  /// The package's access information as AccessInfoReader reads it: till name, telephones, fax,
  /// e-mail, licensed company, branch name and web site.
  /// </summary>
  public struct AccessInfo {
    public string TillName;
    public int BranchTelephone1;
    public int BranchTelephone2;
    public int BranchFax;
    public string BranchEmail;
    public string LicenseCompanyName;
    public string BranchName;
    public string BranchWebsite;
  }

  public static class AccessInfoDefaults {
    /// <summary>
    /// Empty texts and zero numbers.
    /// </summary>
    public static void Reset(ref AccessInfo info) {
      info = new AccessInfo { TillName = string.Empty, BranchEmail = string.Empty, LicenseCompanyName = string.Empty, BranchName = string.Empty, BranchWebsite = string.Empty };
    }
  }
}
