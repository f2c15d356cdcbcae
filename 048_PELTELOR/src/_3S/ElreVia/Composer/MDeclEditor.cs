/*
 * Presents a module declaration object as a dockable text editor view. It binds a project handle
 * and an object guid to an MDeclEditorControl that does the actual editing. SetObject chooses the
 * object, and Reload fills the control and records the baseline text. While the user types, the
 * control reads the object, or asks for a modifiable one, through GetDeclObj. m_metaObject caches
 * the last meta object fetched; GetObjectToModify replaces a read copy with a modifiable one, and
 * Save signs and commits a modifiable object before clearing the cache. Find and replace positions
 * are single long values that PositionHelper splits into line and column.
 */
namespace PELTELOR.ElreVia.Composer
{
    using System;
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Printing;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.Controls;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.ComposerAuthor;

    [TypeGuid("{C241A243-9551-4338-B286-54F24BFD3D54}")]
    public class MDeclEditor : IMDeclEditor, IEditorView, IView, IEditor, IEditorBasedFindReplace, IPrintableEx
    {
        #region local data
        /// <summary>
        /// Guid of the edited object; it stays Guid.Empty until SetObject is called.
        /// </summary>
        Guid m_gdObj;
        /// <summary>
        /// Project handle of the edited object; -1 means no object is bound, and GetObjectToRead
        /// then returns the cache without loading anything.
        /// </summary>
        int m_nProj;
        /// <summary>
        /// Cached meta object, either a read copy or a modifiable one; null forces the next
        /// GetObjectToRead or GetObjectToModify to fetch it again.
        /// </summary>
        IMetaObject m_metaObject;
        MDeclEditorControl m_ctrl;
        /// <summary>
        /// Editor text recorded by Reload and updated by Save.
        /// </summary>
        string m_stOldText;
        #endregion

        #region constructor
        public MDeclEditor()
        {
            m_gdObj = Guid.Empty;
            m_nProj = -1;
            m_metaObject = null;
            m_ctrl = new MDeclEditorControl();
            m_stOldText = String.Empty;

        }
        #endregion

        #region equality
        /// <summary>
        /// Two editors are equal when they show the same object in the same project, whatever their
        /// controls or cached state; GetHashCode uses the same two fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            MDeclEditor other = obj as MDeclEditor;
            return other != null && m_nProj == other.m_nProj && m_gdObj == other.m_gdObj;
        }

        public override int GetHashCode()
        {
            return m_nProj.GetHashCode() ^ m_gdObj.GetHashCode();
        }
        #endregion

        #region IMDeclEditor Members

        public string GetDeclText()
        {
            return m_ctrl.GetText();

        }
        /// <summary>
        /// Returns one line of the control's buffer; the long line index is narrowed to int.
        /// </summary>
        public string GetDeclText(long lLine)
        {
            return m_ctrl.GetSynEdControl.Buffer.GetLineText((int)lLine);
        }
        /// <summary>
        /// Reads iLength characters starting iStartOffset characters into line lLine; for example,
        /// offset 4 and length 3 on a line that starts at buffer offset 100 read offsets 104 to
        /// 106.
        /// </summary>
        public string GetDeclText(long lLine, int iStartOffset, int iLength)
        {
            return m_ctrl.GetSynEdControl.Buffer.GetText(
                m_ctrl.GetSynEdControl.Buffer.GetLineStartOffset((int)lLine)
                + iStartOffset,
                iLength);

        }

        /// <summary>
        /// Serves as the callback that Reload hands to the control: false asks for a read copy,
        /// true for a modifiable one, and null comes back when no object can be had, for example
        /// when GetObjectToModify fails.
        /// </summary>
        public IModuleDeclObject GetDeclObj(bool bToModify)
        {
            IMetaObject metaObj = bToModify ? GetObjectToModify() : GetObjectToRead();

            if (metaObj != null)
                return (IModuleDeclObject)metaObj.Object;
            else
                return null;
        }

        public string GetModuleNameFromDeclaration()
        {

            List<IMsg> msgs = new List<IMsg>();
            string text = GetDeclText();
            if (text == null)
                return String.Empty;
            // Parses the current editor text rather than the stored object, so unsaved edits
            // count; parse messages go into msgs, and an empty string is returned when there is no
            // text or no syntax result.
            IMDeclSyn syn = MDecls.Parse(text, m_nProj, m_gdObj, msgs);
            if (syn == null)
                return String.Empty;
            return syn.ModuleName.Name;
        }
        #endregion

        #region IEditorBasedFindReplace Members
        public IEditor Editor { get { return this; } }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Select(long lPos, int nLength)
        {
            // A position of -1 means no position, and the selection is left as it is.
            if (lPos == -1)
                return;
            long lLine;
            short sCol;
            PositionHelper.SplitPosition(lPos, out lLine, out sCol);
            m_ctrl.Select((int)lLine, sCol, nLength);
        }

        /// <summary>
        /// The control reports the caret end of the selection with a signed length, so a selection
        /// made backwards comes back with a negative length.
        /// </summary>
        public void GetSelection(out long lPos, out int nLength)
        {
            int lLine;
            short sCol;
            m_ctrl.GetSelection(out lLine, out sCol, out nLength);
            lPos = PositionHelper.CombinePosition(lLine, sCol);
        }

        public int ComparePositions(long lPos1, long lPos2)
        {
            if ((lPos1 == -1) && (lPos2 == -1))
                return 0;
            if (lPos1 == -1)
                return -1;
            if (lPos2 == -1)
                return 1;
            long lLine1;
            short sCol1;
            PositionHelper.SplitPosition(lPos1, out lLine1, out sCol1);
            long lLine2;
            short sCol2;
            PositionHelper.SplitPosition(lPos2, out lLine2, out sCol2);
            if (lLine1 < lLine2)
                return -1;
            if (lLine1 > lLine2)
                return 1;
            if (sCol1 < sCol2)
                return -1;
            if (sCol1 > sCol2)
                return 1;
            return 0;
        }
        #endregion

        #region IEditorView
        public System.Windows.Forms.Control Control
        {
            get
            {
                return m_ctrl;
            }
        }

        public System.Windows.Forms.Control[] Panes
        {
            get
            {
                return new System.Windows.Forms.Control[] { Control };
            }
        }
        #endregion

        #region IView Members

        /// <summary>
        /// The caption is looked up on each read from the project handle and object guid.
        /// </summary>
        public string Caption
        {
            get
            {
                return OH.GetFullName(m_nProj, m_gdObj);
            }
        }

        public string Description
        {
            get
            {
                return Caption;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                // Each read loads the icon file again and builds a new 16 by 16 icon from it.
                return new Icon(Icon, 16, 16);
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return new Icon(Icon, 32, 32);
            }
        }

        private Icon Icon
        {
            get
            {
                return MiscHelpers.LoadIcon("MDecl.ico");
            }
        }
        #endregion

        #region ICommandClient
        /// <summary>
        /// Only undo and redo are reported as available, and only when the control allows them;
        /// every other command returns false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid gdCmd)
        {
            if (gdCmd == CmdGuids.EditUndo)
                return m_ctrl.CanUndo;
            else if (gdCmd == CmdGuids.EditRedo)
                return m_ctrl.CanRedo;
            return false;
        }

        public void ExecuteStandardCommand(Guid gdCmd)
        {
            if (gdCmd == CmdGuids.EditUndo)
                m_ctrl.Undo();
            else if (gdCmd == CmdGuids.EditRedo)
                m_ctrl.Redo();
        }
        #endregion

        #region ICommandTarget
        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.AtPrimaryEditor;
            }
        }
        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.AtPrimaryEditor;
            }
        }
        #endregion

        #region IMDeclEditor Members
        public int ProjectHandle { get { return m_nProj; } }
        public Guid ObjectGuid { get { return m_gdObj; } }

        /// <summary>
        /// Clearing the cache makes the next read or modify request load the newly chosen object
        /// instead of the previous one.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid gdObj)
        {
            m_nProj = nProjectHandle;
            m_gdObj = gdObj;
            m_metaObject = null;
        }

        /// <summary>
        /// Dropping the cache makes the control read fresh object content; the loaded text then
        /// becomes the baseline.
        /// </summary>
        public void Reload()
        {
            if (m_metaObject != null)
            {
                m_metaObject = null;
            }
            m_ctrl.Reload(GetDeclObj);
            m_stOldText = GetDeclText();
        }

        public void Save(bool bCommit)
        {
            try
            {

                if (!m_stOldText.Equals(GetDeclText()))
                {
                    m_stOldText = GetDeclText();
                }

                // Only a meta object obtained for modification is signed and committed; the
                // control's change handlers request one when an edit arrives. A read copy or an
                // empty cache leaves nothing to save.
                if (m_metaObject != null && OH.IsToModify(m_metaObject))
                {
                    string stError;
                    // The signer is disposed after use; when it cannot be created, the reason in
                    // stError is shown and nothing is committed.
                    using (ISigner author = Licensing.CreateSigner(out stError))
                    {
                        if (author == null)
                        {
                            IMessageService msg = SystemInstances.Engine.MessageService;
                            msg.Error(stError);
                        }
                        else
                        {
                            ComputeSignature(author, (MDeclObject)m_metaObject.Object);

                            // remove property documentation from object
                            m_metaObject.RemoveProperty(Common.GUID_DOCUMENTATIONPROPERTY);

                            // Commit receives this editor as its editor argument, and bCommit is
                            // passed straight through.
                            OH.Commit(m_metaObject, bCommit, Editor);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from signing or committing is reported using the signature error
                // text.
                string stError = String.Format(Strings.Err_Computing_Signature_1, ex.Message);
                SystemInstances.Engine.MessageService.Error(stError);
            }

            finally
            {
                // The cache is cleared even after a failure, so the next access fetches the object
                // again.
                m_metaObject = null;
            }
        }

        /// <summary>
        /// Signs the object's current declaration text and stores the signature on it; a failure
        /// here is reported inside this method, and Save still goes on to remove the documentation
        /// property and commit.
        /// </summary>
        private static void ComputeSignature(ISigner s, MDeclObject mdclo)
        {
            try
            {
                string sig = s.Sign(mdclo.DeclText.Text);
                mdclo.SetSignature(sig);
            }
            catch (Exception ex)
            {
                string stError = String.Format(Strings.Err_Computing_Signature_1, ex.Message);
                SystemInstances.Engine.MessageService.Error(stError);
            }
        }

        /// <summary>
        /// Loads lazily; if the cache already holds a modifiable object, that object is returned as
        /// the read copy.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (m_metaObject == null && m_nProj != -1)
                m_metaObject = OH.OM.GetObjectToRead(m_nProj, m_gdObj);
            return m_metaObject;
        }

        /// <summary>
        /// A missing or read-only cached object is replaced by a modifiable one; when the authoring
        /// service is absent, or on any exception, null is returned and the cache keeps its
        /// previous value.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (null == m_metaObject || !OH.IsToModify(m_metaObject))
                {
                    if (!Licensing.IsAuthoringServicePresent())
                        return null;

                    m_metaObject = OH.OM.GetObjectToModify(m_nProj, m_gdObj);
                }
                return m_metaObject;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region IEditorBasedReplaceWithUndoSupport Members

        /// <summary>
        /// Goes through the control so that the replacement lands in its undo history; the result
        /// is always true.
        /// </summary>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            long lLine;
            short sCol;
            PositionHelper.SplitPosition(nPosition, out lLine, out sCol);
            m_ctrl.UndoableReplace((int)lLine, sCol, nLength, stReplacement);
            return true;
        }
        #endregion


        /// <summary>
        /// The printer takes a snapshot of all of the control's text at the moment it is created.
        /// </summary>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            return new MDeclPrinter(m_ctrl);
        }
    }
}
