namespace A {
  using System;
  using System.Data.Odbc;

  /// <summary>
  /// Date values between ODBC and the database: a NULL date reads as DateTime.MinValue, and
  /// DateTime.MinValue is bound back as NULL.
  /// </summary>
  public static class NullableHelper {
    public static DateTime ReadNullableDate(OdbcDataReader reader, int ordinal) {
      return reader.IsDBNull(ordinal) ? DateTime.MinValue : reader.GetDateTime(ordinal);
    }

    public static object CheckNullableDate(DateTime value) {
      return value == DateTime.MinValue ? DBNull.Value : value;
    }
  }
}
