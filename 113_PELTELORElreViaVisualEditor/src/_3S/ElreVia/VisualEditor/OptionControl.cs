/*
 * Lets the user edit the visualization options held in OptionHelper: a global text list folder, a
 * semicolon-joined list of image folders, an extended-settings switch and general property
 * support. The constructor loads the current OptionHelper values into the controls and remembers
 * the general property support value. Save writes them back and, only if that value differs from
 * the remembered one, runs UpdateGeneralPropertySupport. That adds or removes VISU_USEPROPERTYINFO
 * in the compiler defines of every application object in the primary project. It then runs the
 * update command through the engine's InvokeInPrimaryThread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Class OptionControl implements UserControl derived UI-control for option/preferences page
	/// </summary>
	[AssociatedOnlineHelpTopic("core.VisualEditor.Options.chm::/core_visualeditor_options_home.htm")]
	public class OptionControl : UserControl
	{
		private Label m_labelGlobalTextListFilePath;
		private Label m_labelGlobalImageFilePath;
		private TextBox m_textBoxGlobalTextListFilePath;
		private Button m_buttonGlobalTextListFilePath;
		private Button m_buttonGlobalImageFilePath;
		private GroupBox _gbVisuDirectories;
		private GroupBox _gbExtended;
		private CheckBox _cbExtSettings;
		private Panel _panelExtended;
		private CheckBox _cbGeneralPropertySupport;
		private TextBox m_textBoxGlobalImageFilePath;

		public static readonly Guid UpdateLmInAllVisualisationsCommand = new Guid("{643CF6B6-2BC2-4B14-A68A-8A8D88DFE414}");

		private static readonly string VISU_USEPROPERTYINFO = "VISU_USEPROPERTYINFO";
		private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
		/// <summary>
		/// General property support value as loaded in the constructor; Save compares against it to
		/// decide whether application defines must be rewritten.
		/// </summary>
		private bool _bGeneralPropertySupportOpen;

		#region InitializeComponent
		/// <summary>
		/// Method initializes component (UI control) forms, resources, constants, etc.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
			m_textBoxGlobalTextListFilePath = new System.Windows.Forms.TextBox();
			m_labelGlobalTextListFilePath = new System.Windows.Forms.Label();
			m_buttonGlobalTextListFilePath = new System.Windows.Forms.Button();
			m_buttonGlobalImageFilePath = new System.Windows.Forms.Button();
			m_labelGlobalImageFilePath = new System.Windows.Forms.Label();
			m_textBoxGlobalImageFilePath = new System.Windows.Forms.TextBox();
			_gbVisuDirectories = new System.Windows.Forms.GroupBox();
			_gbExtended = new System.Windows.Forms.GroupBox();
			_cbExtSettings = new System.Windows.Forms.CheckBox();
			_panelExtended = new System.Windows.Forms.Panel();
			_cbGeneralPropertySupport = new System.Windows.Forms.CheckBox();
			_gbVisuDirectories.SuspendLayout();
			_gbExtended.SuspendLayout();
			_panelExtended.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_textBoxGlobalTextListFilePath
			// 
			resources.ApplyResources(this.m_textBoxGlobalTextListFilePath, "_textBoxGlobalTextListFilePath");
			this.m_textBoxGlobalTextListFilePath.Name = "_textBoxGlobalTextListFilePath";
			// 
			// m_labelGlobalTextListFilePath
			// 
			resources.ApplyResources(this.m_labelGlobalTextListFilePath, "_labelGlobalTextListFilePath");
			this.m_labelGlobalTextListFilePath.Name = "_labelGlobalTextListFilePath";
			// 
			// m_buttonGlobalTextListFilePath
			// 
			resources.ApplyResources(this.m_buttonGlobalTextListFilePath, "_buttonGlobalTextListFilePath");
			this.m_buttonGlobalTextListFilePath.Name = "_buttonGlobalTextListFilePath";
			this.m_buttonGlobalTextListFilePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GlobalTextListFilePathMouseDown);
			// 
			// m_buttonGlobalImageFilePath
			// 
			resources.ApplyResources(this.m_buttonGlobalImageFilePath, "_buttonGlobalImageFilePath");
			this.m_buttonGlobalImageFilePath.Name = "_buttonGlobalImageFilePath";
			this.m_buttonGlobalImageFilePath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GlobalImageFilePathMouseDown);
			// 
			// m_labelGlobalImageFilePath
			// 
			resources.ApplyResources(this.m_labelGlobalImageFilePath, "_labelGlobalImageFilePath");
			this.m_labelGlobalImageFilePath.Name = "_labelGlobalImageFilePath";
			// 
			// m_textBoxGlobalImageFilePath
			// 
			resources.ApplyResources(this.m_textBoxGlobalImageFilePath, "_textBoxGlobalImageFilePath");
			this.m_textBoxGlobalImageFilePath.Name = "_textBoxGlobalImageFilePath";
			// 
			// _gbVisuDirectories
			// 
			this._gbVisuDirectories.Controls.Add(this.m_textBoxGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this.m_buttonGlobalImageFilePath);
			this._gbVisuDirectories.Controls.Add(this.m_labelGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this.m_labelGlobalImageFilePath);
			this._gbVisuDirectories.Controls.Add(this.m_buttonGlobalTextListFilePath);
			this._gbVisuDirectories.Controls.Add(this.m_textBoxGlobalImageFilePath);
			resources.ApplyResources(this._gbVisuDirectories, "_gbVisuDirectories");
			this._gbVisuDirectories.Name = "_gbVisuDirectories";
			this._gbVisuDirectories.TabStop = false;
			// 
			// _gbExtended
			// 
			this._gbExtended.Controls.Add(this._cbExtSettings);
			this._gbExtended.Controls.Add(this._panelExtended);
			resources.ApplyResources(this._gbExtended, "_gbExtended");
			this._gbExtended.Name = "_gbExtended";
			this._gbExtended.TabStop = false;
			// 
			// _cbExtSettings
			// 
			resources.ApplyResources(this._cbExtSettings, "_cbExtSettings");
			this._cbExtSettings.Name = "_cbExtSettings";
			this._cbExtSettings.UseVisualStyleBackColor = true;
			this._cbExtSettings.CheckedChanged += new System.EventHandler(this._cbExtSettings_CheckedChanged);
			// 
			// _panelExtended
			// 
			this._panelExtended.Controls.Add(this._cbGeneralPropertySupport);
			resources.ApplyResources(this._panelExtended, "_panelExtended");
			this._panelExtended.Name = "_panelExtended";
			// 
			// _cbGeneralPropertySupport
			// 
			resources.ApplyResources(this._cbGeneralPropertySupport, "_cbGeneralPropertySupport");
			this._cbGeneralPropertySupport.Name = "_cbGeneralPropertySupport";
			this._cbGeneralPropertySupport.UseVisualStyleBackColor = true;
			// 
			// OptionControl
			// 
			this.Controls.Add(this._gbExtended);
			this.Controls.Add(this._gbVisuDirectories);
			this.Name = "OptionControl";
			resources.ApplyResources(this, "$this");
			this._gbVisuDirectories.ResumeLayout(false);
			this._gbVisuDirectories.PerformLayout();
			this._gbExtended.ResumeLayout(false);
			this._gbExtended.PerformLayout();
			this._panelExtended.ResumeLayout(false);
			this._panelExtended.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Constructor OptionControl. Initializes UI control display values and state from Options Helper class static values.
		/// </summary>
		public OptionControl()
		{
			InitializeComponent();
			m_textBoxGlobalTextListFilePath.Text = OptionHelper.GlobalTextListFilePath;
			m_textBoxGlobalImageFilePath.Text = OptionHelper.GlobalVisuImageFilePath;
			_cbGeneralPropertySupport.Checked = OptionHelper.GeneralPropertySupport;
			_bGeneralPropertySupportOpen = OptionHelper.GeneralPropertySupport;
			_cbExtSettings.Checked = OptionHelper.ExtendedSettings;
			// Sizes the extended group box to match the loaded checkbox state, since setting
			// Checked in code may not differ from the designer default and so may not raise
			// CheckedChanged.
			SetExtendedVisibility(_cbExtSettings.Checked);
		}

		/// <summary>
		/// Method saves UI-Control input (dialog) values to internal OptionHelper static class values.
		/// </summary>
		/// <param name="stMessage">If Option Control is not valid setting, this is error message</param>
		/// <param name="failedControl">the faulty control</param>
		/// <returns>true if successful, false otherwise</returns>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			OptionHelper.GlobalTextListFilePath = m_textBoxGlobalTextListFilePath.Text;
			OptionHelper.GlobalVisuImageFilePath = m_textBoxGlobalImageFilePath.Text;
			OptionHelper.GeneralPropertySupport = _cbGeneralPropertySupport.Checked;
			OptionHelper.ExtendedSettings = _cbExtSettings.Checked;
			// The defines update touches every application, so it runs only when the checkbox
			// actually changed since the page opened.
			if (_bGeneralPropertySupportOpen != OptionHelper.GeneralPropertySupport)
			{
				UpdateGeneralPropertySupport();
			}
			// No validation is done here, so stMessage and failedControl are never set.
			return true;
		}
		#region UI event handlers
		/// <summary>
		/// Reacts on mouse down on the button for the global text list path.
		/// Opens FolderBrowserDialog. Sets selected folder as global text list path.
		/// </summary> 
		private void GlobalTextListFilePathMouseDown(object sender, MouseEventArgs e)
		{
			FolderBrowserDialog _dlgOpenFolder = new FolderBrowserDialog();
			_dlgOpenFolder.Description = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "SelectDirectory");
			DialogResult dialogResult = _dlgOpenFolder.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				m_textBoxGlobalTextListFilePath.Text = (_dlgOpenFolder.SelectedPath);
			}
		}

		/// <summary>
		/// Reacts on mouse down on the button for the global image paths.
		/// Opens FolderBrowserDialog. Appends selected folder to the global image paths.
		/// </summary> 
		private void GlobalImageFilePathMouseDown(object sender, MouseEventArgs e)
		{
			FolderBrowserDialog dlgOpenFolder = new FolderBrowserDialog();
			dlgOpenFolder.Description = SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "SelectDirectory");
			DialogResult dialogResult = dlgOpenFolder.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				// Appends the chosen folder with a ';' separator; for example "C:\a" plus "C:\b"
				// gives "C:\a;C:\b", and an empty box gives ";C:\b".
				m_textBoxGlobalImageFilePath.Text = (m_textBoxGlobalImageFilePath.Text) + ";" + (dlgOpenFolder.SelectedPath);
			}
		}

		void _cbExtSettings_CheckedChanged(object sender, EventArgs e)
		{
			SetExtendedVisibility(_cbExtSettings.Checked);
		}

		/// <summary>
		/// Changes the visibility of extended page settings
		/// </summary>
		/// <param name="bVisible">The visibility.</param>
		private void SetExtendedVisibility(bool bVisible)
		{
			try
			{
				SuspendLayout();
				_panelExtended.Visible = bVisible;
				// Collapsed height keeps only the checkbox plus 26 pixels; expanded adds the panel
				// plus 5. With a 17-pixel checkbox and 40-pixel panel: 17+26+40+5 = 88 when
				// visible, 43 when hidden.
				_gbExtended.Height = bVisible ? _cbExtSettings.Height + (int)(26) + _panelExtended.Height + (int)(5) : _cbExtSettings.Height + (int)(26);
			}
			finally
			{
				ResumeLayout();
			}
		}

		#endregion

		#region small helpers

		delegate void UpdateLmDelegate();
		/// <summary>
		/// Updates the state of the general property support
		/// </summary>
		private void UpdateGeneralPropertySupport()
		{
			SetCompilerDefineUsePropertyInfo(_cbGeneralPropertySupport.Checked);
			// The defines are written first so the update command sees the new compiler defines.
			SystemInstances.Engine.InvokeInPrimaryThread(new UpdateLmDelegate(UpdateLanguageModelInAllVisus), new object[0], true);
		}

		private void UpdateLanguageModelInAllVisus()
		{
			ICommand cmd = (ICommand)ComponentManager.Singleton.CreateInstance(UpdateLmInAllVisualisationsCommand);
			// Runs the command created from UpdateLmInAllVisualisationsCommand with an empty
			// argument list.
			cmd.ExecuteBatch(new string[0]);
		}

		/// <summary>
		/// Lazily yields the stub of each object in the primary project whose type implements
		/// IApplicationObject; other objects are skipped.
		/// </summary>
		IEnumerable<IMetaObjectStub> GetAllApplications()
		{
			int prim = SystemInstances.Engine.Projects.PrimaryProject.Handle;
			var topObjs = SystemInstances.ObjectMgr.GetAllObjects(prim);
			foreach (var guid in topObjs)
			{
				var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(prim, guid);
				if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
					yield return stub;
			}
		}

		private void SetCompilerDefineUsePropertyInfo(bool bSet)
		{
			int prim = SystemInstances.Engine.Projects.PrimaryProject.Handle;
			foreach (IMetaObjectStub child in GetAllApplications())
			{
				SetCompilerDefineUsePropertyInfoInApplication(bSet, prim, child.ObjectGuid);
			}
		}

		private void SetCompilerDefineUsePropertyInfoInApplication(bool bSet, int hPrim, Guid appGuid)
		{
			IMetaObject obj = null;
			bool bChanged = false;
			try
			{
				obj = SystemInstances.ObjectMgr.GetObjectToModify(hPrim, appGuid);
				if (obj != null)
				{
					IBuildProperty prop = obj.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
					// A missing build property is created only when the define is being added;
					// when removing, an application without one is left alone.
					if (prop == null)
					{
						if (bSet)
						{
							prop = (IBuildProperty)ComponentManager.Singleton.CreateInstance(GUID_BUILDPROPERTY);
							obj.AddProperty(prop);
						}
					}

					if (prop != null)
					{
						string strCompilerDefines = prop.CompilerDefines;
						if (bSet)
						{
							if (String.IsNullOrEmpty(strCompilerDefines))
							{
								prop.CompilerDefines = VISU_USEPROPERTYINFO;
								bChanged = true;
							}
							else
							{
								List<string> lNewCompilerDefines = new List<string>();
								// Entries are compared trimmed but kept as written; for "A, B" the
								// result is "A, B,VISU_USEPROPERTYINFO", and if the define is
								// already there the same list is rejoined unchanged.
								string[] globals = strCompilerDefines.Split(',');
								bool bFound = false;
								foreach (string str in globals)
								{
									lNewCompilerDefines.Add(str);
									if (str.Trim().Equals(VISU_USEPROPERTYINFO))
									{
										bFound = true;
									}
								}
								if (!bFound)
								{
									lNewCompilerDefines.Add(VISU_USEPROPERTYINFO);
								}

								string newCompileDefines = String.Join(",", lNewCompilerDefines.ToArray());
								prop.CompilerDefines = newCompileDefines;
								bChanged = true;
							}
						}
						else
						{
							// Removal drops every entry matching after trimming; "A,
							// VISU_USEPROPERTYINFO" becomes "A". Empty defines are left untouched
							// and bChanged stays false.
							if (!String.IsNullOrEmpty(strCompilerDefines))
							{
								List<string> lstNewDefines = new List<string>();
								string[] aSplit = strCompilerDefines.Split(',');
								foreach (string str in aSplit)
								{
									if (!str.Trim().Equals(VISU_USEPROPERTYINFO))
									{
										lstNewDefines.Add(str);
									}
								}
								string strNewDefines = String.Join(",", lstNewDefines.ToArray());
								prop.CompilerDefines = strNewDefines;
								bChanged = true;
							}
						}
					}
				}
			}
			finally
			{
				// Runs even if an exception occurs, so any object obtained for modification is
				// handed back through SetObject, with bChanged passed along.
				if (obj != null)
				{
					SystemInstances.ObjectMgr.SetObject(obj, bChanged, null);
				}
			}
		}
		#endregion
	}
}
