/*
 * Shows a modal dialog that lists network variable parameters in a three-column grid of name,
 * value and default value, where only the value column can be edited. The form builds a
 * NetVarParameterModel over the caller's parameter array and fills it with one leaf
 * NetVarParameterNode per parameter. When a value cell is committed, the node trims the text and
 * checks it against the parameter's declared type using the shared language scanner and parser.
 * Accepted text is written straight into the parameter object, and a change event is raised for
 * that row. Rejected text is dropped without a message.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <exclude/>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_networkvariables.htm")]
    [AssociatedOnlineHelpTopic("core.frame.overview.chm::/network_variables.htm")]
    public class NetworkProtocolSettings : Form
    {
        /// <summary>
        /// The designer settings hide plus/minus signs and root lines, and every node is a leaf, so
        /// the grid shows as a flat list.
        /// </summary>
        private TreeTableView	   _treeTableView;
        private Button             _buttonOK;
        private Button             _buttonCancel;
        private Container          components = null;

        /// <summary>
        /// The array is held by reference. Edits made in the grid change these same parameter
        /// objects, so the caller reads the results from the array it passed in.
        /// </summary>
        private INetVarParameter[] _nwParams;

        private NetVarParameterModel _model;

        public NetworkProtocolSettings(INetVarParameter[] parameter)
        {
            // The controls must exist before the model is attached to _treeTableView.
            InitializeComponent();

            _nwParams = parameter;
            _model    = new NetVarParameterModel( _nwParams );
            _treeTableView.Model = _model;
            // Refill runs after the model is assigned to the view and adds one root node per
            // parameter; an empty array gives an empty grid.
            _model.Refill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Designer-generated layout; sizes, positions and texts come from the form's resources
        /// through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkProtocolSettings));
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._buttonOK = new System.Windows.Forms.Button();
            this._buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AccessibleDescription = null;
            this._treeTableView.AccessibleName = null;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BackgroundImage = null;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.Font = null;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            // 
            // _buttonOK
            // 
            this._buttonOK.AccessibleDescription = null;
            this._buttonOK.AccessibleName = null;
            resources.ApplyResources(this._buttonOK, "_buttonOK");
            this._buttonOK.BackgroundImage = null;
            this._buttonOK.Font = null;
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Click += new System.EventHandler(this._buttonOK_Click);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AccessibleDescription = null;
            this._buttonCancel.AccessibleName = null;
            resources.ApplyResources(this._buttonCancel, "_buttonCancel");
            this._buttonCancel.BackgroundImage = null;
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Font = null;
            this._buttonCancel.Name = "_buttonCancel";
            // 
            // NetworkProtocolSettings
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._buttonOK);
            this.Controls.Add(this._treeTableView);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkProtocolSettings";
            this.ShowIcon = false;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The Cancel button needs no handler, because its DialogResult is set in the designer and
        /// that closes a modally shown dialog. Values are written to the parameters as each cell is
        /// committed, so the dialog result only tells the caller which button was pressed.
        /// </summary>
        private void _buttonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
    }

    /// <summary>
    /// Adapts the parameter array to the tree-table: it declares the three columns and creates the
    /// nodes.
    /// </summary>
    class NetVarParameterModel : AbstractTreeTableModel
    {
        private INetVarParameter[] _params;

        public NetVarParameterModel(INetVarParameter [] prms)
        {
            _params = prms;

            // Columns are added in the order of the COLIDX constants in NetVarParameterNode, so
            // column 1 maps to Value; only this second column passes true as the last argument.
            UnderlyingModel.AddColumn(
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextParameter"),
                HorizontalAlignment.Left, 
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);

            UnderlyingModel.AddColumn(
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextValue"),
                HorizontalAlignment.Left, 
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                true);

            UnderlyingModel.AddColumn(
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TextDefaultValue"),
                HorizontalAlignment.Left, 
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox, 
                false);
			
        }

        public void Refill()
        {
            // Clearing first lets Refill be called again without duplicating rows.
            UnderlyingModel.ClearRootNodes();
            ArrayList arrNames = new ArrayList();
            foreach(INetVarParameter para in _params)
            {
                NetVarParameterNode root = new NetVarParameterNode( para, this );
                UnderlyingModel.AddRootNode( root );
                arrNames.Add(para.Name);
            }
        }
    }

    /// <summary>
    /// One grid row for one parameter. It has no children and no parent, and it reads and writes
    /// the parameter's Name, Value and DefaultValue directly.
    /// </summary>
    class NetVarParameterNode : ITreeTableNode
    {
        private const int COLIDX_PARAMETERNAME           = 0;
        private const int COLIDX_PARAMETERVALUE          = 1;
        private const int COLIDX_PARAMETEDEFAULTVALUE    = 2;

        private INetVarParameter _nwParam;
        private NetVarParameterModel _model;

        public NetVarParameterNode(INetVarParameter nwParam, NetVarParameterModel model)
        {
            _nwParam = nwParam;
            _model   = model;
        }

        #region ITreeTableNode Members

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Any index outside 0 to 2 throws ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch(nColumnIndex)
            {
                case COLIDX_PARAMETERNAME:           return _nwParam.Name;
                case COLIDX_PARAMETERVALUE:          return _nwParam.Value;
                case COLIDX_PARAMETEDEFAULTVALUE:    return _nwParam.DefaultValue;
                default: throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        
        /// <summary>
        /// Writes to the name and default columns are accepted and ignored, which matches
        /// IsEditable.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch(nColumnIndex)
            {
                case COLIDX_PARAMETERVALUE:
                    string stVal = value as string;
                    // Trimming happens before validation, so ' 5 ' is checked and stored as '5'.
                    stVal = stVal.Trim();
                    // Invalid input returns without touching the parameter or raising an event, so
                    // the parameter keeps its previous value.
                    if(!CheckValue( stVal ))
                    {
                       return;
                    }
                    _nwParam.Value = stVal;
                    // The change event carries this row's index, taken from the model's Sentinel.
                    _model.RaiseChanged(new TreeTableModelEventArgs(null, _model.Sentinel.GetIndex(this), this));
                    break;
                case COLIDX_PARAMETERNAME:
                case COLIDX_PARAMETEDEFAULTVALUE:
                    break;
                default: throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// The scanner, parser and token are static and shared by every node. CheckValue
        /// re-initializes the scanner with new text before each scan, and the parser reads through
        /// the same scanner.
        /// </summary>
        static private PELTELOR.ElreVia.Core.LanguageModel.IScanner  s_scanner = APEnvironment.LanguageModelMgr.CreateScanner(string.Empty , false, false, false, false);

        static private PELTELOR.ElreVia.Core.LanguageModel.IParser3  s_parser3 = APEnvironment.LanguageModelMgr.CreateParser(s_scanner) as PELTELOR.ElreVia.Core.LanguageModel.IParser3;

        static private PELTELOR.ElreVia.Core.LanguageModel.IToken    s_token = null;

        /// <summary>
        /// Returns true only when the text forms exactly one literal of the parameter's declared
        /// type, followed by end of input.
        /// </summary>
        private bool CheckValue( string stValuePrm )
        {
            string stValue = stValuePrm;
            // IP addresses are checked before any type parsing. The comparison ignores case, so
            // 'IpAddress' also matches.
            if (_nwParam.Type.ToUpperInvariant() == "IPADDRESS")
            {
                try
                {
                    string[] split = stValue.Split( new[]{'.'} );
                    if (split.Length != 4)
                    {
                        return false;
                    }
                    System.Net.IPAddress.Parse(stValue);
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            bool bOverflow          = false;
            PELTELOR.ElreVia.Core.LanguageModel.Operator intBase     = PELTELOR.ElreVia.Core.LanguageModel.Operator.NONE;
            bool bBinOrOct          = false;
            ulong nIntValue         = 0;

            // The type name itself is scanned and parsed first to learn its type class, for
            // example 'INT' or 'REAL'. If the type name does not parse, every value is rejected.
            s_scanner.Initialize( _nwParam.Type );

            PELTELOR.ElreVia.Core.LanguageModel.ICompiledType  type = s_parser3.ParseTypeDeclaration();
            if ( type == null )
            { 
                return false;
            }

            switch ( type.Class )
            {
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.INT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.SINT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UDINT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.UINT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.ULINT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DINT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LINT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.USINT:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BYTE:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.WORD:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DWORD:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LWORD:
                // The value gets the type prefix so it scans as a typed literal. For type INT and
                // value '5', the scanner sees 'INT#5', which must yield an IntegerLiteral without
                // the overflow flag set.
                s_scanner.Initialize( _nwParam.Type + "#" + stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type == PELTELOR.ElreVia.Core.LanguageModel.TokenType.IntegerLiteral )
                {
                    s_scanner.GetInteger( s_token, out nIntValue, out   bBinOrOct, out   intBase, out   bOverflow );
                    if ( bOverflow )
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.BOOL:
                // Scanned without a prefix, so the value itself must be a boolean literal such as
                // TRUE.
                s_scanner.Initialize( stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type != PELTELOR.ElreVia.Core.LanguageModel.TokenType.BooleanLiteral )
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.CHAR:
                // Any single quotes at the ends are stripped and exactly one pair is put back, so
                // both a and 'a' become 'a' before scanning.
                stValue = stValue.Trim( new[]{'\''} );
                stValue = stValue.Insert( 0, "'" );
                stValue = stValue + "'";
                s_scanner.Initialize( stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type != PELTELOR.ElreVia.Core.LanguageModel.TokenType.CharLiteral )
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.STRING:
                // The same normalisation is done with double quotes: hello and "hello" both scan
                // as "hello".
                stValue = stValue.Trim( new[] { '"' } );
                stValue = stValue.Insert( 0, "\"" );
                stValue = stValue + "\"";
                s_scanner.Initialize( stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type != PELTELOR.ElreVia.Core.LanguageModel.TokenType.StringLiteral )
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LREAL:
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.REAL:
                // Uses the typed prefix as for integers, for example 'REAL#1.5'; GetReal reports
                // overflow through the flag.
                s_scanner.Initialize( _nwParam.Type + "#" + stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type == PELTELOR.ElreVia.Core.LanguageModel.TokenType.RealLiteral )
                {
                    double dbVal = 0;
                    s_scanner.GetReal( s_token, ref dbVal, ref   intBase, ref bOverflow );
                    if ( bOverflow )
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TIME:
                // No prefix is added here, so the user must type the whole duration literal, for
                // example T#5s.
                s_scanner.Initialize( stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type == PELTELOR.ElreVia.Core.LanguageModel.TokenType.TimeLiteral )
                {
                    uint uiTime = 0;
                    s_scanner.GetDuration( s_token, ref uiTime, ref bOverflow );
                    if ( bOverflow )
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.LTIME:
                s_scanner.Initialize( stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type == PELTELOR.ElreVia.Core.LanguageModel.TokenType.LTimeLiteral )
                {
                    // LTIME durations reuse nIntValue; only the overflow flag is looked at.
                    s_scanner.GetLDuration( s_token, ref nIntValue, ref   bOverflow );
                    if ( bOverflow )
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.DATE:
                // DATE and TIME_OF_DAY values are only checked for token type, with no overflow
                // test.
                s_scanner.Initialize( stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type != PELTELOR.ElreVia.Core.LanguageModel.TokenType.DateLiteral )
                {
                    return false;
                }
                break;
            case PELTELOR.ElreVia.Core.LanguageModel.TypeClass.TIME_OF_DAY:
                s_scanner.Initialize( stValue );
                s_scanner.GetNext( out s_token );
                if ( s_token.Type != PELTELOR.ElreVia.Core.LanguageModel.TokenType.TodLiteral )
                {
                    return false;
                }
                break;
            default:
                // Any type class not listed above is rejected, so a value for such a parameter can
                // never be stored.
                return false;
            }

            // The next token must be end of input. For INT and '5 6', the scanner sees 'INT#5 6'
            // and finds a second token, so the value is rejected.
            if ( s_scanner.GetNext( out s_token ) != PELTELOR.ElreVia.Core.LanguageModel.TokenType.EOS )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nodes have no children, so GetIndex, SwapChildren and GetChild have nothing to work on:
        /// GetIndex answers -1 and GetChild throws for any index.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Must agree with SetValue: only the value column is editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            switch(nColumnIndex)
            {
                case COLIDX_PARAMETERNAME:
                    return false;
                case COLIDX_PARAMETERVALUE:
                    return true;
                case COLIDX_PARAMETEDEFAULTVALUE:
                    return false;
                default: throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}
