/*
 * Builds an UpdateFrameParametersModel and shows it in a tree table, either for one visu given as
 * a project handle and guid, or for a set of changed frames given as parallel handle and guid
 * arrays. The user can edit values and copy or paste them, and on OK the model's Result is applied
 * to each listed visu inside one compound undo action. Each constructor stores its mode and
 * inputs, then calls InitializeComponent, UpdateModel and FillLabels in that order, because
 * UpdateModel assigns _ttv.Model and so needs the controls to exist. If building the model throws,
 * for example a nothing-to-do exception when the flag is set, the exception leaves the
 * constructor.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Diagnostics;

#endregion

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// This dialog is used for updating the frame parameters of a visu or for auto-updating visus while changing frame parameters.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_Visualization.chm::/visuUpdatingTheFrameParameters.htm")]
    public class UpdateFrameParametersDialog : Form
    {
        /// <summary>
        /// Passed to the model when UpdateModel builds it. UpdateModel runs only from the
        /// constructors, so changing the property afterwards does not affect the model already
        /// shown.
        /// </summary>
        private bool _bThrowNothingToDoException;
        /// <summary>
        /// Selects the construction mode: true means _mosUpdateVisu is used, and false means the
        /// two parallel arrays below are used.
        /// </summary>
        private bool _bUpdatingSingleVisu;
        private IMetaObjectStub _mosUpdateVisu;
        /// <summary>
        /// Parallel arrays: element i of the handles pairs with element i of the guids. The array
        /// constructor checks that their lengths are equal.
        /// </summary>
        private int[] _changedFramesProjectHandles;
        private Guid[] _changedFramesObjectGuids;

        private System.ComponentModel.IContainer components;
        private Button _btnOk;
        private Button _btnCancel;
        private TreeTableView _ttv;
        private Label _lblDescription;
        private LinkLabel _llCopy;
        private LinkLabel _llPaste;
        private Label _lblEmpty;
        private GroupBox groupBox1;
        private Label _lblEdited;
        private Label _lblOldValueCopied;
        private Label _lblNothingConfiguredYet;


        /// <summary>
        /// Creates a dialog that is responsible for updating the framereferences of visus.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdVisToUpdate"></param>
        /// <param name="bThrowNothingTodoException"></param>
        public UpdateFrameParametersDialog(int nProjectHandle, Guid gdVisToUpdate, bool bThrowNothingTodoException)
        {
            _bThrowNothingToDoException = bThrowNothingTodoException;
            _bUpdatingSingleVisu = true;
            _mosUpdateVisu = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdVisToUpdate);
            // The assert only exists in debug builds; in a release build a null stub fails when it
            // is dereferenced while the title is built.
            System.Diagnostics.Debug.Assert(_mosUpdateVisu != null);

            // Must run before Text is appended, so the suffix is added to the title applied from
            // resources, and before UpdateModel assigns the tree's model.
            InitializeComponent();

            Text += string.Format("<{0}>", SystemInstances.ObjectMgr.GetDottedFullName(_mosUpdateVisu.ProjectHandle, _mosUpdateVisu.ObjectGuid));

            UpdateModel();
            FillLabels();
        }


        /// <summary>
        /// Creates a dialog that is responsible for updating the framereferences of visus.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdVisToUpdate"></param>
        public UpdateFrameParametersDialog(int nProjectHandle, Guid gdVisToUpdate)
            :this(nProjectHandle, gdVisToUpdate, false)
        {
        }

        /// <summary>
        /// Creates a dialog that is responsible for updating the framereferences of visus.
        /// Should only be used for auto-updating chained visus.
        /// </summary>
        /// <param name="projectHandles"></param>
        /// <param name="gdChangedFrames"></param>
        public UpdateFrameParametersDialog(int[] projectHandles, Guid[] gdChangedFrames, bool bThrowNothingTodoException)
        {
            // All arguments are checked before any state is stored; for example, 3 handles with 2
            // guids throw ArgumentException.
            if (gdChangedFrames == null)
                throw new ArgumentNullException("gdChangedFrames");
            if (projectHandles == null)
                throw new ArgumentNullException("projectHandles");
            if (gdChangedFrames.Length != projectHandles.Length)
                throw new ArgumentException("Dimensions do not match", "gdChangedFrames, projectHandles");

            _bThrowNothingToDoException = bThrowNothingTodoException;
            _bUpdatingSingleVisu = false;
            // The arrays are stored by reference and are read once by UpdateModel during
            // construction.
            _changedFramesProjectHandles = projectHandles;
            _changedFramesObjectGuids = gdChangedFrames;

            InitializeComponent();

            UpdateModel();
            FillLabels();
        }

        /// <summary>
        /// Creates a dialog that is responsible for updating the framereferences of visus.
        /// Should only be used for auto-updating chained visus.
        /// </summary>
        /// <param name="gdChangedFrames"></param>
        public UpdateFrameParametersDialog(int[] projectHandles, Guid[] gdChangedFrames)
            : this(projectHandles, gdChangedFrames, false)
        {
        }

        /// <summary>
        /// If this flag is set and while the dialog data-model is filled there is nothing to update in this dialog
        /// an <see cref="UpdateFrameParametersNothingToDoException">UpdateFrameParametersNothingToDoException</see> will be thrown.
        /// </summary>
        /// <remarks>
        /// This can be used for auto-updating or-disabling.
        /// </remarks>
        public bool ThrowNothingTodoException
        {
            get
            {
                return _bThrowNothingToDoException;
            }
            set
            {
                _bThrowNothingToDoException = value;
            }
        }

        /// <summary>
        /// Picks the description text by mode and gives each legend label its colour from
        /// UpdateFrameParametersColors, replacing the white set in the designer code.
        /// </summary>
        private void FillLabels()
        {
            string strDesc;
            if (_bUpdatingSingleVisu)
            {
                strDesc = Strings.UpdateFrameParameters_CurrentVisu_Description;
            }
            else
            {
                strDesc = Strings.UpdateFrameParameters_Autoupdate_Description;
            }
            _lblDescription.Text = strDesc;

            _lblEmpty.BackColor = UpdateFrameParametersColors.NothingToDo;
            _lblOldValueCopied.BackColor = UpdateFrameParametersColors.OldValueCopied;
            _lblNothingConfiguredYet.BackColor = UpdateFrameParametersColors.NothingConfiguredYet;
            _lblEdited.BackColor = UpdateFrameParametersColors.ValueEdited;
        }

        private void UpdateFrameParametersDialog_Load(object sender, EventArgs e)
        {
        }

        #region Model building and updating

        /// <summary>
        /// Rebuilds the tree model for the current mode. BeginUpdate and EndUpdate bracket the work
        /// so the tree is not redrawn part way, and the finally block restores the cursor and ends
        /// the update even when the model constructor throws; the exception itself is not caught.
        /// </summary>
        private void UpdateModel()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                _ttv.BeginUpdate();
                if (_bUpdatingSingleVisu)
                {
                    _ttv.Model = new UpdateFrameParametersModel(_mosUpdateVisu, _bThrowNothingToDoException);
                }
                else
                {
                    List<IMetaObjectStub> changedFrames = new List<IMetaObjectStub>();
                    System.Diagnostics.Debug.Assert(_changedFramesObjectGuids.Length == _changedFramesProjectHandles.Length);
                    // Resolves each pair to a stub in index order; for example, handles {h, h}
                    // with guids {a, b} give two stubs in that order.
                    for (int index = 0; index < _changedFramesObjectGuids.Length; index++)
                    {
                        changedFrames.Add(SystemInstances.ObjectMgr.GetMetaObjectStub(_changedFramesProjectHandles[index], _changedFramesObjectGuids[index]));
                    }
                    _ttv.Model = new UpdateFrameParametersModel(changedFrames.ToArray(), _bThrowNothingToDoException);
                }
                // Expands every node so that all frames and variables are visible without manual
                // expanding.
                _ttv.ExpandAll();
            }
            finally
            {
                this.Cursor = Cursors.Default;
                _ttv.EndUpdate();
            }
        }

        #endregion

        /// <summary>
        /// Applies the updates and then closes. The button's DialogResult is OK, so a modal caller
        /// sees OK; a visu that fails is reported inside UpdateVisualization and does not stop the
        /// others.
        /// </summary>
        private void _btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                DoUpdates();
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            this.Close();
        }

        #region Updating Visus
        /// <summary>
        /// Runs every visu change inside one compound action of the primary project's undo manager,
        /// so the changes undo together. EndCompoundAction runs in the finally block even if a step
        /// throws, and the null check covers GetUndoManager failing before the action was begun.
        /// </summary>
        private void DoUpdates()
        {
            if (_ttv.Model != null && _ttv.Model is UpdateFrameParametersModel)
            {
                UpdateFrameParametersModel model = (UpdateFrameParametersModel)_ttv.Model;
                UpdateFrameParametersResultInformation resultInformation = model.Result;
                System.Diagnostics.Debug.Assert(resultInformation != null);

                IUndoManager udoMngr = null;
                try
                {
                    udoMngr = SystemInstances.ObjectMgr.GetUndoManager(SystemInstances.Engine.Projects.PrimaryProject.Handle);
                    udoMngr.BeginCompoundAction("Updating Changes to Visuinterfaces");

                    // UpdateVisualization catches its own exceptions, so one failing visu does not
                    // prevent later ones in the list from being updated.
                    foreach (UpdateFrameParametersResultInformation.VisuToChange visToChange in resultInformation.VisusToChange)
                    {
                        UpdateVisualization(visToChange);
                    }
                }
                finally
                {
                    if (udoMngr != null)
                    {
                        udoMngr.EndCompoundAction();
                    }
                }
            }
        }

        private void UpdateVisualization(UpdateFrameParametersResultInformation.VisuToChange visToUpdate)
        {
            // The undo manager used by DoUpdates belongs to the primary project, which is why each
            // visu is expected to live there.
            System.Diagnostics.Debug.Assert(visToUpdate.ProjectHandle == SystemInstances.Engine.Projects.PrimaryProject.Handle);

            Core.Objects.IMetaObject mo = null;
            bool bCommit = false;
            try
            {
                // The object taken for modification is handed back through SetObject in the
                // finally block; after a failure part way through its frames it is not committed.
                mo = SystemInstances.ObjectMgr.GetObjectToModify(visToUpdate.ProjectHandle, visToUpdate.ObjectGuid);
                IVisualObject vo = (IVisualObject)mo.Object;

                foreach (UpdateFrameParametersResultInformation.FrameToChange frameToChange in visToUpdate.FramesToChange)
                {
                    UpdateFrame(frameToChange, vo);
                }
                // Reached only when every UpdateFrame call returned normally; otherwise the
                // exception message is shown and SetObject hands the object back with bCommit
                // false.
                bCommit = true;
            }
            catch (Exception ex)
            {
                SystemInstances.MessageService.Error(ex.Message, "VisualEditor_UpdateFrameParameters_Error");
            }
            finally
            {
                if (mo != null)
                {
                    SystemInstances.ObjectMgr.SetObject(mo, bCommit, null);
                }
            }
        }

        /// <summary>
        /// Finds the frame element by its identification and silently skips it if it no longer
        /// exists. It then collects the description tree's type nodes that carry the
        /// FrameReferences attribute, applies each instance update against them, and refreshes the
        /// frame's type information after every single instance.
        /// </summary>
        private void UpdateFrame(UpdateFrameParametersResultInformation.FrameToChange frameToUpdate, IVisualObject vo)
        {
            IVisualElem elemFrame = GetVisualElement(vo, frameToUpdate.ElementIdentification);

            if (elemFrame != null)
            {
                IVisualElem frame = elemFrame;
                ITypeNodeTree tntFrame = frame.DescriptionTree;

                ITypeNode[] tnFrameRefs = Utilities.FindTypeNodesByAttribute(tntFrame, "FrameReferences");
                System.Diagnostics.Debug.Assert(tnFrameRefs != null);

                foreach (UpdateFrameParametersResultInformation.VisuInstanceInfo instInfo in frameToUpdate.VisuInstancesToUpdate)
                {
                    UpdateVisuInstance(instInfo, tnFrameRefs, frame);
                    frame.Update(VisualUpdateFlags.TypeInformation);
                }
            }
        }

        private IVisualElem GetVisualElement(IVisualObject vo, Guid gdIdentification)
        {
            // Linear search over the flat element list; the first match wins and null means no
            // element has that identification.
            foreach (IVisualElem ele in Utilities.GetElementListFlatIfPossible(vo))
            {
                if (ele.Identification == gdIdentification)
                {
                    return ele;
                }
            }
            return null;
        }

        /// <summary>
        /// InstanceIndex picks one of the visualization nodes found under the FrameReferences
        /// nodes. An index at or past the end, or a node that is not an IVisualizationNode2, leaves
        /// the frame unchanged; for example, with 2 nodes an index of 2 is skipped.
        /// </summary>
        private void UpdateVisuInstance(UpdateFrameParametersResultInformation.VisuInstanceInfo instInfo, ITypeNode[] tnFrameRefs, IVisualElem frameElem)
        {
            IVisualizationNode2 visuNodeToChange = null;

            IVisualizationNode[] allVisuNodes = UpdateFrameUtils.FindAllVisualizationNodes(tnFrameRefs);
            if (instInfo.InstanceIndex < allVisuNodes.Length)
            {
                visuNodeToChange = allVisuNodes[instInfo.InstanceIndex] as IVisualizationNode2;
            }
            if (visuNodeToChange != null)
            {
                visuNodeToChange.UpdateChildren(instInfo.VisuInstanceNode, frameElem);
            }
        }
        #endregion


        #region Copy/Paste stuff
        private void _llCopy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CopySelectedNodeValue();
        }

        private void _llPaste_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            PasteToSelectedNodeValue();
        }
        
        /// <summary>
        /// Only the first selected node is used, and the cast relies on every model node deriving
        /// from UpdateFrameParametersNodeBase. A null or empty value leaves the clipboard
        /// untouched.
        /// </summary>
        private void CopySelectedNodeValue()
        {
            if (_ttv.SelectedNodes.Count > 0)
            {
                TreeTableViewNode ttvNode = _ttv.SelectedNodes[0];
                UpdateFrameParametersNodeBase node = (UpdateFrameParametersNodeBase)_ttv.GetModelNode(ttvNode);
                string strValue = node.VariableValue;
                if (strValue != null && strValue != string.Empty)
                {
                    System.Windows.Forms.Clipboard.SetText(strValue);
                }
            }
        }

        /// <summary>
        /// Writes clipboard text into the first selected node through its VariableValue setter, but
        /// only if the node reports itself editable; other nodes are left unchanged.
        /// </summary>
        private void PasteToSelectedNodeValue()
        {
            if (_ttv.SelectedNodes.Count > 0)
            {
                string strValue = System.Windows.Forms.Clipboard.GetText();
                if (strValue != null)
                {
                    TreeTableViewNode ttvNode = _ttv.SelectedNodes[0];
                    UpdateFrameParametersNodeBase node = (UpdateFrameParametersNodeBase)_ttv.GetModelNode(ttvNode);
                    if (node.NodeEditable)
                    {
                        node.VariableValue = strValue;
                    }
                }
            }
        }

        /// <summary>
        /// Ctrl+C and Ctrl+V on the tree do the same as the copy and paste links; all other keys
        /// fall through untouched, and e.Handled is not set.
        /// </summary>
        private void _ttv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                if (e.KeyCode == Keys.C)
                {
                    CopySelectedNodeValue();
                    return;
                }
                else if (e.KeyCode == Keys.V)
                {
                    PasteToSelectedNodeValue();
                    return;
                }
            }
        }
        #endregion

        #region Designer code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the form's resources. _btnOk is the AcceptButton and
        /// _btnCancel the CancelButton; Cancel closes with DialogResult.Cancel without running
        /// DoUpdates.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateFrameParametersDialog));
            this._btnOk = new Button();
            this._btnCancel = new Button();
            this._ttv = new TreeTableView();
            this._lblDescription = new Label();
            this._llCopy = new LinkLabel();
            this._llPaste = new LinkLabel();
            this._lblEmpty = new Label();
            this.groupBox1 = new GroupBox();
            this._lblNothingConfiguredYet = new Label();
            this._lblEdited = new Label();
            this._lblOldValueCopied = new Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new EventHandler(this._btnOk_Click);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _ttv
            // 
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.BackColor = System.Drawing.SystemColors.Window;
            this._ttv.BorderStyle = BorderStyle.Fixed3D;
            this._ttv.DoNotShrinkColumnsAutomatically = true;
            this._ttv.GridLines = true;
            this._ttv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttv.HideSelection = true;
            this._ttv.ImmediateEdit = true;
            this._ttv.Indent = 20;
            this._ttv.KeepColumnWidthsAdjusted = true;
            this._ttv.Model = null;
            this._ttv.MultiSelect = false;
            this._ttv.Name = "_ttv";
            this._ttv.OpenEditOnDblClk = false;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = true;
            this._ttv.ShowPlusMinus = true;
            this._ttv.ShowRootLines = true;
            this._ttv.KeyDown += new KeyEventHandler(this._ttv_KeyDown);
            // 
            // _lblDescription
            // 
            resources.ApplyResources(this._lblDescription, "_lblDescription");
            this._lblDescription.BackColor = System.Drawing.SystemColors.Control;
            this._lblDescription.Name = "_lblDescription";
            // 
            // _llCopy
            // 
            resources.ApplyResources(this._llCopy, "_llCopy");
            this._llCopy.Name = "_llCopy";
            this._llCopy.TabStop = true;
            this._llCopy.LinkClicked += new LinkLabelLinkClickedEventHandler(this._llCopy_LinkClicked);
            // 
            // _llPaste
            // 
            resources.ApplyResources(this._llPaste, "_llPaste");
            this._llPaste.Name = "_llPaste";
            this._llPaste.TabStop = true;
            this._llPaste.LinkClicked += new LinkLabelLinkClickedEventHandler(this._llPaste_LinkClicked);
            // 
            // _lblEmpty
            // 
            resources.ApplyResources(this._lblEmpty, "_lblEmpty");
            this._lblEmpty.BackColor = System.Drawing.Color.White;
            this._lblEmpty.Name = "_lblEmpty";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._lblNothingConfiguredYet);
            this.groupBox1.Controls.Add(this._lblEdited);
            this.groupBox1.Controls.Add(this._lblOldValueCopied);
            this.groupBox1.Controls.Add(this._lblEmpty);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _lblNothingConfiguredYet
            // 
            resources.ApplyResources(this._lblNothingConfiguredYet, "_lblNothingConfiguredYet");
            this._lblNothingConfiguredYet.BackColor = System.Drawing.Color.White;
            this._lblNothingConfiguredYet.Name = "_lblNothingConfiguredYet";
            // 
            // _lblEdited
            // 
            resources.ApplyResources(this._lblEdited, "_lblEdited");
            this._lblEdited.BackColor = System.Drawing.Color.White;
            this._lblEdited.Name = "_lblEdited";
            // 
            // _lblOldValueCopied
            // 
            resources.ApplyResources(this._lblOldValueCopied, "_lblOldValueCopied");
            this._lblOldValueCopied.BackColor = System.Drawing.Color.White;
            this._lblOldValueCopied.Name = "_lblOldValueCopied";
            // 
            // UpdateFrameParametersDialog
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._llPaste);
            this.Controls.Add(this._llCopy);
            this.Controls.Add(this._lblDescription);
            this.Controls.Add(this._ttv);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UpdateFrameParametersDialog";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.UpdateFrameParametersDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
