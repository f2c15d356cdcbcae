/*
 * Swaps the extended attributes of one item. DoChangeExtendedAttributes writes the given
 * attributes and returns the previous ones through its out parameter, so Redo captures the old set
 * and Undo captures the set it replaces; Redo has to run first, since only Redo fills
 * _oldAttributes.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class ChangeExtendedAttributesAction : AbstractLibManAction
    {
        private long _nItemId;
        private ExtendedLibManItemAttributes _oldAttributes;
        private ExtendedLibManItemAttributes _newAttributes;

        public ChangeExtendedAttributesAction(LibManControl control, long nItemId, ExtendedLibManItemAttributes attributes)
            : base(control)
        {
            _nItemId = nItemId;
            _newAttributes = attributes;
        }

        public override object Undo()
        {
            Control.DoChangeExtendedAttributes(_nItemId, _oldAttributes, out _newAttributes);

            return new long[] { _nItemId };
        }

        public override object Redo()
        {
            Control.DoChangeExtendedAttributes(_nItemId, _newAttributes, out _oldAttributes);

            return new long[] { _nItemId };
        }
    }
}
