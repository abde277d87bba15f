namespace DataPipe
{
    /// <summary>
    /// A category number and mnemonic that a chart holds more than once, with how many times.
    /// </summary>
    public class CategoryDuplicate
    {
        public CategoryDuplicate(int category, string mnemonic, int count)
        {
            Category = category;
            Mnemonic = mnemonic;
            Count = count;
        }

        public int Category { get; }

        public string Mnemonic { get; }

        public int Count { get; }

        public override string ToString()
        {
            return $"category {Category} '{Mnemonic}' x{Count}";
        }
    }
}
