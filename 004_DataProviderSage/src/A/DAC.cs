namespace A {
  /// <summary>
  /// The package's access information as AccessInfoReader reads it: till name (O), telephones (Z,
  /// T), fax (J), e-mail (BC), licensed company (CC), branch name (RC) and web site (HC).
  /// </summary>
  public struct DAC {
    public string O;
    public int Z;
    public int T;
    public int J;
    public string BC;
    public string CC;
    public string RC;
    public string HC;
  }

  public static class REC {
    /// <summary>
    /// Empty texts and zero numbers.
    /// </summary>
    public static void O(ref DAC info) {
      info = new DAC { O = string.Empty, BC = string.Empty, CC = string.Empty, RC = string.Empty, HC = string.Empty };
    }
  }
}
