 using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;
using VisualObject=PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Static helpers that swap plain text fields for IEC expression editors and gather
    /// intellisense and input assistant entries for them.
    /// </summary>
    internal abstract class InputAssistantUtilities
    {
        /// <summary>
        /// Replaces the given control by a single line text editor that is configured properly.
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">This control is removed from its container and its position and size are used for the new single line text editor.<br/>
        /// A text field must have the following property values:<br/>
        /// BorderStyle = BorderStyle.None<br/>
        /// AutoSize = false<br/>
        /// anchor = bottom and top<br/></param>
        /// <param name="btnToAttachInputAssistant">The button which shows the input assistant. DOn't set the click event handler manually, since it will be set by the shared utilites method. SHould be placed to position (0,0); its size and location will be ignored and set appropriately by the shared utilities method. May be <c>null</c>.</param>
        /// <param name="categories">May be <c>null</c>.</param>
        /// <param name="intelliSenseCallback">Callback which is used to provide intellisense information to the text editor. Must not be null.</param>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdApp"></param>
        /// <returns>The single line text editor that was created to replace the given control.</returns>
        public static ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditor(
            Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant,
            IInputAssistantCategory[] categories,
            IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdApp)
        {
            // Same as the overload with default text, but with an empty cue text, so no cue text
            // is set.
            return ReplaceControlsWithSingleLineIecTextEditor7(controlToReplaceWithTextEd, btnToAttachInputAssistant, categories, intelliSenseCallback, nProjectHandle, gdApp, string.Empty);
            
        }
        
        /// <summary>
        /// Replaces the given control by a single line text editor that is configured properly.
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">This control is removed from its container and its position and size are used for the new single line text editor.<br/>
        /// A text field must have the following property values:<br/>
        /// BorderStyle = BorderStyle.None<br/>
        /// AutoSize = false<br/>
        /// anchor = bottom and top<br/></param>
        /// <param name="btnToAttachInputAssistant">The button which shows the input assistant. DOn't set the click event handler manually, since it will be set by the shared utilites method. SHould be placed to position (0,0); its size and location will be ignored and set appropriately by the shared utilities method. May be <c>null</c>.</param>
        /// <param name="categories">May be <c>null</c>.</param>
        /// <param name="intelliSenseCallback">Callback which is used to provide intellisense information to the text editor. Must not be null.</param>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdApp"></param>
        /// <param name="stDefaultText"></param>
        /// <returns>The single line text editor that was created to replace the given control.</returns>        
        public static ISingleLineIECTextEditor7 ReplaceControlsWithSingleLineIecTextEditor7(
            Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant, 
            IInputAssistantCategory[] categories,
            IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdApp, string stDefaultText)
        {
            if (controlToReplaceWithTextEd == null)
                throw new ArgumentNullException("controlToReplaceWithTextEd");

            if (intelliSenseCallback == null)
                throw new ArgumentNullException("intelliSenseCallback");

            // The control's Tag must be free because the new editor is matched to the control only
            // by position, and a set Tag points to an owner this method cannot handle.
            if (controlToReplaceWithTextEd.Tag != null)
                throw new ArgumentException("The tag of a control to be used with ReplaceControlsWithSingleLineIecTextEditor must be null", "controlToReplaceWithTextEd");

            // The editor takes over anchor, bounds, text, font and colors of the replaced control,
            // so it sits in the same place and looks the same.
            ISingleLineIECTextEditor txtExpression = APEnvironment.CreateSingleLineIECTextEditor();
            txtExpression.Control.Anchor = controlToReplaceWithTextEd.Anchor;
            txtExpression.InputAssistantCategories = categories;
            txtExpression.Bounds = controlToReplaceWithTextEd.Bounds;
            txtExpression.Text = controlToReplaceWithTextEd.Text;
            txtExpression.Font = controlToReplaceWithTextEd.Font;
            txtExpression.ForeColor = controlToReplaceWithTextEd.ForeColor;
            txtExpression.BackColor = controlToReplaceWithTextEd.BackColor;
            txtExpression.SetIntelliSenseItemsCallback(intelliSenseCallback);

            if (btnToAttachInputAssistant != null)
            {
                btnToAttachInputAssistant.FlatStyle = FlatStyle.Standard;
                btnToAttachInputAssistant.Text = "...";
                // The click handler finds its editor through the Tag set below, so the handler and
                // the Tag must always be set together.
                btnToAttachInputAssistant.Click += OnButtonClick;
                btnToAttachInputAssistant.Tag = new InputAssistantButtonInfo(txtExpression, nProjectHandle, gdApp);
            }

            // The editor is added to the parent before the old control is removed, so the parent
            // is never left without the field. The control must have a parent, or this line
            // throws.
            controlToReplaceWithTextEd.Parent.Controls.Add(txtExpression.Control);
            controlToReplaceWithTextEd.Parent.Controls.Remove(controlToReplaceWithTextEd);

            // Returns null when the created editor does not implement the newer interface. In that
            // case the editor is still placed in the form but the caller gets no reference to it.
            ISingleLineIECTextEditor7 txtExpression7 = txtExpression as ISingleLineIECTextEditor7;
            if (txtExpression7 != null)
            {
                // Cue text is set only for a non-empty default text, so an empty string leaves the
                // editor's own cue text as it is.
                if (!string.IsNullOrEmpty(stDefaultText))
                    txtExpression7.CueText = stDefaultText;
            }

            return txtExpression7;
        }

        /// <summary>
        /// Replaces the given control by a single line text editor that is configured properly.
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">This control is removed from its container and its position and size are used for the new single line text editor.<br/>
        /// A text field must have the following property values:<br/>
        /// BorderStyle = BorderStyle.None<br/>
        /// AutoSize = false<br/>
        /// anchor = bottom and top<br/></param>
        /// <param name="btnToAttachInputAssistant">The button which shows the input assistant. DOn't set the click event handler manually, since it will be set by the shared utilites method. SHould be placed to position (0,0); its size and location will be ignored and set appropriately by the shared utilities method. May be <c>null</c>.</param>
        /// <param name="categories">May be <c>null</c>.</param>
        /// <param name="intelliSenseCallback">Callback which is used to provide intellisense information to the text editor. Must not be null.</param>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdObject"></param>
        /// <returns>The single line text editor that was created to replace the given control.</returns>
        public static ISingleLineIECTextEditor ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
            Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant,
            IInputAssistantCategory[] categories,
            IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdObject)
        {
            // The object guid is mapped to its parent's guid and the same project handle. If the
            // object cannot be found, -1 and Guid.Empty are passed on instead.
            int iIntelliProjectHandle = 0;
            Guid gdIntelliAppGuid;
            InputAssistantUtilities.GetIntellisenseContext(nProjectHandle, gdObject,
                out iIntelliProjectHandle, out gdIntelliAppGuid);

            return ReplaceControlsWithSingleLineIecTextEditor(controlToReplaceWithTextEd, btnToAttachInputAssistant,
                categories, intelliSenseCallback, iIntelliProjectHandle, gdIntelliAppGuid);
        }

        /// <summary>
        /// Replaces the given control by a single line text editor that is configured properly.
        /// </summary>
        /// <param name="controlToReplaceWithTextEd">This control is removed from its container and its position and size are used for the new single line text editor.<br/>
        /// A text field must have the following property values:<br/>
        /// BorderStyle = BorderStyle.None<br/>
        /// AutoSize = false<br/>
        /// anchor = bottom and top<br/></param>
        /// <param name="btnToAttachInputAssistant">The button which shows the input assistant. DOn't set the click event handler manually, since it will be set by the shared utilites method. SHould be placed to position (0,0); its size and location will be ignored and set appropriately by the shared utilities method. May be <c>null</c>.</param>
        /// <param name="categories">May be <c>null</c>.</param>
        /// <param name="intelliSenseCallback">Callback which is used to provide intellisense information to the text editor. Must not be null.</param>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdObject"></param>
        /// <param name="stDefaultText"></param>
        /// <returns>The single line text editor that was created to replace the given control.</returns>
        public static ISingleLineIECTextEditor7 ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
            Control controlToReplaceWithTextEd, Button btnToAttachInputAssistant,
            IInputAssistantCategory[] categories,
            IntelliSenseItemsCallback intelliSenseCallback, int nProjectHandle, Guid gdObject, string stDefaultText)
        {
            int iIntelliProjectHandle = 0;
            Guid gdIntelliAppGuid;
            InputAssistantUtilities.GetIntellisenseContext(nProjectHandle, gdObject,
                out iIntelliProjectHandle, out gdIntelliAppGuid);

            return ReplaceControlsWithSingleLineIecTextEditor7(controlToReplaceWithTextEd, btnToAttachInputAssistant,
                categories, intelliSenseCallback, iIntelliProjectHandle, gdIntelliAppGuid, stDefaultText);
        }

        /// <summary>
        /// Returns null when the project handle is unknown or the object does not exist in it, so
        /// callers must handle a missing context.
        /// </summary>
        private static VisualizationContext DeriveVisualizationContext(int nProjectHandle, Guid gdObject)
        {
            if (APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle) != null
                && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdObject))
            {
                return new VisualizationContext(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject));
            }

            return null;
        }

        /// <remarks>Never <c>null</c>.</remarks>
        internal static List<IIntellisenseItem> GetIntellisenseItems(string stAccessPath, int nProjectHandle, Guid gdObject, bool bProvideIndexPlaceholder)
        {
            List<IIntellisenseItem> intellisenseItems = null;

            // With an empty or blank access path, all top-level entries of the expression
            // categories are listed. With a path, the subelements of that path are listed.
            if (stAccessPath == null || stAccessPath.Trim().Length == 0)
            {
                IIntelliSenseBuilder intelliSenseBuilder = APEnvironment.CreateIntelliSenseBuilder();
                intelliSenseBuilder.Categories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject);

                intellisenseItems = BuildIntellisensItems(intelliSenseBuilder.GetItems(string.Empty, nProjectHandle, gdObject));
            }
            else
            {
                // Index placeholders are offered only at top level. This only changes the local
                // copy; GeneralIntellisenseCallbackHelper still reads its own argument.
                bProvideIndexPlaceholder = false;

                VisualizationContext vc = DeriveVisualizationContext(nProjectHandle, gdObject);

                IPreCompileContext oContext;
                Guid gdLanguageModelContext;
                if (vc != null)
                {
                    oContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(vc.ApplicationGuid);
                    gdLanguageModelContext = vc.LanguageModelContextGuid;
                }
                else
                {
                    oContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                    gdLanguageModelContext = Guid.Empty;
                }

                bool bArrayTypeDerived = false;

                // With a language model context from the visualization, the path is resolved there
                // directly. Otherwise the path is resolved against the empty context after the
                // rewrite below.
                if (gdLanguageModelContext != Guid.Empty)
                    intellisenseItems = BuildIntellisensItems(
                        oContext.FindSubelements(
                            gdLanguageModelContext, 
                            stAccessPath,
                            FindSubelementsFlags.IncludeVariables | FindSubelementsFlags.IncludeProperties |
                                FindSubelementsFlags.IncludeMethods | FindSubelementsFlags.IncludeUserKeywords,
                            out bArrayTypeDerived)
                        );

                else
                {
                    IMetaObjectStub stubVisuObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);

                    // Interface variable names at the start of the path are replaced by their type
                    // names, so for example "Var.x" becomes "TYPE.X" and the members of the type
                    // are looked up. The whole path is upper-cased by this, and Replace also
                    // changes later matches of the name inside the path.
                    if ((typeof(VisualObject.IVisualObject)).IsAssignableFrom(stubVisuObject.ObjectType))
                    {
                        VisualObject.IVisualInterfaceService visInf = APEnvironment.CreateVisualInterfaceService();
                        IMetaObject moVisual = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdObject);
                        visInf.Initialize((VisualObject.IVisualObject)moVisual.Object);
                        VisualObject.IVisualInterfaceVariable[] aVariables = visInf.GetVariables(VisualObject.GetVariablesRequest.All);
                        foreach (VisualObject.IVisualInterfaceVariable var in aVariables)
                        {
                            if (stAccessPath.ToUpperInvariant().StartsWith(var.Name.ToUpperInvariant()))
                                stAccessPath = stAccessPath.ToUpperInvariant().Replace(var.Name.ToUpperInvariant(), var.Type.ToUpperInvariant());
                        }
                    }

                    intellisenseItems = BuildIntellisensItems(
                        oContext.FindSubelements(
                            gdLanguageModelContext,
                            stAccessPath,
                            FindSubelementsFlags.IncludeVariables | FindSubelementsFlags.IncludeProperties |
                                FindSubelementsFlags.IncludeMethods | FindSubelementsFlags.IncludeUserKeywords,
                            out bArrayTypeDerived)
                        );
                }
            }

            // Both BuildIntellisensItems overloads always return a list, so the result is never
            // null.
            Debug.Assert(intellisenseItems != null);

            return intellisenseItems;
        }


        /// <summary>
        /// Fills the parallel icon, text and description arrays for the editor's intellisense.
        /// Index at i is the same entry in all three arrays, so entries must always be added to all
        /// three lists together.
        /// </summary>
        public static void GeneralIntellisenseCallbackHelper(string stAccessPath,
            out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions,
            out bool bIncludeKeywordsIfAppropriate, int nProjectHandle, Guid gdObject, bool bProvideIndexPlaceholder, string stCurrentEditorValue)
        {
            bIncludeKeywordsIfAppropriate = false;

            List<IIntellisenseItem> items = GetIntellisenseItems(stAccessPath, nProjectHandle, gdObject, bProvideIndexPlaceholder);
            System.Collections.Generic.List<System.Drawing.Icon> iconsList = new List<Icon>(items.Count);
            System.Collections.Generic.List<string> textsList = new List<string>(items.Count);
            System.Collections.Generic.List<string> descriptionsList = new List<string>(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                iconsList.Add(items[i].Icon);
                textsList.Add(items[i].Name);
                descriptionsList.Add(items[i].Description);
            }

            // The INDEX entry is added after the regular items, with no icon and no description.
            if (bProvideIndexPlaceholder)
            {
                iconsList.Add(null);
                textsList.Add("INDEX");
                descriptionsList.Add(string.Empty);
            }

            // When the editor holds an indexed expression, the text before the first '[' is taken
            // as the variable name, for example "arr" from "arr[$FIRSTDIM$]". Array dimension
            // placeholders are then offered for it.
            if (!string.IsNullOrEmpty(stCurrentEditorValue) && stCurrentEditorValue.Contains("["))
            {
                bool isOneDimensional = false;
                bool isTwoDimensional = false;
                int iIndex = stCurrentEditorValue.IndexOf("[");
                string stVariableName = stCurrentEditorValue.Substring(0, iIndex);

                //get all ProjectHandle und app Guid to setuprecompilecontext
                Guid gdIntelliAppGuid = Guid.Empty;
                // The expression is resolved in the owning application. This throws if no owning
                // application object is found.
                IMetaObjectStub stubApp = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, gdObject, typeof(ApplicationObject.IApplicationObject2));

                gdIntelliAppGuid = stubApp.ObjectGuid;

                IPreCompileContext oContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdIntelliAppGuid);
                IExpressionInfo oExpInf = oContext.GetExpressionInfo(gdIntelliAppGuid, stVariableName);

                if (oExpInf.Type is LanguageModel.IArrayType)
                {
                    
                    LanguageModel.IArrayType aryType = (LanguageModel.IArrayType)oExpInf.Type;
                    // Dimensions are counted as at least one or at least two. Arrays with three or
                    // more dimensions still get only the two placeholders.
                    isOneDimensional = aryType.Dimensions.Length >= 1;
                    isTwoDimensional = aryType.Dimensions.Length >= 2;
                }

                if (isOneDimensional)
                {
                    string stArrayPlaceholder = "$FIRSTDIM$";
                    Icon arrayIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(InputAssistantUtilities), "PELTELOR.ElreVia.VisualElem.Resources.Placeholder.ico");
                    
                    // A placeholder already present in the editor text is not offered again, so
                    // each one is inserted at most once.
                    if (!stCurrentEditorValue.Contains(stArrayPlaceholder))
                    {
                        
                        iconsList.Add(arrayIcon);
                        textsList.Add(stArrayPlaceholder);
                        descriptionsList.Add(string.Empty);
                    }
                    if (isTwoDimensional)
                    {
                        stArrayPlaceholder = "$SECONDDIM$";
                        if (!stCurrentEditorValue.Contains(stArrayPlaceholder))
                        {
                            iconsList.Add(arrayIcon);
                            textsList.Add(stArrayPlaceholder);
                            descriptionsList.Add(string.Empty);
                        }

                    }
                }
            }
            icons = iconsList.ToArray();
            texts = textsList.ToArray();
            descriptions = descriptionsList.ToArray();
        }

        /// <summary>
        /// Disables or enables everything that belongs to an IEC text editor.
        /// </summary>
        /// <param name="bEnable"></param>
        /// <param name="editor"></param>
        public static void EnableIecTextEditor(bool bEnable, ISingleLineIECTextEditor editor)
        {
            // Turns the whole editor on or off and gives it the matching system background color.
            if (editor == null)
                throw new ArgumentNullException("editor");

            editor.Control.Enabled = bEnable;
            if (bEnable)
                editor.BackColor = SystemColors.Window;
            else
            {
                editor.BackColor = SystemColors.Control;
                // Clearing the selection when disabling leaves no highlighted text in the grey
                // field.
                editor.Select(0, 0);
            }
        }

        /// <summary>Must *not* be <c>null</c>.</summary>
        internal interface IIntellisenseItem
        {
            string Name { get; }
            string Description { get; }
            Icon Icon { get; }
        }

        /// <summary><see cref="IIdentifierInfo"/> adapter to <see cref="IIntellisenseItem"/>, <c>null</c>-checking constructor.</summary>
        internal class IdentifierInfoIntellisenseItem : IIntellisenseItem
        {
            #region Fields

            private IIdentifierInfo _identInfo;

            #endregion // #region Fields

            #region Constructor

            public IdentifierInfoIntellisenseItem(IIdentifierInfo ident)
            {
                if (ident == null) throw new ArgumentNullException("ident");
                _identInfo = ident;
            }

            #endregion // #region Constructor

            #region Properties

            public string Name
            {
                get { return _identInfo.Name; }
            }

            public string Description
            {
                // A null comment is returned as empty text, so descriptions are never null.
                get { return null != _identInfo.Comment ? _identInfo.Comment : string.Empty; }
            }

            public Icon Icon
            {
                get
                {
                    return IconHelper.GetIcon(_identInfo);
                }
            }

            internal IIdentifierInfo IdentifierInfo
            {
                get { return _identInfo; }
            }

            #endregion // #region Properties
        }

        /// <summary><see cref="IInputAssistantItem"/> adapter to <see cref="IIntellisenseItem"/>, <c>null</c>-checking constructor.</summary>
        private class InputAssistantItemIntellisenseItem : IIntellisenseItem
        {
            #region Fields

            private IInputAssistantItem2 _item;

            #endregion // #region Fields

            #region Constructor

            /// <summary>
            /// Takes the newer item interface because only that one has a comment.
            /// </summary>
            public InputAssistantItemIntellisenseItem(IInputAssistantItem2 item)
            {
                if (item == null) throw new ArgumentNullException("item");
                _item = item;
            }

            #endregion // #region Constructor

            #region Properties

            public string Name
            {
                get { return _item.Name; }
            }

            public string Description
            {
                get { return null != _item.Comment ? _item.Comment : string.Empty; }
            }

            public Icon Icon
            {
                get { return _item.Icon; }
            }

            #endregion // #region Properties
        }
        
        /// <summary>
        /// Collects the intellisense entries of the given categories for the given expression.
        /// </summary>
        /// <param name="stAccessPath">Full intellisense expression from which to extract last part after any '.'</param>
        /// <param name="nProjectHandle">SObject of app.</param>
        /// <param name="gdObject">Object guid of app.</param>
        /// <param name="bProvideIndexPlaceholder">Index place holder is needed or not.</param>
        /// <param name="categories">Category for which Intellisense function is called.</param>
        /// <param name="icons">List of icons to be displayed in the Intellisense.</param>
        /// <param name="texts">List of texts to be displayed in the Intellisense.</param>
        /// <param name="descriptions">List of description for the text to be displayed in the Intellisense.</param>
        /// <param name="bIncludeKeywordsIfAppropriate">Out param</param>
        public static void GeneralIntellisenseCallbackHelperForSpecificCategory(string stAccessPath
            , out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions
            , out bool bIncludeKeywordsIfAppropriate, int nProjectHandle, Guid gdObject, bool bProvideIndexPlaceholder,
            IInputAssistantCategory[] categories)
        {
           
            // All out arrays stay null when the builder returns no items, so callers must check
            // for null.
            bIncludeKeywordsIfAppropriate = false;

            icons = null;
            texts = null;
            descriptions = null;


            IIntelliSenseBuilder intelliSenseBuilder = APEnvironment.CreateIntelliSenseBuilder();
            intelliSenseBuilder.Categories = categories;
            IInputAssistantItem[] iaItems = intelliSenseBuilder.GetItems(stAccessPath, nProjectHandle, gdObject);

            if (iaItems != null)
            {
                System.Collections.Generic.List<System.Drawing.Icon> iconsList = new List<Icon>(iaItems.Length);
                System.Collections.Generic.List<string> textsList = new List<string>(iaItems.Length);
                System.Collections.Generic.List<string> descriptionsList = new List<string>(iaItems.Length);
                for (int i = 0; i < iaItems.Length; i++)
                {

                    iconsList.Add(iaItems[i].Icon);
                    textsList.Add(iaItems[i].Name);
                    string stDescription = string.Empty;
                 
                    // Only items of the newer interface carry a comment; other items get an empty
                    // description.
                    IInputAssistantItem2 iai2 = iaItems[i] as IInputAssistantItem2;
                    if (iai2 != null)
                    {
                        if (iai2.Comment != null)
                        {
                            stDescription = iai2.Comment;
                        }
                    }
                    descriptionsList.Add(stDescription);

                }



                icons = iconsList.ToArray();
                texts = textsList.ToArray();
                descriptions = descriptionsList.ToArray();
            }
            
        }


        /// <summary>
        /// Opens the input assistant and inserts the selected item into the attached text editor.
        /// </summary>
        internal static void OnButtonClick(object sender, EventArgs e)
        {
            // The Tag is set by ReplaceControlsWithSingleLineIecTextEditor7; buttons without it
            // are ignored.
            InputAssistantButtonInfo fieldInfo = ((Control)sender).Tag as InputAssistantButtonInfo;
            if (fieldInfo == null || null == fieldInfo.SingleLineTextEditor)
                return;

            //in case the project was not set
            if ((fieldInfo.ProjectHandle < 0) && (APEnvironment.Engine.Projects.PrimaryProject == null))
                return;

            int nProjectHandle = (fieldInfo.ProjectHandle >= 0) ? fieldInfo.ProjectHandle : APEnvironment.Engine.Projects.PrimaryProject.Handle;

            IInputAssistantService iaService = APEnvironment.CreateInputAssistantService();
            Debug.Assert(null != iaService);
            string stItem = iaService.Invoke(fieldInfo.SingleLineTextEditor.InputAssistantCategories, null, null, null, null, null, nProjectHandle, fieldInfo.ApplicationGuid ,(IWin32Window)sender);

            ISingleLineIECTextEditor txtIEC = fieldInfo.SingleLineTextEditor;
            if (null != stItem)
            {
                // With no selection, the item is appended and the caret is moved to the end.
                // Otherwise it replaces the selection and is left selected, for example "a+[sel]"
                // becomes "a+item" with "item" selected.
                if (txtIEC.SelectionLength == 0 || txtIEC.SelectionStart < 0)
                {
                    txtIEC.Text = txtIEC.Text + stItem;
                    txtIEC.Select(txtIEC.Text.Length, 0);
                }
                else
                {
                    txtIEC.Text = txtIEC.Text.Substring(0, txtIEC.SelectionStart) + stItem + txtIEC.Text.Substring(txtIEC.SelectionStart + txtIEC.SelectionLength);
                    txtIEC.Select(txtIEC.SelectionStart, stItem.Length);
                }
            }
            // Focus returns to the editor whether or not an item was chosen.
            txtIEC.Control.Focus();
        }
        /// <summary>        
        /// Determines the project handle and application guid to be used for intellisense.
        /// </summary>
        /// <param name="nProjectHandleToTry">This is the value of the property ObjectManagerUtilities.ProjectHandle of the child object.</param>
        /// <param name="gdChildObjectToTry">This is the value of the property ObjectManagerUtilities.Guid of the child object.</param>
        /// <param name="nProjectHandleIntelli">Used has to be used for query project handle in Intelli sense <c>IInputAssistentCategory</c></param>
        /// <param name="gdAppIntelli">Used has to be used for query application guid in Intelli sense <c>IInputAssistentCategory</c></param>
        public static void GetIntellisenseContext(int nProjectHandleToTry, Guid gdChildObjectToTry,
            out int nProjectHandleIntelli, out Guid gdAppIntelli)
        {
            // These values stay -1 and Guid.Empty when the object lookup throws; the exception is
            // swallowed.
            nProjectHandleIntelli = -1; //invalid
            gdAppIntelli = Guid.Empty; //invalid

            try
            {
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandleToTry, gdChildObjectToTry);
                nProjectHandleIntelli = nProjectHandleToTry;
                // The parent of the child object is used as the application for intellisense.
                gdAppIntelli = child.ParentObjectGuid;
            }
            catch
            {
            }
        }

        /// <returns>Never null. May by empty.</returns>
        private static List<IIntellisenseItem> BuildIntellisensItems(IIdentifierInfo[] iis)
        {
            if (null == iis)
                return new List<IIntellisenseItem>();

            List<IIntellisenseItem> result = new List<IIntellisenseItem>(iis.Length);
            foreach (var ii in iis)
                result.Add(new IdentifierInfoIntellisenseItem(ii));
            return result;
        }

        /// <returns>Never null. May by empty.</returns>
        private static List<IIntellisenseItem> BuildIntellisensItems(IInputAssistantItem[] ias)
        {
            if (null == ias)
                return new List<IIntellisenseItem>();

            List<IIntellisenseItem> result = new List<IIntellisenseItem>(ias.Length);
            // The loop casts each element to the newer interface, so an item that only implements
            // the older one throws InvalidCastException here.
            foreach (IInputAssistantItem2 ia in ias)
                result.Add(new InputAssistantItemIntellisenseItem(ia));
            return result;
        }
        /// <summary>
        /// Filling the time and date category in debugger mode
        /// </summary>
        /// <returns>Category which has to be manipulated</returns>
        public static IInputAssistantCategory[] FillDateTimeCategory()
        {
            IInputAssistantCategory[] Categories = new IInputAssistantCategory[1];
            IInputAssistantCategory category = null;

            category = APEnvironment.CreateAvailableDateTimeInputAssistantCategory();
            Categories[0] = category;

            return Categories;
        }
        /// <summary>
        /// Filling the unitconversion category in debugger mode or awithout the offlineobject 
        /// </summary>
        /// <returns>Category which has to be manipulated</returns>
        public static IInputAssistantCategory[] FillConversionCategory(int nProjectHandle, Guid objectGuid)
        {
            List<IInputAssistantCategory> Categories = new List<IInputAssistantCategory>();


            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }
            else
            {
                Guid gdAppGuid = Guid.Empty;
                if (objectGuid != Guid.Empty)
                {
                    // When no device is found for the object, the active application of the
                    // primary project is used, but only if the object is in the primary project.
                    Guid gdDeviceGuid = Common.GetDeviceGuid(nProjectHandle, objectGuid, out gdAppGuid);
                    if (gdDeviceGuid == Guid.Empty)
                    {
                        if (nProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                            gdAppGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                    }
                }

                IUnitConversionInputAssistantCategory category;
                Guid[] aguids;
                if (gdAppGuid != Guid.Empty)
                {
                    IMetaObjectStub stubApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdAppGuid);

                    aguids = stubApplication.SubObjectGuids;
                    foreach (Guid g in aguids)
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);

                        if (typeof(UnitConversionObject.IUnitConversionObject).IsAssignableFrom(stub.ObjectType))
                        {
                            category = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                            category.SetObjectData(stub.ProjectHandle, stub.ObjectGuid, stub.Name);
                            Categories.Add(category);
                        }
                    }

                    aguids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                    foreach (Guid g in aguids)
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);

                        // Only top-level objects are taken here, so objects below the application
                        // already added above are not added twice, but may appear again if they
                        // are themselves top-level.
                        if (stub.ParentObjectGuid == Guid.Empty)
                        {
                            if (typeof(UnitConversionObject.IUnitConversionObject).IsAssignableFrom(stub.ObjectType))
                            {
                                category = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                                category.SetObjectData(stub.ProjectHandle, stub.ObjectGuid, stub.Name);
                                Categories.Add(category);
                            }
                        }
                    }
                }
                else
                {
                    aguids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                    foreach (Guid g in aguids)
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);

                        if (typeof(UnitConversionObject.IUnitConversionObject).IsAssignableFrom(stub.ObjectType))
                        {
                            category = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                            category.SetObjectData(stub.ProjectHandle, stub.ObjectGuid, stub.Name);
                            Categories.Add(category);
                        }
                    }
                }

                IProject[] sProjects = APEnvironment.Engine.Projects.Projects;
                foreach (IProject sProject in sProjects)
                {
                    if (sProject.Handle == nProjectHandle)
                    {
                        continue;
                    }

                    Guid[] Guids = APEnvironment.ObjectMgr.GetAllObjects(sProject.Handle);
                    foreach (Guid g in Guids)
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(sProject.Handle, g);

                        if (stub.ParentObjectGuid == Guid.Empty)
                        {
                            if (typeof(UnitConversionObject.IUnitConversionObject).IsAssignableFrom(stub.ObjectType))
                            {
                                category = APEnvironment.CreateAvailableUnitConversionsInputAssistantCategory();
                                // Entries from other projects get a project prefix so they can be
                                // told apart from local ones.
                                string name = MakeCategorynameForLib(sProject.Id, stub.Name);
                                category.SetObjectData(stub.ProjectHandle, stub.ObjectGuid, name);
                                Categories.Add(category);
                            }
                        }
                    }
                }

                if (Categories.Count > 0)
                {
                    IInputAssistantCategory[] ret = new IInputAssistantCategory[Categories.Count];
                    ret = Categories.ToArray();
                    return ret;
                }
                else
                {
                    return null;
                }
            }
        }

        private static string MakeCategorynameForLib(string Id, string Name)
        {
            // The prefix is the part of the project id before the first comma, for example "Lib,
            // 1.0" with "Conv" gives "Lib.Conv". With an empty prefix, only the name is used.
            string[] parts = Id.Split(',');
            if (null != parts && null != parts[0] && 0 != parts[0].Length)
            {
                return string.Format("{0}.{1}", parts[0], Name);
            }
            return Name;
        }
         

    }
}
