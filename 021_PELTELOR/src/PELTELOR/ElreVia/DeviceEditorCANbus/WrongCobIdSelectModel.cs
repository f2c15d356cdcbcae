/*
 * Lists PDOs in a six-column tree table: device name, node ID, PDO index, COB-ID formula, current
 * COB-ID, and a suggested COB-ID drawn as a button. Each PDO becomes one root row without
 * children, and the row reads and writes that PDO object directly. Text entered in the formula or
 * COB-ID column is evaluated as a formula against the row's node ID through COBIDFormulaParser;
 * the row then stores the normalized formula and the new COB-ID. Editing the suggestion cell
 * copies the suggested COB-ID into the PDO. Changes are reported through the model's change event,
 * and no column is editable when the PDO's COB-ID is read-only.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using System.Collections;
using System;
using PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

    internal class WrongCobIdSelectModel : AbstractTreeTableModel
    {
        private TreeTableView _view;
        public WrongCobIdSelectModel(TreeTableView view)
        {
            _view = view;
            // Column order must match the COLUMN_ constants in WrongCobIdNode, which GetValue,
            // SetValue and IsEditable switch on.
            UnderlyingModel.AddColumn(Strings.TreetableColumnDevicename, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnNodeId, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnIndex, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnFormula, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnWrongCobId, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalStringWithReadOnly, TextBoxTreeTableViewEditor.TextBox, true);
            // The suggestion column is drawn by MyButtonTreeTableViewRenderer and edited with
            // IconClickTreeTableViewEditor. An edit there completes at once, and SetValue applies
            // the stored suggestion.
            UnderlyingModel.AddColumn(Strings.TreetableColumnSuggestion, HorizontalAlignment.Center, MyButtonTreeTableViewRenderer.NormalString, IconClickTreeTableViewEditor.Icon, true);
        }

        /// <summary>
        /// Wraps the PDO in a row and appends it as a root row, suspending the view's redraw in the
        /// same way as the other models.
        /// </summary>
        public WrongCobIdNode AddWrongCobIdNodeID(PDO pdo)
        {
            WrongCobIdNode node = null;
            try
            {
                _view.BeginUpdate();
                node = new WrongCobIdNode(pdo, this);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                _view.EndUpdate();
            }

            return node;
        }


        /// <summary>
        /// Removes every row so the table can be refilled.
        /// </summary>
        public void RemoveAllNodes()
        {
            UnderlyingModel.ClearRootNodes();
        }

        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }
    }

    /// <summary>
    /// One table row bound to a PDO; all cell values are read from and written to that PDO.
    /// </summary>
    internal class WrongCobIdNode : ITreeTableNode
    {
        private WrongCobIdSelectModel _model;
        public const int COLUMN_NAME = 0;
        public const int COLUMN_NODEID = 1;
        public const int COLUMN_INDEX = 2;
        public const int COLUMN_FORMULA = 3;
        public const int COLUMN_WRONGCOBID = 4;
        public const int COLUMN_SUGGESTION = 5;

        private PDO _pdo;
        public PDO NodeData
        {
            get
            {
                return _pdo;
            }
        }

        private ArrayList _children = new ArrayList();

        public WrongCobIdNode(PDO pdo, WrongCobIdSelectModel model)
        {
            _model = model;
            _pdo = pdo;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NAME:
                    return _pdo.stDeviceName;
                case COLUMN_NODEID:
                    return _pdo.usNodeId;
                case COLUMN_INDEX:
                    // The PDO index and the COB-IDs are formatted through the IEC converter as
                    // UINT and UDINT values.
                    IConverterToIEC cnvItf = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.ItfSort);
                    return cnvItf.GetInteger(_pdo.uiPDOIndex, TypeClass.UINT);
                case COLUMN_FORMULA:
                    return _pdo.stGenericCobID;
                case COLUMN_WRONGCOBID:
                    IConverterToIEC cnvItfCobId = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.ItfSort);
                    return cnvItfCobId.GetInteger(_pdo.pdodata.uiCobID, TypeClass.UDINT);
                case COLUMN_SUGGESTION:
                    // A suggestion that fails the check shows as an empty cell, and IsEditable
                    // then keeps the cell closed.
                    if (CobIDHelper.CheckPDOCobID(_pdo.uiSuggestedCobID))
                    {
                        IConverterToIEC cnvItfSuggestion = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.ItfSort);
                        return cnvItfSuggestion.GetInteger(_pdo.uiSuggestedCobID, TypeClass.UDINT);
                    }
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return ChildCount > 0;
            }
        }

        public int ChildCount
        {
            get
            {
                return _children.Count;
            }
        }

        /// <summary>
        /// Raises the change event only when the new COB-ID passes CobIDHelper.CheckPDOCobID or a
        /// suggestion was applied; edits to other columns are ignored.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            bool bChanged = false;

            switch (nColumnIndex)
            {
                case COLUMN_FORMULA:
                case COLUMN_WRONGCOBID:
                    try
                    {
                        // A value that is not a string throws here, before anything is written,
                        // and the catch then leaves the PDO untouched.
                        string strFormula = (string) value;
                        uint calculatedCobID = 0; 
                        // If the formula cannot be evaluated, nothing is stored and no event is
                        // raised.
                        if(COBIDFormulaParser.CalculateCOBID(_pdo.usNodeId, strFormula, out calculatedCobID))
                        {
                            bChanged = CobIDHelper.CheckPDOCobID(calculatedCobID);
                            // The formula and COB-ID are stored even when the check failed; only
                            // the change event depends on the check.
                            _pdo.stGenericCobID = COBIDFormulaParser.NormalizeFormula(strFormula);
                            // Keeps the top two bits of the current COB-ID and takes the lower 30
                            // bits from the result. For example, a current value of 0x80000181 and
                            // a result of 0x182 give 0x80000182.
                            calculatedCobID = calculatedCobID & 0x3FFFFFFFu | _pdo.pdodata.uiCobID & 0xC0000000u;
                            _pdo.pdodata.uiCobID = calculatedCobID;
                        }
                    }
                    catch (Exception)
                    {
                        bChanged = false;
                    }
                    break;
                case COLUMN_SUGGESTION:
                    // Unlike the formula path, this replaces all 32 bits, including the top two.
                    _pdo.pdodata.uiCobID = _pdo.uiSuggestedCobID;
                    IConverterToIEC cnvItfSuggestion = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.ItfSort);
                    // The stored formula becomes the converter's text for the suggested value,
                    // wrapped in single quotes.
                    _pdo.stGenericCobID = "'" + cnvItfSuggestion.GetInteger(_pdo.uiSuggestedCobID, TypeClass.UDINT) + "'";
                    bChanged = true;
                    break;
            }

            if (bChanged)
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
        }

        /// <summary>
        /// Always returns -1, since _children is never filled in this class.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex < _children.Count)
            {
                return _children[nIndex] as ITreeTableNode;
            }
            return null;
        }
        /// <summary>
        /// A read-only COB-ID blocks every column. Otherwise the formula and COB-ID columns are
        /// editable, and the suggestion column only when the suggestion passes
        /// CobIDHelper.CheckPDOCobID.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (_pdo.IsCOBIDReadonly)
            {
                return false;
            }
            if (nColumnIndex == COLUMN_FORMULA)
            {
                return true;
            }
            if (nColumnIndex == COLUMN_WRONGCOBID)
            {
                return true;
            }
            if (nColumnIndex == COLUMN_SUGGESTION && CobIDHelper.CheckPDOCobID(_pdo.uiSuggestedCobID))
            {
                return true;
            }
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

    }
}
