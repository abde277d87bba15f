/*
 * Describes a transaction of a consolidated client in two forms. ConsolidatedTransactionProto
 * keeps Posted as a short number, and ToConsolidatedTransaction copies every field into a
 * ConsolidatedTransaction, turning Posted into a bool.
 */
using System;

namespace DataAccessDB
{
    public class ConsolidatedTransaction
    {
        public int ClientId { get; set; }
        public int Id { get; set; }
        public string NominalCode { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
        public bool Posted { get; set; }
    }

    public class ConsolidatedTransactionProto
    {
        public int ClientId { get; set; }
        public int Id { get; set; }
        public string NominalCode { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
        public short Posted { get; set; }
        public ConsolidatedTransaction ToConsolidatedTransaction()
        {
            // Only the value 1 becomes Posted true; 0 and any other number, such as 2 or -1,
            // become false.
            return new ConsolidatedTransaction()
            {
                ClientId = ClientId,
                Id = Id,
                NominalCode = NominalCode,
                Description = Description,
                Amount = Amount,
                Date = Date,
                Posted = (Posted == 1)
            };
        }
    }
}
