/*
 * Contract for a list-backed series that takes text or date entries and reports its size.
 */
using System;
using System.Collections.Generic;

namespace SpreadSheetReport.Beans {
  public interface IBeanD<T> {
    List<T> Data {
      get;
      set;
    }
    int Count();
    void Add(string value);
    void Add(DateTime value);
  }
}
