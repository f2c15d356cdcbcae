/*
 * Abstract base for the rows of the parameter record tree. It holds the device profile, the typed
 * tree model, the submodule and the live RecordData whose bytes the derived group and parameter
 * nodes read and write. The model is kept a second time as PNIOUsrPrmTreeModel so that subclasses
 * can reach its members without casting.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    abstract class RecordDataNode : AbstractTreeNode
    {
        ISO15745Profile _gsd;
        PNIOUsrPrmTreeModel _prmModel;
        RecordData _recordData;
        Submodule _submodule;

        internal RecordDataNode(PNIOUsrPrmTreeModel model, ITreeTableNode parent, ISO15745Profile gsd, Submodule submodule, RecordData recordData)
            : base(model, parent)
        {
            _gsd = gsd;
            _prmModel = model;
            _submodule = submodule;
            _recordData = recordData;
        }

        public ISO15745Profile Gsd { get {return _gsd; } }
        internal PNIOUsrPrmTreeModel Model { get { return _prmModel; } }
        internal RecordData RecordData { get { return _recordData; } }
        internal Submodule Submodule { get { return _submodule; } }
    }
}
