/*
 * Sets the default resolution of one item. Each DoChangeDefaultResolution call returns the value
 * it replaced, so Redo stores the old value and Undo stores the value it undoes, which lets the
 * pair swap back and forth; both return the item id in a one-element array.
 */
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class ChangeDefaultResolutionAction : AbstractLibManAction
    {
        private long _nItemId;
        private string _stOldDefaultResolution;
        private string _stNewDefaultResolution;

        public ChangeDefaultResolutionAction(LibManControl control, long nItemId, string stDefaultResolution)
            : base(control)
        {
            _nItemId = nItemId;
            _stNewDefaultResolution = stDefaultResolution;
        }

        public override object Undo()
        {
            _stNewDefaultResolution = Control.DoChangeDefaultResolution(_nItemId, _stOldDefaultResolution);
            return new long[] { _nItemId };
        }

        public override object Redo()
        {
            _stOldDefaultResolution = Control.DoChangeDefaultResolution(_nItemId, _stNewDefaultResolution);
            return new long[] { _nItemId };
        }
    }
}
