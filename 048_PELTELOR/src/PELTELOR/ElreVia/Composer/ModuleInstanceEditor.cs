/*
 * Provides a tabbed editor for one module instance object, with one tab per visible subeditor
 * supplied by a registered factory. SetObject binds the editor to a project handle and object
 * GUID, and Reload then rebuilds the tabs from that object. Selection, command and print requests
 * are routed to the subeditor on the active tab. Positions are packed by MIPosition into a long
 * that names a subeditor GUID plus an editor-specific part. The fetched meta object is cached in
 * m_metaObject and shared by the read, modify and save paths; Save and SetObject clear that cache.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{9BE8AF98-9240-4be7-B11C-416E6165AD23}")][AssociatedOnlineHelpTopic("core.ApplicationComposer.Editor.chm::/ac_toplevel.htm")]
	class ModuleInstanceEditor : UserControl, IModuleInstanceEditor, IEditorView, IView, IEditor, IPrintableEx
	{
		/// <summary>
		/// A copy of GeneratorData.SubeditorFactories taken once when the type is initialised.
		/// Reload builds tabs from this copy, while FindSubeditorFactory reads
		/// GeneratorData.SubeditorFactories directly.
		/// </summary>
		private static List<IModuleInstanceSubeditorFactory> s_subedFactories;
		
		static ModuleInstanceEditor()
		{
			s_subedFactories = new List<IModuleInstanceSubeditorFactory>(GeneratorData.SubeditorFactories);
		}
		
		public ModuleInstanceEditor()
		{
			InitializeComponent();
			
			// A handle of -1 means no project is bound, and GetObjectToRead then returns null.
			m_nProjectHandle = -1;
			m_gdObj = Guid.Empty;
			m_metaObject = null;
		}
		
		#region Components
		
		private void InitializeComponent()
		{
			this.m_tc = new System.Windows.Forms.TabControl();
			this.m_tc.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_tc
			// 
			this.m_tc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_tc.Location = new System.Drawing.Point(0, 0);
			this.m_tc.Name = "m_tc";
			this.m_tc.SelectedIndex = 0;
			this.m_tc.Size = new System.Drawing.Size(674, 540);
			this.m_tc.TabIndex = 1;
			this.Controls.Add(this.m_tc);
			this.Name = "ModuleInstanceEditor";
			this.Size = new System.Drawing.Size(674, 540);
			this.m_tc.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		private TabControl m_tc;
		
		#endregion
		
		
		#region internal
		
		/// <summary>
		/// Pairs a factory with the subeditor it created and is stored in TabPage.Tag. Other
		/// members cast every tab's Tag to this type, so tabs must be added only through Reload.
		/// </summary>
		private class TabTag
		{
			public TabTag(IModuleInstanceSubeditorFactory f_, IModuleInstanceSubeditor e_)
			{
				f = f_;
				e = e_;
			}
			
			public IModuleInstanceSubeditorFactory f;
			public IModuleInstanceSubeditor e;
		}
		
		#endregion
		
		
		#region System.Object
		
		/// <summary>
		/// Two editors are equal when they edit the same object in the same project, whatever their
		/// tabs hold.
		/// </summary>
		public override bool Equals(object obj)
		{
			ModuleInstanceEditor eor = obj as ModuleInstanceEditor;
			return (eor != null)
				&& m_nProjectHandle == eor.m_nProjectHandle
				&& m_gdObj == eor.m_gdObj
				;
		}
		
		public override int GetHashCode()
		{
			return m_nProjectHandle.GetHashCode() ^ m_gdObj.GetHashCode();
		}
		
		#endregion
		
		
		#region System.Windows.Forms.Control overrides
		
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			
			// Remembers the active subeditor per object GUID, so the next Reload of the same
			// object can reopen that tab through Options.GetSelectedEditor.
			if (m_gdObj != Guid.Empty) { // is this object editor or in template?
				IModuleInstanceSubeditorFactory f = this.SelectedEditorFactory;
				if (f != null)
					Options.SetSelectedEditor(m_gdObj, f.SubeditorGuid);
			}
		}
		
		#endregion
		
		
		#region IModuleInstanceEditor
		
		public IModuleInstanceSubeditor SelectedEditor
		{
			get {
				var t = this.SelectedTag;
				return (t == null) ? null : t.e;
			}
		}
		
		public IModuleInstanceSubeditorFactory SelectedEditorFactory
		{
			get {
				TabTag t = this.SelectedTag;
				return (t == null) ? null : t.f;
			}
		}
		
		#endregion
		
		
		#region IPrintableEx
		
		/// <summary>
		/// Collects one painter from each tab's subeditor that is printable, asking each for its
		/// whole content with -1 and 0, and wraps them together with the instance object.
		/// </summary>
		public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
		{
			IList<IPrintPainterEx> l = new List<IPrintPainterEx>();
			foreach (TabPage tp in m_tc.TabPages) {
				TabTag tt = (TabTag) tp.Tag;
				if (typeof(IPrintableEx).IsAssignableFrom(tt.e.GetType())) {
					l.Add(((IPrintableEx) tt.e).CreatePrintPainter(-1L, 0));
				}
			}
			
			IModuleInstanceObject mio = GetObjectToRead().Object as IModuleInstanceObject;
			return new ModuleInstancePrinter(mio, l);
		}
		
		#endregion
		
		
		#region IEditor (via IModuleInstanceEditor)
		
		public IEditor Editor {
			get { return this; }
		}
		
		public void Mark(long nPosition, int nLength, object tag)
		{
		}
		
		public void UnmarkAll(object tag)
		{
		}
		
		/// <summary>
		/// A valid position is sent to the tab whose factory claims it, with only its
		/// editor-specific part passed on. If no factory or tab matches, the module tree is shown
		/// instead, with that part used as a slot index. An invalid position selects the instance
		/// itself in the tree.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			bool selected = false;
			
			if (MIPosition.IsValid(nPosition)) {
				MIPosition pos = new MIPosition(nPosition);
				IModuleInstanceSubeditorFactory f = FindSubeditorFactory(pos);
				
				if (f != null) {
					Guid subedGuid = f.SubeditorGuid;
					foreach (TabPage tp in m_tc.TabPages) {
						TabTag tt = (TabTag) tp.Tag;
						if (tt.f.SubeditorGuid == subedGuid) {
							tt.e.Select(pos.EditorSpecific, nLength);
							m_tc.SelectedTab = tp;
							selected = true;
							break;
						}
					}
				}
				
				if (! selected) {
					SelectModuleInstanceInTree(pos.EditorSpecific);
				}
			}
			else { // invalid position
				SelectModuleInstanceInTree(0U);
			}
		}
		
		/// <summary>
		/// The first factory whose GUID the position belongs to wins, and null means no factory
		/// claims it.
		/// </summary>
		private IModuleInstanceSubeditorFactory FindSubeditorFactory(MIPosition pos)
		{
			foreach (IModuleInstanceSubeditorFactory f in GeneratorData.SubeditorFactories) {
				if (pos.InEditor(f.SubeditorGuid)) {
					return f;
				}
			}
			
			return null;
		}
		
		private void SelectModuleInstanceInTree(uint uiPosition)
		{
			CmdH.ExecuteStandardCommand(OH.TypeGuid<ViewModuleTreeCommand>(), false);
			ModuleTreeFactory.SelectObject(GetSelectedTreeObject(uiPosition));
		}
		
		/// <summary>
		/// A position of 0 means the instance itself; otherwise it is a 1-based slot index. For
		/// example, 2 gives n = 1, so the first slot is skipped and the second is taken. The result
		/// is the object connected to that slot, or the slot itself if nothing is connected. An
		/// index past the last slot, or a missing instance, falls back to m_gdObj.
		/// </summary>
		private Guid GetSelectedTreeObject(uint uiPosition)
		{
			Guid gd = m_gdObj;
			
			if (uiPosition != 0U) {
				IModuleInstanceObject mio = GetModuleInstanceObj(false);
				if (mio == null)
					return gd;
				
				int n = (int) uiPosition - 1;
				
				foreach (IMetaObjectStub mos in OH.EnumChildrenOrderedTS<IModuleSlotObject>(mio)) {
					if (n == 0) {
						IModuleSlotObject mso = OH.Resolve<IModuleSlotObject>(mos);
						IMetaObjectStub sub = OH.GetConnectedObjSingleSlot(mso);
						
						return
							(sub != null)
							? sub.ObjectGuid
							: mos.ObjectGuid;
					}
					--n;
				}
			}
			
			return gd;
		}
		
		/// <summary>
		/// Without an active tab, this reports -1 and 0. Otherwise it packs the subeditor's raw
		/// position together with its factory GUID, so Select can route the value back to the same
		/// tab.
		/// </summary>
		public void GetSelection(out long nPosition, out int nLength)
		{
			TabTag tt = this.SelectedTag;
			
			if (tt == null) {
				nPosition = -1L;
				nLength = 0;
				return;
			}
			
			uint uiPositionRaw;
			tt.e.GetSelection(out uiPositionRaw, out nLength);
			MIPosition pos = new MIPosition(tt.f.SubeditorGuid, uiPositionRaw);
			nPosition = pos.ToPosition();
		}
		
		/// <summary>
		/// Gives a total order: invalid positions come before valid ones, and positions no factory
		/// claims come before claimed ones. Positions in different subeditors are ordered by their
		/// GUIDs, and positions in the same subeditor are left to its factory to compare.
		/// </summary>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			bool bValid1 = MIPosition.IsValid(nPosition1);
			bool bValid2 = MIPosition.IsValid(nPosition2);
			
			if (! bValid1) {
				if (! bValid2)
					return 0;
				else
					return -1;
			}
			else if (! bValid2) {
				return 1;
			}
			
			MIPosition pos1 = new MIPosition(nPosition1);
			MIPosition pos2 = new MIPosition(nPosition2);
			
			IModuleInstanceSubeditorFactory f1 = FindSubeditorFactory(pos1);
			IModuleInstanceSubeditorFactory f2 = FindSubeditorFactory(pos2);
			
			if (f1 == null) {
				if (f2 == null)
					return 0;
				else
					return -1;
			}
			else if (f2 == null) {
				return 1;
			}
			
			if (f1.SubeditorGuid != f2.SubeditorGuid)
				return f1.SubeditorGuid.CompareTo(f2.SubeditorGuid);
			
			return f1.ComparePositions(pos1.EditorSpecific, pos2.EditorSpecific);
		}
		
		#endregion
		
		
		#region IView (via IEditorView)
		
		public Control Control { get { return this; } }
		public Control[] Panes { get { return new Control[] { this }; } }
		
		public string Caption {
			get {
				IModuleInstanceObject mio = GetModuleInstanceObj(false);
				return (mio != null) ? GenH.GetInstancePath(mio).ToString() : String.Empty;
			}
		}
		
		public string Description { get { return this.Caption; } }
		
		/// <summary>
		/// A new default icon is loaded and resized on every access when the instance or its module
		/// is missing.
		/// </summary>
		public Icon LargeIcon {
			get {
				IModuleInstanceObject mio = GetModuleInstanceObj(false);
				IModule bf = (mio != null) ? mio.MetaData : null;
				return (bf != null) ? bf.MetaData.LargeIcon : new Icon(DefaultIcon, 32, 32);
			}
		}
		
		public Icon SmallIcon {
			get {
				IModuleInstanceObject mio = GetModuleInstanceObj(false);
				IModule bf = (mio != null) ? mio.MetaData : null;
				return (bf != null) ? bf.MetaData.SmallIcon : new Icon(DefaultIcon, 16, 16);
			}
		}
		
		private static Icon DefaultIcon {
			get { return MiscHelpers.LoadIcon("Module.ico"); }
		}
		
		#endregion
		
		
		#region IEditorView/IView
		
		/// <summary>
		/// With no active tab, this returns false and ExecuteStandardCommand throws, so callers
		/// should check this first.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid gdCommand)
		{
			IModuleInstanceSubeditor ise = this.SelectedEditor;
			if (ise == null)
				return false;
			
			return ise.CanExecuteStandardCommand(gdCommand);
		}
		
		public void ExecuteStandardCommand(Guid gdCommand)
		{
			IModuleInstanceSubeditor ise = this.SelectedEditor;
			if (ise != null)
				ise.ExecuteStandardCommand(gdCommand);
			else
				throw new InvalidOperationException();
		}
		
		private TabTag SelectedTag
		{
			get {
				TabPage tp = m_tc.SelectedTab;
				return (tp == null) ? null : (TabTag) tp.Tag;
			}
		}
		
		#endregion
		
		
		#region IViewBase (via IView)
		
		public DockingPosition DefaultDockingPosition
		{
			get { return (DockingPosition)32; }
		}
		
		/// <summary>
		/// Reports the same value as the default, so no other docking position is offered.
		/// </summary>
		public DockingPosition PossibleDockingPositions
		{
			get { return this.DefaultDockingPosition; }
		}
		
		#endregion
		
		
		#region IEditorView
		
		int m_nProjectHandle;
		Guid m_gdObj;
		
		public int ProjectHandle { get { return m_nProjectHandle; } }
		public Guid ObjectGuid { get { return m_gdObj; } }
		
		/// <summary>
		/// Only rebinds the editor and drops the cached object. The tabs still show the previous
		/// object until Reload is called.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			m_nProjectHandle = nProjectHandle;
			m_gdObj = objectGuid;
			m_metaObject = null;
		}
		
		/// <summary>
		/// Layout stays suspended while tabs are rebuilt, and the finally block resumes it even
		/// when an exception is thrown.
		/// </summary>
		public void Reload()
		{
			m_tc.SuspendLayout(); // Avoid unnecessary repainting for multiple tabs...
			try {
				// Destroy tabs
				for (int i = m_tc.TabPages.Count-1; i >= 0; --i)
					m_tc.TabPages[i].Dispose();
				m_tc.TabPages.Clear();
				
				if (m_metaObject != null) {
					m_metaObject = null;
				}
				
				// Because the cache was just cleared, this fetches the object again, and that
				// refreshes m_metaObject, which is used below.
				IModuleInstanceObject mio = GetModuleInstanceObj(false);
				if (mio == null)
					throw new ArgumentNullException();
				
				// Defers the top-level instance lookup until a subeditor actually calls it.
				GetToplevelInstances gti = delegate() {
					return GenH.GetToplevelU(m_nProjectHandle);
				};
				
				Guid gdEditorChosen = Options.GetSelectedEditor(m_metaObject.ObjectGuid);
				int nIdxToSelect = -1;
				
				// nIdx counts only the tabs that are added, so it matches the tab index. If no
				// factory matches the saved choice, the tab control keeps its default selection.
				int nIdx = 0;
				foreach (IModuleInstanceSubeditorFactory f in s_subedFactories) {
					if (f.IsVisible(mio)) {
						IModuleInstanceSubeditor se;
						
						// Factories that implement the second interface receive this editor as
						// their host.
						if (f is IModuleInstanceSubeditorFactory2)
							se = ((IModuleInstanceSubeditorFactory2) f).Create(this);
						else
							se = f.Create();
						
						Control eview = se.Control;
						
						// Passing the method group lets the subeditor fetch the object lazily,
						// whether for reading or for modifying.
						se.Reload(GetModuleInstanceObj, gti);
						
						TabPage tp = new TabPage(f.GetDisplayName(mio));
						tp.Controls.Add(eview);
						tp.Location = new System.Drawing.Point(4, 22);
						tp.Padding = new System.Windows.Forms.Padding(3);
						tp.Size = new System.Drawing.Size(666, 514);
						tp.UseVisualStyleBackColor = true;
						
						tp.Tag = new TabTag(f, se);
						
						eview.Dock = System.Windows.Forms.DockStyle.Fill;
						eview.Location = new System.Drawing.Point(3, 3);
						eview.Name = "m_subEdit";
						
						m_tc.TabPages.Add(tp);
						if (f.SubeditorGuid == gdEditorChosen)
							nIdxToSelect = nIdx;
						
						++nIdx;
					}
				}
				
				if (nIdxToSelect != -1)
					m_tc.SelectedIndex = nIdxToSelect;
			}
			finally {
				m_tc.ResumeLayout();
			}
		}
		
		#endregion
		
		
		#region IIecObjectEditor
		
		private IMetaObject m_metaObject;
		
		/// <summary>
		/// Writes back only a cached object that is held for modification. The finally block clears
		/// the cache so the next read fetches the object again, even if SetObject throws.
		/// </summary>
		public void Save(bool bCommit)
		{
			try {
				if (m_metaObject != null && OH.IsToModify(m_metaObject)) {
					SystemInstances.ObjectMgr.SetObject(m_metaObject, bCommit, this.Editor);
				}
			}
			finally {
				m_metaObject = null;
			}
		}
		
		/// <summary>
		/// Fetches the object lazily and caches it, so repeated calls share one instance until Save
		/// or SetObject clears it.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			IObjectManager objMgr = SystemInstances.ObjectMgr;
			
			if (m_metaObject == null && m_nProjectHandle != -1) {
				m_metaObject = objMgr.GetObjectToRead(m_nProjectHandle, m_gdObj);
			}
			
			return m_metaObject;
		}
		
		public IMetaObject GetObjectToModify()
		{
			IObjectManager objMgr = SystemInstances.ObjectMgr;
			
			// A cached read-only copy is replaced by one fetched for modification.
			if (m_metaObject == null || !objMgr.IsObjectToModify(m_metaObject)) {
				m_metaObject = objMgr.GetObjectToModify(m_nProjectHandle, m_gdObj);
			}
			
			return m_metaObject;
		}
		
		public IModuleInstanceObject GetModuleInstanceObj(bool bToModify)
		{
			IMetaObject mo = bToModify ? GetObjectToModify() : GetObjectToRead();
			// The hard cast throws if the bound object is not a module instance.
			return (mo != null) ? (IModuleInstanceObject) mo.Object : null;
		}
		
		#endregion
	}
}
