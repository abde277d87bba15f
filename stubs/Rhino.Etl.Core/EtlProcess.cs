// Stand-in for Rhino ETL's EtlProcess: registered operations run as one pipeline, each fed the rows
// of the one before, and PostProcessing runs once every row has passed.
using System.Collections.Generic;
using System.Linq;
using Rhino.Etl.Core.Operations;

namespace Rhino.Etl.Core
{
    public abstract class EtlProcess
    {
        private readonly List<AbstractOperation> operations = new List<AbstractOperation>();

        protected abstract void Initialize();

        protected virtual void PostProcessing()
        {
        }

        public EtlProcess Register(AbstractOperation operation)
        {
            operations.Add(operation);
            return this;
        }

        public void Execute()
        {
            Initialize();
            IEnumerable<Row> rows = Enumerable.Empty<Row>();
            foreach (AbstractOperation operation in operations)
            {
                rows = operation.Execute(rows);
            }
            foreach (Row row in rows)
            {
            }
            PostProcessing();
        }
    }
}
