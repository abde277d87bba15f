using System.Collections.Generic;
using DataAccessDB;

namespace AppState
{
    /// <summary>
    /// The session's settings. Nothing reads a member of them yet.
    /// </summary>
    public class SettingsStore
    {
    }

    /// <summary>
    /// The licence details the session holds. Nothing reads a member of them yet.
    /// </summary>
    public class LicenseDetails
    {
    }

    /// <summary>
    /// A client's subscription. No table of the data model holds subscriptions, so a client has none.
    /// </summary>
    public class ClientSubscription
    {
        public static List<ClientSubscription> GetSubscriptions(Client client, bool activeOnly)
        {
            return new List<ClientSubscription>();
        }
    }
}
