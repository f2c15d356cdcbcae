/*
 * Provides a read-only document view for persistence configuration objects, plus a factory that
 * offers it and a printer for its text. The view identifies its object by project handle and
 * object guid, fetches the object for reading on demand, and caches it until SetObject, Reload or
 * Save clears the cache. Reload copies the object's text into a syntax editor that otherwise stays
 * read-only. The editing, marking and selection members do nothing. PersistenceConfigPrinter turns
 * the editor's lines into print chunks once and then prints page by page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Collections;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Printing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{8F028363-3F4E-4edc-848C-422378CC058B}")]
	public class PersistenceConfigEditor : UserControl, IEditorView, IPrintableEx
	{
		private Guid m_gdObj;
		private int m_nProj;
		private IMetaObject m_metaObject;
		private System.ComponentModel.IContainer components;
		private SynEdControl m_syned;

		public PersistenceConfigEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Two views are equal when they show the same object, which is the same project handle and
		/// object guid. GetHashCode combines the same two fields.
		/// </summary>
		public override bool Equals(object obj)
		{
			PersistenceConfigEditor peer = obj as PersistenceConfigEditor;
			return peer != null && m_nProj == peer.m_nProj && m_gdObj == peer.m_gdObj;
		}

		public override int GetHashCode()
		{
			return m_nProj.GetHashCode() ^ m_gdObj.GetHashCode();
		}

		#region IEditor Members

		public IEditor Editor
		{
			get { return this; }
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(Object tag)
		{
		}

		public void Select(long nPosition, int nLength)
		{
		}

		public void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = -1;
			nLength = 0;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}

		#endregion


		#region IViewControl Members

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[] { this }; }
		}

		#endregion


		#region IView Members

		public string Caption
		{
			get { return OH.GetFullName(m_nProj, m_gdObj); }
		}

		public String Description
		{
			get { return Caption; }
		}

		/// <summary>
		/// Builds a 16x16 icon from the loaded icon file on every call. LargeIcon does the same at
		/// 32x32.
		/// </summary>
		public System.Drawing.Icon SmallIcon
		{
			get { return new Icon(Icon, 16, 16); }
		}


		public System.Drawing.Icon LargeIcon 
		{
			get { return new Icon(Icon, 32, 32); }
		}

		private Icon Icon
		{
			get { return MiscHelpers.LoadIcon("PersistenceConfigObject.ico"); }
		}


		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// CanExecuteStandardCommand answers false for every command, so this is reached only if a
		/// caller ignores that answer.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public PELTELOR.ElreVia.Core.Views.DockingPosition DefaultDockingPosition
		{
			get { return PELTELOR.ElreVia.Core.Views.DockingPosition.Document; }
		}

		public PELTELOR.ElreVia.Core.Views.DockingPosition PossibleDockingPositions 
		{
			get { return PELTELOR.ElreVia.Core.Views.DockingPosition.Document; }
		}

		#endregion


		#region IEditorView Members

		public int ProjectHandle
		{
			get { return m_nProj; }
		}

		public Guid ObjectGuid
		{
			get { return m_gdObj; }
		}

		/// <summary>
		/// Clears the cached object so that the next GetObjectToRead fetches the newly named one.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid gdObj)
		{
			this.m_nProj = nProjectHandle;
			this.m_gdObj = gdObj;
			m_metaObject = null;
		}

		public void Reload()
		{
			//Make sure we show the content of the latest saved version
			if (m_metaObject != null)
				m_metaObject = null;
			// The cache was just cleared, so this fetch asks OH.OM for the object again. The
			// object must be a GenPersistenceConfigObject, or the cast throws.
			GenPersistenceConfigObject obj = (GenPersistenceConfigObject)GetObjectToRead().Object;

			// The buffer is made writable only long enough to replace its text, then locked again.
			m_syned.Buffer.ReadOnly = false;
			m_syned.Text = obj.Content.Text;
			m_syned.Buffer.ReadOnly = true;
		}

		/// <summary>
		/// Nothing is written. Only the cached object is dropped.
		/// </summary>
		public void Save(bool bCommit)
		{
			m_metaObject = null;
		}

		public IMetaObject GetObjectToRead()
		{
			// The object is fetched only when nothing is cached and the project handle is not -1.
			// Otherwise the cached value or null comes back.
			if (m_metaObject == null && m_nProj != -1)
				m_metaObject = OH.OM.GetObjectToRead(m_nProj, m_gdObj);
			return m_metaObject;
		}

		/// <summary>
		/// Always null, matching the read-only buffer.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			return null;
		}

		#endregion

		#region IPrintableEx Members

		/// <summary>
		/// The whole editor text is printed. The requested position and length are not used.
		/// </summary>
		public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
		{                 
			return new PersistenceConfigPrinter(m_syned);
		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersistenceConfigEditor));
			this.m_syned = new SynEdControl();
			this.SuspendLayout();
			// 
			// m_syned
			// 
			this.m_syned.AcceptsEnter = true;
			this.m_syned.AcceptsEscape = true;
			this.m_syned.AcceptsTab = true;
			this.m_syned.CaretPosition = 0;
			this.m_syned.ControlReturnForNewline = false;
			resources.ApplyResources(this.m_syned, "m_syned");
			this.m_syned.FirstLine = 0;
			this.m_syned.HorizontalOffset = 0;
			this.m_syned.MultiSelect = false;
			this.m_syned.Name = "m_syned";
			this.m_syned.Overwrite = false;
			this.m_syned.SelectedText = null;
			this.m_syned.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
			this.m_syned.SingleLine = false;
			// 
			// PersistenceConfigEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_syned);
			this.Name = "PersistenceConfigEditor";
			this.ResumeLayout(false);
		}

		#endregion

	}




	[TypeGuid("{01EEA091-0031-48e6-B8E5-A4A72A083B3D}")]
	public class PersistenceConfigEditorFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members

		public IEditorView Create()
		{
			return new PersistenceConfigEditor();
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return new Icon(Icon, 16, 16); }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return new Icon(Icon, 32, 32); }
		}

		private Icon Icon
		{
			get { return MiscHelpers.LoadIcon("PersistenceConfigObject.ico"); }
		}

		public String Description
		{
			get { return ""; }
		}

		public String Name
		{
			get { return Strings.Editor_PersistenceConfig_Name; }
		}

		/// <summary>
		/// Accepts any object type assignable to IGenPersistenceConfigObject, whatever its embedded
		/// types.
		/// </summary>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			return typeof(IGenPersistenceConfigObject).IsAssignableFrom(objectItfType);
		}

		#endregion
	}


	#region PersistencConfigPrinter 

	public class PersistenceConfigPrinter : IPrintPainterEx
	{
		SynEdControl m_syned;
		SynPrint m_synPrint;
		/// <summary>
		/// All chunks are built once, at construction, from the editor's current buffer.
		/// </summary>
		public PersistenceConfigPrinter(SynEdControl syned)
		{
			m_syned = syned;
			SynPrintChunk[] chunks;
			{
				ArrayList chunk = new ArrayList();
				int iLine = 0;
				// For each line, the text is added as regular chunks with a tab string, followed
				// by a line break that advances iLine. At the end, iLine holds the line count
				// handed to SynPrint.
				Fun.ForAll(Fun.SeqI(0, 1, m_syned.Buffer.LineCount - 1), nLine =>
					{
						string st = m_syned.Buffer.GetLineText(nLine);
						SynPrintH.AddToChunk(chunk, st , "\t", SynPrintH.REGULAR, iLine);
						SynPrintH.AddLineBreakToChunk(chunk, ref iLine);
						return true;
					});
				chunks = new SynPrintChunk[chunk.Count];
				chunk.CopyTo(chunks);
				m_synPrint = new SynPrint(chunks, SynPrintH.SnyPrintProperties(), 0, iLine);
			}
		}

		public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
		{
			// Delegates to SynPrint for the page rectangle. The else branch reports -1 consumed
			// height and false.
			if (m_synPrint != null)
				return m_synPrint.PrintPage(ctx.Graphics, ctx.ThisPageRect, out nConsumedHeight);
			else
			{
				nConsumedHeight = -1;
				return false;
			}
		}
		
	}

	#endregion

}
