// Stand-in for the platform's CFC object plug-in: the base of the pins of an element. A pin that
// writes a variable (a box's output, an output element's input) assigns plainly, sets, resets or
// assigns a reference.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    public abstract class CFCPin : CFCItem, ICFCPin2, ICFCExtensiblePin
    {
        [DefaultSerialization("Negated")]
        [StorageVersion("3.3.0.0")]
        private bool _bNegated;

        [DefaultSerialization("SetResetRef")]
        [StorageVersion("3.3.0.0")]
        private SetResetRef _setResetRef;

        [DefaultSerialization("IsExtensiblePin")]
        [StorageVersion("3.3.0.0")]
        private bool _bExtensiblePin;

        public abstract PinDirection Direction { get; }

        public bool Negated
        {
            get { return _bNegated; }
            set { _bNegated = value; }
        }

        public bool HasSetReset
        {
            get
            {
                object owner = OwningList != null ? OwningList.Owner : null;
                return Direction == PinDirection.Output ? owner is CFCBoxElement : owner is CFCOutputElement;
            }
        }

        public SetResetRef SetResetRef
        {
            get { return _setResetRef; }
            set { _setResetRef = value; }
        }

        /// <summary>The older mode: set or reset; none for a plain or reference assignment.</summary>
        public SetResetType SetReset
        {
            get { return _setResetRef == SetResetRef.Set ? SetResetType.Set : _setResetRef == SetResetRef.Reset ? SetResetType.Reset : SetResetType.None; }
        }

        public bool IsExtensiblePin
        {
            get { return _bExtensiblePin; }
            set { _bExtensiblePin = value; }
        }

        public override void Accept(AbstractCFCItemVisitor visitor)
        {
            visitor.DoAction(this);
        }
    }
}
