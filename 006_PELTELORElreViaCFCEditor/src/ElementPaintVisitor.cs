/*
 * Builds the editor's graphical cells for a CFC implementation by walking its items with a
 * visitor, and adds two smaller visitors: one collects input, output and box elements, the other
 * gives items new ids. ElementPaintVisitor starts at the implementation object, optionally
 * filtered by item id, and creates one cell per element. It then visits that element's pins and
 * texts, and a parent stack nests their cells under it. A mode field, set around each text visit,
 * decides which cell class and which shared static attribute set a cell gets; finally blocks reset
 * it to Standard so a failure never leaks a mode into later cells. Box cells can also receive an
 * image, looked up from the box type's signature or taken from built-in operator icons.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUImage;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Produces cells in visit order: each element cell is registered with the adapter before its
    /// children, and the cells of its pins and texts follow as its children.
    /// </summary>
    internal class ElementPaintVisitor : AbstractCFCItemVisitor // Visitor
        {
        /// <summary>
        /// Shared attribute sets, rebuilt by UpdateAttributes; AddCell assigns them to cells by
        /// reference, so page cells that need a modification colour get a copy first.
        /// </summary>
        private static GfxCellAttributes s_standardAttributes;
        private static GfxCellAttributes s_boxTypeAttributes;
        private static GfxCellAttributes s_commentAttributes;
        private static GfxCellAttributes s_pageNameAttributes;
        private static GfxCellAttributes s_pageDescriptionAttributes;

        /// <summary>
        /// Never null once constructed; supplies the host, grid-to-pixel conversion, the control
        /// and the box-icon setting.
        /// </summary>
        private GfxEdAdapter _adapter;

        /// <summary>
        /// UpdateAttributes runs again for each instance, replacing the shared static attribute
        /// sets. Modification colours are applied to per-cell copies, so the shared sets keep
        /// their defaults.
        /// </summary>
        public ElementPaintVisitor(GfxEdAdapter adapter)
        {
            UpdateAttributes();
            // The attributes are rebuilt before this check, so a null adapter still refreshes the
            // shared sets before the exception is thrown.
            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }
            _adapter = adapter;
        }


        /// <summary>
        /// Builds the shared sets once, before any instance or static member uses them.
        /// </summary>
        static ElementPaintVisitor()
        {
            UpdateAttributes();
        }

        /// <summary>
        /// Each set derives from a base: the box-type set copies the standard set and only swaps in
        /// a bold font, and the page sets copy it and change the back colour. The comment set
        /// starts from the cell defaults and defines its own colours and an italic font.
        /// </summary>
        private static void UpdateAttributes()
        {
            s_standardAttributes = new GfxCellAttributes(GfxCell.DefaultAttributes);
            s_standardAttributes.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            s_standardAttributes.Define(StandardCellAttributes.BACK_COLOR, Color.FromArgb(226, 234, 247));
            s_standardAttributes.Define(StandardCellAttributes.FONT, Attrs.Font);

            // Reads back the font just defined so the bold and italic variants share its family
            // and size.
            Font font = s_standardAttributes[StandardCellAttributes.FONT] as Font;
            Font boldFont = new Font(font, FontStyle.Bold);
            s_boxTypeAttributes = new GfxCellAttributes(s_standardAttributes);
            s_boxTypeAttributes.Define(StandardCellAttributes.FONT, boldFont);

            Font italicFont = new Font(font, FontStyle.Italic);
            s_commentAttributes = new GfxCellAttributes(GfxCell.DefaultAttributes);
            s_commentAttributes.Define(StandardCellAttributes.FORE_COLOR, Color.Teal);
            s_commentAttributes.Define(StandardCellAttributes.BACK_COLOR, Color.FromArgb(226, 234, 247));
            s_commentAttributes.Define(StandardCellAttributes.FONT, italicFont);

            s_pageNameAttributes = new GfxCellAttributes(s_standardAttributes);
            s_pageNameAttributes.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            s_pageNameAttributes.Define(StandardCellAttributes.BACK_COLOR, Color.FromArgb(255, 206, 113));

            s_pageDescriptionAttributes = new GfxCellAttributes(s_standardAttributes);
            s_pageDescriptionAttributes.Define(StandardCellAttributes.FORE_COLOR, Color.Black);
            s_pageDescriptionAttributes.Define(StandardCellAttributes.BACK_COLOR, Color.FromArgb(255, 206, 113));
            s_pageDescriptionAttributes.Define(StandardCellAttributes.FONT, italicFont);
        }

        /// <summary>
        /// Parent cells for nesting: DoAction pushes an element's cell while its pins and texts are
        /// visited, and AddCell attaches each new cell to the top entry, or to the control when the
        /// stack is empty.
        /// </summary>
        private LStack<GfxCell> _cellStack = new LStack<GfxCell>();

        enum KindOfTextCell
        {
            Standard,
            BoxType,
            Comment,
            ConnectionMark,
            PageName,
            PageDescription,
        }

        /// <summary>
        /// Selects cell class and attributes for the next text cell, and in AddCellForElement for
        /// the element cell itself; Standard by default, changed only around a visit and reset in
        /// finally.
        /// </summary>
        private KindOfTextCell _currentKindOfTextCell;
        /// <summary>
        /// Ids of the items to paint; null paints every item of the implementation.
        /// </summary>
        private LHashSet<long> _filter;

        public ElementPaintVisitor(GfxEdAdapter adapter, LHashSet<long> filter) : this(adapter)
        {
            _filter = filter;
        }

        #region Action methodes
        ///<summary>
        ///<para>Action for pin.</para>
        ///</summary>
        ///<param name="item">The current pin.</param>
        protected override void DoAction(ICFCPin item)
        {
            // When reached from DoAction for an element, the pin cell nests under that element's
            // cell and takes the current mode's attributes.
            AddCellForPin(item);
            return;
        }

        ///<summary>
        ///<para>Action for text.</para>
        ///</summary>
        ///<param name="item">The current text.</param>
        protected override void DoAction(ICFCText item)
        {
            // The text cell's class and look depend on _currentKindOfTextCell as set by the
            // caller.
            AddCellForText(item);
            return;
        }

        protected override bool DoAction(ICFCElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The element cell is added before it is pushed, so it becomes a child of the
            // enclosing parent or of the control, not of itself.
            GfxCell currentCell = AddCellForElement(item);
            try
            {
                // From here on, pin and text cells attach to this element's cell until the pop in
                // finally.
                _cellStack.Push(currentCell);

                if (item.Inputs != null)
                {
                    foreach (ICFCInput input in item.Inputs)
                    {
                        input.Accept(this);
                    }
                }

                if (item.Outputs != null)
                {
                    foreach (ICFCOutput output in item.Outputs)
                    {
                        output.Accept(this);
                    }
                }

                // The element type, read from its type guid attribute, decides how the texts are
                // split between standard and bold box-type cells.
                Guid elementType = TypeGuidAttribute.FromObject(item).Guid;

                if (elementType == APEnvironment.CFCBoxElementTypeGuid)
                {
                    if (item.Texts != null)
                    {
                        // A box's box-type text sits after Inputs.Count + Outputs.Count others:
                        // with 2 inputs and 1 output, texts 0 to 2 are standard, text 3 is bold,
                        // and texts from 4 on are standard again.
                        for (int i = 0; i < item.Inputs.Count + item.Outputs.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                        {
                            try
                            {
                                _currentKindOfTextCell = KindOfTextCell.BoxType;
                                item.Texts[item.Inputs.Count + item.Outputs.Count].Accept(this);
                            }
                            finally
                            {
                                _currentKindOfTextCell = KindOfTextCell.Standard;
                            }
                        }
                        for (int i = item.Inputs.Count + item.Outputs.Count + 1; i < item.Texts.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                    }
                }
                else if (elementType == APEnvironment.CFCComposerElementTypeGuid)
                {
                    if (item.Texts != null)
                    {
                        // A composer's first Inputs.Count texts are standard and the one right
                        // after them is the box type; with 3 inputs that is text 3. Texts after it
                        // are not visited.
                        for (int i = 0; i < item.Inputs.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                        {
                            try
                            {
                                _currentKindOfTextCell = KindOfTextCell.BoxType;
                                item.Texts[item.Inputs.Count].Accept(this);
                            }
                            finally
                            {
                                _currentKindOfTextCell = KindOfTextCell.Standard;
                            }
                        }
                    }
                }
                else if (elementType == APEnvironment.CFCSelectorElementTypeGuid)
                {
                    if (item.Texts != null)
                    {
                        {
                            try
                            {
                                _currentKindOfTextCell = KindOfTextCell.BoxType;
                                // A selector's box type is text 0; texts 1 to Outputs.Count
                                // follow, so with 2 outputs texts 1 and 2 are visited and any
                                // later ones are not.
                                item.Texts[0].Accept(this);
                            }
                            finally
                            {
                                _currentKindOfTextCell = KindOfTextCell.Standard;
                            }
                        }
                        for (int i = 1; i <= item.Outputs.Count; i++)
                        {
                            item.Texts[i].Accept(this);
                        }
                    }
                }
                else
                {
                    #region Set current kind of text cell
                    // The mode is set again because AddCellForElement reset it to Standard after
                    // styling the element cell; here it styles the element's texts. Any other
                    // element type keeps Standard.
                    try
                    {
                        if (elementType == APEnvironment.CFCCommentElementTypeGuid)
                        {
                            _currentKindOfTextCell = KindOfTextCell.Comment;
                        }
                        else if (elementType == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                        {
                            _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                        }
                        else if (elementType == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                        {
                            _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                        }
                        #endregion

                        if (item.Texts != null)
                        {
                            foreach (ICFCText text in item.Texts)
                            {
                                text.Accept(this);
                            }
                        }
                    }
                    finally
                    {
                        _currentKindOfTextCell = KindOfTextCell.Standard;
                    }
                }
                // Uses the same text index as the box type above and runs after the texts are
                // visited; the text "???" skips the signature lookup.
                if (currentCell is CFCBoxElementCell && _adapter.ShowBoxIcon)
                {
                    string boxType = ((ICFCText)item.Texts[item.Inputs.Count + item.Outputs.Count]).Text;
                    if (!boxType.Equals("???"))
                    {
                        // When no signature matches, GetBoxImage gets null and can only fall back
                        // to the operator icons; otherwise the first match is used. A null list
                        // leaves the cell's image unset.
                        IEnumerable<ISignature2> list = Common.FindSignaturesByName(_adapter.Host.ProjectHandle,
                            _adapter.Host.ObjectGuid, boxType, false);
                        if (list != null)
                        {
                            Image image = null;
                            int count = list.Count();
                            if (count == 0)
                            {
                                image = GetBoxImage(null, boxType);
                            }
                            else
                            {
                                image = GetBoxImage(list.First(), boxType);
                            }
                            ((CFCBoxElementCell)currentCell).Image = image;
                        }
                    }
                }
            }
            finally
            {
                // Popped even on failure so later elements do not nest under this cell.
                _cellStack.Pop();
            }
            // Returns false where the handler visits the children itself;
            // CollectMonitoringItemsVisitor and AssignIdsVisitor, whose handlers visit nothing,
            // return true.
            return false;
        }

        protected override bool DoAction(ICFCImplementationObject impl)
        {
            if (impl == null)
            {
                throw new ArgumentNullException("impl");
            }

            if (impl.Items != null)
            {
                foreach (ICFCItem item in impl.Items)
                {
                    // The filter is checked only here, at the top level: a filter of {5} paints
                    // item 5, and its pins and texts are still visited in full by DoAction.
                    if (_filter == null || _filter.Contains(item.Id))
                    {
                        item.Accept(this);
                    }
                }
            }

            return false;
        }

        protected override bool DoAction(ICFCPage item)
        {
            try
            {
                // Name and description each get their own try block, so each gets its own mode and
                // the mode is Standard again even if a visit throws.
                _currentKindOfTextCell = KindOfTextCell.PageName;
                item.Name.Accept(this);
            }
            finally
            {
                _currentKindOfTextCell = KindOfTextCell.Standard;
            }
            try
            {
                _currentKindOfTextCell = KindOfTextCell.PageDescription;
                item.Description.Accept(this);
            }
            finally
            {
                _currentKindOfTextCell = KindOfTextCell.Standard;
            }
            return false;
        }
        #endregion

        #region Functions
        ///<summary>
        ///<para>Adds a cell for the pin.</para>
        ///</summary>
        ///<param name="pin">The pin to add a cell for.</param>
        private CFCCell AddCellForPin(ICFCPin pin)
        {
            Debug.Assert(pin != null);
            // The pin cell carries only the pin's id; AddCell looks up its bounds from the model.
            CFCCell cell = new CFCPinCell(_adapter, pin.Id);
            AddCell(cell);
            return cell;
        }

        private GfxCell AddCellForText(ICFCText text)
        {
            Debug.Assert(text != null);
            CFCCell cell;
            // Comment texts become plain-text cells, and page name and description become
            // plain-text cells with a placeholder string. Standard, box-type and connection-mark
            // texts become syntax-editor cells; box type differs from Standard only in the
            // attributes AddCell picks.
            switch (_currentKindOfTextCell)
            {
            case KindOfTextCell.Comment:
                cell = new CFCPlainTextCell(_adapter, text.Id, true, true, StringAlignment.Near, null);
                break;
            case KindOfTextCell.Standard:
            case KindOfTextCell.BoxType:
                cell = new CFCSynEdTextCell(_adapter, text.Id);
                break;
            case KindOfTextCell.PageDescription:
                cell = new CFCPlainTextCell(_adapter, text.Id, false, false, StringAlignment.Near, Strings.EnterThePageDescriptionHere);
                break;
            case KindOfTextCell.PageName:
                cell = new CFCPlainTextCell(_adapter, text.Id, false, false, StringAlignment.Near, Strings.EnterThePageNameHere);
                break;
            case KindOfTextCell.ConnectionMark:
                cell = new CFCSynEdTextCell(_adapter, text.Id);
                break;
            default:
                // Reached only for an enum value not listed above; it still builds a plain-text
                // cell so painting goes on.
                Debug.Fail("Unknown current kind of text cell.");
                cell = new CFCPlainTextCell(_adapter, text.Id, false, true, StringAlignment.Near, null);
                break;
            }
            AddCell(cell);
            // Runs after AddCell, so the copy starts from the page set AddCell just assigned: a
            // page name text flagged Added turns from the page background to green.
            if (_currentKindOfTextCell == KindOfTextCell.PageName || _currentKindOfTextCell == KindOfTextCell.PageDescription)
            {
                GfxCellAttributes attrs = new GfxCellAttributes(cell.Attributes);
                SetModificationToAttribute(text, attrs);
                cell.Attributes = attrs;
            }
            return cell;
        }

        /// <summary>
        /// Colours the page attribute set by compare state, checked in the order added (green),
        /// changed (red), deleted (blue), accepted (gold); only the first true flag applies. The
        /// caller passes a per-cell copy, so the colour affects only that cell.
        /// </summary>
        private static void SetModificationToAttribute(ICFCText text, GfxCellAttributes attrs)
        {
            // Texts that are not ICFCModification, or are not modified, keep the page colour.
            if (text is ICFCModification && ((ICFCModification)text).IsModified)
            {
                if (((ICFCModification)text).Added)
                {
                    attrs.Define(StandardCellAttributes.BACK_COLOR, Color.Green);

                    return;
                }
                else if (((ICFCModification)text).Changed)
                {
                    attrs.Define(StandardCellAttributes.BACK_COLOR, Color.Red);

                    return;
                }
                else if (((ICFCModification)text).Deleted)
                {
                    attrs.Define(StandardCellAttributes.BACK_COLOR, Color.Blue);

                    return;
                }
                else if (((ICFCModification)text).Accepted)
                {
                    attrs.Define(StandardCellAttributes.BACK_COLOR, Color.Gold);

                    return;
                }
            }
        }

        private GfxCell AddCellForElement(ICFCElement element)
        {
            Debug.Assert(element != null);
            // Maps each known element type guid to its cell class; an unknown guid leaves cell
            // null, so no cell is added and null is returned.
            Guid elementType = TypeGuidAttribute.FromObject(element).Guid;
            CFCCell cell = null;

            if (elementType == APEnvironment.CFCInputElementTypeGuid)
            {
                cell = new CFCInputElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCOutputElementTypeGuid)
            {
                cell = new CFCOutputElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCBoxElementTypeGuid)
            {
                cell = new CFCBoxElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCJumpElementTypeGuid)
            {
                cell = new CFCJumpElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCLabelElementTypeGuid)
            {
                cell = new CFCLabelElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCReturnElementTypeGuid)
            {
                cell = new CFCReturnElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCComposerElementTypeGuid)
            {
                cell = new CFCComposerElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCSelectorElementTypeGuid)
            {
                cell = new CFCSelectorElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCCommentElementTypeGuid)
            {
                cell = new CFCCommentElementCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCSourceConnectionMarkTypeGuid)
            {
                cell = new CFCSourceConnectionMarkCell(_adapter, element.Id);
            }
            else if (elementType == APEnvironment.CFCSinkConnectionMarkTypeGuid)
            {
                cell = new CFCSinkConnectionMarkCell(_adapter, element.Id);
            }

            if (cell != null)
            {
                #region Set current kind of text cell
                // The mode set here only styles the element cell in AddCell: comment elements get
                // comment attributes, connection marks the standard ones. It is reset before
                // returning, and DoAction sets it again for the texts.
                try
                {
                    if (elementType == APEnvironment.CFCCommentElementTypeGuid)
                    {
                        _currentKindOfTextCell = KindOfTextCell.Comment;
                    }
                    else if (elementType == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                    {
                        _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                    }
                    else if (elementType == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                    {
                        _currentKindOfTextCell = KindOfTextCell.ConnectionMark;
                    }
                    #endregion

                    ICFCModification mod = element as ICFCModification;
                    // Only one state flag is copied, tested in the order accepted, added, changed,
                    // deleted; text cells test accepted last instead.
                    if (mod != null && cell is CFCBasicElementCell)
                    {
                        if (mod.Accepted)
                        {
                            ((CFCBasicElementCell)cell).Accepted = true;
                        }
                        else if (mod.Added)
                        {
                            ((CFCBasicElementCell)cell).Added = true;
                        }
                        else if (mod.Changed)
                        {
                            ((CFCBasicElementCell)cell).Changed = true;
                        }
                        else if (mod.Deleted)
                        {
                            ((CFCBasicElementCell)cell).Deleted = true;
                        }
                    }

                    AddCell(cell);
                }
                finally
                {
                    _currentKindOfTextCell = KindOfTextCell.Standard;
                }
            }
            return cell;
        }

        private void AddCell(CFCCell cell)
        {
            Debug.Assert(cell != null);
            // Bounds come from the model item with the cell's id, converted from grid to pixel
            // coordinates, so that item must be present in the host's implementation object.
            ICFCItem item = _adapter.Host.ImplementationObject.Find(cell.ItemId);
            Debug.Assert(item != null);
            // ConnectionMark uses the standard set, so it looks the same as Standard; only comment
            // and page kinds and the box type change the look.
            switch (_currentKindOfTextCell)
            {
            case KindOfTextCell.BoxType:
                cell.Attributes = s_boxTypeAttributes;
                break;
            case KindOfTextCell.Comment:
                cell.Attributes = s_commentAttributes;
                break;
            case KindOfTextCell.PageDescription:
                cell.Attributes = s_pageDescriptionAttributes;
                break;
            case KindOfTextCell.PageName:
                cell.Attributes = s_pageNameAttributes;
                break;
            case KindOfTextCell.Standard:
            case KindOfTextCell.ConnectionMark:
                cell.Attributes = s_standardAttributes;
                break;
            default:
                Debug.Fail("Unknown current kind of text cell.");
                cell.Attributes = s_standardAttributes;
                break;
            }
            cell.Bounds = _adapter.GridToPixel(item.Bounds);
            cell.LocalEnabled = false;
            // The cell is registered with the adapter and also attached to exactly one parent
            // list: the stack top's Cells or the control's top-level Cells.
            _adapter.AddCell(cell);
        
            if (_cellStack.Count > 0)
            {
                GfxCell parentCell = _cellStack.Peek();
                Debug.Assert(parentCell != null);
                parentCell.Cells.Add(cell);
            }
            else
            {
                _adapter.Control.Cells.Add(cell);
            }
        }

        private Image GetBoxImage(ISignature signature, string stBoxType)
        {
            // -1 and Guid.Empty mean no signature object was found; either one sends the lookup to
            // the operator icons.
            int projectHandle = -1;
            Guid objectGuid = Guid.Empty;
            if (signature != null)
            {
                // An empty library path selects the primary project; otherwise the project whose
                // Id equals the path, ignoring case, is selected. The first project that passes
                // either test, in engine order, wins.
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
                    if (string.IsNullOrEmpty(signature.LibraryPath) && project.Primary)
                    {
                        projectHandle = project.Handle;
                        break;
                    }
                    else if (string.Equals(project.Id, signature.LibraryPath, StringComparison.OrdinalIgnoreCase))
                    {
                        projectHandle = project.Handle;
                        break;
                    }
                }
                objectGuid = signature.ObjectGuid;
            }
            // When the object exists, its POU image property alone decides the result; a missing
            // image returns null without trying the operator icons.
            if (projectHandle >= 0 && objectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                Debug.Assert(mo != null);
                IPOUImageProperty2 prop = mo.GetProperty(Common.GUID_POUIMAGEPROPERTY) as IPOUImageProperty2;
                if (prop != null && prop.RenderedImage != null)
                {
                    return prop.RenderedImage;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                #region Block Image
                Icon icon = null;

                // Trimmed box type names map to built-in operator icons, so " ADD " gets the Add
                // icon; any other name yields null.
                switch (stBoxType.Trim())
                {
                case "EQ":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorEqBig.ico");
                    break;
                case "NE":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorNeBig.ico");
                    break;
                case "LT":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorLtBig.ico");
                    break;
                case "GT":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorGtBig.ico");
                    break;
                case "LE":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorLeBig.ico");
                    break;
                case "GE":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorGeBig.ico");
                    break;
                case "AND":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorAndBig.ico");
                    break;
                case "OR":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorOrBig.ico");
                    break;
                case "XOR":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorXorBig.ico");
                    break;
                case "ADD":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorAddBig.ico");
                    break;
                case "SUB":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorSubBig.ico");
                    break;
                case "MUL":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorMulBig.ico");
                    break;
                case "DIV":
                    icon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.OperatorDivBig.ico");
                    break;
                }
                if (icon != null)
                {
                    // White pixels become transparent, and a new Bitmap built from that result is
                    // returned.
                    Bitmap bmp = icon.ToBitmap();
                    bmp.MakeTransparent(Color.White);
                    return new Bitmap(bmp);
                }
                return null;
                #endregion
            }
        }
        #endregion
    }

    /// <summary>
    /// Sorts visited elements into input, output and box lists in visit order and ignores every
    /// other element type.
    /// </summary>
    internal class CollectMonitoringItemsVisitor : AbstractCFCItemVisitor
    {
        private LList<ICFCElement> _inputList = new LList<ICFCElement>();
        private LList<ICFCElement> _outputList = new LList<ICFCElement>();
        private LList<ICFCElement> _boxList = new LList<ICFCElement>();

        protected override bool DoAction(ICFCElement item)
        {
            Guid elementType = TypeGuidAttribute.FromObject(item).Guid;

            if (elementType == APEnvironment.CFCInputElementTypeGuid)
            {
                _inputList.Add(item);
            }
            else if (elementType == APEnvironment.CFCOutputElementTypeGuid)
            {
                _outputList.Add(item);
            }
            else if (elementType == APEnvironment.CFCBoxElementTypeGuid)
            {
                _boxList.Add(item);
            }

            return true;
        }

        /// <summary>
        /// The properties return the lists themselves, so they show the elements collected so far
        /// and keep growing if the visitor is used again.
        /// </summary>
        public IEnumerable<ICFCElement> InputElements { get { return _inputList; } }

        public IEnumerable<ICFCElement> OutputElements { get { return _outputList; } }

        public IEnumerable<ICFCElement> BoxElements { get { return _boxList; } }
    }

    /// <summary>
    /// Every item kind this visitor handles is routed to one private handler that assigns the id.
    /// </summary>
    internal class AssignIdsVisitor : AbstractCFCItemVisitor
    {
        private ICFCImplementationObject _implObj;
        private bool _alwaysAssignNewIds;

        internal AssignIdsVisitor(ICFCImplementationObject implObj, bool alwaysAssignNewIds)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }
            _implObj = implObj;
            _alwaysAssignNewIds = alwaysAssignNewIds;
        }


        /// <summary>
        /// The cast to ICFCItem picks the private overload; without it the call would resolve to
        /// this same method and recurse.
        /// </summary>
        protected override void DoAction(ICFCConnection item)
        {
            DoAction((ICFCItem)item);
        }

        protected override bool DoAction(ICFCElement item)
        {
            DoAction((ICFCItem)item);
            return true;
        }

        protected override void DoAction(ICFCParameter item)
        {
            DoAction((ICFCItem)item);
        }

        protected override void DoAction(ICFCPin item)
        {
            DoAction((ICFCItem)item);
        }

        protected override void DoAction(ICFCText item)
        {
            DoAction((ICFCItem)item);
        }

        protected override bool DoAction(ICFCPage item)
        {
            DoAction((ICFCItem)item);
            return true;
        }

        private void DoAction(ICFCItem item)
        {
            // Keeps an existing non-negative id unless the flag is set: an item with id -1 always
            // gets a new id, while id 12 keeps it when the flag is false. New ids come from the
            // owner object's generator.
            if (item.Id < 0 || _alwaysAssignNewIds)
            {
                item.Id = ((IEmbeddedObject)_implObj).OwnerObject.UniqueIdGenerator.GetNext(true);
            }
        }
    }
}
