using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ComposerAuthor;
using System.Collections;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>Editor for the ModulDeclaration</summary>
	/// <since>3.3.0.0</since>
	[TypeGuid("{C241A243-9551-4338-B286-54F24BFD3D54}")]
	public class MDeclEditor : IMDeclEditor, IEditorView, IEditorBasedFindReplace, IPrintableEx
	{
		private Guid m_gdObj;
		private int m_nProj;
		private IMetaObject m_metaObject;
		private MDeclEditorControl m_ctrl;
		private string m_stOldText;

		/// <summary>ctor</summary>
		public MDeclEditor()
		{
			m_gdObj = Guid.Empty;
			m_nProj = -1;
			m_metaObject = null;
			m_ctrl = new MDeclEditorControl();
			m_stOldText = string.Empty;
		}

		/// <summary>override method</summary>
		/// <param name="obj">object</param>
		/// <returns>true if objects are considered to be equal</returns>
		public override bool Equals(object obj)
		{
			// Two editors are equal when they show the same declaration object of the same
			// project, whatever their text or cached object.
			MDeclEditor other = obj as MDeclEditor;
			
			return other != null && m_nProj == other.m_nProj &&	m_gdObj == other.m_gdObj;
		}
		
		/// <summary>override method</summary>
		/// <returns>has code</returns>
		public override int GetHashCode()
		{
			// Uses the same two fields as Equals, so equal editors always hash alike.
			return m_nProj.GetHashCode() ^ m_gdObj.GetHashCode();
		}


		#region IMDeclEditor Members

		/// <summary>Get the DeclarationText</summary>
		/// <returns>body text</returns>
		/// <since>3.3.0.0</since>
		public string GetDeclText()
		{
			return m_ctrl.GetText();
		}

		/// <summary>Get the DeclarationText of a single Line</summary>
		/// <param name="lLine">the desired line</param>
		/// <returns>body text of the desired line</returns>
		/// <since>3.5.2.0</since>
		public string GetDeclText(long lLine)
		{
			// The line index is cast to int, so a value above int.MaxValue wraps instead of
			// failing here.
			return this.m_ctrl.GetSynEdControl.Buffer.GetLineText((int)lLine);
		}

		/// <summary>Get the Declaration text on a starting line with specified length</summary>
		/// <param name="lLine">the desired line</param>
		/// <param name="iStartOffset">the start offset</param>
		/// <param name="iLength">the length of the text to retrieve</param>
		/// <returns>the text</returns>
		/// <since>3.5.2.0</since>
		public string GetDeclText(long lLine, int iStartOffset, int iLength)
		{
			// The offset is relative to the start of the given line, so the range may run past
			// that line into the following ones.
			return this.m_ctrl.GetSynEdControl.Buffer.GetText(this.m_ctrl.GetSynEdControl.Buffer.GetLineStartOffset((int)lLine) + iStartOffset, iLength);
		}
		
		/// <summary>Get the declaration object</summary>
		/// <param name="bToModify">if <c>true</c>, get the object for modification, else read-only</param>
		/// <returns>declaration object, may be null if not available</returns>
		/// <since>3.3.0.0</since>
		public IModuleDeclObject GetDeclObj(bool bToModify)
		{
			// Both paths cache in m_metaObject, so the object fetched here is also the one Save
			// later commits.
			IMetaObject oObject = bToModify ? GetObjectToModify() : GetObjectToRead();
			if (oObject != null)
			{
				return (IModuleDeclObject)oObject.Object;
			}
			
			return null;
		}
		
		/// <summary> Extracts the modulname from the declaration </summary>
		/// <returns> The name of the Module </returns>
		public string GetModuleNameFromDeclaration()
		{
			List<IMsg> m = new List<IMsg>();
			
			string declText = this.GetDeclText();
			
			// GetText returns the control's text, so the null check guards only against a null
			// from the editor control.
			if (declText == null)
			{
				return String.Empty;
			}
			
			// Parse messages are collected in m and dropped; only the parsed module name is used.
			IMDeclSyn mSyn = MDecls.Parse(declText, this.m_nProj, this.m_gdObj, m);
			
			// An unparsable declaration yields an empty name rather than an exception.
			if (mSyn == null)
				return String.Empty;
			
			return mSyn.ModuleName.Name;
		}
		#endregion

		#region IEditorBasedFindReplace Members

		/// <summary>Activate editor</summary>
		/// <since>3.3.0.0 patch1</since>
		public IEditor Editor
		{
			get { return this; }
		}
		
		/// <summary>marks a range</summary>
		/// <param name="nPosition">start</param>
		/// <param name="nLength">length</param>
		/// <param name="tag">identifier</param>
		/// <since>3.3.0.0 patch1</since>
		public void Mark(long nPosition, int nLength, object tag)
		{}

		/// <summary>Unmarks all marked ranges set by tag</summary>
		/// <param name="tag">identifier</param>
		/// <since>3.3.0.0 patch1</since>
		public void UnmarkAll(object tag)
		{}
		
		/// <summary>select range</summary>
		/// <param name="lPos">selection start (line [4 byte] | offset in line [2 byte])</param>
		/// <param name="nLength">selection length</param>
		/// <since>3.3.0.0 patch1</since>
		public void Select(long lPos, int nLength)
		{
			// -1 stands for "no position" throughout this class; ComparePositions sorts it before
			// every real position.
			if(lPos == -1)
				return;
			
			long line;
			short offsetInLine;
			// Packed positions hold the line in the upper four bytes and the offset in the lower
			// two, as the summary describes.
			PositionHelper.SplitPosition(lPos, out line, out offsetInLine);
			
			m_ctrl.Select((int)line, offsetInLine, nLength);
		}

		/// <summary>Returns the current selection in the form (line [4 byte] | offset in line [2 byte])</summary>
		/// <param name="lPos">selection start</param>
		/// <param name="nLength">selection length</param>
		/// <since>3.3.0.0 patch1</since>
		public void GetSelection(out long lPos, out int nLength)
		{
			int line;
			short offsetInLine;
			m_ctrl.GetSelection(out line, out offsetInLine, out nLength);
			
			lPos = PositionHelper.CombinePosition(line, offsetInLine);
		}
		
		/// <summary>Compares the positions in the form (line [4 byte] | offset in line [2 byte])</summary>
		/// <param name="lPos1">first position</param>
		/// <param name="lPos2">second position</param>
		/// <returns> Whether the first position is located before, equal or after the second position (-1, 0 or 1 resp.)</returns>
		/// <since>3.3.0.0 patch2</since>
		public int ComparePositions(long lPos1, long lPos2)
		{
			// -1 ranks before any real position, so two absent positions are equal and a missing
			// one is always the smaller.
			if (lPos1 == -1 && lPos2 == -1)
				return 0;
			
			if (lPos1 == -1)
				return -1;
			
			if (lPos2 == -1)
				return 1;
			
			long line1;
			short offsetInLine1;
			PositionHelper.SplitPosition(lPos1, out line1, out offsetInLine1);
			long line2;
			short offsetInLine2;
			PositionHelper.SplitPosition(lPos2, out line2, out offsetInLine2);
			
			// Line decides first and offset only breaks ties, giving document order.
			if (line1 < line2)
				return -1;
			if (line1 > line2)
				return 1;
			if (offsetInLine1 < offsetInLine2)
				return -1;
			if (offsetInLine1 > offsetInLine2)
				return 1;
			return 0;
		}
		
		#endregion

		#region IView Members

		/// <summary>the implementing control</summary>
		/// <since>3.3.0.0</since>
		public Control Control
		{
			get { return m_ctrl; }
		}

		/// <summary>Panes inside a view</summary>
		/// <since>3.3.0.0</since>
		public Control[] Panes
		{
			// The view has a single pane, the editor control itself.
			get { return new Control[]{Control}; }
		}

		/// <summary>The title</summary>
		/// <since>3.3.0.0</since>
		public string Caption
		{
			get { return OH.GetFullName(m_nProj, m_gdObj); }
		}

		/// <summary>Brief description presented to the user when the view is attributed</summary>
		/// <since>3.3.0.0</since>
		public string Description
		{
			get { return Caption; }
		}

		/// <summary>The small icon</summary>
		/// <since>3.3.0.0</since>
		public Icon SmallIcon
		{
			// A new Icon is built on each get, so callers own the returned instance.
			get { return new Icon(Icon, 16, 16);	}
		}
		
		/// <summary>The large icon</summary>
		/// <since>3.3.0.0</since>
		public Icon LargeIcon
		{
			get { return new Icon(Icon, 32, 32);	}
		}
		
		private Icon Icon
		{
			get { return MiscHelpers.LoadIcon("MDecl.ico"); }
		}


		#endregion

		#region ICommandHandler Members
		
		/// <summary>returns <c>true</c>, if the command is executable</summary>
		/// <param name="gdCmd">command guid</param>
		/// <since>3.3.0.0</since>
		public bool CanExecuteStandardCommand(Guid gdCmd)
		{
			if (gdCmd == CmdGuids.EditUndo)
				return m_ctrl.CanUndo;
			
			if (gdCmd == CmdGuids.EditRedo)
				return m_ctrl.CanRedo;

			return false;
		}

		/// <summary>executes the command</summary>
		/// <param name="gdCmd">command guid</param>
		/// <since>3.3.0.0</since>
		public void ExecuteStandardCommand(Guid gdCmd)
		{
			if (gdCmd == CmdGuids.EditUndo)
			{
				m_ctrl.Undo();
			}
			else if (gdCmd == CmdGuids.EditRedo)
			{
				m_ctrl.Redo();
			}
		}

		#endregion

		#region IView Members


		/// <summary>default docking position</summary>
		/// <since>3.3.0.0</since>
		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Mdi;	}
		}

		/// <summary>possible docking positions</summary>
		/// <since>3.3.0.0</since>
		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Mdi;	}
		}

		#endregion
		
		#region Editor

		/// <summary>Get the handle of the project containing the module declaration of which the file of
		/// the declaration editor contains the textual representation</summary>
		/// <returns>The project handle.</returns>
		/// <since>3.3.0.0</since>
		public int ProjectHandle
		{
			get { return m_nProj;}
		}
		
		/// <summary>Get the GUID of the module declaration of which the file of the declaration editor 
		/// contains the textual representation.</summary>
		/// <returns>The GUID of the module declaration object.</returns>
		/// <since>3.3.0.0</since>
		public Guid ObjectGuid
		{
			get { return m_gdObj;}
		}
		
		/// <summary>switch viewed declaration</summary>
		/// <param name="nProjectHandle">project handle</param>
		/// <param name="gdObj">decl object</param>
		/// <since>3.3.0.0</since>
		public void SetObject(int nProjectHandle, Guid gdObj)
		{
			m_nProj = nProjectHandle;
			m_gdObj = gdObj;
			// Dropping the cached object makes the next read or modify request fetch it for the
			// new project and object.
			m_metaObject = null;
		}
		
		/// <summary>Visualize current status of the managed object</summary>
		/// <since>3.3.0.0</since>
		public void Reload()
		{
			if (m_metaObject != null)
				m_metaObject = null;
			
			// GetDeclObj is handed over as the accessor, so the control fetches the object for
			// read or modify only when it needs it.
			m_ctrl.Reload(GetDeclObj);
			// The text after reload is the baseline Save compares against.
			m_stOldText = GetDeclText();
		}

		/// <summary>Make current changes permanent</summary>
		/// <param name="bCommit">flag controlling whether to commit the modifications immediately</param>
		/// <since>3.3.0.0</since>
		public void Save(bool bCommit)
		{
			try
			{
				// m_stOldText only tracks the last saved text; whether anything is committed
				// depends on the cached object below, not on this comparison.
				if(!m_stOldText.Equals(this.GetDeclText()))
				{
					m_stOldText = this.GetDeclText();
				}
					
				// A modifiable object is cached only after an edit event asked for it, so a save
				// with no edits commits nothing.
				if(m_metaObject != null && OH.IsToModify(m_metaObject))
				{
					string msgErr;
					//We possibly have changes so we compute a signature
					ISigner s = Licensing.CreateSigner(out msgErr);

					// Without a signer nothing is signed or committed, but the cached object is
					// still released in finally.
					if (s == null)
					{
						IMessageService ms = SystemInstances.Engine.MessageService;
						ms.Error(msgErr);
					}
					else
					{
						using (s)
						{
							// The signature covers the declaration text as held by the object,
							// which the edit events keep in step with the control.
							ComputeSignature(s, ((MDeclObject)m_metaObject.Object));
							//mark the object for recompilation, if the documentation
							//node is already present it will be automatically re generated
							m_metaObject.RemoveProperty(Common.GUID_DOCUMENTATIONPROPERTY);
							
							//Commit the new object
							OH.Commit(m_metaObject, bCommit, this.Editor);
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Any failure while signing or committing is reported to the user and not
				// rethrown.
				string errMsg = string.Format(Strings.Err_Computing_Signature_1, ex.Message);
				SystemInstances.Engine.MessageService.Error(errMsg);
			}
			finally
			{
				//release for the Garbage Collector!
				m_metaObject = null;
			}
		}
		
		/// <summary>Compute the signature for the given extended module declaration</summary>
		/// <param name="s"><see cref="ISigner"/> used for the digital signature</param>
		/// <param name="mdclo"> The module decleration from which to compute the signature</param>
		/// <since>3.3.0.0</since>
		private static void ComputeSignature(ISigner s, MDeclObject mdclo)
		{
			try
			{
				// A signing error is reported here and not rethrown, so Save still removes the
				// documentation property and commits.
				string sig = s.Sign(mdclo.DeclText.Text);
				mdclo.SetSignature(sig);
			}
			catch (System.Exception e)
			{
				string msgErr = string.Format(Strings.Err_Computing_Signature_1, e.Message);
				SystemInstances.Engine.MessageService.Error(msgErr);
			}
		}
		
		/// <summary>Get the underlying text-file code object</summary>
		/// <returns>text-file code object</returns>
		public IMetaObject GetObjectToRead()
		{
			// -1 marks "no project set"; no object is fetched until SetObject is called.
			if (m_metaObject == null && m_nProj != -1)
			{
				m_metaObject = OH.OM.GetObjectToRead(m_nProj, m_gdObj);
			}
			return m_metaObject;
		}
		
		/// <summary>Access to the underlying ST object</summary>
		/// <returns>object</returns>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				// A cached read-only object is replaced by a modifiable one, so after this call
				// the cache holds only the modifiable one.
				if (m_metaObject == null || !OH.IsToModify(m_metaObject))
				{
					//We are probably not able to modify the object, for example we use
					//another core than elrevia, so it makes no sence to return an
					//object to be able to modify it. We return null instead.
					if (!Licensing.IsAuthoringServicePresent())
						return null;
					
					// Any exception here makes the method return null, and the edit that triggered
					// it is then cancelled in the control.
					m_metaObject = OH.OM.GetObjectToModify(m_nProj, m_gdObj);
				}
			}
			catch
			{
				//We are probably not able to modify the object, for example we use
				//another core than elrevia, so it makes no sence to return an
				//object to be able to modify it. We return null instead.
				return null;
			}
			
			return m_metaObject;
		}
		
		/// <summary>Replace body text undoable</summary>
		/// <param name="nPosition">selection start (line [4 byte] | offset in line [2 byte])</param>
		/// <param name="nLength">selection length</param>
		/// <param name="stReplacement">replacement text</param>
		/// <returns><c>true</c> if the body text was replaced</returns>
		/// <since>3.3.0.0</since>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			long line;
			short offsetInLine;
			PositionHelper.SplitPosition(nPosition, out line, out offsetInLine);
			// The result is always true; the control does not report whether the replacement took
			// effect.
			m_ctrl.UndoableReplace((int) line, offsetInLine, nLength, stReplacement);
			
			return true;
		}

		#endregion

		#region IPrintableEx Members
		/// <summary>Create an <see cref="IPrintPainter"/> that will print a selectable part</summary>
		/// <param name="nPosition">start</param>
		/// <param name="nLength">length</param>
		/// <returns>The new IPrintPainter</returns>
		/// <since>3.3.0.0</since>
		public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
		{
			// The position and length are ignored; the whole declaration is always printed.
			return new MDeclPrinter(m_ctrl);
		}
		#endregion
	}
	
	/// <summary>An printer for the module declaration</summary>
	/// <since>3.3.0.0</since>
	public class MDeclPrinter : IPrintPainterEx
	{
		private SynPrint m_synprint;
		private SynEdControl m_syned;
		
		/// <summary>ctor</summary>
		/// <param name="control">MDecl editor control</param>
		/// <since>3.3.0.0 patch1</since>
		public MDeclPrinter(MDeclEditorControl control)
		{
			m_syned = control.GetSynEdControl;
			
			Properties prp = MDeclEditorControl.UpdateProperties(m_syned);
			ArrayList chunks = new ArrayList();
			
			IList<string> lines = new List<string>();
			// One text per buffer line, from line 0 up to LineCount.
			lines = Fun.Map((int i) => m_syned.Buffer.GetLineText(i),
			                Fun.SeqI(0, 1, m_syned.Buffer.LineCount)
			               ) as IList<string>;

			int lineNo = 0;

			foreach (string line in lines)
			{
				// Each line is scanned from the default state, so tokens spanning lines are
				// coloured as if each line started fresh.
				MDeclScanner scanner = MDeclScanner.CreateSingleLineScanner(default(MDeclScanner.SingleState), line);

				while (scanner.HasToken)
				{
					IMToken mToken = scanner.Peek();
					scanner.Consume();
					
					// Token positions are relative to the line, so the line start is added to
					// reach the buffer offset.
					int start = m_syned.Buffer.GetLineStartOffset(lineNo) + mToken.Pos.StartOffset;
					string text = m_syned.Buffer.GetText(start, mToken.Pos.Length);
					
					chunks.Add(new SynPrintChunk(text, TokenMarker.GetTokenType(mToken), lineNo));
				}
				// Each line ends with a CR LF chunk so the printer breaks lines where the buffer
				// does.
				chunks.Add(new SynPrintChunk("\r\n", Token.WHITESPACE, lineNo));
				lineNo++;
			}
			
			SynPrintChunk[] consArray = new SynPrintChunk[chunks.Count];
			chunks.CopyTo(consArray);
			// The chunk range runs from line 0 to lineNo, the count of lines scanned.
			m_synprint = new SynPrint(consArray, prp, 0, lineNo);
			return;
		}
		#region IPrintPainter Members
		/// <summary>Print a page</summary>
		/// <param name="ctx">
		/// <see cref="IPrintContext"/>
		/// used to painting and obtaining page coordinates</param>
		/// <param name="nConsumedHeight">actual height consumed in painting the part of the document.</param>
		/// <returns><c>true</c> if there is more to print</returns>
		/// <since>3.3.0.0 patch1</since>
		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			if(m_synprint!=null)
			{
				return m_synprint.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
			}
			
			// -1 height and false mean nothing was printed and no page follows.
			nConsumedHeight = -1;
			return false;
		}
		#endregion
		
		private static SyntaxStyle Cvt(Controls.Controls.Properties prp, SHStyle s)
		{ return new SyntaxStyle(prp, s.Fore, s.Back, s.Style); }
	}
}
