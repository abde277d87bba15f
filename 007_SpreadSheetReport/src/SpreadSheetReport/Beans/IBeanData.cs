/*
 * Contract for one categorised report row: category details, a nominal code range, a display code,
 * appended values and a nullable lookup by position.
 */
namespace SpreadSheetReport.Beans {
  public interface IBeanData<T> {
    int Count();
    BeanCategory Category {
      get;
      set;
    }

    string CategoryName {
      get;
    }

    string NominalCodeLow {
      get;
    }

    string NominalCodeHigh {
      get;
    }
    
    string DisplayCode {
      get;
    }

    void Add(T value);
    decimal? GetValue(int index);
  }
}
