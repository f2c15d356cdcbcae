/*
 * A wizard page that asks for a new alarm class name and, optionally, a template to copy from. It
 * acts as the view for AlarmClassWizardController. Each visibility change calls Initialize, and
 * the controller then calls SetAlarmClassTemplateInstances to refill the combo box. The user's
 * selections go to the controller through TemplateChanged, and the stored choice is read back
 * through AlarmClassTemplate. The _bFromController flag stops selections made while filling the
 * list from being forwarded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;

using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard
{
	/// <summary>
	/// The ObjectName Wizard page. A page that ask for the name of the new object.
	/// </summary>
	public class AlarmClassWizardPage : UserControl, IValidateableControl, IAlarmClassWizardModelListener
	{
		/// <summary>
		/// The controller is created after InitializeComponent, so the combo box exists before any
		/// callback from it.
		/// </summary>
		public AlarmClassWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// create the controller
			_alarmClassWizardViewListener = new AlarmClassWizardController(this);
		}

		internal Control ObjectNameControl
		{
			get
			{
				return _nameTextBox;
			}
		}

		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		#region Designer generated code
		/// <summary>
		/// This method is required for Windows.Forms Designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AlarmClassWizardPage));
            this._nameLabel = new Label();
            this._nameTextBox = new TextBox();
            this._cmbTemplates = new IconComboBox();
            this._lblCopyFromTemplate = new Label();
            this.SuspendLayout();
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            // 
            // _cmbTemplates
            // 
            this._cmbTemplates.DrawMode = DrawMode.OwnerDrawFixed;
            this._cmbTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbTemplates.FormattingEnabled = true;
            resources.ApplyResources(this._cmbTemplates, "_cmbTemplates");
            this._cmbTemplates.Name = "_cmbTemplates";
            this._cmbTemplates.SelectedIndexChanged += new EventHandler(_cmbTemplates_SelectedIndexChanged);
            // 
            // _lblCopyFromTemplate
            // 
            resources.ApplyResources(this._lblCopyFromTemplate, "_lblCopyFromTemplate");
            this._lblCopyFromTemplate.Name = "_lblCopyFromTemplate";
            // 
            // AlarmClassWizardPage
            // 
            this.Controls.Add(this._lblCopyFromTemplate);
            this.Controls.Add(this._cmbTemplates);
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            resources.ApplyResources(this, "$this");
            this.Name = "AlarmClassWizardPage";
            this.VisibleChanged += new EventHandler(AlarmClassWizardPage_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		#endregion

		#region IValidateableControl
		/// <summary>
		/// Always accepts the page; the name text is not checked here.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			return true;
		}
		#endregion

		#region IAlarmClassWizardModelListener Members
		public void SetAlarmClassTemplateInstances(ICollection<AlarmClassTemplateWrapper> templates)
		{
			// don't send events back to the controller
			_bFromController = true;
			// The finally block clears the flag even if filling fails, so later user selections
			// still reach the controller.
			try
			{
				// clear combobox
				_cmbTemplates.Items.Clear();

				// add an entry to create an alarm class that is not derived from a template
                Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(
                    GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.NoAlarmClassTemplateSmall.ico");
				IconComboBoxItem item = new IconComboBoxItem(Strings.NoAlarmClassTemplate_Text, 
                    icon, string.Empty);
				// The entry for no template is always at index 0, and its tag is an empty string
				// rather than a template object.
				_cmbTemplates.Items.Add(item);

                // add all alarm class templates
				if(null != templates && 0 < templates.Count)
				{
                    Icon iconTemplate = APEnvironment.Engine.ResourceManager.GetIcon(
                        GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassTemplateSmall.ico");
					foreach (AlarmClassTemplateWrapper template in templates)
					{
						item = new IconComboBoxItem(template.QualifiedName, iconTemplate, template.Object);
						_cmbTemplates.Items.Add(item);
					}
				}
				else
				{
					// no templates available, don't show combobox or label
					_cmbTemplates.Visible = false;
					_lblCopyFromTemplate.Visible = false;
				}

				// Selecting index 0 raises SelectedIndexChanged, which the flag suppresses, so the
				// controller is told explicitly that no template is chosen.
				_cmbTemplates.SelectedIndex = 0;
				_alarmClassWizardViewListener.TemplateChanged(null);
			}
			finally
			{
				_bFromController = false;
			}
		}
		#endregion

		internal IAlarmClassTemplateObject AlarmClassTemplate
		{
			get
			{
				return _alarmClassWizardViewListener.AlarmClassTemplate;
			}
		}

		private void _cmbTemplates_SelectedIndexChanged(object sender, EventArgs e)
		{
			// if this event handler was called by the controller, it must not call the controller back
			if (!_bFromController)
			{
				IconComboBoxItem item = _cmbTemplates.SelectedItem as IconComboBoxItem;
				if (null != item)
				{
					// The entry for no template has a string tag, so the cast gives null, which
					// means no template.
					_alarmClassWizardViewListener.TemplateChanged(item.Tag as IAlarmClassTemplateObject);
				}
			}
		}

		private void AlarmClassWizardPage_VisibleChanged(object sender, EventArgs e)
		{
			// VisibleChanged fires on both showing and hiding, so each time the list is rebuilt
			// and the choice resets to no template.
			_alarmClassWizardViewListener.Initialize();
		}
		
		private IAlarmClassWizardViewListener _alarmClassWizardViewListener;
		private Label _nameLabel;
		private TextBox _nameTextBox;
		/// <summary>
		/// True only while SetAlarmClassTemplateInstances is filling the combo box.
		/// </summary>
		private bool _bFromController = false;
		private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));
        private IconComboBox _cmbTemplates;
        private Label _lblCopyFromTemplate;
		private Container components;
	}
}
