// A drive parameter to be added to a channel of the scope.
using System;
using EvreZo.Common;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public class ChartNodeWrapperArgs : EventArgs
    {
        public ChartNodeWrapperArgs(IDataElementNode dataElementNode, int channel)
        {
            DataElementNode = dataElementNode;
            Channel = channel;
        }

        public IDataElementNode DataElementNode { get; private set; }

        public int Channel { get; private set; }
    }
}
