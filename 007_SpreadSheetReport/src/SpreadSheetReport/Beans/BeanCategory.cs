using System;
using System.Linq;

namespace SpreadSheetReport.Beans
{
    /// <summary>
    /// DataObject for a category of nominal codes
    /// </summary>
    public class BeanCategory
    {
        public readonly string Parent;

        public readonly string Child;

        public readonly string CategoryName;

        public readonly int Level;

        public readonly string CategoryNameCombined;

        public readonly string[] NominalCodes;

        /// <summary>
        /// This stays 0 for categories made with the parent/child constructor.
        /// </summary>
        private readonly int categoryId;

        /// <summary>
        /// Creates a category with an explicit parent and child
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <param name="level"></param>
        /// <param name="nominalCodes"></param>
        public BeanCategory(string categoryName, string parent, string child, int level, string[] nominalCodes)
        {
            CategoryName = categoryName;
            Parent = parent;
            Child = child;
            Level = level;
            // When parent and child are equal the name is the parent alone; otherwise it is
            // "parent-child", for example "1000-1999".
            this.CategoryNameCombined = Parent != Child ? string.Format("{0}-{1}", Parent, Child) : Parent;
            // The caller's array is sorted in place and shared, not copied.
            Array.Sort(nominalCodes);
            NominalCodes = nominalCodes;
        }

        /// <summary>
        /// Creates a category whose parent and child are the first and last of its sorted nominal codes
        /// </summary>
        /// <param name="applicationLogSystemId"></param>
        /// <param name="categoryName"></param>
        /// <param name="nominals"></param>
        /// <param name="level"></param>
        public BeanCategory(int applicationLogSystemId, string categoryName, string[] nominals, int level)
        {
            this.categoryId = applicationLogSystemId;
            Array.Sort(nominals);
            this.NominalCodes = nominals;
            this.CategoryName = categoryName;
            this.Level = level;
            // On an empty array Parent and Child are both null, and so is the combined name.
            this.Parent = NominalCodes.FirstOrDefault();
            this.Child = NominalCodes.LastOrDefault();
            this.CategoryNameCombined = Parent != Child
                ? string.Format("{0}-{1}", Parent, Child)
                : Parent;
        }

        /// <summary>
        /// Gets the internal Category Id
        /// </summary>
        public int CategoryId
        {
            get { return this.categoryId; }
        }

        /// <summary>
        /// Cheat variable used to signify that the PL should be used the Cashflow 
        /// </summary>
        public bool IsCashflowOperatingProfit { get; set; }
    }
}
