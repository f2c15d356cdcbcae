// Stand-in for the platform's CFC object plug-in: a connection from an output pin to an input pin.
// It stores the pins' ids; in an implementation object it finds the pins there.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [TypeGuid("{5ae2e111-ecff-4a21-b647-2d4da63f8db7}")]
    [StorageVersion("3.3.0.0")]
    public class CFCConnection : CFCItem, ICFCConnection
    {
        [DefaultSerialization("SourcePinId")]
        [StorageVersion("3.3.0.0")]
        private long _nSourcePinId;

        [DefaultSerialization("DestinationPinId")]
        [StorageVersion("3.3.0.0")]
        private long _nDestinationPinId;

        private ICFCPin _sourcePin;

        private ICFCPin _destinationPin;

        public ICFCPin SourcePin
        {
            get { return Pin(_nSourcePinId, _sourcePin); }
            set
            {
                _sourcePin = value;
                _nSourcePinId = value != null ? value.Id : 0;
            }
        }

        public ICFCPin DestinationPin
        {
            get { return Pin(_nDestinationPinId, _destinationPin); }
            set
            {
                _destinationPin = value;
                _nDestinationPinId = value != null ? value.Id : 0;
            }
        }

        public long SourcePinId
        {
            get { return _nSourcePinId; }
        }

        public long DestinationPinId
        {
            get { return _nDestinationPinId; }
        }

        ICFCPin Pin(long nId, ICFCPin pin)
        {
            ICFCImplementationObject impl = Implementation;
            return impl != null ? impl.Find(nId) as ICFCPin : pin;
        }

        /// <summary>The text of the source pin's element at the index.</summary>
        public string GetExpression(int index)
        {
            ICFCPin pin = SourcePin;
            ICFCElement element = pin != null && pin.OwningList != null ? pin.OwningList.Owner as ICFCElement : null;
            return element != null ? element.GetExpression(index) : string.Empty;
        }

        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            visitor.DoAction(this);
        }
    }
}
