/*
 * Provides an editor page that lists a drive's function groups in two checked list views, inputs
 * on one side and outputs on the other, and lets the user add, edit, delete and enable or disable
 * them. Every list row holds in its Tag the FunctionGroupItem it shows, which is held in
 * _editor.Conditions.FuncGroups. Edits therefore change those shared items in place, and
 * ShowFunctionGroups then rebuilds both lists from the collection. A ParameterChanged event from
 * the frame only sets a flag, and the next Paint runs Reload. Save writes pending instance and
 * function-group changes to the connector only when called with bCommit true.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    [AssociatedOnlineHelpTopicAttribute("core_SercosIII_Configuration_Editor.chm::/Sercos3_module_drive_inoutputs.htm")]
    public partial class SercosModuleRealTimeDrive : UserControl, IEditorPage, IEditorPageAppearance
    {
        /// <summary>
        /// Frame that supplies the connector; ConnectorEditorFrame subscribes _ehParameterChanged
        /// to its ParameterChanged event.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        private int _ConnectorId;
        /// <summary>
        /// Slave editor whose Conditions.FuncGroups collection is the data that both list views
        /// show and change.
        /// </summary>
        private Sercos3BaseEditor _editor;
        /// <summary>
        /// Set by _ehParameterChanged and cleared by the Paint handler after it calls Reload, so a
        /// reload waits for the next paint.
        /// </summary>
        private bool _bReload;   
        /// <summary>
        /// True only while Reload runs; the ItemCheck handlers skip their work and SetProjectChange
        /// returns true without marking a change, so filling the lists does not count as a user
        /// edit.
        /// </summary>
        private bool _bReloadActive;
        /// <summary>
        /// Marks function-group edits that Save must write; cleared only after a commit found a
        /// connector.
        /// </summary>
        private bool _bChanged;
        /// <summary>
        /// Built anew on each Reload from the connector; Save uses the one from the most recent
        /// Reload.
        /// </summary>
        private Sercos3ConfigHelper _confighelper;
        /// <summary>
        /// Set when Reload finds that CheckInstance returns true, so the next committed Save calls
        /// SaveNewInstance.
        /// </summary>
        private bool _bInstanceChanged;
   
        #region Constructors
        public SercosModuleRealTimeDrive()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The control of the page
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The page icon
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get
            {
                // The page supplies no icon.
                return (null);
            }
        }

        /// <summary>
        /// Display name of the page
        /// </summary>
        public string PageName
        {
            get
            {
                return strings.Sercos3ModulRealTimeDrivePageName;
            }
        }

        /// <summary>
        /// Editor of slave
        /// </summary>
        public Sercos3BaseEditor Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                _editor = value;
            }
        }

        /// <summary>
        /// Parentframe of the editor page
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }	
            set
            {
                // A null value detaches the handler from the current frame, and _ParentFrame keeps
                // its reference. Any other value is stored and gets the handler attached.
                if(value==null && _ParentFrame!=null )
                {
                    _ParentFrame.ParameterChanged-=new ParameterChangedEventHandler(_ehParameterChanged);
                }
                else
                {
                    _ParentFrame=value;
                    _ParentFrame.ParameterChanged+=new ParameterChangedEventHandler(_ehParameterChanged);
                }
            }
        }
        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId=value;
            }
        }
      
        #endregion

        #region Events
       
        /// <summary>
        /// Handles event when a configuration parameter changes and marks the page for a reload.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ParameterChangedEventArgs</param>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // The reload is only flagged here; SercosModuleRealTimeDrive_Paint does the work.
            _bReload=true; 
        }
       
        #endregion
       
        #region Methods

        /// <summary>
        /// Reload the Page
        /// </summary>
        public void Reload()
        {
           // Set before the lists are refilled so that check events raised while filling do not
           // write bits or mark the page changed.
           _bReloadActive=true;
           _confighelper=new Sercos3ConfigHelper(ConnectorEditorFrame.GetConnector(ConnectorId, false));
           if(_confighelper.CheckInstance())
           {
            // Only when CheckInstance reports true is the connector requested with true, and
            // _bInstanceChanged then queues the new instance for Save.
            ConnectorEditorFrame.GetConnector(ConnectorId, true);
            _bInstanceChanged=true;
           }
           // The buttons are updated after the lists are rebuilt, because Clear leaves no
           // selection and both sets of Edit and Delete buttons end up disabled.
           ShowFunctionGroups();
           UpdateInputButtons();
           UpdateOutputButtons();
           _bReloadActive = false;
        }
        /// <summary>
        /// Save the page
        /// </summary>
        /// <param name="bCommit">Writing to commit</param>
        public void Save(Boolean bCommit)
        {
            // A call with bCommit false writes nothing and leaves both pending flags set.
            if (bCommit)        
            {
                // The instance is written before the function groups, so that SaveFunctionsGroups
                // and CreateIOMapping run against the updated connector.
                if(_bInstanceChanged)
                {
                    IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                    if(connector!=null)
                    {        
                        _confighelper.SaveNewInstance(connector);
                    }  
                    // This flag is cleared even when no connector was returned, so in that case
                    // the new instance is not tried again.
                    _bInstanceChanged=false;
                }
                if (_bChanged)
                {
                    IConnector connector = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, true);
                    if (connector != null)
                    {
                        // The function groups are saved first and the IO mapping is built from the
                        // same collection, so both reflect the same list.
                        _confighelper.SaveFunctionsGroups(connector, _editor.Conditions.FuncGroups);
                        _confighelper.CreateIOMapping(connector, _editor.Conditions.FuncGroups);
                        // This flag is cleared only when a connector was available, so a commit
                        // without one leaves the change pending.
                        _bChanged = false;
                    }
                }
            }
        }

        /// <summary>
        /// show the Functiongroups in listview.
        /// </summary>
        private void ShowFunctionGroups()
        {          
           // Both lists are cleared and rebuilt from FuncGroups, so rows never outlive removed
           // items. Row indexes are fresh after every call.
           _multicheckInputs.Items.Clear();
           _multicheckOutputs.Items.Clear();
           try
           {
               for (int i = 0; i < _editor.Conditions.FuncGroups.Count; i++)
               {
                   FunctionGroupItem fguppe = (FunctionGroupItem)_editor.Conditions.FuncGroups[i];
                   // Groups with no input channel and no output channel are not shown at all.
                   if (fguppe.PDIn.uiChannelNbr > 0 || fguppe.PDOut.uiChannelNbr > 0)
                   {
                       string[] itemValues;
                       bool bInput = false;
                       string sDataType = string.Empty;
                       // A group goes to the input list when PDIn has a data type name. If only
                       // PDOut has one, it goes to the output list. If neither has one, the
                       // channel count decides, and the type name is derived from that side's
                       // channel width. Example: PDIn.uiChannelNbr 1, PDOut 0, no names gives an
                       // input row typed from PDIn.uiChannelWidth.
                       if (!string.IsNullOrEmpty(fguppe.PDIn.stDataType))
                       {
                           sDataType = fguppe.PDIn.stDataType;
                           bInput = true;
                       }
                       else if (!string.IsNullOrEmpty(fguppe.PDOut.stDataType))
                       {
                           sDataType = fguppe.PDOut.stDataType;
                       }
                       else
                       {
                           if (fguppe.PDIn.uiChannelNbr > 0) 
                           {
                               bInput = true;
                               sDataType = Sercos3ConfigHelper.GetFunctionDataType(fguppe.PDIn.uiChannelWidth);                           
                           }
                           else
                           { 
                               sDataType = Sercos3ConfigHelper.GetFunctionDataType(fguppe.PDOut.uiChannelWidth);}
                           
                       }
                        // Column order must match the designer's columns: name, data type, then
                        // EIDN.
                        itemValues = 
                            new string[] { 
                                fguppe.stName, 
                                sDataType, 
                                fguppe.EIDN.ToString()  };
                        ListViewItem lvitem = new ListViewItem(itemValues);
                       
                        if (bInput)
                        {
                            _multicheckInputs.Items.Add(lvitem);
                        }
                        else
                        {
                            _multicheckOutputs.Items.Add(lvitem);
                        }
                           // A row is checked unless both disable bits are set. Example: only
                           // DISABLEINPUTS set leaves DISABLEOUTPUTS clear, so the row is still
                           // checked.
                           if ((fguppe.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0 ||
                               (fguppe.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                           {
                               lvitem.Checked = true;
                           }

                           // The Tag is the same object stored in FuncGroups, which is how the
                           // click and check handlers reach the data behind a row.
                           lvitem.Tag = fguppe;
                           // The value is true when the writeable-enable bit is clear; items
                           // created by the Add buttons set that bit and so pass false.
                           bool bEnabled = ((fguppe.uiConfigWriteable & Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE) == 0);
                           if(bInput) 
                           {    
                                // lvitem.Index is valid here because the item was added to this
                                // list just above.
                                _multicheckInputs.SetIndexDisabledState(lvitem.Index, bEnabled);
                            }
                            else
                            {      
                                _multicheckOutputs.SetIndexDisabledState(lvitem.Index, bEnabled);
                            }
                   }  
               }
           
           }
           catch (Exception) { }       
        }

        /// <summary>
        /// Returns whether an edit may proceed. During a reload it returns true without marking
        /// anything. Otherwise it requests the connector with true, and only a non-null result sets
        /// _bChanged. A false result makes callers discard the edit.
        /// </summary>
        private bool SetProjectChange()
        {
            if (!_bReloadActive)
            {
                if (ConnectorEditorFrame.GetConnector(ConnectorId, true) != null)
                {
                    _bChanged = true;
                    return true;
                }
                return false;
            }
            return true;
        }
        #endregion

        private void SercosModuleRealTimeDrive_Paint(object sender, PaintEventArgs e)
        {
            // The flag is cleared after Reload returns, so a ParameterChanged that arrives during
            // the reload is lost.
            if(_bReload)
            {
                Reload();
                _bReload=false; 
            }
        }

        private void _multicheckOutputs_DoubleClick(object sender, EventArgs e)
        {
            // A double-click acts the same as the Edit button, so it also edits only the first
            // selected row.
            _btEditOutput_Click(sender, e);
        }

        private void _multicheckInputs_DoubleClick(object sender, EventArgs e)
        {
            _btEditInput_Click(sender, e);
        }
        /// <summary>
        /// Invokes if checked of a function group has been changed.
        /// Saves the new state of checked in the configuration of functiongroup.
        /// </summary>
        private void _multicheckInputs_ItemCheck(object sender, ItemCheckEventArgs e)
        { 

            // This return keeps check changes made while filling the lists from reaching the
            // function group bits.
            if(_bReloadActive)
            {
                return;
            }
            // Re-checking a row that is already checked writes nothing.
            if (e.NewValue != e.CurrentValue)
            {
                try
                {
                    if (SetProjectChange()) //Set project change is just reloading and sets changed!
                    {
                        // The row's Tag is the shared FunctionGroupItem, so the bit changes take
                        // effect in FuncGroups at once and Save writes them later.
                        FunctionGroupItem fgitem = (FunctionGroupItem)_multicheckInputs.Items[e.Index].Tag;
                        // One checkbox drives both disable bits: checking clears both, unchecking
                        // sets both, whichever list the row is in.
                        if (e.NewValue == CheckState.Checked)
                        {
                            fgitem.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                            fgitem.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                        }
                        else
                        {
                            fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                            fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                        }
                    }
                    else //Readonly= no change, no reload 
                    {
                        // Setting NewValue back to CurrentValue cancels the click, so the checkbox
                        // shows the stored state when the connector cannot be obtained.
                        e.NewValue = e.CurrentValue;
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Mirrors _multicheckInputs_ItemCheck for the output list, including the same guard, the
        /// bit handling and the cancel.
        /// </summary>
        private void _multicheckOutputs_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_bReloadActive)
            {
                return;
            }
            if (e.NewValue != e.CurrentValue)
            {
                try
                {
                    if (SetProjectChange()) //Set project change is just reloading and sets changed!
                    {
                        FunctionGroupItem fgitem = (FunctionGroupItem)_multicheckOutputs.Items[e.Index].Tag;
                        if (e.NewValue == CheckState.Checked)
                        {
                            fgitem.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                            fgitem.uiConfigFG &= (ushort)~Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                        }
                        else
                        {
                            fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS;
                            fgitem.uiConfigFG |= (ushort)Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS;
                        }
                    }
                    else //Readonly= no change, no reload 
                    {
                        e.NewValue = e.CurrentValue;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Edit and Delete are enabled only while at least one input row is selected; the output
        /// list has its own buttons.
        /// </summary>
        private void UpdateInputButtons()
        { 
            if (_multicheckInputs.SelectedItems.Count==0)
            {
                _btEditInput.Enabled=false;
                _btDeleteInput.Enabled=false;
                return;
            }
            _btEditInput.Enabled=true;
            _btDeleteInput.Enabled=true;
        }
        /// <summary>
        /// Same rule as UpdateInputButtons, applied to the output list and its buttons.
        /// </summary>
        private void UpdateOutputButtons()
        {
            if (_multicheckOutputs.SelectedItems.Count == 0)
            {
                _btEditOutput.Enabled = false;
                _btDeleteOutput.Enabled = false;
                return;
            }
            _btEditOutput.Enabled = true;
            _btDeleteOutput.Enabled = true;
        }
        private void _btAddOutput_Click(object sender, EventArgs e)
        {
            // The new item is given one output channel of width 8 before the dialog opens, so the
            // dialog starts with those values.
            DriveIDNSelect dlg = new DriveIDNSelect();
            FunctionGroupItem fItem=new FunctionGroupItem();
            fItem.PDOut.uiChannelNbr = 1;
            fItem.PDOut.uiChannelWidth = 8;
            dlg.SetFormData(fItem, true); 
            dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false),true,0);
            DialogResult res = dlg.ShowDialog(this);
            // After OK the lists are refreshed even when SetProjectChange refuses the change, so
            // the view always shows FuncGroups as it stands.
            if (res == DialogResult.OK)
            {
                if (SetProjectChange())
                {
                    int anzAusgewaehlte = dlg.GetNumberSelected();
                    // With zero or one selection the single pre-built item is filled and added;
                    // with more, the dialog fills a new array sized to the count.
                    if (anzAusgewaehlte <= 1)
                    {
                        dlg.GetFormData(fItem);
                        // Zero clears both disable bits, so the new row appears checked. The
                        // writeable-enable bit makes ShowFunctionGroups pass false to
                        // SetIndexDisabledState.
                        fItem.uiConfigFG =0;
                        fItem.uiConfigWriteable = (ushort)Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
                        fItem.PDIn.uiChannelWidth = 0;
                        _editor.Conditions.FuncGroups.Add(fItem);
                    }
                    else
                    {
                        FunctionGroupItem[] fgItemsNeu = new FunctionGroupItem[anzAusgewaehlte];
                        dlg.GetFormData(fgItemsNeu);
                        for (int i = 0; i < fgItemsNeu.Length; i++)
                        {
                            // Each item from a multiple selection is forced to one output channel
                            // and no input channel, so ShowFunctionGroups puts it in the output
                            // list unless its PDIn data type name is set.
                            fgItemsNeu[i].uiConfigFG = 0;
                            fgItemsNeu[i].uiConfigWriteable = (ushort)Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
                            fgItemsNeu[i].PDIn.uiChannelWidth = 0;
                            fgItemsNeu[i].PDIn.uiChannelNbr = 0;
                            fgItemsNeu[i].PDOut.uiChannelNbr = 1;
                            _editor.Conditions.FuncGroups.Add(fgItemsNeu[i]);
                        }                    
                    }
                }
                ShowFunctionGroups();
                UpdateOutputButtons();
            }
        }

        private void _btEditOutput_Click(object sender, EventArgs e)
        {
            if (_multicheckOutputs.SelectedItems.Count > 0)
            {
                // Only the first selected row is edited. Its Tag is the stored group, so
                // GetFormData changes FuncGroups directly, with no remove and re-add.
                FunctionGroupItem fItem = (FunctionGroupItem)_multicheckOutputs.SelectedItems[0].Tag;
                DriveIDNSelect dlg = new DriveIDNSelect();
                dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false),true,0);
                dlg.SetFormData(fItem, true); //true for output
                DialogResult res = dlg.ShowDialog(this);
                if (res == DialogResult.OK)
                {
                    if (SetProjectChange())
                    {
                        dlg.GetFormData(fItem);
                        // Zeroing the input width keeps the edited group output-only in its width,
                        // whatever the dialog wrote.
                        fItem.PDIn.uiChannelWidth = 0;
                        // The lists are refreshed only when the edit was accepted; a refused edit
                        // leaves the rows as they were, because GetFormData was never called.
                        ShowFunctionGroups();
                        UpdateOutputButtons();
                    }
                }
            }
        }

        private void _btDeleteOutput_Click(object sender, EventArgs e)
        {
            if (_multicheckOutputs.SelectedItems.Count>0)
            {
                // The prompt defaults to Yes, and any other answer leaves the lists unchanged.
                if (SystemInstances.MessageService.Prompt(strings.DeleteLine, PromptChoice.YesNo, PromptResult.Yes, "DeleteLine", new object[0]) == PromptResult.Yes)
                {
                    if (SetProjectChange())
                    {
                        // All selected rows are removed, not only the first. The view is rebuilt
                        // afterwards, so the removal loop does not change the list it enumerates.
                        foreach (ListViewItem it in _multicheckOutputs.SelectedItems)
                        {
                            FunctionGroupItem item = (FunctionGroupItem)it.Tag;
                            _editor.Conditions.FuncGroups.Remove(item);
                        }
                        ShowFunctionGroups();
                        UpdateOutputButtons();
                    }
                }
            }
        }

        private void _btAddInput_Click(object sender, EventArgs e)
        {
            DriveIDNSelect dlg = new DriveIDNSelect();
            FunctionGroupItem fItem = new FunctionGroupItem();
            // The input counterpart of _btAddOutput_Click: one input channel of width 8, with the
            // output side cleared after the dialog.
            fItem.PDIn.uiChannelNbr = 1;
            fItem.PDIn.uiChannelWidth = 8;
            dlg.SetFormData(fItem, false); 
            dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false),true,0);
            DialogResult res = dlg.ShowDialog(this);
            if (res == DialogResult.OK)
            {
                if (SetProjectChange())
                {
                    int anzAusgewaehlte = dlg.GetNumberSelected();
                    if (anzAusgewaehlte <= 1)
                    {
                        dlg.GetFormData(fItem);
                        fItem.uiConfigFG = 0;
                        fItem.uiConfigWriteable = (ushort)Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
                        fItem.PDOut.uiChannelWidth = 0;
                        _editor.Conditions.FuncGroups.Add(fItem);
                    }
                    else
                    {
                        FunctionGroupItem[] fgItemsNeu = new FunctionGroupItem[anzAusgewaehlte];
                        dlg.GetFormData(fgItemsNeu);
                        for (int i = 0; i < fgItemsNeu.Length; i++)
                        {
                            // Each item from a multiple selection gets one input channel and no
                            // output channel, so it is listed as an input.
                            fgItemsNeu[i].uiConfigFG = 0;
                            fgItemsNeu[i].uiConfigWriteable = (ushort)Sercos3Constants.CONSTANT_CONFIGWRITEABLE_ENABLE;
                            fgItemsNeu[i].PDOut.uiChannelWidth = 0;
                            fgItemsNeu[i].PDOut.uiChannelNbr = 0;
                            fgItemsNeu[i].PDIn.uiChannelNbr = 1;
                            _editor.Conditions.FuncGroups.Add(fgItemsNeu[i]);
                        }
                    }
                }
                ShowFunctionGroups();
                UpdateInputButtons();
            }
        }

        private void _btEditInput_Click(object sender, EventArgs e)
        {
            if (_multicheckInputs.SelectedItems.Count > 0)
            {

                // Same in-place edit as for outputs, but it zeroes the output width instead.
                FunctionGroupItem fItem = (FunctionGroupItem)_multicheckInputs.SelectedItems[0].Tag;
                DriveIDNSelect dlg = new DriveIDNSelect();
                dlg.LoadObjectDirectory(ConnectorEditorFrame.GetConnector(ConnectorId, false),true,0);
                dlg.SetFormData(fItem, false); //false for Input
                DialogResult res = dlg.ShowDialog(this);
                if (res == DialogResult.OK)
                {
                    if (SetProjectChange())
                    {
                        dlg.GetFormData(fItem);
                        fItem.PDOut.uiChannelWidth = 0;

                        ShowFunctionGroups();
                        UpdateInputButtons();
                    }
                }
            }
        }

        private void _btDeleteInput_Click(object sender, EventArgs e)
        {
            // Same confirm-then-remove flow as _btDeleteOutput_Click, applied to the input list.
            if (_multicheckInputs.SelectedItems.Count > 0)
            {
                if (SystemInstances.MessageService.Prompt(strings.DeleteLine, PromptChoice.YesNo, PromptResult.Yes, "DeleteLine", new object[0]) == PromptResult.Yes)
                {
                    if (SetProjectChange())
                    {
                        foreach (ListViewItem it in _multicheckInputs.SelectedItems)
                        {
                            FunctionGroupItem item = (FunctionGroupItem)it.Tag;
                            _editor.Conditions.FuncGroups.Remove(item);
                        }
                        ShowFunctionGroups();
                        UpdateInputButtons();
                    }
                }
            }
        }

        private void _multicheckOutputs_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter opens the editor for the first selected row. Handled is set so the list view
            // does not process the key further.
            if (e.KeyChar == '\r')
            {
                _btEditOutput_Click(sender, new EventArgs());
                e.Handled = true;
            }
        }

        private void _multicheckOutputs_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete goes through the same confirmation prompt as the Delete button. It is handled
            // on KeyUp because the Delete key produces no KeyPress character.
            if (e.KeyCode == Keys.Delete)
            {
                _btDeleteOutput_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Same Enter handling as _multicheckOutputs_KeyPress, for the input list.
        /// </summary>
        private void _multicheckInputs_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                _btEditInput_Click(sender, new EventArgs());
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same Delete-key handling as _multicheckOutputs_KeyUp, for the input list.
        /// </summary>
        private void _multicheckInputs_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                _btDeleteInput_Click(sender, new EventArgs());
            }
        }

        /// <summary>
        /// Selection changes keep the output Edit and Delete buttons in step with whether any row
        /// is selected.
        /// </summary>
        private void _multicheckOutputs_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateOutputButtons();       
        }

        /// <summary>
        /// Selection changes keep the input Edit and Delete buttons in step with whether any row is
        /// selected.
        /// </summary>
        private void _multicheckInputs_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateInputButtons();
        }
        #region IEditorPageAppearance Members

        /// <summary>
        /// Returns a constant key from Sercos3Constants that the editor framework uses to tell this
        /// page apart from the others.
        /// </summary>
        public string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIIMODULEREALTIMEDRIVEPAGE; }
        }

        #endregion

    }
}
