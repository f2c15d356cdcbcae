// Stand-in for the platform: a change of a network list (which network, at which index, what was done).
using System;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    public class NetworkEventArgs2 : EventArgs
    {
        public NetworkEventArgs2(INetwork network, long id, int index, NetworkOperation operation)
        {
            Network = network;
            Id = id;
            Index = index;
            Operation = operation;
        }

        public INetwork Network { get; private set; }

        public long Id { get; private set; }

        public int Index { get; private set; }

        public NetworkOperation Operation { get; private set; }
    }
}
