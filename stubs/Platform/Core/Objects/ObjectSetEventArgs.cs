// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The object of a meta-object was set back from stored data.</summary>
    public class ObjectSetEventArgs : EventArgs
    {
        public ObjectSetEventArgs(IMetaObject metaObject, bool bCommit, long nTimeStamp, bool bRestored, ITransactionObjectData transactionData)
        {
            MetaObject = metaObject;
            Commit = bCommit;
            TimeStamp = nTimeStamp;
            Restored = bRestored;
            TransactionData = transactionData;
        }

        public IMetaObject MetaObject { get; private set; }

        public bool Commit { get; private set; }

        public long TimeStamp { get; private set; }

        public bool Restored { get; private set; }

        public ITransactionObjectData TransactionData { get; private set; }
    }
}
