/*
 * Windows Forms editor for the close-dialog action: one combo box lists all dialogs, and the other
 * lists localized result texts. Its Dialog and Result properties convert between those selections
 * and the names and English result identifiers that InputCloseDialogAction stores.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

    public class InputCloseDialogControl : System.Windows.Forms.UserControl, IInputActionControl
    {
        /// <summary>
        /// Internal result identifiers in a fixed order; position i must match entry i of the
        /// localized InputDialog_Result list, both here and in the action's ToString.
        /// </summary>
        internal static readonly string RESULT_VALUES_ENGLISH = "None;OK;Cancel;Abort;Retry;Ignore;Yes;No";

        private System.Windows.Forms.Panel _pnConfiguration;
        private System.Windows.Forms.ComboBox _cbDialog;
        private System.Windows.Forms.Label _lbResult;
        private System.Windows.Forms.ComboBox _cbResult;
        private System.Windows.Forms.Label _lbDialog;

        private void InitializeComponent()
        {
            ComponentResourceManager manager = new System.ComponentModel.ComponentResourceManager(typeof(InputCloseDialogControl));
            this._pnConfiguration = new System.Windows.Forms.Panel();
            this._lbResult = new System.Windows.Forms.Label();
            this._cbResult = new System.Windows.Forms.ComboBox();
            this._lbDialog = new System.Windows.Forms.Label();
            this._cbDialog = new System.Windows.Forms.ComboBox();
            this._pnConfiguration.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnConfiguration
            // 
            manager.ApplyResources(this._pnConfiguration, "_pnConfiguration");
            this._pnConfiguration.Controls.Add(this._lbResult);
            this._pnConfiguration.Controls.Add(this._cbResult);
            this._pnConfiguration.Controls.Add(this._lbDialog);
            this._pnConfiguration.Controls.Add(this._cbDialog);
            this._pnConfiguration.Name = "_pnConfiguration";
            // 
            // _lbResult
            // 
            manager.ApplyResources(this._lbResult, "_lbResult");
            this._lbResult.Name = "_lbResult";
            // 
            // _cbResult
            // 
            manager.ApplyResources(this._cbResult, "_cbResult");
            this._cbResult.FormattingEnabled = true;
            this._cbResult.Name = "_cbResult";
            // 
            // _lbDialog
            // 
            manager.ApplyResources(this._lbDialog, "_lbDialog");
            this._lbDialog.Name = "_lbDialog";
            // 
            // _cbDialog
            // 
            manager.ApplyResources(this._cbDialog, "_cbDialog");
            this._cbDialog.FormattingEnabled = true;
            this._cbDialog.Name = "_cbDialog";
            // 
            // InputCloseDialogControl
            // 
            manager.ApplyResources(this, "$this");
            this.Controls.Add(this._pnConfiguration);
            this.Name = "InputCloseDialogControl";
            this._pnConfiguration.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public InputCloseDialogControl()
        {
            InitializeComponent();
            string sResultValues = PELTELOR.ElreVia.VisualElem.Strings.InputDialog_Result;
			string[] arrResultValues = sResultValues.Split(new char[]{';'});
            this._cbResult.Items.AddRange(arrResultValues);
            // The localized result list starts at its first entry, which is "None" by position.
            this._cbResult.SelectedIndex = 0;
			string[] arrAllDialogs = Utilities.GetAllDialogs(DialogSearchType.AllDialogs);
            // With no dialogs found, the dialog combo box has no selection and Dialog returns an
            // empty string.
            if (arrAllDialogs.Length > 0)
            {
                this._cbDialog.Items.AddRange(arrAllDialogs);
                this._cbDialog.SelectedIndex = 0;
            }
        }

        //IInputActionControl Members
        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            this.Location = new System.Drawing.Point(20, 30);
            // Width is the node's right edge minus 40, and height grows by 0x14 (20); for example,
            // a node at X 10 with width 300 gives width 270.
            this.Size = new System.Drawing.Size((nodeBounds.X + nodeBounds.Width) - 40, this.Size.Height + 0x14);
            this._pnConfiguration.Location = new System.Drawing.Point(this._pnConfiguration.Location.X + 10, this._pnConfiguration.Location.Y + 10);
            this.BorderStyle = BorderStyle.FixedSingle;
        }
 
        public void SetPositionOffset(long lPositionOffset, System.Windows.Forms.Control control)
        {
        }
        public long GetPositionOffset(System.Windows.Forms.Control control)
        {
            // Always reports position 0/0, matching the fixed offsets the action publishes for
            // search.
            return PELTELOR.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(0, 0);
        }

        //IInputControl Members
        public string Dialog
        {
            get 
            {
                if( _cbDialog.SelectedItem != null )
                    return _cbDialog.SelectedItem.ToString();
                else
                    return String.Empty;
            }
            set
            {
                // Selects the item whose text matches exactly; with no match, the previous
                // selection stays.
                string stDialog = ( value == null ) ? String.Empty : value.ToString();
                for( int i = 0; i < this._cbDialog.Items.Count; i++ )
                    if( _cbDialog.Items[i].ToString().Equals( stDialog ) )
                        this._cbDialog.SelectedIndex = i;
            }
        }
        public string Result
        {
            get 
            {
				string[] arr = InputCloseDialogControl.RESULT_VALUES_ENGLISH.Split(new char[]{';'});
                // An out-of-range selection, including -1, falls back to "None".
                if( _cbResult.SelectedIndex >= 0 && _cbResult.SelectedIndex < arr.Length )
                    return arr[_cbResult.SelectedIndex];
                else
                    return arr[0];
            }
            set
            {
                string stResult = ( value == null ) ? String.Empty : value.ToString();
				// An unknown identifier leaves the current selection unchanged.
				string[] arr = InputCloseDialogControl.RESULT_VALUES_ENGLISH.Split(new char[]{';'});
                for( int i = 0; i < arr.Length; i++ )
                    if( arr[i].Equals( stResult ) )
                        this._cbResult.SelectedIndex = i;
            }
        }
    }
}
