/*
 * Supplies property-view support for a value that names a visual element instance on the same
 * visual object: an input-assistant category and its items, a cell renderer, a text editor with a
 * "..." button, and factories for the last two. CollectItems is the shared core. It asks
 * VisualElementDescription for the element types in the active profile that implement a given
 * interface, then keeps the requesting object's elements whose type is in that set. The renderer
 * calls it on each paint to pick an icon. The editor offers it in the text editor's completion
 * list, in its category list and in the dialog opened by the button. That dialog also has a
 * variables category whose filter callback walks type signatures and base types, accepting only
 * variables whose type implements the same interface.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.AttachedElementInstance
{
    /// <summary>
    /// Category listing the visual element instances of one object; the interface name fixed at
    /// construction decides which element types qualify.
    /// </summary>
    public class AttachedElementInstanceInputAssistantCategory: IInputAssistantCategory
    {
        private string _stInterfaceToImplement;
        /// <summary>
        /// Starts as the localized resource text; the Name setter can replace it for this instance.
        /// </summary>
        private string m_stName = Strings.VisuElementInstances;

        internal AttachedElementInstanceInputAssistantCategory(string stInterfaceToImplement)
        {
            _stInterfaceToImplement = stInterfaceToImplement;
        }

        /// <summary>
        /// The structured-view flag is ignored, in line with EnableStructuredView reporting false;
        /// items come from CollectItems for the given project and object.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            return CollectItems(nProjectHandle, objectGuid, _stInterfaceToImplement);
        }

        #region IInputAssistantCategory Members

        public string Name
        {
            get
            {
                return m_stName;
            }
            set
            {
                m_stName = value;
            }
        }

        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns the instances on the requesting object whose element type implements
        /// stInterfaceToImplement, in the order of the object's element list. The result is never
        /// null. Example: with types A and B implementing the interface and elements x:A, y:C, z:b,
        /// the result is x and z, because type names match case-insensitively.
        /// </summary>
        internal static AttachedElementInstanceInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdRequestingObj, string stInterfaceToImplement)
        {
            AttachedElementInstanceInputAssistantItem[] visuElemInstanceItems = null;
            Guid guidEmpty = Guid.Empty;
            // An empty Guid means there is no requesting object, so nothing is looked up and an
            // empty array is returned.
            if (guidEmpty.Equals(gdRequestingObj))
            {
                visuElemInstanceItems = new AttachedElementInstanceInputAssistantItem[0];
            }
            else
            {
                //search for the VisualObject
                IMetaObject visuObject = APEnvironment.ObjectMgr.GetObjectToRead(nRequestingProjHandle, gdRequestingObj);
				ICollection<VisualElementDescription> visualElementDescriptions = VisualElementDescription.GetVisualElementsImplementingInterface(stInterfaceToImplement);
				// Keyed case-insensitively by IEC type name; Dictionary.Add throws
				// ArgumentException if two descriptions share a type name under that comparison.
				Dictionary<string, VisualElementDescription> dictionary = new Dictionary<string, VisualElementDescription>(StringComparer.OrdinalIgnoreCase);
				foreach (VisualElementDescription visElemDescr in visualElementDescriptions)
                {
					dictionary.Add(visElemDescr.IECTypeName, visElemDescr);
                }

				List<AttachedElementInstanceInputAssistantItem> cINuts = new List<AttachedElementInstanceInputAssistantItem>();
                // A missing object, or one holding something other than an IVisualObject, leaves
                // the list empty, giving an empty array.
                if (null != visuObject && visuObject.Object is IVisualObject)
                {
                    IVisualObject thisVisuObject = (IVisualObject)visuObject.Object;
                    IVisualElemList visuElementList = thisVisuObject.VisualElemList;
                    foreach (IVisualElem visuElement in visuElementList)
                    {
						VisualElementDescription visElemDescr = null;
						// Elements whose type is not among the implementing types are skipped.
						if (dictionary.TryGetValue(visuElement.TypeName, out visElemDescr))
                        {
							cINuts.Add(new AttachedElementInstanceInputAssistantItem(visuElement.InstanceName, visElemDescr));
                        }
                    }
                }
				visuElemInstanceItems = new AttachedElementInstanceInputAssistantItem[cINuts.Count];
				cINuts.CopyTo(visuElemInstanceItems);
            }
            return visuElemInstanceItems;
        }
    }


    /// <summary>
    /// One selectable leaf entry: an instance name plus the description of its element type, which
    /// supplies the icon and the display name for the HTML text. Name and QualifiedName both return
    /// the instance name.
    /// </summary>
    internal sealed class AttachedElementInstanceInputAssistantItem : IInputAssistantItem
    {
        #region fields

        private string _stInstanceName = String.Empty;
        private VisualElementDescription _visualElementDescription = null;

        #endregion

        #region constructor

        internal AttachedElementInstanceInputAssistantItem(string stInstanceName, VisualElementDescription visualElementDescription)
        {
            _stInstanceName = stInstanceName;
            _visualElementDescription = visualElementDescription;
        }

        #endregion

        #region properties

        public bool Selectable
        {
            get
            {
                return true;
            }
        }

        public string HtmlDocumentation
        {
            get
            {
                // The resource text is used as a composite format string with the element type's
                // display name as argument 0, wrapped in a small HTML body in a Tahoma/Arial font.
                return String.Format("<html><body><font face='Tahoma, Arial' size='-1'>"+Strings.AttachedVisuElementHtmlDocu_Text+"</font></body></html>",
                                     _visualElementDescription.DisplayName);
            }
        }

        #endregion 	properties

        #region methods

        /// <summary>
        /// Returns null because the item has no child items.
        /// </summary>
        public IInputAssistantItem[] GetItems()
        {
            return null;
        }

        #endregion

        #region IInputAssistantItem Members

        public string Name
        {
            get
            {
                return _stInstanceName;
            }
        }

        public string Type
        {
            get
            {
                return null;
            }
        }

        public Icon Icon
        {
            get
            {
                return _visualElementDescription.Icon;
            }
        }

        public string QualifiedName
        {
            get
            {
                return _stInstanceName;
            }
        }

        #endregion
    }

    /// <summary>
    /// Draws a property cell as an icon followed by text shortened with "..." to fit. The project,
    /// owning object and interface name are fixed at construction and feed CollectItems on every
    /// DrawCell call.
    /// </summary>
    internal sealed class AttachedElementInstanceRenderer : IPropertyViewRenderer
    {
        private Icon _iconAttachedFunctionBlockInstance;
        private int _nProjectHandle;
        private Guid _owningObjectGuid;
        private string _stInterfaceToImplement;

        internal AttachedElementInstanceRenderer(int nProjectHandle, Guid owningObjectGuid, string stInterfaceToImplement)
        {
            // Fallback icon, drawn for a string value that matches no instance of the owning
            // object.
            _iconAttachedFunctionBlockInstance = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
            _nProjectHandle = nProjectHandle;
            _owningObjectGuid = owningObjectGuid;
            _stInterfaceToImplement = stInterfaceToImplement;
        }

        #region IPropertyViewRenderer Members

        public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            // Nothing is drawn for a null value or for one whose text is empty.
            if (null != nodeDescription.Value)
            {
                string stText = nodeDescription.Value.ToString();
                if (!String.IsNullOrEmpty(stText))
                {
                    Rectangle rect = nodeDescription.Bounds;
                    // Collected anew on each paint, so the icon follows the object's current
                    // elements.
                    AttachedElementInstanceInputAssistantItem[] visuElemInstanceItems = AttachedElementInstanceInputAssistantCategory.CollectItems(_nProjectHandle, _owningObjectGuid, _stInterfaceToImplement);

                    Icon cellIcon = null;
					// Icons are chosen only for string values; for any other value type cellIcon
					// stays null and the text uses the full cell bounds.
					string stValue = nodeDescription.Value as string;
                    if (null != stValue)
                    {
                        bool bFound = false;
                        if (null != visuElemInstanceItems)
                        {
                            // Linear search using case-sensitive Equals, stopping at the first
                            // match. A match whose description has no icon leaves cellIcon null,
                            // so no icon is drawn and the fallback is not used.
                            for (int i = 0; i < visuElemInstanceItems.Length && !bFound; ++i)
                            {
                                bFound = visuElemInstanceItems[i].Name.Equals(stValue);
                                if (bFound)
                                {
                                    cellIcon = visuElemInstanceItems[i].Icon;
                                }
                            }
                        }
                        if (!bFound)
                        {
                            cellIcon = _iconAttachedFunctionBlockInstance;
                        }
                    }
                    if (null != cellIcon)
                    {
                        // The icon sits 1 pixel in from the top-left corner at its natural size.
                        // The text rectangle starts 2 pixels right of the icon, moves 2 pixels
                        // down and loses the same width. Example: a 16-pixel icon in a cell at
                        // X=100, width 150, puts the text at X=118 with width 132.
                        Rectangle rcIcon = nodeDescription.Bounds;
                        rcIcon.X += 1;
                        rcIcon.Y += 1;
                        rcIcon.Width = cellIcon.Width;
                        rcIcon.Height = cellIcon.Height;
                        g.DrawIcon(cellIcon, rcIcon);
                        rect.X += cellIcon.Width + 2;
                        rect.Y += 2;
                        rect.Width -= cellIcon.Width + 2;
                    }

                    stText = GetTruncatedText(stText, rect.Width, nodeDescription.Font);
                    using (SolidBrush brush = new SolidBrush(nodeDescription.ForeColor))
                        g.DrawString(stText, nodeDescription.Font, brush, rect);
                }
            }
        }

        public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return nodeDescription.Bounds;
        }

        public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
        {
            return (nodeDescription.Bounds.Width);
        }

        /// <summary>
        /// Null becomes an empty string and any other value uses ToString, with no icon or
        /// truncation.
        /// </summary>
        public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            if (null == nodeDescription.Value)
                return String.Empty;
            return nodeDescription.Value.ToString();
        }

        #endregion

        /// <summary>
        /// Shortens text to fit iColWidth pixels as measured by TextRenderer with the given font;
        /// text that already fits is returned unchanged. Otherwise "..." is appended, and
        /// characters are removed one at a time from the end of the original text, just before the
        /// dots, with a new measurement after each removal. Example: "ABCDEF" becomes "ABCDE...",
        /// then "ABCD...", and so on until it fits. If no characters remain, the result is "...".
        /// </summary>
        internal string GetTruncatedText(string stText, int iColWidth, Font font)
        {
            int iTextWidth = TextRenderer.MeasureText(stText, font).Width;
            if (iTextWidth > iColWidth)
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(stText).Append("...");
                int iCount = stText.Length - 1;
                while (iTextWidth > iColWidth && iCount >= 0)
                {
                    sb.Remove(iCount, 1);
                    stText = sb.ToString();
                    iTextWidth = TextRenderer.MeasureText(stText, font).Width;
                    iCount--;
                }
                
            }
            return stText;
        }
    }

    /// <summary>
    /// Builds one renderer up front and returns that same instance for every Guid, so all cells
    /// share its project, object and interface settings.
    /// </summary>
    internal sealed class AttachedElementInstanceRendererFactory : IPropertyViewRendererFactory
    {
        private AttachedElementInstanceRenderer _renderer = null;

        internal AttachedElementInstanceRendererFactory(int nProjectHandle, Guid owningObjectGuid, string stInterfaceToImplement)
        {
            _renderer = new AttachedElementInstanceRenderer(nProjectHandle, owningObjectGuid, stInterfaceToImplement);
        }

        #region IPropertyViewRendererFactory Members

        public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
        {
            return _renderer;
        }

        #endregion
    }

    /// <summary>
    /// Returns the one editor built at construction for every Guid, so its signature cache is
    /// shared by all edits made through this factory.
    /// </summary>
    internal sealed class InputAssistantAttachedElementInstanceEditorFactory : IPropertyViewEditorFactory
    {
        InputAssistantAttachedElementInstanceTreeTableViewEditor _editor = null;
        public InputAssistantAttachedElementInstanceEditorFactory(int nProjectHandle, Guid owningObjectGuid, string stInterfaceToImplement)
        {
            _editor = new InputAssistantAttachedElementInstanceTreeTableViewEditor(nProjectHandle, owningObjectGuid, stInterfaceToImplement);
        }

        #region IPropertyViewEditorFactory Members

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;
        }

        #endregion
    }

    /// <summary>
    /// Edits the value in a single-line IEC text editor inside a panel, with a "..." button that
    /// opens the input assistant. The panel holds the text editor at index 0 and the button at
    /// index 1, and its Tag carries the value being edited. AcceptEdit, the position methods, the
    /// focus handler and PerformButtonClick all rely on that layout.
    /// </summary>
    internal class InputAssistantAttachedElementInstanceTreeTableViewEditor : IPropertyViewEditor3, IPropertyViewEditor2, IPropertyViewEditor, IInputAssistantTarget
    {
        Guid _gdObject;
        int _nProjectHandle;
        private string _stInterfaceToImplement;
        /// <summary>
        /// Case-insensitive cache of precompiled signatures by original name. The variable filter
        /// callback fills it lazily, and PerformButtonClick clears it before each dialog.
        /// </summary>
        private Dictionary<string, ISignature> _signatures;

        internal InputAssistantAttachedElementInstanceTreeTableViewEditor(int nProjectHandle, Guid objectGuid, string stInterfaceToImplement)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _stInterfaceToImplement = stInterfaceToImplement;
        }

        #region IPropertyViewEditor Members

        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (null == nodeDescription)
            {
                throw new ArgumentNullException("nodeDescription");
            }

            object value = nodeDescription.Value;

            Panel panelRoot = new Panel();
            panelRoot.Bounds = nodeDescription.Bounds;
			// Focus landing on the panel is passed on to the text editor.
			panelRoot.GotFocus += new EventHandler(OnPanelGotFocus);

            Button btn = new Button();
            btn.FlatStyle = FlatStyle.Standard;
            btn.Text = "...";
            // The button is 24 pixels wide, full cell height, at the right edge, and the text
            // editor takes the rest of the width. Example: a 200-pixel cell leaves 176 pixels for
            // the editor.
            btn.Size = new Size(24, panelRoot.Bounds.Height);
            btn.Location = new Point(panelRoot.Bounds.Width - btn.Size.Width, 0);
            btn.Font = nodeDescription.Font;
            btn.Click += new EventHandler(OnButtonClick);

            //create INUd text editor
            ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
            editor.InputAssistantCategories = GetInputAssistantCategories();
            editor.BackColor = nodeDescription.BackColor;
            editor.Bounds = new Rectangle(0, 0, panelRoot.Bounds.Width - btn.Bounds.Width, panelRoot.Bounds.Height);
			editor.Font = nodeDescription.Font;
            editor.ForeColor = nodeDescription.ForeColor;
            editor.Text = string.Empty;
            // '\0' means editing started without a typed key, so the current value is shown and
            // fully selected. Otherwise the typed character replaces the text and the caret goes
            // after it.
            if (cImmediate == '\0')
            {
                if (value != null)
                {
                    editor.Text = value.ToString();
                }
            }
            else
            {
                editor.Text = cImmediate.ToString();
            }
            editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
            if (cImmediate == '\0')
            {
                editor.SelectAll();
            }
            else
            {
                editor.Select(1, 0);
            }

            // The panel's Tag keeps the original value for AcceptEdit and PerformButtonClick, and
            // the button's Tag points back to the panel. Adding the editor before the button puts
            // it at Controls[0].
            panelRoot.Tag = value;
            btn.Tag = panelRoot;
            panelRoot.Controls.Add(editor.Control);
            panelRoot.Controls.Add(btn);

            return panelRoot;
        }

        /// <summary>
        /// Returns the edited text only when the panel's Tag, which holds the original value or the
        /// text last picked in the dialog, is a string. A null or non-string original gives null.
        /// </summary>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            string stOldValue = control.Tag as string;
            ISingleLineIECTextEditor txtEditor = control.Controls[0] as ISingleLineIECTextEditor;

            if (null != stOldValue && null != txtEditor)
            {
                return txtEditor.Text;
            }
            return null;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }

        #endregion

        #region IPropertyViewEditor2 Members

        /// <summary>
        /// The long offset carries the selection start and length packed by ControlPositionHelper;
        /// SplitPosition and CombinePosition convert between the two forms.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            ISingleLineIECTextEditor txtIECEdit = control.Controls[0] as ISingleLineIECTextEditor;
            int iSelStart = 0;
            int iSelLength = 0;
            ControlPositionHelper.SplitPosition(lPositionOffset, out iSelStart, out iSelLength);

            if (null != txtIECEdit)
            {
                txtIECEdit.Select(iSelStart, iSelLength);
            }
        }

        /// <summary>
        /// Without a text editor at Controls[0], a start and length of 0 are combined.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            ISingleLineIECTextEditor txtIECEdit = control.Controls[0] as ISingleLineIECTextEditor;
            int iSelStart = 0;
            int iSelLength = 0;

            if (null != txtIECEdit)
            {
                iSelStart = txtIECEdit.SelectionStart;
                iSelLength = txtIECEdit.SelectionLength;
            }
            return ControlPositionHelper.CombinePosition(iSelStart, iSelLength);
        }

        #endregion


        void OnPanelGotFocus(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor txtEdit = ((Control)sender).Controls[0] as ISingleLineIECTextEditor;
            if (txtEdit != null)
            {
                txtEdit.Control.Focus();
            }
        }

        /// <summary>
        /// The button serves as both the dialog owner and the control; PerformButtonClick reaches
        /// the panel through the button's Tag.
        /// </summary>
        void OnButtonClick(object sender, EventArgs e)
        {
            PerformButtonClick(sender as Control, sender as Control);
        }

        /// <summary>
        /// Completion-list callback. The general helper fills the three arrays first. Only for an
        /// empty access path are the matching instance names put in front, with empty descriptions.
        /// Example: instances x and z with general entries a and b give x, z, a, b.
        /// </summary>
        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
            if (string.IsNullOrEmpty(stAccessPath))
            {
                AttachedElementInstanceInputAssistantCategory instanceCategory = new AttachedElementInstanceInputAssistantCategory(_stInterfaceToImplement);
                IInputAssistantItem[] instanceItems = instanceCategory.GetItems(false, _nProjectHandle, _gdObject);
                if (instanceItems != null && instanceItems.Length != 0)
                {
                    List<Icon> lstIcons = new List<Icon>();
                    List<string> lstTexts = new List<string>();
                    List<string> lstDescriptions = new List<string>();
                    for (int i = 0; i < instanceItems.Length; i++)
                    {
                        lstIcons.Add(instanceItems[i].Icon);
                        lstTexts.Add(instanceItems[i].Name);
                        lstDescriptions.Add(string.Empty);
                    }
                    lstIcons.AddRange(icons);
                    lstTexts.AddRange(texts);
                    lstDescriptions.AddRange(descriptions);

                    icons = lstIcons.ToArray();
                    texts = lstTexts.ToArray();
                    descriptions = lstDescriptions.ToArray();
                }
            }
        }

        #region IInputAssistantTarget Members

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The instance category is appended after the general expression categories for the
        /// project and object.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            IInputAssistantCategory[] categories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);

            List<IInputAssistantCategory> temp = new List<IInputAssistantCategory>();
            temp.AddRange(categories);
            temp.Add(new AttachedElementInstanceInputAssistantCategory(_stInterfaceToImplement));

            return temp.ToArray();
        }

        public void InputAssistantCompleted(string stText)
        {
        }

        #endregion

        #region IInputAssistantTarget Members


        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return true;
            }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IPropertyViewEditor3 Members

        /// <summary>
        /// Expects control to be the button, with the panel as its Tag. It acts only when the panel
        /// holds the text editor, the panel's Tag is a string and a primary project exists. The
        /// dialog offers the instance category and the filtered variables category. A non-null
        /// choice becomes both the panel's Tag and the editor text, and focus returns to the editor
        /// either way. Returns null on every path.
        /// </summary>
        public Control PerformButtonClick(IWin32Window owner, Control control)
        {
            if (control != null)
            {
                Panel panelRoot = control.Tag as Panel;
                ISingleLineIECTextEditor txtEditor = panelRoot.Controls[0] as ISingleLineIECTextEditor;
                string stOldValue = panelRoot.Tag as string;
                if (txtEditor != null && stOldValue != null)
                {
                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        IInputAssistantService ias = APEnvironment.CreateInputAssistantService();
                        IVariablesInputAssistantCategory catVariables = APEnvironment.CreateVariablesInputAssistantCategory();
                        // Clearing the cache makes the first callback of this dialog rebuild it
                        // from the current precompiled signatures.
                        _signatures = null;
                        catVariables.CallbackVariable = OnCallNotifiableFBInstanceInputAssistantCallback;
                        IInputAssistantCategory[] categories = new IInputAssistantCategory[] { new AttachedElementInstanceInputAssistantCategory(_stInterfaceToImplement), catVariables };
                        string stText = ias.Invoke(categories, null, null, null, null, null, _nProjectHandle, _gdObject, owner);
                        if (stText != null)
                        {
                            panelRoot.Tag = stText;
                            txtEditor.Text = stText;
                        }
                        txtEditor.Control.Focus();
                    }
                }
            }
            return null;
        }

        #endregion

        #region IPropertyViewEditor3 Members

        public bool IsTextEditable(Control control)
        {
			return true;
        }

        /// <summary>
        /// Gives an empty string when no text editor can be found for the control.
        /// </summary>
        public string ConvertToString(Control control)
        {
            ISingleLineIECTextEditor txtEdit = GetEditor(control);
            if (txtEdit == null)
                return string.Empty;
            else
                return txtEdit.Text;
        }

        public void ConvertFromString(string stText, Control control)
        {
            ISingleLineIECTextEditor txtEdit = GetEditor(control);
            if (txtEdit != null)
            {
                txtEdit.Text = stText;
            }
        }

        /// <summary>
        /// Takes the panel or the "..." button, whose Tag is the panel; other controls yield null.
        /// </summary>
        private ISingleLineIECTextEditor GetEditor(Control control)
        {
            ISingleLineIECTextEditor txtEdit = null;
            Panel panelRoot = null;
            if (control != null)
            {
                panelRoot = (control as Panel) ?? (control.Tag as Panel);
            }
            if (panelRoot != null && panelRoot.Controls.Count > 0)
            {
                txtEdit = panelRoot.Controls[0] as ISingleLineIECTextEditor;
            }
            return txtEdit;
        }

        #endregion

        /// <summary>
        /// Looks up stType in the signature cache, so the callback must have filled the cache
        /// first. Returns false for an unknown type. Otherwise it outputs the type's base
        /// expression and reports whether the last dot-separated segment of any implemented
        /// interface equals the wanted interface, ignoring case. Example: "Lib.IFoo" matches a
        /// wanted "ifoo". The found signature is expected to be an ISignature2.
        /// </summary>
        private bool ImplementsInterface(string stType, out IExpression baseExpression)
        {
	        baseExpression = null;
	        ISignature signature = null;
            if (!_signatures.TryGetValue(stType, out signature))
		        return false;

            ISignature2 signature2 = signature as ISignature2;
	        baseExpression = signature2.BaseExpression;
	        bool bFound = false;

	        if (signature2.InterfaceExpressions != null && signature2.InterfaceExpressions.Length != 0)
	        {
		        for (int iInterface = 0; iInterface < signature2.InterfaceExpressions.Length && !bFound; iInterface++)
		        {
			        string stTypeName = signature2.InterfaceExpressions[iInterface].ToString();
			        string[] typeTokens = stTypeName.Split('.');

			        if (_stInterfaceToImplement.Equals(typeTokens[typeTokens.Length-1], StringComparison.OrdinalIgnoreCase))
			        {
				        bFound = true;
			        }
		        }
	        }
	        return bFound;
        }

        /// <summary>
        /// Filter for the variables category; returning true accepts the variable. Properties,
        /// whether marked by flag or by attribute, are rejected. A variable is accepted when its
        /// type implements the interface directly or through a base type found in the cache.
        /// </summary>
        private bool OnCallNotifiableFBInstanceInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
	        int iCounter = 0;
            if (_signatures == null)
            {
	            // All precompiled signatures are indexed once per dialog by OrgName; when names
	            // repeat, the first signature wins.
	            ISignature[] signatures = (APEnvironment.LanguageModelMgr as ILanguageModelManager).AllPrecompiledSignatures(true, true);
                _signatures = new Dictionary<string, ISignature>(StringComparer.OrdinalIgnoreCase);
	            if (signatures != null)
	            {
		            for (iCounter = 0; iCounter < signatures.Length; iCounter++)
		            {
                        if (!_signatures.ContainsKey(signatures[iCounter].OrgName))
			                _signatures.Add(signatures[iCounter].OrgName, signatures[iCounter]);
		            }
	            }
            }

	        if (variable.GetFlag(VarFlag.Property) || variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
		        return false;

	        IExpression baseExpression = null;

	        if (ImplementsInterface(variable.Type.ToString(), out baseExpression))
		        return true;

	        // Walks the inheritance chain: each ImplementsInterface call replaces baseExpression
	        // with the next base. The walk stops at a base type missing from the cache or at the
	        // top of the chain. Example: type C extends B, which extends A, and only A implements
	        // the interface; C is accepted on the second pass of this loop.
	        while (baseExpression != null)
	        {
                ISignature baseSignature = null;
                if (_signatures.TryGetValue(baseExpression.ToString(), out baseSignature))
                {
                    if (ImplementsInterface(baseExpression.ToString(), out baseExpression))
                    {
                        return true;
                    }
                }
                else
                {
                    break;
                }
	        }

	        return false;
        }
    }

    /// <summary>
    /// Holds the icon, IEC type name and localized display name of one element type from the active
    /// visualization profile; the debugger shows the type name.
    /// </summary>
    [DebuggerDisplay("{_stIECTypeName}")]
    internal sealed class VisualElementDescription
    {
        #region fields

        private Icon _icon;
        private string _stIECTypeName;
        private string _stDisplayName;

        #endregion

        #region constructor

        internal VisualElementDescription(Icon icon, string stIECTypeName, string stDisplayName)
        {
            _icon = icon;
            _stIECTypeName = stIECTypeName;
            _stDisplayName = stDisplayName;
        }

        #endregion

        #region properties

        internal string IECTypeName
        {
            get
            {
                return _stIECTypeName;
            }
        }

        internal Icon Icon
        {
            get
            {
                return _icon;
            }
        }

        internal string DisplayName
        {
            get
            {
                return _stDisplayName;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Scans the active profile's repository elements and keeps those that report implementing
        /// stInterface; elements not exposing IVisualElementIdentification7 are skipped. The icon
        /// is the first small icon, or null when there is none, and the display name comes from
        /// IVisualElementIdentification6. Each call returns a new list, which may be empty.
        /// </summary>
        internal static ICollection<VisualElementDescription> GetVisualElementsImplementingInterface(string stInterface)
        {
            IVisualizationProfile2 profile = APEnvironment.VisualProfileMgr.ActiveProfile as IVisualizationProfile2;
            List<VisualElementDescription> result = new List<VisualElementDescription>();
            IVisualElementIdentification[] ids = profile.RepositoryProfile.Content.Elements;
            if (null != ids)
            {
                foreach (IVisualElementIdentification id in ids)
                {
                    IVisualElementIdentification7 id7 = id as IVisualElementIdentification7;
                    if (null != id7)
                    {
                        if (id7.IsInterfaceImplemented(stInterface))
                        {
                            Icon icon = null;
                            Icon[] smallIcons = id.SmallIcons;
                            if (smallIcons != null && smallIcons.Length != 0)
                            {
                                icon = smallIcons[0];
                            }
                            VisualElementDescription visuElemDescr = new VisualElementDescription(icon, id.TypeName, ((IVisualElementIdentification6)id).LocalizedName);
                            result.Add(visuElemDescr);
                        }
                    }
                }
            }


            return result;
        }
        #endregion
    }
}
