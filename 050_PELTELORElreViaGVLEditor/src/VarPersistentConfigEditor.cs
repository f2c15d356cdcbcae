/*
 * A WinForms editor view for a persistent-variable configuration object: the user picks an
 * application in a drop-down, edits that application's offset and size as text, and sees every
 * application's segment drawn as a coloured bar across the static area. All object access, parsing
 * and checks go through a VarPersistentConfigEditorModel created in SetObject, and Caption, Save
 * and the other model-backed members need that call first. Each text edit writes the new value
 * through the model, shows its error next to the field, re-checks all segments and rebuilds the
 * view. Painting reads the model on every Paint and Resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TabularDeclarationEditor;

using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.GVLEditor
{
    [TypeGuid("{11E59152-3CAB-4B8E-A3F1-CB16B21F67D5}")]
    public partial class VarPersistentConfigEditor : UserControl, IEditorView
    {
        /// <summary>
        /// Alpha for the segment fill colours, so each fill is partly transparent (192 of 255).
        /// </summary>
        private const int alphaValue = 192;
        private VarPersistentConfigEditorModel _model;

        /// <summary>
        /// Fill colours given to segments in list order, repeating after the last one.
        /// </summary>
        private System.Drawing.Color[] colors = new System.Drawing.Color[] {
                System.Drawing.Color.FromArgb(alphaValue, 221, 97, 74), //Orange-Red	DD614A
                System.Drawing.Color.FromArgb(alphaValue, 148, 174, 137), //Dark Green	94AE89
                System.Drawing.Color.FromArgb(alphaValue, 227, 222, 143), //Khaki Brown	E3DE8F
                System.Drawing.Color.FromArgb(alphaValue, 206, 231, 230), //Light Blue	CEE7E6
                System.Drawing.Color.FromArgb(alphaValue, 167, 212, 155), //Light Green	A7D49B
                System.Drawing.Color.FromArgb(alphaValue, 204, 199, 185), //Swampy Beige	CCC7B9
                System.Drawing.Color.FromArgb(alphaValue, 234, 249, 217), //Ant White	EAF9D9
            };

        private System.Drawing.Color bgColor = System.Drawing.Color.FromArgb(247, 247, 247); // F7F7F7
        private System.Drawing.Color textColor = System.Drawing.Color.FromArgb(51, 51, 51); // 333333

        /// <summary>
        /// Painting hooks are attached here, after InitializeComponent, so the panel redraws the
        /// segment bar on both Paint and Resize.
        /// </summary>
        public VarPersistentConfigEditor()
        {
            InitializeComponent();
            this._pSegments.Paint += new System.Windows.Forms.PaintEventHandler(this.RepaintSegmentation);
            this._pSegments.Resize += new System.EventHandler(RepaintSegmentation);
        }

        /// <summary>
        /// Clears the panel, then draws one rectangle per application segment with as much of the
        /// application name as fits inside it. Positions scale bytes to pixels: with a 400 px panel
        /// and a 1000-byte static area the scale is 0.4, so a segment at offset 250 with size 100
        /// is drawn at x = 100 with width 40. Does nothing until SetObject has created a model.
        /// </summary>
        private void RepaintSegmentation(object sender, EventArgs args)
        {
            if (_model == null)
            {
                return;
            }

            int availableSize = _model.Config.StaticAreaSize;
            double scale = (double)this._pSegments.Width / availableSize;

            int x = 0;
            int y = 0;
            int w = this._pSegments.Width;
            int h = this._pSegments.Height;
            // The whole panel is filled with the background first, so areas not covered by any
            // segment, and segments that have moved, show as background.
            using (var g = this._pSegments.CreateGraphics())
            {
                using (var backgroundBrush = new System.Drawing.SolidBrush(bgColor))
                {
                    g.FillRectangle(backgroundBrush, new System.Drawing.Rectangle(x, y, w, h));
                }
            }
            int j = 0;
            using (var font = new System.Drawing.Font(this._lbTitle.Font, System.Drawing.FontStyle.Regular))
            {
                using (var brush = new System.Drawing.SolidBrush(textColor))
                {
                    foreach (var segment in _model.GetSegmentsToDraw())
                    {
                        // The colour index is the segment's position in the drawing order modulo
                        // the palette length, so the eighth segment reuses the first colour.
                        var entryColor = colors[j % colors.Length];
                        j++;
                        using (var g = this._pSegments.CreateGraphics())
                        {
                            using (var fillingBrush = new System.Drawing.SolidBrush(entryColor))
                            {
                                x = (int)Math.Round(scale * segment.Offset);
                                w = (int)Math.Round(scale * segment.Size);
                                g.FillRectangle(fillingBrush, new System.Drawing.Rectangle(x, y, w, h));

                                string text = segment.Option.Name;

                                //probe text length in order to fit into rectangle
                                int textX = 0, textY = 0;
                                int c;
                                // Measures ever longer prefixes of the name and stops at the first
                                // prefix wider than the rectangle, so c ends as the count of
                                // characters that fit; if the whole name fits, c equals its
                                // length.
                                for (c = 0; c < text.Length; c++)
                                {
                                    var s = g.MeasureString(text.Substring(0, c + 1), font);
                                    textX = x + (int)Math.Round(((w - s.Width) * 0.5));
                                    textY = y + (int)Math.Round(((h - s.Height) * 0.5));
                                    if (textX < x
                                        || s.Width > w)
                                    {
                                        break;
                                    }
                                }

                                // Draws only the first c characters, which is an empty string when
                                // even the first character is too wide.
                                g.DrawString(text.Substring(0, c), font, brush, textX, textY, System.Drawing.StringFormat.GenericDefault);
                            }
                        }
                    }
                }
            }
        }

        #region IView Members

        public IEditor Editor
        {
            get { return this; }
        }

        /// <summary>
        /// Text marking and selection do not apply to this form, so these members do nothing and
        /// GetSelection reports position -1 with length 0.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        { }

        public void UnmarkAll(object tag)
        { }

        public void Select(long nPosition, int nLength)
        { }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1;
            nLength = 0;
        }

        /// <summary>
        /// Always reports the first position as earlier, whatever the arguments.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return -1;
        }

        #endregion IView Members

        #region IViewPane Members

        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The editor has no sub-panes, so an empty array is returned.
        /// </summary>
        public Control[] Panes
        {
            get
            {
                return new Control[] { };
            }
        }

        #endregion IViewPane Members

        #region IView Members

        public string Caption
        {
            get
            {
                return _model.Caption;
            }
        }

        #endregion IView Members

        #region IEditor Members

        public string Description
        {
            get
            {
                return Strings.VarPersistentConfigEditorDescription;
            }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.PersistentVarsConfig.ico"); }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// No standard commands are supported, so ExecuteStandardCommand below has nothing to run.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion IEditor Members

        #region IEditorView Members

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.MDI; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.MDI; }
        }

        public int ProjectHandle
        {
            get { return _model.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _model.ObjectGuid; }
        }

        /// <summary>
        /// Replaces any earlier model, fills the controls from the object, and then saves with
        /// commit so that any object the load opened for modification is written back and released.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _model = new VarPersistentConfigEditorModel(this, nProjectHandle, objectGuid);

            Reload();
            _model.Save(true);
        }

        /// <summary>
        /// Re-reads the application list, which also drops segments of applications no longer
        /// configured, then re-checks and redraws. Ignored before SetObject.
        /// </summary>
        public void Reload()
        {
            if (_model == null)
            {
                return;
            }

            _model.UpdateApplicationList();
            UpdateAndCheck();
        }

        public void Save(bool bCommit)
        {
            _model.Save(bCommit);
        }

        public IMetaObject GetObjectToRead()
        {
            return _model.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            return _model.GetObjectToModify();
        }

        #endregion IEditorView Members

        #region Overrides

        /// <summary>
        /// Two editors are equal when their models return the same object to read, compared by
        /// reference; GetHashCode uses the same object, so both need SetObject to have run.
        /// </summary>
        public override bool Equals(object obj)
        {
            VarPersistentConfigEditor other = obj as VarPersistentConfigEditor;
            if (other == null)
            {
                return false;
            }
            return other.GetObjectToRead() == this.GetObjectToRead();
        }

        public override int GetHashCode()
        {
            return this.GetObjectToRead().GetHashCode();
        }

        protected override void OnLoad(EventArgs e)
        {
        }

        #endregion Overrides

        /// <summary>
        /// Rebinds the drop-down to the model's current application list, reselects the model's
        /// chosen application and refreshes the text boxes and the segment bar.
        /// </summary>
        private void UpdateView()
        {
            //set data source for combobox
            _cbApplication.BeginUpdate();
            // The handler is detached while the data source is replaced, because rebinding moves
            // the selection on its own and the handler would write that selection back into the
            // model.
            _cbApplication.SelectedIndexChanged -= _cbApplication_SelectedIndexChanged;
            _cbApplication.DataSource = null;
            _cbApplication.DataSource = _model.Applications;
            _cbApplication.DisplayMember = "Name";
            _cbApplication.ValueMember = "Value";
            _cbApplication.SelectedIndexChanged += _cbApplication_SelectedIndexChanged;
            _cbApplication.EndUpdate();

            // Since the handler was detached during rebinding, it is called directly here to copy
            // the selected segment's offset and size into the text boxes.
            _cbApplication.SelectedItem = _model.SelectedApplicationOption;
            _cbApplication_SelectedIndexChanged(this, new EventArgs()); //update stuff around
            _pSegments.Refresh();
        }

        /// <summary>
        /// Makes the chosen application the model's selection and shows its stored offset and size
        /// text.
        /// </summary>
        private void _cbApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            _model.SelectedApplicationOption = _cbApplication.SelectedItem as ApplicationOption;
            _tbOffset.Text = _model.CurrentSegment.Offset;
            _tbSize.Text = _model.CurrentSegment.Size;
        }

        /// <summary>
        /// Runs the model's check over all segments, shows its message on the drop-down, and
        /// rebuilds the view.
        /// </summary>
        private void UpdateAndCheck()
        {
            string checkMessage;
            _model.CheckAndUpdate(out checkMessage);
            _errorProvider.SetError(_cbApplication, checkMessage);
            UpdateView();
        }

        /// <summary>
        /// Stores the typed text as the offset of the selected application, shows that field's own
        /// error, then re-checks all segments and rebuilds the view.
        /// </summary>
        private void _tbOffset_TextChanged(object sender, EventArgs e)
        {
            _model.SetOffset(_tbOffset.Text);

            string message;
            _model.CheckOffset(out message);
            _errorProvider.SetError(_tbOffset, message);
            UpdateAndCheck();
        }

        private void _tbSize_TextChanged(object sender, EventArgs e)
        {
            _model.SetSize(_tbSize.Text);
            string message;
            _model.CheckSize(out message);
            _errorProvider.SetError(_tbSize, message);
            UpdateAndCheck();
        }

        /// <summary>
        /// Opening the drop-down re-reads the configured applications, so newly added or removed
        /// applications show without a reload.
        /// </summary>
        private void _cbApplication_Click(object sender, EventArgs e)
        {
            _model.UpdateApplicationList();
            UpdateAndCheck();
        }

        /// <summary>
        /// Selects the application whose segment lies under the click, converting its bytes to
        /// pixels with the same scale as the painting.
        /// </summary>
        private void _pSegments_MouseClick(object sender, MouseEventArgs e)
        {
            int availableSize = _model.Config.StaticAreaSize;
            double scale = (double)this._pSegments.Width / availableSize;
            ConfigurationSegment selectedSegment = null;
            foreach (var entry in _model.GetSegmentsToDraw())
            {
                int x = (int)Math.Round(entry.Offset * scale);
                int nextX = x + (int)Math.Round(entry.Size * scale);
                // Both edges count as inside and the loop does not stop at a match, so on a shared
                // edge or where segments overlap, the one later in the list is chosen.
                if (e.X >= x
                    && e.X <= nextX)
                {
                    selectedSegment = entry;
                }
            }
            if (selectedSegment != null)
            {
                _model.SelectedApplicationOption = selectedSegment.Option;
                //update input fields etc.
                UpdateView();
            }
        }
    }
}
