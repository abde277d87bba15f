/*
 * Immutable snapshot of a client's company name, base currency and consolidated flag, which lets
 * these values be passed around without the client entity or its model.
 */
using System.Linq;
using DataAccessDB;

namespace AppState
{
    public class ClientSummary : ApplicationServices.IEntity
    {
        public ClientSummary(string name, string currency, bool isConsolidated)
        {
            this.name = name;
            this.currency = currency;
            this.isConsolidated = isConsolidated;
        }
        public string Name
        {
            get
            {
                return this.name;
            }
        }
        public string Currency
        {
            get
            {
                return this.currency;
            }
        }
        public bool IsConsolidated
        {
            get
            {
                return this.isConsolidated;
            }
        }
        /// <summary>
        /// Single throws when no client, or more than one client, has the id. The summary copies
        /// the three values, so it does not keep a reference to the client or the model.
        /// </summary>
        public static ClientSummary GetSummary(CoreDataModel model, int clientId)
        {
            Devart.Data.Linq.Table<Client> clients = model.Clients;
            Client client = clients.Single((Client c) => c.Id == clientId);
            return new ClientSummary(client.Company, client.BaseCurrencyCode, client.IsConsolidatedClient());
        }
        private readonly string name;
        private readonly string currency;
        private readonly bool isConsolidated;
    }
}
