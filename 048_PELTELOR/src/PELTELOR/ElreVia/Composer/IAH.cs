/*
 * Sets up single-line IEC text editors and input-assistant categories for dialogs, and opens the
 * input assistant for channels, variables or module IO. Each Invoke method creates the assistant
 * service, wraps one category in an array and passes it along with the project number, an object
 * guid and the owner window. CreateIECEditor gives a new editor a variables category limited to
 * PrimitiveTypeClasses, copies the parent's look, docks the editor into the parent and can attach
 * an IntelliSenseCB. That callback builds completion items from the same categories each time it
 * is called. DisplayItems bundles a tree of items, a selected path and a selectable-only flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.Composer
{
    static internal class IAH
    {
        static readonly Guid GUID_PARAMETERCATEGRORY = new Guid("{4E3D7936-AB2B-4cfc-ACFB-45F33F350485}");
        static readonly Guid GUID_SINGLELINEIECTEXTEDITOR = new Guid("{CAA263F7-7301-49c4-8777-36D1300AFBB5}");
        static public readonly Guid GUID_CATEGORY_VARIABLES = new Guid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");
        internal static readonly Guid GUID_INTELLISENSEBUILDER = new Guid("{DA319510-D724-48b0-8081-EEF7095DF53D}");

        /// <summary>
        /// Type classes the variables category offers, shared by InvokeVarInputAssistant and every
        /// editor built here. Besides the scalar, time and date classes it also lists Pointer,
        /// Reference, Subrange and Enum.
        /// </summary>
        internal static readonly TypeClass[] PrimitiveTypeClasses = new TypeClass[]
        {
            TypeClass.Bool,
            TypeClass.Bit,
            TypeClass.Byte,
            TypeClass.Word,
            TypeClass.DWord,
            TypeClass.LWord,
            TypeClass.SInt,
            TypeClass.Int,
            TypeClass.DInt,
            TypeClass.LInt,
            TypeClass.USInt,
            TypeClass.UInt,
            TypeClass.UDInt,
            TypeClass.ULInt,
            TypeClass.Real,
            TypeClass.LReal,
            TypeClass.Time,
            TypeClass.Date,
            TypeClass.DateAndTime,
            TypeClass.TimeOfDay,
            TypeClass.Pointer,
            TypeClass.Reference,
            TypeClass.Subrange,
            TypeClass.Enum,
            TypeClass.LTime,
        };

        /// <summary>
        /// Returns the string that srv.Invoke produces. The device guid goes in the argument slot
        /// where InvokeVarInputAssistant passes the application guid.
        /// </summary>
        static public string InvokeChannelInputAssistant(int nProj, Guid gdDevice, IWin32Window owner)
        {
            IInputAssistantService srv = InpH.CreateInputAssistantService();
            IInputAssistantCategory[] categories = Fun.Tuple(CreateParamInputCategory()).ToArr<IInputAssistantCategory>();
            return srv.Invoke(categories, null, null, null, null, null, nProj, gdDevice, owner);
        }
        static public string InvokeVarInputAssistant(int nProj, Guid gdApp, IWin32Window owner)
        {
            IInputAssistantService srv = InpH.CreateInputAssistantService();
            IInputAssistantCategory[] categories = Fun.Tuple(CreateVarInputCategory(PrimitiveTypeClasses)).ToArr();
            return srv.Invoke(categories, null, null, null, null, null, nProj, gdApp, owner);
        }
        /// <summary>
        /// The predicate is handed to the category constructor. No device or application guid is
        /// given; Guid.Empty is passed in that slot instead.
        /// </summary>
        static public string InvokeModuleIoInputAssistant(int nProj, Fun1<ModuleIoInputAssistantItem, bool> isIoSelectable, IWin32Window owner)
        {
            IInputAssistantService srv = InpH.CreateInputAssistantService();
            ModuleIoInputAssistantCategory cat = new ModuleIoInputAssistantCategory(isIoSelectable);
            IInputAssistantCategory[] categories = Fun.Tuple(cat).ToArr();
            return srv.Invoke(categories, null, null, null, null, null, nProj, Guid.Empty, owner);
        }
        static IInputAssistantCategory CreateParamInputCategory()
        {
            IInputAssistantCategory2 c = ObjHelper.CreateInstance<IInputAssistantCategory2>(GUID_PARAMETERCATEGRORY);
            c.Name = Strings.Dlg_IOC_InpAssCatChannels;
            // This category does not filter by IEC type, but it does filter by pointer
            // assignability.
            c.SetFlag(CategoryFlags.FilterByIECType, false);
            c.SetFlag(CategoryFlags.FilterByPointerAssignability, true);
            return c;
        }

        static public ISingleLineIECTextEditor6 CreateIECEditor(int nProj, Guid gdApp, ScrollableControl parent, EventHandler textChanged, bool bEnableIntelliSense)
        {
            ISingleLineIECTextEditor6 editor = (ISingleLineIECTextEditor6)ObjHelper.CreateInstance<ISingleLineIECTextEditor6>(GUID_SINGLELINEIECTEXTEDITOR);

            IEnumerable<TypeClass> typeClasses = PrimitiveTypeClasses;

            editor.AcceptsEnter = false;
            editor.AcceptsTab = false;
            editor.AcceptsEscape = false;
            // The category is built from PrimitiveTypeClasses through typeClasses. The
            // IntelliSense callback below reads this same array, so both offer the same
            // categories.
            editor.InputAssistantCategories = new IInputAssistantCategory[] {CreateVarInputCategory(typeClasses)};

            // Font and colours are taken from the parent before the parent's BackColor is changed
            // further down. This way the editor keeps the parent's original background, not the
            // white set later.
            editor.Font = (Font)parent.Font;
            editor.BackColor = parent.BackColor;
            editor.ForeColor = parent.ForeColor;
            editor.Text = "";
            if (bEnableIntelliSense)
            {
                // The callback captures the project number, the application guid and the
                // categories array assigned above. It uses these on every request.
                IntelliSenseCB cb = new IntelliSenseCB(nProj, gdApp, editor.InputAssistantCategories);
                editor.SetIntelliSenseItemsCallback(cb.Callback);
            }
            editor.Control.Dock = DockStyle.Fill;
            editor.TextChanged += textChanged;
            // Only after the parent's colour has been copied is the parent made white and given
            // one pixel of top padding. The docked editor is added last.
            parent.BackColor = Color.White;
            parent.DockPadding.Top = 1;
            parent.Controls.Add(editor.Control);
            return editor;
        }
        // The form that the toplevel editor uses: the editor gets the given input assistant
        // categories and IntelliSense callback (none when null) instead of the variables.
        static public ISingleLineIECTextEditor6 CreateIECEditor(int nProj, Guid gdApp, ScrollableControl parent, EventHandler textChanged, IInputAssistantCategory[] categories, IntelliSenseItemsCallback intelliSense)
        {
            // Passing false means no IntelliSenseCB is attached here. The default categories are
            // then replaced, and a callback is set only when one is supplied.
            ISingleLineIECTextEditor6 editor = CreateIECEditor(nProj, gdApp, parent, textChanged, false);
            editor.InputAssistantCategories = categories;
            if (intelliSense != null)
                editor.SetIntelliSenseItemsCallback(intelliSense);
            return editor;
        }

        static IVariablesInputAssistantCategory CreateVarInputCategory(IEnumerable<TypeClass> typeClasses)
        {
            IVariablesInputAssistantCategory c = ObjHelper.CreateInstance<IVariablesInputAssistantCategory>(GUID_CATEGORY_VARIABLES);
            c.Name = Strings.Dlg_IOC_InpAssCatVariables;
            c.CallbackVariable =
                new AcceptVariableEventHandler(OnInputAssistantVariable);
            // The sequence is copied into an array, so the category does not depend on the
            // enumerable passed in.
            c.typeClasses = typeClasses.ToArr();
            return c;
        }
        /// <summary>
        /// Accepts every variable offered to the category: it returns true whatever its arguments
        /// are.
        /// </summary>
        static bool OnInputAssistantVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            return true;
        }

        /// <summary>
        /// Holds the project number, object guid and categories for one editor. Callback builds a
        /// fresh IntelliSense builder on each call, so no item list is kept between calls.
        /// </summary>
        class IntelliSenseCB
        {
            int m_nProj;
            Guid m_gdObj;
            IInputAssistantCategory[] m_categories;
            public IntelliSenseCB(int nProj, Guid gdObj, IInputAssistantCategory[] categories)
            {
                m_nProj = nProj;
                m_gdObj = gdObj;
                m_categories = categories;
            }
            public void Callback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
            {
                // Keywords are never requested alongside these items.
                bIncludeKeywordsIfAppropriate = false;
                IIntelliSenseBuilder builder = ObjHelper.CreateInstance<IIntelliSenseBuilder>(GUID_INTELLISENSEBUILDER);
                builder.Categories = m_categories;
                // The builder resolves the typed access path against the stored categories within
                // the given project and object.
                IInputAssistantItem[] items = builder.GetItems(stAccessPath, m_nProj, m_gdObj);
                IList<IInputAssistantItem> selectable = GetSelectable(items);
                int nCount = selectable.Count;
                // The three output arrays run in parallel: index i in each describes the same
                // selectable item.
                icons = new Icon[nCount];
                texts = new string[nCount];
                descriptions = new string[nCount];
                for (int i = 0; i!=nCount; i++) {
                    IInputAssistantItem2 item = selectable[i] as IInputAssistantItem2;
                    icons[i] = item.Icon;
                    texts[i] = item.Name;
                    // A missing comment becomes an empty string, so descriptions never contains
                    // null.
                    if (item.Comment != null)
                        descriptions[i] = item.Comment;
                    else
                        descriptions[i] = "";
                }
            }
            /// <summary>
            /// Keeps an item if it can be selected or if it has at least one child. For example, an
            /// item with Selectable false and two children stays so its children can be reached,
            /// while one with Selectable false and no children is dropped.
            /// </summary>
            private static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items)
            {
                List<IInputAssistantItem> l = new List<IInputAssistantItem>();
                foreach (IInputAssistantItem item in items) {
                    if (item.Selectable || item.GetItems().Length!=0)
                        l.Add(item);
                }
                return l;
            }
        }

    }


    /// <summary>
    /// A value that pairs a tree of items with the path selected in it and a flag for showing only
    /// selectable items.
    /// </summary>
    struct DisplayItems
    {
        public bool selectableOnly;
        public ITreeOfItems tree;
        public DPath selectedPath;

        public DisplayItems(ITreeOfItems t, DPath p, bool bSelectableOnly)
        {
            tree = t;
            selectedPath = p;
            selectableOnly = bSelectableOnly;
        }
    }
}
