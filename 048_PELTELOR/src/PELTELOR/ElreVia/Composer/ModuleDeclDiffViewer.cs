/*
 * A Windows Forms control that compares the declaration text of two module objects, each from its
 * own project. The constructor gets an IEC diff component from the component manager and
 * initializes it with both project handles and object GUIDs, the ignore options, the labels and a
 * document provider. It then docks that component's control to fill itself. Nearly every interface
 * member passes straight through to the inner viewer. Finish first requires a signer from
 * licensing, and ModuleDeclDocumentProvider supplies each object's declaration text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;


namespace PELTELOR.ElreVia.Composer
{
	public class ModuleDeclDiffViewer : UserControl, IEmbeddedDiffViewer
	{
		/// <summary>
		/// Identifies the component that ComponentManager creates; the explicit cast in the
		/// constructor throws InvalidCastException if that component does not implement
		/// IIECEmbeddedDiffViewer.
		/// </summary>
		private static readonly Guid GUID_IEC_DIFF_VIEWER = new Guid(0xcfe9061f, 0x18db, 0x4df0, 0xae, 0x74, 0xb8, 0x76, 0xe4, 0x2e, 0x31, 0x8);
		/// <summary>
		/// Assigned once in the constructor; every forwarding member below relies on it.
		/// </summary>
		private IIECEmbeddedDiffViewer m_IECDiffViewer;
		private IContainer components;

		public ModuleDeclDiffViewer(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle,
			Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
			string stLeftLabel, string stRightLabel)
			: base()
		{
			// Der Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			// Instanz des IEC-Text-Editors erstellen
			m_IECDiffViewer =
				(IIECEmbeddedDiffViewer)ComponentManager.Singleton.CreateInstance(GUID_IEC_DIFF_VIEWER);
			// The provider passed last is how the inner viewer reads the text of each compared
			// object.
			m_IECDiffViewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
				bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel,
				new ModuleDeclDocumentProvider());

			// Fill docking makes the inner control take the whole area of this control, which
			// starts at 640 by 480 in the designer code.
			m_IECDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
			Controls.Add(m_IECDiffViewer.EmbeddedControl);
		}

		#region IEmbeddedDiffViewer

		public void UpdateContents(bool bOpposeChanges)
		{
			m_IECDiffViewer.UpdateContents(bOpposeChanges);
		}

		public void Finish(bool bCommit)
		{
			string error;
			// If no signer can be created, the error text is shown and the method returns before
			// the inner Finish runs, so neither a commit nor a discard reaches the inner viewer.
			ComposerAuthor.ISigner signer = Licensing.CreateSigner(out error);
			if (signer == null)
			{
				SystemInstances.Engine.MessageService.Error(error);
				return;
			}

			m_IECDiffViewer.Finish(bCommit);
		}

		public Control EmbeddedControl
		{
			// Returns this wrapper rather than the inner control, so the host embeds the whole
			// user control, while Panes still come from the inner viewer.
			get { return this; }
		}

		public Control[] Panes
		{
			get { return m_IECDiffViewer.Panes; }
		}

		public bool CanNextDiff
		{
			get { return m_IECDiffViewer.CanNextDiff; }
		}
		
		public void NextDiff()
		{
			m_IECDiffViewer.NextDiff();
		}

		public bool CanPreviousDiff
		{
			get { return m_IECDiffViewer.CanPreviousDiff; }
		}
		
		public void PreviousDiff()
		{
			m_IECDiffViewer.PreviousDiff();
		}

		public bool CanAcceptBlock
		{
			get { return m_IECDiffViewer.CanAcceptBlock; }
		}
		
		public void AcceptBlock()
		{
			m_IECDiffViewer.AcceptBlock();
		}

		public bool CanAcceptSingle
		{
			get { return m_IECDiffViewer.CanAcceptSingle; }
		}
		
		public void AcceptSingle()
		{
			m_IECDiffViewer.AcceptSingle();
		}
		
		public bool CanAcceptProperties
		{
			get { return m_IECDiffViewer.CanAcceptProperties; }
		}
		
		public void AcceptProperties()
		{
			m_IECDiffViewer.AcceptProperties();
		}

		public bool CanOpposeChanges
		{
			get { return m_IECDiffViewer.CanOpposeChanges; }
		}

		public string LeftLabel
		{
			get { return m_IECDiffViewer.LeftLabel; }
		}
		
		public string RightLabel
		{
			get { return m_IECDiffViewer.RightLabel; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			get { return m_IECDiffViewer.CanHandleIgnoreWhitespace; }
		}
		
		public bool CanHandleIgnoreComments
		{
			get { return m_IECDiffViewer.CanHandleIgnoreComments; }
		}
		
		public bool CanHandleIgnoreProperties
		{
			get { return m_IECDiffViewer.CanHandleIgnoreProperties; }
		}
		
		public int AdditionsCount
		{
			get { return m_IECDiffViewer.AdditionsCount; }
		}
		
		public int DeletionsCount
		{
			get { return m_IECDiffViewer.DeletionsCount; }
		}
		
		public int ChangesCount
		{
			get { return m_IECDiffViewer.ChangesCount; }
		}
		
		public bool IsDirty()
		{
			return m_IECDiffViewer.IsDirty();
		}
		
		#endregion

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The designer code adds nothing to components, so it can be null here, and the check
			// skips disposing it.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
			
		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ModuleDeclDiffViewer
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "ModuleDeclDiffViewer";
			this.Size = new Size(640, 480);
			this.ResumeLayout(false);
		}

		#endregion
	}

	public class ModuleDeclDocumentProvider : ITextDocumentProvider
	{
		#region ITextDocumentProvider

		public ITextDocument GetTextDocument(IObject obj)
		{
			// Each compared object is expected to implement IModuleDeclObject, and its DeclText is
			// the document the diff shows.
			IModuleDeclObject moduleObj = obj as IModuleDeclObject;
			return moduleObj.DeclText;
		}
		
		#endregion
	}
}
