// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Changes of a transaction, with what the transaction was (loading or copying), when known.</summary>
    public class PSChangedEventArgs3 : PSChangedEventArgs
    {
        public PSChangedEventArgs3(IPSChange[] changes, TransactionContext transactionContext)
            : base(changes)
        {
            TransactionContext = transactionContext;
        }

        public TransactionContext TransactionContext { get; private set; }
    }
}
