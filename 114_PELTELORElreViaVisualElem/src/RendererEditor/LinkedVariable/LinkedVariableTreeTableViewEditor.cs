/*
 * Edits a linked-variable property in the tree table view through a panel. The panel holds a
 * single-line IEC text editor with input assistance and a "..." button. It also holds a link
 * button, unless the value is one of the two toggle/tap placeholders. BeginEdit builds the panel,
 * saves the value from before the edit and tags the panel with a flag wrapper; clicking the link
 * button sets that flag and moves focus away from the panel. AcceptEdit then reads the flag: if it
 * is set, it runs the storage format updaters and returns a placeholder value, otherwise it
 * returns the editor's text.
 */
using System;
using System.Resources;

using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.ObjectManagerUtilities;

using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.IECTextEditor;

using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.LinkedVariable
{
    internal sealed class LinkedVariableTreeTableViewEditor : InputAssistantTextBoxTreeTableViewEditor
    {
        private Guid _gdObject;
        private int  _nProjectHandle;
        /// <summary>
        /// Value from before the edit, saved by BeginEdit. AcceptEdit returns it when the link flag
        /// is set but neither updater reports a change. The factory shares one instance, so this
        /// holds the value of the edit begun most recently.
        /// </summary>
        private String _stOldText;

        #region Constructor/Destructor
        internal LinkedVariableTreeTableViewEditor(int nProjectHandle, Guid gdOwningObject, IInputAssistantCategory[] inputAssistantCategories)
            :
            base(nProjectHandle, gdOwningObject, inputAssistantCategories)
        {
            _gdObject   = gdOwningObject;
            _nProjectHandle = nProjectHandle;
        }
        #endregion Constructor/Destructor

        /// <summary>
        /// Returns null when the control's tag is not the wrapper made in BeginEdit, or when the
        /// panel's first child cannot be cast to the editor interface.
        /// </summary>
        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            String stText = null;
            EditedObjectWrapper wrapper = control.Tag as EditedObjectWrapper;
            if (null != wrapper)
            {
                // The inverted updater is tried first. If it reports an update, the fixed GUID
                // string is returned and the non-inverted updater is never called.
                if (wrapper.UseLinkedVariablesPlaceholderValue)
                {
                    // update storage format if necessary, only then use the placeholder value
                    if (ToogleTapInvertedLinkStorageFormatUpdater.UpdateStorageFormatIfNeccesario(_nProjectHandle, _gdObject))
                    {
                        stText = "{D139B76C-DEC6-4DCA-8E27-475A24B5E5C5}";
                    }
                    else if (ToogleTapLinkStorageFormatUpdater.UpdateStorageFormatIfNeccesario(_nProjectHandle, _gdObject))
                    {
                        stText = "<toggle/tap variable>";
                    }
                    else
                    {
                        stText = _stOldText;
                    }
                }
                else
                {
                    // The editor's control is the first child that BeginEdit adds to the panel, so
                    // it sits at index 0.
                    ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
                    if (null != editor)
                    {
                        stText = editor.Text;
                    }
                }
            }
            return stText;
        }

        public override Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (null == nodeDescription)
                throw new ArgumentNullException("nodeDescription");

            // Convert.ToString turns a null value into an empty string, which counts as a linked
            // variable below.
            _stOldText = Convert.ToString(nodeDescription.Value);
            
            // The flag is true for any value other than the two placeholders. Only then is the
            // link button added, and it takes 24 pixels of width.
            bool bIsLinkedVariable         = !"<toggle/tap variable>".Equals(_stOldText) 
                                          && !"<NOT toggle/tap variable>".Equals(_stOldText);
            int  iLinkButtonWidth          = bIsLinkedVariable ? 24 : 0;   

            Panel editorPanel    = new System.Windows.Forms.Panel();

            editorPanel.Bounds            = nodeDescription.Bounds;
            editorPanel.GotFocus += new EventHandler(OnEditorPanelGotFocus);
            
            Button button                 = new System.Windows.Forms.Button();
            button.FlatStyle              = System.Windows.Forms.FlatStyle.Standard;
            button.Text                   = "...";
            button.Size                   = new System.Drawing.Size(24, editorPanel.Bounds.Height); 
            // With a panel 200 wide and the link button shown, the "..." button sits at
            // 200-24-24-4=148, the link button at 200-24-2=174, and the editor spans 0..148.
            // Without the link button, the "..." button sits at 172 and the editor is 172 wide.
            button.Location               = new System.Drawing.Point(editorPanel.Bounds.Width - button.Size.Width - iLinkButtonWidth - 4, 0);
            button.Font                   = nodeDescription.Font;
            button.Click                 += new EventHandler(OnButtonClick);

            Button linkButton             = null;
            if (bIsLinkedVariable)
            {
                linkButton                    = new System.Windows.Forms.Button();
                linkButton.FlatStyle          = System.Windows.Forms.FlatStyle.Standard;
                linkButton.BackgroundImage    = APEnvironment.Engine.ResourceManager.GetBitmap(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.LinkedVariable.ico");
                linkButton.BackgroundImageLayout = ImageLayout.Stretch;
                linkButton.Size               = new System.Drawing.Size(24, editorPanel.Bounds.Height);
                linkButton.Location           = new System.Drawing.Point(editorPanel.Bounds.Width - button.Size.Width - 2, 0);
                linkButton.Font               = nodeDescription.Font;
                linkButton.Click             += new EventHandler(LinkButton_Click);
            }

            ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
			editor.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
            editor.BackColor              = nodeDescription.BackColor;
            editor.Bounds                 = new System.Drawing.Rectangle(0, 0, editorPanel.Bounds.Width - button.Bounds.Width - iLinkButtonWidth - 4, editorPanel.Bounds.Height);
            editor.Font                   = nodeDescription.Font;
            editor.ForeColor              = nodeDescription.ForeColor;
            // If editing starts with a typed character, the editor holds just that character and
            // the caret goes after it. Otherwise it holds the old text, fully selected.
            editor.Text                   = cImmediate == 0 ? _stOldText == null ? String.Empty : _stOldText : cImmediate.ToString();

            // The flag is copied into this shared editor by the factory on each
            // CreatePropertyViewEditor call, so it picks which IntelliSense callback the new
            // editor gets.
            if (_bSupportIndexPlaceholder)
            {
                editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallbackIndex);
            }
            else
            {
                editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
            }
            _editor = editor;

            if (cImmediate == 0)
            {
                editor.SelectAll();
            }
            else
            {
                editor.Select(1, 0);
            }


            // The wrapper starts with the flag false. Only LinkButton_Click sets it, so AcceptEdit
            // returns the typed text unless the link button was clicked.
            editorPanel.Tag = new EditedObjectWrapper();
            button.Tag      = editor;
            if (bIsLinkedVariable)
            {
                linkButton.Tag  = editorPanel;
            }    

            // The order of adding matters: the editor control must be child 0, because AcceptEdit
            // and OnEditorPanelGotFocus both look it up by index 0.
            editorPanel.Controls.Add(editor.Control);
            editorPanel.Controls.Add(button);
            if (bIsLinkedVariable)
            {
                editorPanel.Controls.Add(linkButton);
            }
            return editorPanel;
        }
        /// <summary>
        /// Passes focus from the panel on to the text editor inside it.
        /// </summary>
        private void OnEditorPanelGotFocus(object sender, EventArgs e)
        {
            Panel editorPanel = sender as Control as Panel;
            if (null != editorPanel)
            {
                ISingleLineIECTextEditor editor = editorPanel.Controls[0] as ISingleLineIECTextEditor;
                if (null != editor)
                {
                    editor.Control.Focus();
                }
            }
        }
        /// <summary>
        /// The link button's tag is the panel. The button marks the panel's wrapper and then
        /// focuses the panel's parent, which takes focus away from the edit panel.
        /// </summary>
        private void LinkButton_Click(object sender, EventArgs e)
        {
            Control linkButton = sender as Control;
            if (null != linkButton)
            {
                Panel panel = linkButton.Tag as Panel;
                if (null != panel)
                {
                    EditedObjectWrapper wrapper = panel.Tag as EditedObjectWrapper;
                    if (null != wrapper)
                    {
                        wrapper.UseLinkedVariablesPlaceholderValue = true;
                        if(null != linkButton.Parent.Parent)
                        {
                            linkButton.Parent.Parent.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A mutable flag holder kept in the panel's tag. It lets the link button's click handler
        /// tell AcceptEdit that the placeholder path is wanted.
        /// </summary>
        private class EditedObjectWrapper
        {
            private bool _bUseLinkedVariablesPlaceholderValue;
            internal bool UseLinkedVariablesPlaceholderValue
            {
                get
                {
                    return _bUseLinkedVariablesPlaceholderValue;
                }
                set
                {
                    _bUseLinkedVariablesPlaceholderValue = value;
                }
            }
        }
    }
}
