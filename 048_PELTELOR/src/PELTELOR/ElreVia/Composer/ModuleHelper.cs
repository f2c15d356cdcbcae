/*
 * Lays out a module instance as printable styled text and supplies the editor factories for module
 * references and module slots. ModuleInstancePrinter's constructor walks the instance's metadata,
 * top-level info, references, parameters, IOs and instance references. Through SynPrintH it turns
 * them into a flat list of SynPrintChunk entries tagged with a running line counter, and wraps
 * that list in a SynPrint. PrintPage is then called once per page: it prints that text first and
 * then gives the rest of each page to the sub-editor printers in order, keeping its progress in
 * fields between calls. Both factories create an EmptyEditor, a view that does nothing. They pick
 * icons from the referenced module's metadata or from a slot declaration's connection limits and
 * ownership.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Views;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    public class ModuleInstancePrinter : IPrintPainterEx
    {
        /// <summary>
        /// With a null instance only m_mio is set: the sub-editor list and m_synPrint stay null,
        /// and PrintPage returns at once because it checks m_mio first.
        /// </summary>
        public ModuleInstancePrinter(IModuleInstanceObject mio, IList<IPrintPainterEx> SubEdPrint)
        {
            m_mio = mio;
            if (mio == null) return;

            m_SubEditorPrinters = SubEdPrint;
            m_CurSubEd = 0;
            m_bPrintSubEditors = false;
            //list with synchunks that will be displayed in a synPrint instance
            ArrayList lstChunks = new ArrayList();
            // Running line number, passed by ref to every Add* helper and to AddLineBreakToChunk
            // so each can advance it. Its final value is passed to SynPrint as the line count.
            int iLine = 0;
            #region General info
            //caption
            SynPrintH.AddToChunk(lstChunks,Strings.Print_MODULE , null , SynPrintH.BOLD, iLine);
            // Without metadata the caption is printed with no module name after it.
            if (mio.MetaData != null)
                SynPrintH.AddToChunk(lstChunks, mio.MetaData.ModuleName, " ", SynPrintH.REGULAR, iLine);
            SynPrintH.AddLineBreakToChunk(lstChunks, ref iLine);
            //toplevelInfo
            if (mio.ToplevelInfo != null)
            {
                // AddTopLevelInfo dereferences mio.ToplevelInfo without a check, so this section
                // is only emitted when that info exists.
                SynPrintH.AddToChunk(lstChunks, Strings.Print_TOP, null, SynPrintH.BOLD, iLine);
                SynPrintH.AddLineBreakToChunk(lstChunks, ref iLine);
                AddTopLevelInfo(mio, lstChunks, ref iLine);
            }
            #endregion
            #region ModuleInfo
            // All four sections below iterate collections of mio.MetaData, so they are skipped
            // together when there is no metadata.
            if (mio.MetaData != null)
            {
                SynPrintH.AddToChunk(lstChunks, Strings.Print_REFERNECES, null, SynPrintH.BOLD, iLine);
                SynPrintH.AddLineBreakToChunk(lstChunks, ref iLine);
                AddReferences(mio, lstChunks, ref iLine);
                SynPrintH.AddToChunk(lstChunks, Strings.Print_PARAM, null, SynPrintH.BOLD, iLine);
                SynPrintH.AddLineBreakToChunk(lstChunks, ref iLine);
                AddParameters(mio, lstChunks, ref iLine);
                SynPrintH.AddToChunk(lstChunks, Strings.Print_IO, null, SynPrintH.BOLD, iLine);
                SynPrintH.AddLineBreakToChunk(lstChunks, ref iLine);
                AddIOs(mio, lstChunks, ref iLine);
                SynPrintH.AddToChunk(lstChunks, Strings.Print_INSTREFS, null, SynPrintH.BOLD, iLine);
                SynPrintH.AddLineBreakToChunk(lstChunks, ref iLine);
                AddInstRefs(mio, lstChunks, ref iLine);
            }
            #endregion
            SynPrintChunk[] chunk = new SynPrintChunk[lstChunks.Count];
            lstChunks.CopyTo(chunk);
            m_synPrint = new SynPrint(chunk, SynPrintH.SnyPrintProperties(), 0, iLine);
        }
        
        /// <summary>
        /// For each declared instance reference it looks up the matching instance reference by
        /// case-insensitive DeclId. It prints "Id:" and then the chosen instance IDs. For instances
        /// a and b the chunks are "\t", "X:", " ", "a", " ", "|", " ", "b", which read as "X: a |
        /// b". A declaration with no match prints only its label.
        /// </summary>
        public void AddInstRefs(IModuleInstanceObject mio, ArrayList chunk, ref int iLine)
        {
            foreach (IModuleInstRefDecl refDecl in mio.MetaData.InstanceRefs)
            {
                IModuleInstRef instRef = Fun.Find<IModuleInstRef>(r => GenH.StrEqCI(r.DeclId, refDecl.Id), mio.InstReferences);
                //Add leftPart
                SynPrintH.AddToChunk(chunk, refDecl.Id + ":", "\t", SynPrintH.REGULAR, iLine);
                if (instRef != null)
                {
                    foreach (string strInstId in instRef.Instances)
                    {
                        SynPrintH.AddToChunk(chunk, strInstId, " ", SynPrintH.ITALIC, iLine);
                        if (instRef.Instances.IndexOf(strInstId) != instRef.Instances.Count - 1)
                            SynPrintH.AddToChunk(chunk, "|", " ", SynPrintH.ITALIC, iLine);
                    }
                }
                //add End of current Instref
                SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
                // AddLineBreakToChunk has already incremented the counter, so this second
                // increment makes each entry use two line numbers (for example 10, then 12, then
                // 14).
                iLine++;
            }
        }

        /// <summary>
        /// The caller must ensure mio.ToplevelInfo is not null. topInfo from the metadata, when
        /// present, supplies the defaults used when the instance leaves a value unset.
        /// </summary>
        public void AddTopLevelInfo(IModuleInstanceObject mio, ArrayList chunk, ref int iLine)
        {
            IModuleToplevelInfo topInfo = null;
            if (mio.MetaData != null)
                topInfo = mio.MetaData.ToplevelInfo;
            //selected home
            SynPrintH.AddToChunk(chunk, Strings.Print_SelHome1 + ":", "\t", SynPrintH.REGULAR, iLine);
            // The instance's own HomeLocation wins. Only a null value falls back to the metadata's
            // DefaultHome, or to an empty string when there is no metadata.
            SynPrintH.AddToChunk(chunk, mio.ToplevelInfo.HomeLocation == null ? (topInfo != null ? topInfo.DefaultHome: String.Empty) : mio.ToplevelInfo.HomeLocation , " ", SynPrintH.ITALIC, iLine);
            SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
            //Task Highest priority
            SynPrintH.AddToChunk(chunk, Strings.Print_TaskHigh + ":", "\t", SynPrintH.REGULAR, iLine);
            // Each of the three priorities is resolved the same way through GetActualTaskName.
            SynPrintH.AddToChunk(chunk, GetActualTaskName(EStandardTask.HighestPriority, topInfo, mio), " ", SynPrintH.ITALIC, iLine);
            SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
            //Task Middle priority
            SynPrintH.AddToChunk(chunk, Strings.Print_TaskMid + ":", "\t", SynPrintH.REGULAR, iLine);
            SynPrintH.AddToChunk(chunk, GetActualTaskName(EStandardTask.MidPriority, topInfo, mio), " ", SynPrintH.ITALIC, iLine);
            SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
            //Task Low priority
            SynPrintH.AddToChunk(chunk, Strings.Print_TaskLow + ":", "\t", SynPrintH.REGULAR, iLine);
            SynPrintH.AddToChunk(chunk, GetActualTaskName(EStandardTask.LowPriority, topInfo, mio), " ", SynPrintH.ITALIC, iLine);
            SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
        }

        /// <summary>
        /// An empty task name on the instance counts as unset and falls back to the metadata's
        /// standard task info name, or to empty when either is missing. Only String.Empty triggers
        /// the fallback; a null name from GetTaskName is returned unchanged.
        /// </summary>
        public string GetActualTaskName(EStandardTask etask, IModuleToplevelInfo mTop, IModuleInstanceObject mio)
        {
            string taskName = mio.ToplevelInfo.GetTaskName(etask);
            if (taskName == String.Empty && mTop != null)
            {
                IModuleStandardTaskInfo taskInfo = mTop.GetStandardTaskinfo(etask);
                taskName = taskInfo != null ? taskInfo.Name : String.Empty;
            }

            return taskName;
        }

        /// <summary>
        /// Each declared IO is printed as a declaration label and its mapped connection, matched
        /// case-insensitively by DeclId. Id x with Type T and direction In reads "x [IN, T] :".
        /// Every direction other than In is labelled OUT, and an unmapped IO shows "Missing
        /// connection".
        /// </summary>
        public void AddIOs(IModuleInstanceObject mio, ArrayList chunk, ref int iLine)
        {
            foreach (IModuleIoDecl ioDecl in mio.MetaData.Ios)
            {
                IIoMapping iom = Fun.Find<IIoMapping>(m => GenH.StrEqCI(m.DeclId, ioDecl.Id), mio.IoMapping);
                //Lefthand side
                SynPrintH.AddToChunk(chunk, ioDecl.Id + (ioDecl.Dir == EModuleIo.In ? " [IN, " : " [OUT, " )+ ioDecl.Type + "] :", "\t", SynPrintH.REGULAR, iLine);
                //Righthand side
                SynPrintH.AddToChunk(chunk, iom != null ? iom.Connection.Display() : "Missing connection", " ", SynPrintH.ITALIC,iLine);
                SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
                // Second increment after the line break, so each IO uses two line numbers, as in
                // AddInstRefs.
                iLine++;
            }
        }

        /// <summary>
        /// Only slots declared with Reference ownership are printed. Each prints "Id: ", then every
        /// referenced target on its own line after a "--&gt;" chunk, then a closing line break.
        /// Each target and each slot uses two line numbers.
        /// </summary>
        public void AddReferences(IModuleInstanceObject mio, ArrayList chunk, ref int iLine)
        {
            foreach (IModuleSlotDecl slotDecl in mio.MetaData.Slots)
            {
                if (slotDecl.Ownership == ESlotOwnership.Reference)
                {
                    //add left side
                    SynPrintH.AddToChunk(chunk, slotDecl.Id + ": ", " ", SynPrintH.REGULAR, iLine);
                    //add right side
                    ISlotInstance si = Fun.Find<ISlotInstance>(s => GenH.StrEqCI(s.SlotId, slotDecl.Id), mio.Slots);
                    if (si != null)
                    {
                        foreach (IModuleConnection imC in si.Modules)
                        {
                            // Connections are filtered again by their own ownership, so sub-module
                            // connections inside a reference slot are not listed.
                            if (imC.Ownership == ESlotOwnership.Reference)
                            {
                                //Add line break because we have addeed at least one reference first
                                SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
                                SynPrintH.AddToChunk(chunk, imC.Target.InstanceName, "-->", SynPrintH.ITALIC, iLine);
                                iLine++;
                            }
                        }
                    }
                    SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
                    iLine++;
                }
            }
        }
        
        /// <summary>
        /// Prints each declared parameter as "Id:" and its current value. The value is looked up on
        /// the instance held in m_mio rather than on the mio argument; the constructor passes the
        /// same object for both.
        /// </summary>
        public void AddParameters(IModuleInstanceObject mio, ArrayList chunk, ref int iLine)
        {
            foreach(IModuleParamDecl pdecl in mio.MetaData.Params) 
            {
                SynPrintH.AddToChunk(chunk, pdecl.Id+":", "\t", SynPrintH.REGULAR, iLine);
                SynPrintH.AddToChunk(chunk, GetCurrentParamValue(m_mio,pdecl), " ", SynPrintH.ITALIC, iLine);
                SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
                iLine++;
            }
        }

        /// <summary>
        /// Returns true at the first Reference-ownership connection in any slot. It returns false
        /// when there are no slots or no such connections.
        /// </summary>
        public bool HasReferences(IModuleInstanceObject mio)
        {
            foreach (ISlotInstance si in mio.Slots)
            {
                foreach (IModuleConnection imC in si.Modules)
                {
                    if (imC.Ownership == ESlotOwnership.Reference)
                        return true;
                }
            }
            return false;
        }

        #region IPrintPainterEx Members

        /// <summary>
        /// Resumable page printer. It returns true while content is left for a following page and
        /// false once everything is printed. ctx.ThisPageRect is shrunk in place when several parts
        /// share one page. iHeightOffset adds up the height used on the current page.
        /// </summary>
        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            int iHeightOffset = 0;
            //No moduleinstance
            nConsumedHeight = -1;
            if (m_mio == null)
                return false;

            //if ModuleInstance has been printed already then  print subeditors
            if (m_synPrint != null && !m_bPrintSubEditors)
            {
                //Use the synprint to print
                if (m_synPrint.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight))
                    return true;
                else
                    iHeightOffset += nConsumedHeight;

                // The module text ended on this page. If more than 50 units remain, the page rect
                // is moved down past the used height plus a 50-unit gap and sub-editors start on
                // the same page. For example, height 1000 with 600 consumed gives a rect starting
                // 650 lower with height 350.
                if (ctx.ThisPageRect.Height - nConsumedHeight > 50)
                {
                    ctx.ThisPageRect = new Rectangle(ctx.ThisPageRect.X, ctx.ThisPageRect.Y + nConsumedHeight + 50
                        , ctx.ThisPageRect.Width, ctx.ThisPageRect.Height - nConsumedHeight - 50);
                    m_bPrintSubEditors = true;
                }
                else
                {
                    // Too little room is left: if sub-editors exist they are deferred to the next
                    // page by returning true. Otherwise printing ends with 100 units added to the
                    // reported height.
                    if (m_SubEditorPrinters.Count > 0)
                    {
                        m_bPrintSubEditors = true;
                        nConsumedHeight = iHeightOffset;
                        return true;
                    }
                    nConsumedHeight = iHeightOffset + 100;
                    return false;
                }
            }
            // m_CurSubEd persists between calls, so a sub-editor that needed several pages resumes
            // where it stopped on the next call.
            while (m_CurSubEd < m_SubEditorPrinters.Count)
            {
                // The sub-editor filled this page; the height reported includes everything printed
                // before it on the page.
                if (m_SubEditorPrinters[m_CurSubEd].PrintPage(ctx, out nConsumedHeight))
                {
                    iHeightOffset += nConsumedHeight;
                    nConsumedHeight = iHeightOffset;
                    return true;
                }
                else
                {
                    // This sub-editor is finished, so move to the next. It gets the rest of the
                    // page after a 50-unit gap, or a new page (return true) if 50 units or fewer
                    // remain.
                    m_CurSubEd++;
                    iHeightOffset += nConsumedHeight;
                    if (m_CurSubEd < m_SubEditorPrinters.Count)
                    {
                        if (ctx.ThisPageRect.Height - nConsumedHeight > 50)
                            ctx.ThisPageRect = new Rectangle(ctx.ThisPageRect.X, ctx.ThisPageRect.Y + nConsumedHeight + 50
                                , ctx.ThisPageRect.Width, ctx.ThisPageRect.Height - nConsumedHeight - 50);
                        else
                        {
                            nConsumedHeight = iHeightOffset;
                            return true;
                        }
                    }
                }
            }
            // Every part is done; the final page height is reported with 100 extra units.
            nConsumedHeight = iHeightOffset + 100;
            return false;
        }

        #endregion

        /// <summary>
        /// Searches for the current value of a given param in the configuration tree
        /// </summary>
        /// <param name="mIO">IModuleInstanceObject</param>
        /// <param name="pdecl">IModuleParamDecl</param>
        /// <returns>the current value of the Param</returns>
        public static string GetCurrentParamValue(IModuleInstanceObject mIO, IModuleParamDecl pdecl)
        {
            // The first parameter value whose DeclId matches the declaration ID (invariant
            // culture, ignoring case) wins. When none matches, the declaration's InitialValue is
            // returned.
            IParamValue pv = Fun.Find<IParamValue>(
                p => String.Compare(p.DeclId, pdecl.Id, StringComparison.InvariantCultureIgnoreCase) == 0, mIO.ParameterValues);
            if (pv == null)
                return pdecl.InitialValue;
            else
                return pv.Value;
        }

        private IModuleInstanceObject m_mio;        
        private IList<IPrintPainterEx> m_SubEditorPrinters;
        /// <summary>
        /// Index of the next sub-editor printer that PrintPage should use.
        /// </summary>
        private int m_CurSubEd;
        /// <summary>
        /// Set once the module text has finished, so later PrintPage calls skip straight to the
        /// sub-editors.
        /// </summary>
        private bool m_bPrintSubEditors;
        private SynPrint m_synPrint;
        Font m_FontB = new Font(TextEditorOptions.Font, 3f, FontStyle.Bold, GraphicsUnit.Millimeter);
        
    }

    /// <summary>
    /// Static helpers for building SynPrint chunk lists. BOLD, ITALIC and REGULAR are both the
    /// chunk style bytes and the indices of the styles set in SnyPrintProperties.
    /// </summary>
    public static class SynPrintH
    {
        /// <summary>
        /// Helper method for building up SynPrint chunks
        /// </summary>
        /// <param name="chunk">chunk where the string should be added to</param>
        /// <param name="str"> added as new chunk to the string passed as the chunk parameter</param>
        /// <param name="before">the method inserts seperate chunk before the one insert with the str parameter. Pass null if not needed</param>
        /// <param name="type">SynPrint style parameter eg SynPrintH.REGULAR</param>
        /// <param name="iLine">line number for the next chunks</param>
        public static void AddToChunk(ArrayList chunk, string str, string before, byte type, int iLine)
        {
            // The optional separator chunk gets the same style and line as the text that follows
            // it.
            if (before != null)
                chunk.Add( new SynPrintChunk(before , type, iLine));
            chunk.Add(new SynPrintChunk(str, type, iLine));
        }

        /// <summary>
        /// Appends a regular-style "\n" chunk on the current line, then advances the caller's line
        /// counter by one.
        /// </summary>
        public static void AddLineBreakToChunk(ArrayList chunk, ref int iLine)
        {
            AddToChunk(chunk, "\n", null, SynPrintH.REGULAR, iLine);
            iLine++;
        }
        /// <summary>
        /// returns a new string consisting of whitespaces with the same lenght as str
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ToWhiteSpace(string str)
        {
            // For example "abc" gives three spaces; a null argument throws because Length is read.
            return new string(' ', str.Length);
        }

        /// <summary>
        /// Builds SynPrint properties from the current text editor options. It works on a clone of
        /// the style array and assigns the clone back, so the array instance originally returned by
        /// SyntaxStyles is not written into.
        /// </summary>
        public static Properties SnyPrintProperties()
        {
            Properties props = new Properties();
            props.UndoCount = TextEditorOptions.UndoCount;
            props.Font = TextEditorOptions.Font;
            props.FontSize = TextEditorOptions.FontSize;
            props.LineHighlight = TextEditorOptions.LineHighlight;
            props.LineHighlightColor = TextEditorOptions.LineHighlightColor;
            props.BracketHighlight = TextEditorOptions.BracketHighlight;
            props.BracketHighlightColor = TextEditorOptions.BracketHighlightColor;
            props.CaretColor = TextEditorOptions.CaretColor;
            props.SelectionColor = TextEditorOptions.SelectionColor;
            props.MarginBackgroundColor = TextEditorOptions.MarginBackgroundColor;
            props.MarginForegroundColor = TextEditorOptions.MarginForegroundColor;
            props.MarginHighlightColor = TextEditorOptions.MarginHighlightColor;
            props.MarginBracketHighlight = TextEditorOptions.MarginBracketHighlight;
            props.MarginBracketHighlightColor = TextEditorOptions.MarginBracketHighlightColor;
            props.MarginFocusBorderColor = TextEditorOptions.MarginFocusBorderColor;
            props.MarginNoFocusBorderColor = TextEditorOptions.MarginNoFocusBorderColor;
            props.MarginFont = TextEditorOptions.MarginFont;
            props.MarginFontSize = TextEditorOptions.MarginFontSize;
            props.MarginFontStyle = TextEditorOptions.MarginFontStyle;
            props.MarginLineNumbers = TextEditorOptions.MarginLineNumbers;
            props.MarginHighlightCurrentLine = TextEditorOptions.MarginHighlightCurrentLine;
            SyntaxStyle[] styles = (SyntaxStyle[])props.SyntaxStyles.Clone();
            // Black on white styles are stored at indices 1 to 3, so the style array must have at
            // least four entries.
            styles[BOLD] = new SyntaxStyle(props, Color.Black, Color.White, FontStyle.Bold);
            styles[ITALIC] = new SyntaxStyle(props, Color.Black, Color.White, FontStyle.Italic);
            styles[REGULAR] = new SyntaxStyle(props, Color.Black, Color.White, FontStyle.Regular);
            props.SyntaxStyles = styles;
            return props;
        }
        public static readonly Byte BOLD = 1;
        public static readonly Byte ITALIC = 2;
        public static readonly Byte REGULAR = 3;
    }

    /// <summary>
    /// Creates all view instances that provide a editor instance for a dedicated object for module references
    /// </summary>
    [TypeGuid("{58FE3C51-7B2B-4fbb-B397-022D2831C80F}")]
    public class ModuleReferenceEditorFactory : IModelessEditorViewFactory, IHasDynamicIcons
    {
        public ModuleReferenceEditorFactory()
        {
            // Both icon sizes are derived from the single Module.ico resource.
            Icon icoDef = MiscHelpers.LoadIcon("Module.ico");
            m_icoDef16 = new Icon(icoDef, 16, 16);
            m_icoDef32 = new Icon(icoDef, 32, 32);
            if (m_icoDef16 == null || m_icoDef32 == null)
                throw new System.ArgumentException("Icon not found");
        }

        /// <summary>
        /// Only a placeholder view is created; module references have no real editor here.
        /// </summary>
        public IEditorView Create()
        {
            return new EmptyEditor();
        }

        public Icon LargeIcon
        {
            get { return m_icoDef32; }
        }

        public Icon SmallIcon
        {
            get { return m_icoDef16; }
        }

        public string Description
        {
            get { return ""; }
        }

        public string Name
        {
            get { return ""; }
        }

        /// <summary>
        /// Accepts any type assignable to IModuleReferenceObject and ignores the embedded object
        /// types.
        /// </summary>
        public bool AcceptsObjectType(System.Type objectItfType,
            System.Type[] embeddedObjectItfTypes)
        {
            return typeof(IModuleReferenceObject).IsAssignableFrom(objectItfType);
        }

        /// <summary>
        /// Reads the object through the object manager and follows the reference to its target
        /// instance. The direct casts throw InvalidCastException if the object or target has
        /// another type. A null target gives null metadata.
        /// </summary>
        private IModule GetMetaData(IMetaObjectStub mos)
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            IMetaObject mo = om.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            IModuleReferenceObject modRefObj = (IModuleReferenceObject)mo.Object;
            IModuleInstanceObject modInstObj = (IModuleInstanceObject)modRefObj.Target;
            return modInstObj != null ? modInstObj.MetaData : null;
        }
        Icon m_icoDef16;
        Icon m_icoDef32;
        #region IHasDynamicIcons Member

        /// <summary>
        /// The icon comes from the referenced module's metadata; the default 16-pixel icon is used
        /// when the reference has no target.
        /// </summary>
        public Icon GetSmallIcon(IMetaObjectStub mos)
        {
            IModule metaData = GetMetaData(mos);
            return metaData != null ? metaData.MetaData.SmallIcon : m_icoDef16;
        }

        /// <summary>
        /// Same lookup as GetSmallIcon, falling back to the 32-pixel default.
        /// </summary>
        public Icon GetLargeIcon(IMetaObjectStub mos)
        {
            IModule metaData = GetMetaData(mos);
            return metaData != null ? metaData.MetaData.LargeIcon : m_icoDef32;
        }
        #endregion
    }

    [TypeGuid("{07912344-09CB-42bf-860B-334088AF8F5D}")]
    public class ModuleSlotEditorFactory : IModelessEditorViewFactory, IHasDynamicIcons
    {
        /// <summary>
        /// Loads the generic slot icon and six variants for optional, mandatory and multiple
        /// connections, each in a reference and a sub-module form. Any missing icon raises
        /// ArgumentException.
        /// </summary>
        public ModuleSlotEditorFactory()
        {
            m_icoSlot = MiscHelpers.LoadIcon("Slot.ico");
            m_icoSlotOptRef = MiscHelpers.LoadIcon("Slot_Opt_Ref.ico");
            m_icoSlotOptSub = MiscHelpers.LoadIcon("Slot_Opt_Sub.ico");
            m_icoSlotMandRef = MiscHelpers.LoadIcon("Slot_Mand_Ref.ico");
            m_icoSlotMandSub = MiscHelpers.LoadIcon("Slot_Mand_Sub.ico");
            m_icoSlotMultiRef = MiscHelpers.LoadIcon("Slot_Multi_Ref.ico");
            m_icoSlotMultiSub = MiscHelpers.LoadIcon("Slot_Multi_Sub.ico");

            if (m_icoSlot == null || m_icoSlotOptRef == null || m_icoSlotOptSub == null
                || m_icoSlotMandRef == null || m_icoSlotMandSub == null || m_icoSlotMultiRef == null
                || m_icoSlotMultiSub == null)
                throw new System.ArgumentException("Icon not found");
        }

        public IEditorView Create()
        {
            return new EmptyEditor();
        }

        /// <summary>
        /// Slots use the same icon for both sizes.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public Icon SmallIcon
        {
            get { return m_icoSlot; }
        }

        public Icon GetSmallIcon(IMetaObjectStub mos)
        {
            return GetIcon(mos);
        }

        public Icon GetLargeIcon(IMetaObjectStub mos)
        {
            return GetSmallIcon(mos);
        }

        private Icon GetIcon(IMetaObjectStub mos)
        {
            // The slot's parent object is resolved as the module instance that owns the slot
            // declaration.
            IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(mos);
            IModuleInstanceObject mio = OH.Resolve<IModuleInstanceObject>(OH.GetParent(mso));
            IModule module = mio.MetaData;
            // Without metadata, or when no declaration matches the slot ID, the generic slot icon
            // is used.
            if (module == null)
                return m_icoSlot;

            IModuleSlotDecl slotDecl = ModuleRepository.FindSlot(module, mso.SlotId);
            if (slotDecl == null)
                return m_icoSlot;

            // Max 1 and min 0 selects the optional icon, and max 1 and min 1 the mandatory icon.
            // Every other combination, such as max 3, selects the multiple icon. Reference
            // ownership picks the Ref variant; any other ownership picks Sub.
            if (slotDecl.MaxConnections == 1 && slotDecl.MinConnections == 0)
            {
                return slotDecl.Ownership == ESlotOwnership.Reference ? m_icoSlotOptRef : m_icoSlotOptSub;
            }
            else
            if (slotDecl.MaxConnections == 1 && slotDecl.MinConnections == 1)
            {
                return slotDecl.Ownership == ESlotOwnership.Reference ? m_icoSlotMandRef : m_icoSlotMandSub;
            }
            else
            {
                return slotDecl.Ownership == ESlotOwnership.Reference ? m_icoSlotMultiRef : m_icoSlotMultiSub;
            }
        }

        public string Description
        {
            get { return ""; }
        }

        public string Name
        {
            get { return ""; }
        }

        public bool AcceptsObjectType(System.Type objectItfType,
            System.Type[] embeddedObjectItfTypes)
        {
            // Accepts any type assignable to IModuleSlotObject and ignores the embedded object
            // types.
            return typeof(IModuleSlotObject).IsAssignableFrom(objectItfType);
        }

        Icon m_icoSlot;
        Icon m_icoSlotOptRef;
        Icon m_icoSlotOptSub;
        Icon m_icoSlotMandRef;
        Icon m_icoSlotMandSub;
        Icon m_icoSlotMultiRef;
        Icon m_icoSlotMultiSub;
    }

    /// <summary>
    /// An editor view that does nothing. It returns itself as editor, control and only pane,
    /// reports no object (project handle -1, empty Guid), and enables no commands.
    /// </summary>
    public class EmptyEditor : UserControl, IEditorView
    {
        #region IView Members

        public IEditor Editor
        {
            get { return this; }
        }
        #endregion

        #region IEditor Members

        public void Mark(long nPosition, int nLength, object tag)
        {

        }

        public void UnmarkAll(object tag)
        {

        }

        public void Select(long nPosition, int nLength)
        {

        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            // Reports no selection: position -1 with length 0.
            nPosition = -1;
            nLength = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            // Every pair of positions compares as equal.
            return 0;
        }

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return new Control[] { this }; }
        }

        public string Caption
        {
            get { return ""; }
        }

        public string Description
        {
            get { return ""; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {

        }

        public DockingPosition DefaultDockingPosition
        {
            // The view can only be docked as a document, so the possible positions equal the
            // default.
            get { return DockingPosition.Document; }
        }
        public DockingPosition PossibleDockingPositions
        {
            get { return DefaultDockingPosition; }
        }

        public int ProjectHandle
        {
            get { return -1; }
        }

        public Guid ObjectGuid
        {
            get { return Guid.Empty; }

        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {

        }

        public void Reload()
        {

        }

        public void Save(bool bCommit)
        {

        }

        public IMetaObject GetObjectToRead()
        {
            // No object is bound, so both the read and modify accessors return null.
            return null;
        }

        public IMetaObject GetObjectToModify()
        {
            return null;
        }

        #endregion
    }
}
