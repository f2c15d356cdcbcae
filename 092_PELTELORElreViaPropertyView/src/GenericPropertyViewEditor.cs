/*
 * Chooses and drives the cell editor for each property in a property tree table. From a view node
 * it looks up the model's PropertyNode and its IPropertyViewItem, then picks an editor from the
 * item's editor factory or its PropertyViewType and Tag. BeginEdit stores the chosen editor in a
 * static field. AcceptEdit, the position offset methods and ImmediateUpdate then forward to that
 * stored editor, so they refer to whichever cell began editing last. OneClickEdit resolves its own
 * editor and leaves the stored one alone. Items whose Tag marks a constant with an optional
 * expression get their type-based editor wrapped in a special wrapper.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualObject;

using System.Drawing;


namespace PELTELOR.ElreVia.PropertyView
{
    public class GenericPropertyViewEditor
        : ITreeTableViewEditor3
    {
        /// <summary>
        /// The one shared instance, which the view uses as the editor for all property cells.
        /// </summary>
        public static GenericPropertyViewEditor Control
        {
            get
            {
                return _control;
            }
        }
        /// <summary>
        /// Replaces the stored editor with the one for this cell, falling back to the
        /// culture-invariant text box, and lets it build the control. The fallback covers a null
        /// editor, which happens for named-font items whose constraint list does not have one or
        /// two entries.
        /// </summary>
        public Control BeginEdit( TreeTableViewNode node, int nColumnIndex, Char cImmediate, ref Boolean bEditComplete)
        {
            IPropertyViewItem propertyItem = GetPropertyItemFromNode(node);
            _editor = GetEditorFromPropertyItem(propertyItem);
            if (_editor == null)
            {
                _editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox ;
            }

            return _editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete); 
        }

        /// <summary>
        /// Hands the control to the editor chosen by the latest BeginEdit. Any exception from that
        /// editor reaches the caller. If no editor is stored, it resolves one the same way
        /// BeginEdit does.
        /// </summary>
        public Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (_editor != null)
            {
                Object oAcceptValue = null;
                try
                {
                    oAcceptValue = _editor.AcceptEdit(node, control);
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }
                return oAcceptValue;
            }
            IPropertyViewItem propertyItem = GetPropertyItemFromNode(node);
            _editor = GetEditorFromPropertyItem(propertyItem);
            if (_editor == null)
            {
                _editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox ;
            }

            return _editor.AcceptEdit(node, control);
        }

        /// <summary>
        /// Works out an editor for this cell without touching the stored editor, so asking about
        /// another cell does not replace the editor of an edit in progress. A factory editor is
        /// used whenever a factory exists, even for constant-with-optional-expression items. If no
        /// editor results, only check-box items start on one click.
        /// </summary>
        public virtual Boolean OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            IPropertyViewItem propertyItem = GetPropertyItemFromNode(node);
            ITreeTableViewEditor editor = null;
            if (propertyItem.EditorFactory != null)
            {
                editor = new GenericPropertyViewEditorWrapper(propertyItem.EditorFactory.CreatePropertyViewEditor(propertyItem.EditorGuid));
                return editor.OneClickEdit(node, nColumnIndex);
            }
            editor = GetEditorFromPropertyItem(propertyItem);
            if (editor != null)
            {
                return editor.OneClickEdit(node, nColumnIndex);
            }
            return (propertyItem.Type == PropertyViewType.CheckBox);
        }

        /// <summary>
        /// Does nothing unless the stored editor implements ITreeTableViewEditor2.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            if (_editor != null)
            {
                if (_editor is ITreeTableViewEditor2)
                {
                    ((ITreeTableViewEditor2)_editor).SetPositionOffset(lPositionOffset, control);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the stored editor does not support position offsets.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            if (_editor != null)
            {
                if (_editor is ITreeTableViewEditor2)
                {
                    return ((ITreeTableViewEditor2)_editor).GetPositionOffset(control);
                }
            }
            return 0;
        }

        /// <summary>
        /// Reports true only if the stored editor is an ITreeTableViewEditor3 that asks for
        /// immediate updates itself.
        /// </summary>
        public Boolean ImmediateUpdate
        {
            get
            {
                return ((_editor != null) && (_editor is ITreeTableViewEditor3) && (((ITreeTableViewEditor3)_editor).ImmediateUpdate));
            }
        }

        #region Helper methods
        /// <summary>
        /// Throws for a null node, a node with no view, a node with no model node, or a model node
        /// that is not a PropertyNode.
        /// </summary>
        private IPropertyViewItem GetPropertyItemFromNode(TreeTableViewNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView view = node.View;
            ITreeTableNode modelNode = view.GetModelNode(node);

            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");
            if (modelNode == null)
                throw new ArgumentException("The node is not associated with a model node.");

            PropertyNode pn = modelNode as PropertyNode;

            if (!(modelNode is PropertyNode))
                throw new ArgumentException("The model node is no property node.");
            return pn.PropertyItem;
        }

        private ITreeTableViewEditor GetEditorFromPropertyItem(IPropertyViewItem propertyViewItem)
        {

            ITreeTableViewEditor editor = null;

            // Three conditions must all hold for this flag: the Tag is the
            // ConstantWithOptionalExpression value and the factory implements
            // IConstantWithOptionalExpressionFactory. When it holds, the factory is not used to
            // build the editor directly; the type-based editor is built and then wrapped at the
            // end.
            Boolean asConstantWithOptionalExpression = (((propertyViewItem.Tag is ConstantWithOptionalExpressionType)
                && ((ConstantWithOptionalExpressionType)propertyViewItem.Tag == ConstantWithOptionalExpressionType.ConstantWithOptionalExpression)
                && (propertyViewItem.EditorFactory is IConstantWithOptionalExpressionFactory)));
            if ((propertyViewItem.EditorFactory != null) && !asConstantWithOptionalExpression)
            {
                // A factory editor is wrapped so that it can be used as an ITreeTableViewEditor,
                // and the item's EditorGuid selects which editor the factory makes.
                editor = new GenericPropertyViewEditorWrapper(propertyViewItem.EditorFactory.CreatePropertyViewEditor(propertyViewItem.EditorGuid));
            }
            else
            {
                switch (propertyViewItem.Type)
                {

                    case PropertyViewType.Expression:
                        editor = ExpressionTextBoxTreeTableViewEditor.TextBox;
                        break;

                    case PropertyViewType.CheckBox:
                        editor = CheckBoxTreeTableViewEditor.CheckBox;
                        break;


                    case PropertyViewType.ColorEditor:
                        // An Object[][] Tag gives a list of items to the editor. Otherwise the
                        // color list is cleared and then replaced only by a Color[] Tag. Both
                        // branches load custom colors from the options stored under
                        // PropertyView.OPTION_GUID.
                        Object[][] itemsArray = propertyViewItem.Tag as Object[][];
                        if (itemsArray != null)
                        {
                            editor = new ColorTreeTableViewEditor(itemsArray, true);
                            ((ColorTreeTableViewEditor)editor).CustomColors = OptionsHelper.GetColorEditorCustomColors(PropertyView.OPTION_GUID);
                        }
                        else
                        {
                            editor = new ColorTreeTableViewEditor(false, false, true);
                            ((ColorTreeTableViewEditor)editor).Colors = null;
                            ((ColorTreeTableViewEditor)editor).CustomColors = OptionsHelper.GetColorEditorCustomColors(PropertyView.OPTION_GUID);
                            Color[] itemArray = propertyViewItem.Tag as Color[];
                            if (itemArray != null)
                            {
                                ((ColorTreeTableViewEditor)editor).Colors = itemArray;
                            }
                        }
                        break;

                    case PropertyViewType.NamedFontEditor:
                        // When the item has named fonts, an optional constraint is read from the
                        // IPropertyViewItem3 tag "FontAndColorConstaint". An ArrayList with one
                        // entry gives target fonts only, and one with two entries adds a Color[].
                        IEnumerable<INamedFontDescription> namedFonts = propertyViewItem.Tag as IEnumerable<INamedFontDescription>;
                        if (namedFonts != null)
                        {
                            Object itemColorsConstraint = null;
                            if (propertyViewItem is IPropertyViewItem3)
                            {
                                ((IPropertyViewItem3)propertyViewItem).Tags.TryGetValue("FontAndColorConstaint", out itemColorsConstraint);
                            }
                            if ((itemColorsConstraint != null) && ((itemColorsConstraint is ArrayList)))
                            {
                                ArrayList itemColors = itemColorsConstraint as ArrayList;
                                // A constraint list with any other count leaves the editor null,
                                // so the caller falls back.
                                if (itemColors.Count == 1)
                                {
                                    editor = new NamedFontEditor(namedFonts, itemColors[0] as IVisualTargetFonts, null);
                                }
                                else if (itemColors.Count == 2)
                                {
                                    editor = new NamedFontEditor(namedFonts, itemColors[0] as IVisualTargetFonts, itemColors[1] as Color[]);
                                }
                            }
                            else
                            {
                                editor = new NamedFontEditor(namedFonts);
                            }
                        }
                        else
                        {
                            // Without named fonts, an ArrayList Tag follows the same
                            // one-or-two-entry rule for a target font editor. Any other Tag
                            // selects the shared ColorFontViewEditor.
                            if ((propertyViewItem.Tag != null) && (propertyViewItem.Tag is ArrayList))
                            {
                                ArrayList itemList = propertyViewItem.Tag as ArrayList;
                                if (itemList.Count == 1)
                                {
                                    editor = new TargetFontTreeTableViewEditor(itemList[0] as IVisualTargetFonts, null);
                                }
                                else if (itemList.Count == 2)
                                {
                                    editor = new TargetFontTreeTableViewEditor(itemList[0] as IVisualTargetFonts, itemList[1] as Color[]);
                                }
                            }
                            else
                            {
                                editor = ColorFontViewEditor.ColorFontEditor;
                            }
                        }
                        break;

                    case PropertyViewType.FixedChoice:
                        ArrayList objectValues = null;
                        // The localized list is preferred. The plain ArrayListObject is used when
                        // the wrapper is not localizable or returns no localized list.
                        ILocalizablePropertyViewObjectWrapper localizablePropertyViewObjectWrapper = propertyViewItem.ObjectWrapper as ILocalizablePropertyViewObjectWrapper;
                        if (localizablePropertyViewObjectWrapper != null)
                        {
                            objectValues = localizablePropertyViewObjectWrapper.LocalizedArrayListObject;
                        }
                        if (objectValues == null)
                        {
                            objectValues = propertyViewItem.ObjectWrapper.ArrayListObject;
                        }
                        editor = new FixedChoiceTreeTableViewEditor(objectValues);
                        break;

                    case PropertyViewType.DynamicTextList:
                        {
                            ArrayList stringValues = DynamicTextListProvider.GetDynamicTextLists();
                            // With no lists available, the value is edited as free text instead of
                            // being chosen.
                            if (stringValues.Count > 0)
                            {
                                // Add empty string as first value in any case to be able to reset the element
                                stringValues.Insert(0, String.Empty);
                                editor = new StringChoiceTreeTableViewEditor(stringValues);
                            }
                            else
                            {
                                editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
                            }
                        }
                        break;

                    case PropertyViewType.LongTextEditable:
                        editor = MultiLineTextBoxTreeTableViewEditor.TextBox;
                        break;

                    case PropertyViewType.GradientEditor:
                        {
                            // The alignment option is on only when the Tag is a Boolean true; a
                            // null Tag or any other Tag leaves it off.
                            Boolean bWithAlignment = false;
                            if ((propertyViewItem.Tag != null)
                                && (propertyViewItem.Tag is Boolean))
                            {
                                bWithAlignment = ((Boolean)propertyViewItem.Tag);
                            }
                            editor = new GradientEditor(bWithAlignment);
                        }
                        break;

                    case PropertyViewType.SetValueRange:
                        // A Tag that is not a string passes null.
                        editor = new SetValueRangeTextBoxTreeTableViewEditor(propertyViewItem.Tag as string);
                        break;

                    case PropertyViewType.DynamicImagePoolList:
                        {
                            ArrayList images = DynamicImagePoolListProvider.GetDynamicImagePools();
                            if (images.Count > 0)
                            {
                                // Add empty string as first value in any case to be able to reset the element
                                images.Insert(0, String.Empty);
                                editor = new StringChoiceTreeTableViewEditor(images);
                            }
                            else
                            {
                                editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
                            }
                        }
                        break;

                    case PropertyViewType.AccessRights:
                        {
                            // Without an IUserManagementTag, the owner is Guid.Empty.
                            Guid ownerGuid = Guid.Empty;
                            if ((propertyViewItem.Tag != null)
                                && (propertyViewItem.Tag is IUserManagementTag))
                            {
                                ownerGuid = ((IUserManagementTag)propertyViewItem.Tag).OwnerGuid;
                            }
                            editor = new AccessRightsEditor(ownerGuid);
                        }
                        break;


                    case PropertyViewType.DropDownEditable:
                        {
                            // The Tag text is split on ';'. For example, "3" gives style 3 and no
                            // image list, and "3;Pool" gives style 3 and image list "Pool". Three
                            // or more parts leave style 0 and an empty image list. A first part
                            // that is not a number makes Convert.ToInt16 throw.
                            String[] content = propertyViewItem.Tag.ToString().Split(new Char[] { ';' });
                            short nStyleValue = 0;
                            String stImageList = String.Empty;
                            if (content.Length == 1)
                            {
                                nStyleValue = Convert.ToInt16(content[0]);
                            }
                            else if (content.Length == 2)
                            {
                                nStyleValue = Convert.ToInt16(content[0]);
                                stImageList = content[1];
                            }
                            editor = new DropDownEditableTreeTableViewEditor(nStyleValue, stImageList);
                        }
                        break;

                    case PropertyViewType.Opacity:
                        // The Tag must be a boxed UInt32; any other type throws
                        // InvalidCastException at the unboxing cast.
                        editor = new OpacityValueTreeTableViewEditor((UInt32)propertyViewItem.Tag);
                        break;

                    default:
                        editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
                        break;
                }
            }

            // The wrapper gets the type-based editor, the tag value and the factory, so it can
            // offer the constant editor together with the expression.
            if (asConstantWithOptionalExpression)
            {
                ConstantWithOptionalExpressionType tag = (ConstantWithOptionalExpressionType)propertyViewItem.Tag;
                editor = new GenericPropertyViewEditorWrapperConstantWithOptionalExpression(editor, tag, propertyViewItem.EditorFactory as IConstantWithOptionalExpressionFactory);
            }
            return editor;
        }


        #endregion
        
        #region data
        /// <summary>
        /// This is static, so all users of the view share it; every BeginEdit replaces it.
        /// </summary>
        static ITreeTableViewEditor _editor = TextBoxCultureInvariantTreeTableViewEditor.TextBox;
        private static GenericPropertyViewEditor _control = new GenericPropertyViewEditor();
        #endregion
    }
}
