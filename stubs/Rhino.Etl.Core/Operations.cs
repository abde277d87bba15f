// Stand-in for Rhino ETL's AbstractOperation and JoinOperation. The join pairs left and right rows
// whose key columns hold equal values; unpaired rows go to the orphan hooks.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Rhino.Etl.Core;

namespace Rhino.Etl.Core.Operations
{
    public abstract class AbstractOperation
    {
        public abstract IEnumerable<Row> Execute(IEnumerable<Row> rows);
    }

    public abstract class JoinOperation : AbstractOperation
    {
        private AbstractOperation left;
        private AbstractOperation right;
        private readonly JoinColumns innerJoin = new JoinColumns();

        public JoinOperation Left(AbstractOperation value)
        {
            left = value;
            return this;
        }

        public JoinOperation Right(AbstractOperation value)
        {
            right = value;
            return this;
        }

        protected JoinColumns InnerJoin
        {
            get { return innerJoin; }
        }

        protected abstract void SetupJoinConditions();

        protected abstract Row MergeRows(Row leftRow, Row rightRow);

        protected virtual void LeftOrphanRow(Row row)
        {
        }

        protected virtual void RightOrphanRow(Row row)
        {
        }

        /// <summary>
        /// Yields one merged row per matching pair, in left-row order; orphans are reported once
        /// all left rows have passed (left ones as they come, right ones at the end).
        /// </summary>
        public override IEnumerable<Row> Execute(IEnumerable<Row> rows)
        {
            SetupJoinConditions();
            var rightRows = right.Execute(rows).ToList();
            var byKey = new Hashtable(StructuralComparisons.StructuralEqualityComparer);
            foreach (Row rightRow in rightRows)
            {
                object[] key = Key(rightRow, innerJoin.RightColumns);
                if (!(byKey[key] is List<Row> matches))
                {
                    byKey[key] = matches = new List<Row>();
                }
                matches.Add(rightRow);
            }
            var joined = new HashSet<Row>();
            foreach (Row leftRow in left.Execute(rows))
            {
                if (byKey[Key(leftRow, innerJoin.LeftColumns)] is List<Row> matches)
                {
                    foreach (Row rightRow in matches)
                    {
                        joined.Add(rightRow);
                        yield return MergeRows(leftRow, rightRow);
                    }
                }
                else
                {
                    LeftOrphanRow(leftRow);
                }
            }
            foreach (Row rightRow in rightRows.Where(r => !joined.Contains(r)))
            {
                RightOrphanRow(rightRow);
            }
        }

        private static object[] Key(Row row, string[] columns)
        {
            return columns.Select(column => row[column]).ToArray();
        }

        public class JoinColumns
        {
            internal string[] LeftColumns = new string[0];
            internal string[] RightColumns = new string[0];

            public JoinColumns Left(params string[] columns)
            {
                LeftColumns = columns;
                return this;
            }

            public JoinColumns Right(params string[] columns)
            {
                RightColumns = columns;
                return this;
            }
        }
    }
}
