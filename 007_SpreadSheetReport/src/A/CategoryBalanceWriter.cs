/*
 * Writes category totals into the first worksheet of a view, with one column block per team list
 * and one group after another down the rows. Write resets the row to 1 for each team and passes
 * row and column by reference to WriteGroup, which moves only the row. The first team gets labels
 * across three columns, and later teams get balances only. The view stays locked and in update
 * mode for the whole write, and the finally block releases both even if writing fails.
 */
using System.Collections.Generic;
using System.Linq;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using SpreadSheetReport.Beans;

namespace A
{

	public class CategoryBalanceWriter
	{
		private readonly List<List<BeanCategoryTotal>> categoriesList;
		public CategoryBalanceWriter(ChartValues categoryData)
		{
			this.categoriesList = categoryData.CategoriesList;
		}

		public void Write(WorkbookView view)
		{
			view.GetLock();
			view.BeginUpdate();
			try
			{
				IWorkbook activeWorkbook = view.ActiveWorkbook;
				IWorksheet worksheet = activeWorkbook.Worksheets[0];
				IRange cells = worksheet.Cells;
				var teamIndex = 1;
				foreach (List<BeanCategoryTotal> list in this.categoriesList)
				{
					var groupIndex = 1;
					foreach (BeanCategoryTotal current in list)
					{
                        if (teamIndex == 1)
                        {
                            WriteGroup(current, cells, ref groupIndex, ref teamIndex, true);
                        }
                        else
                        {
                            WriteGroup(current, cells, ref groupIndex, ref teamIndex);
                        }
                    }
					// The first team fills three columns, so the next team starts after them.
					if (teamIndex == 1)
					{
						teamIndex += 2;
					}
					// Tracing the steps gives team columns 1 (labels through 3), 4, 5, 6 and 7,
					// then 10, 11 and onward, so columns 8 and 9 stay empty.
					if (teamIndex == 7)
					{
						teamIndex += 2;
					}
					teamIndex += 1;
				}
			}
			finally
			{
				view.EndUpdate();
				view.ReleaseLock();
			}
		}

		/// <summary>
		/// Lines go out sorted by YB, one per row, followed by a total row, and row ends one past
		/// that total. A group of two lines starting at row 1 uses rows 1 to 3, and the next group
		/// starts at 4. Balance-only columns line up with the first team's labels only when the
		/// line counts match.
		/// </summary>
		private void WriteGroup(BeanCategoryTotal group, IRange cells, ref int row, ref int column, bool withLabels = false)
		{
			IOrderedEnumerable<ChartValueLine> orderedEnumerable = group.GetLines().ToList().OrderBy((ChartValueLine node) => node.YB);
			List<ChartValueLine> nodeDetailsList = new List<ChartValueLine>(orderedEnumerable);
			foreach (ChartValueLine current in nodeDetailsList)
			{
				if (withLabels)
				{
					cells[row, column].Value = current.YB;
					cells[row, column + 1].Value = current.Name;
					cells[row, column + 2].Value = current.Balance;
				}
				else
				{
					cells[row, column].Value = current.Balance;
				}
				row++;
			}
			if (withLabels)
			{
				cells[row, column + 1].Value = group.Name;
				cells[row, column + 2].Value = group.Balance;
			}
			else
			{
				cells[row, column].Value = group.Balance;
			}
			row++;
		}
	}
}
