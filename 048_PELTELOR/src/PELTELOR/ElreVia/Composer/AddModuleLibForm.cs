/*
 * Lets the user pick module libraries and adds them to a project's library manager as placeholder
 * entries that can be undone. The project constructor reads the pool library manager once, keeps
 * its guid in m_gdLibMan and gives the selector a filter bound to that manager. OK creates the
 * manager through AddLibManIfNecessray if it is still missing, then adds each new selection inside
 * one compound undo scope.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	public delegate bool ModuleLibFilter(string stTitle, string stCompany, Version version);
	
	public class AddModuleLibForm : Form
	{
		System.ComponentModel.IContainer components;
		Button m_cancelButton;
		Button m_okButton;
		ModuleLibSelector m_LibSel;
		Button m_buttonLibMan;
		
		int m_nProj = -1;
		
		public AddModuleLibForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Guid.Empty while the project has no library manager; the OK handler sets it after
		/// creating one.
		/// </summary>
		Guid m_gdLibMan = Guid.Empty;
		
		public AddModuleLibForm(int nProj)
		{
			m_nProj = nProj;
			ILibManObject libMan = LibH.GetPoolLibMan(nProj);
			m_gdLibMan = libMan == null ? Guid.Empty : libMan.MetaObject.ObjectGuid;
			// Must run before m_LibSel.Init, because InitializeComponent creates the selector.
			InitializeComponent();
			if(m_gdLibMan != Guid.Empty) {
				// The version is ignored: a library matches when an entry with the same title and
				// company is already in the manager.
				m_LibSel.Init(new ModuleLibFilter((stTitle, stCompany, version) => {
					return LibH.ContainsLibByTitleAndCompany(nProj, m_gdLibMan, stTitle, stCompany);
				}));
			}
			else {
				// Without a manager no library can be present yet, so the filter answers false for
				// every library.
				m_LibSel.Init(new ModuleLibFilter((stTitle, stCompany, version) => {
					return false;
				}));
			}
			m_buttonLibMan.Enabled = m_gdLibMan != Guid.Empty;
		}
		
		#region Props
		public ModuleLibSelector LibSelector {
			get { return m_LibSel; }
		}
		#endregion
		
		#region Event Handlers
		private void m_buttonLibMan_Click(object sender, EventArgs e)
		{
			// The button is enabled only while m_gdLibMan is set, so the stub lookup always has a
			// guid.
			IMetaObjectStub mos = OH.GetStub(m_nProj, m_gdLibMan);
			SystemInstances.Engine.Frame.OpenEditorView(mos, GetDefaultEditorViewFactory(mos), "AddModuleLibForm");
		}
		
		private static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
		{
			Type t = mos.ObjectType;
			Type[] aEmbeddedTypes = mos.EmbeddedObjectTypes;
			return SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(t, aEmbeddedTypes);
		}
		
		#endregion
		
		#region Operations

		/// <summary>
		/// Adds a lib manager to the application, 
		/// The Undo manager is necessary, because the lib manager should be added as an undoable action, to represent the structure properly.
		/// </summary>
		/// <param name="nProj">The project handle of the projet we want to add the lib manager to.</param>
		/// <param name="um">The undo manager, which is necessary, because the lib manager should be added as an undoable action, to represent the structure properly; Can be null</param>
		/// <returns>the new lib manager, or the existing if it already exists</returns>
		public static ILibManObject AddLibManIfNecessray(int nProj, IUndoManager um)
		{
			Guid gdLibMan = Guid.Empty;
			ILibManObject libMan = LibH.GetPoolLibMan(nProj);
			// No manager yet: one is created through the component factory and inserted into the
			// structured view under a fresh guid.
			if (libMan == null) {
				IObjectFactory libManFactory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(new Guid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}"));
				ILibManObject libManObj = (ILibManObject)libManFactory.Create();
				IStructuredView sv = ObjHelper.GetSV(nProj, true);
				
				gdLibMan = Guid.NewGuid();
				// Redo inserts the object and undo removes the node with that guid.
				IUndoableAction action = new GenericAction(
					()=>{
						sv.AddObject(gdLibMan, libManObj as IObject, libManFactory.Name);
					},
					()=>{
						sv.Remove(Fun.ToArr(Fun.Tuple<ISVNode>(sv.GetNode(gdLibMan))));
					}, "Add Library-Manager to POU-Pool", "Remove Library Manager from POU Pool");
				// Redo runs at once; um only records the action and may be null, in which case the
				// insertion cannot be undone.
				action.Redo();
				if(um != null) {
					um.AddAction(action);
				}
				libMan = OH.Resolve<ILibManObject>(nProj, gdLibMan);
			}
			else
				gdLibMan = libMan.MetaObject.ObjectGuid;
			
			// The check applies to new and existing managers alike, but only to those implementing
			// ILibManObject3.
			if(libMan is ILibManObject3 && !LibH.ContainsLibByTitleAndCompany(nProj, gdLibMan, "AC_ModuleBase", "PELTELOR - Smart Software Solutions GmbH")) {
				// AC_ModuleBase is missing, we add a corresponding placeholder lib
				ILibManItem nLm = (libMan as ILibManObject3).CreatePlaceholderLibManItem("AC_ModuleBase", LibH.GetResolutionString("AC_ModuleBase", "*", "PELTELOR - Smart Software Solutions GmbH"), -1L);
				
				IUndoableAction action = LibH.AddLibItemAction(nProj, gdLibMan, nLm);
				action.Redo();
				if(um != null) {
					um.AddAction(action);
				}
				
				// The manager is resolved again by guid when the held reference has lost its meta
				// object.
				if(libMan.MetaObject == null) {
					libMan = OH.Resolve<ILibManObject>(nProj, gdLibMan);
				}
			}	
			return libMan;
		}
		#endregion
		
		#region Event Handlers
		void m_okButton_Click(object sender, EventArgs e)
		{
			IUndoManager um = SystemInstances.ObjectMgr.GetUndoManager(m_nProj);
			// Without an undo manager nothing changes and Close is not called.
			if(um == null) {
				return;
			}
			// Creating the manager and adding every library share one CompoundUndoAction on um.
			using (new CompoundUndoAction(um)) 
			{
				// add library manager if necessary
				ILibManObject libMan = null;
				// The new guid is kept so the library manager button and later clicks use it.
				if(m_gdLibMan == Guid.Empty) {
					libMan = AddLibManIfNecessray(m_nProj, um);
					m_gdLibMan = libMan.MetaObject.ObjectGuid;
					m_buttonLibMan.Enabled = m_gdLibMan != Guid.Empty;
				}
				else {
					// A failed cast gives null, which ends the handler below.
					libMan = OH.OM.GetObjectToRead(m_nProj, m_gdLibMan).Object as ILibManObject;
				}
				if(libMan == null) {
					return;
				}
				
				// Libraries already present by title and company are skipped, and nothing is added
				// if the manager lacks ILibManObject3.
				foreach(LibIdentification l in LibSelector.SelectedLibs) {
					if(libMan is ILibManObject3 && !LibH.ContainsLibByTitleAndCompany(m_nProj, m_gdLibMan, l.Title, l.Company))
					{
						ILibManItem nLm = (libMan as ILibManObject3).CreatePlaceholderLibManItem(l.Title, LibH.GetResolutionString(l.Title, l.Version.ToString(), l.Company), -1L);
				
						IUndoableAction action = LibH.AddLibItemAction(m_nProj, m_gdLibMan, nLm);
						action.Redo();
						um.AddAction(action);
					}
				}
			}
			Close();
		}
		
		void m_cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddModuleLibForm));
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_okButton = new System.Windows.Forms.Button();
			this.m_LibSel = new PELTELOR.ElreVia.Composer.ModuleLibSelector();
			this.m_buttonLibMan = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			this.m_cancelButton.Click += new System.EventHandler(this.m_cancelButton_Click);
			// 
			// m_okButton
			// 
			resources.ApplyResources(this.m_okButton, "m_okButton");
			this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_okButton.Name = "m_okButton";
			this.m_okButton.UseVisualStyleBackColor = true;
			this.m_okButton.Click += new System.EventHandler(this.m_okButton_Click);
			// 
			// m_LibSel
			// 
			resources.ApplyResources(this.m_LibSel, "m_LibSel");
			this.m_LibSel.Name = "m_LibSel";
			// 
			// m_buttonLibMan
			// 
			resources.ApplyResources(this.m_buttonLibMan, "m_buttonLibMan");
			this.m_buttonLibMan.Name = "m_buttonLibMan";
			this.m_buttonLibMan.UseVisualStyleBackColor = true;
			this.m_buttonLibMan.Click += new System.EventHandler(this.m_buttonLibMan_Click);
			// 
			// AddModuleLibForm
			// 
			this.AcceptButton = this.m_okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_buttonLibMan);
			this.Controls.Add(this.m_LibSel);
			this.Controls.Add(this.m_okButton);
			this.Controls.Add(this.m_cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddModuleLibForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}
	}
}
