using DataAccessDB;

namespace AppState
{
    /// <summary>
    /// The totals a client's loader gives. Nothing reads a member of them yet.
    /// </summary>
    public class LedgerTotals
    {
    }

    /// <summary>
    /// The current client's primary loader (AppSession.GetPrimaryBalance).
    /// </summary>
    public class ClientSession : DataLoader
    {
        public ClientSession(CoreDataModel model, Client client) : base(model, client)
        {
        }
        public override void Load()
        {
            this.Data = new LedgerTotals();
            this.Loaded = true;
        }
    }

    /// <summary>
    /// The current client's secondary loader (AppSession.GetSecondaryBalance): it loads the same totals.
    /// </summary>
    public class ClientBinding : ClientSession
    {
        public ClientBinding(CoreDataModel model, Client client) : base(model, client)
        {
        }
    }
}
