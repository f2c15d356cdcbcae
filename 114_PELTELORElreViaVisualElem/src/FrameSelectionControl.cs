using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Content of editor element in a visu frame
	/// </summary>
	public class FrameSelectionControl : System.Windows.Forms.UserControl, IInputActionControl

	{						

		private FrameSelectionGloballyControl _globalSelection=new FrameSelectionGloballyControl();
		private FrameSelectionLocallyControl _localSelection=new FrameSelectionLocallyControl();

		public FrameSelectionControl()
		{
			InitializeComponent();
			UpdateShownControl();
		}

        public void InitializeIntellisense(int nProjectHandle, Guid gdOwningObj)
        {           
            _globalSelection.InitializeIntellisense(nProjectHandle, gdOwningObj);
        }
		
		/// <summary>
		/// Gets the global selection control
		/// </summary>
		public FrameSelectionGloballyControl GlobalSelection
		{
			get{return _globalSelection;}
		}

		/// <summary>
		/// Gets the local selection control
		/// </summary>
		public FrameSelectionLocallyControl LocalSelection
		{
			get{return _localSelection;}
		}

		/// <summary>
		/// Sets the current configuration type 
		/// </summary>
		public FrameSelectionConfigurationType ConfigurationType
		{
			get
			{
				if(_rbLocal.Checked)
					return FrameSelectionConfigurationType.Locally;
				else return FrameSelectionConfigurationType.Globally;
			}
			set
			{
				if(value==FrameSelectionConfigurationType.Locally)
					_rbLocal.Checked=true;
				else _rbGlobally.Checked=true;
				// Also refreshes explicitly because setting Checked raises no CheckedChanged when
				// the button is already checked.
				UpdateShownControl();
			}
		}

		/// <summary>
		/// Sets the calling object (container),needed for indexer
		/// </summary>
		public Guid CallingObject
		{
			set
			{
				_globalSelection.CallingObject=value;
				OnCallingObjectSet(value);
			}
		}

		private void UpdateShownControl()
		{
            Control control = null;
            if (ConfigurationType == FrameSelectionConfigurationType.Locally)
                control = _localSelection;
            else control = _globalSelection;

            // The panel always holds exactly one of the two selection controls; clearing before
            // adding keeps the other one out.
            _pnConfiguration.Controls.Clear();
            _pnConfiguration.Controls.Add(control);
		}

		/// <summary>
		/// Wired to both radio buttons, so one change of choice runs this twice; the second run
		/// rebuilds the same panel content.
		/// </summary>
		private void SelectionTypeCheckedChanged(object sender, System.EventArgs e)
		{
			UpdateShownControl();
		}
		
		/// <summary>
		/// Disable the local configuration, if the visu of the given guid contains no frame
		/// </summary>
		/// <param name="gdObject">the guid</param>
		private void OnCallingObjectSet(Guid gdObject)
		{			
			// An empty guid leaves both choices available; otherwise a visu without a frame forces
			// global selection and locks the local option.
			if(gdObject!=Guid.Empty
                && !InputUtilities.IsVisuContainingAFrame(APEnvironment.Engine.Projects.PrimaryProject.Handle,gdObject))			
			{
				// Set before disabling the radio button so the panel already shows the global
				// control.
				ConfigurationType=FrameSelectionConfigurationType.Globally;
				_rbLocal.Enabled=false;
			}
		}

		#region Form stuff

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton _rbLocal;
		private System.Windows.Forms.Panel _pnConfiguration;
		private System.Windows.Forms.RadioButton _rbGlobally;

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameSelectionControl));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._rbGlobally = new System.Windows.Forms.RadioButton();
            this._rbLocal = new System.Windows.Forms.RadioButton();
            this._pnConfiguration = new System.Windows.Forms.Panel();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._rbGlobally);
            this.groupBox1.Controls.Add(this._rbLocal);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _rbGlobally
            // 
            resources.ApplyResources(this._rbGlobally, "_rbGlobally");
            this._rbGlobally.Name = "_rbGlobally";
            this._rbGlobally.CheckedChanged += new System.EventHandler(this.SelectionTypeCheckedChanged);
            // 
            // _rbLocal
            // 
            this._rbLocal.Checked = true;
            resources.ApplyResources(this._rbLocal, "_rbLocal");
            this._rbLocal.Name = "_rbLocal";
            this._rbLocal.TabStop = true;
            this._rbLocal.CheckedChanged += new System.EventHandler(this.SelectionTypeCheckedChanged);
            // 
            // _pnConfiguration
            // 
            resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
            this._pnConfiguration.Name = "_pnConfiguration";
            // 
            // FrameSelectionControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._pnConfiguration);
            this.Controls.Add(this.groupBox1);
            this.Name = "FrameSelectionControl";
            resources.ApplyResources(this, "$this");
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion form stuff

        /// <summary>
		/// Scale handling for the selection controls that are not shown
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="specified"></param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // Only the control in the panel is scaled by the base call; the hidden one is scaled
            // here so it matches when it is swapped in later.
            if (!_pnConfiguration.Controls.Contains(_localSelection))
                _localSelection.Scale(factor);
            if (!_pnConfiguration.Controls.Contains(_globalSelection))                
                _globalSelection.Scale(factor);
        }

		#region IInputActionControl Member

		/// <summary>
		/// Has to be called after constructing the control to set the bounding 
		/// rectangle of the visu element node
		/// </summary>
		/// <param name="nodeBounds"> the bounds of the visu element node</param>
		/// <param name="viewBounds">the bounds of the enclosing view window </param>
		public void InitializeBounds(Rectangle nodeBounds,Rectangle viewBounds)
		{
			// Fixed offset from the view origin; the node and view bounds passed in do not affect
			// placement.
			this.Location=new Point(20,30);
			// Grows the control by 20 in each direction so the 10-pixel shift of the group box and
			// panel below still fits inside the border.
			this.Size=new Size(this.Size.Width+20,this.Size.Height+20);
			groupBox1.Location=new Point(groupBox1.Location.X+10,groupBox1.Location.Y+10);
			_pnConfiguration.Location=new Point(_pnConfiguration.Location.X+10,_pnConfiguration.Location.Y+10);
			this.BorderStyle=BorderStyle.FixedSingle;
		}

		/// <summary>
		/// set the position of the control, relative to the origin of the cursor
		/// </summary>
		/// <param name="lPositionOffset"></param>
		/// <param name="control"></param>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{			
			// Cursor offsets apply only to the global expression editor; in local mode nothing is
			// positioned and the getter reports 0.
			if(_rbLocal.Checked)return;
			// The outer control takes focus first so focus can then move into the nested global
			// control.
			this.Focus();
			_globalSelection.Focus();
			((IInputActionControl)_globalSelection).SetPositionOffset(lPositionOffset,control);			
		}

		/// <summary>
		/// gets the position of the control, relative to the origin of the cursor.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public long GetPositionOffset(Control control)
		{
			if(_rbLocal.Checked)return 0;
			else return ((IInputActionControl)_globalSelection).GetPositionOffset(control);
		}

		#endregion
	}

	/// <summary>
	/// Describes a local frame selection 
	/// </summary>
	[TypeGuid("{5AAFF85C-800D-4B11-A6BA-9C95533622A4}")]
	[StorageVersion("3.3.0.0")]
	public class SelectedFrameInfo
		:GenericObject2
		,ILocalFrameSelectionChange
	{
		/// <summary>
		/// looks, if this selection is valid
		/// </summary>
		public bool Valid
		{			
			// Both the frame guid and the index must be set; -1 marks "no index" and pairs with
			// Invalidate.
			get{return guidFrameElement!=Guid.Empty && selectedindex !=-1;}
		}

		/// <summary>
		/// invalidates this selection
		/// </summary>
		public void Invalidate()
		{
			guidFrameElement=Guid.Empty;
			selectedindex=-1;
		}

		/// <summary>
		/// get/sets the guid of the frame
		/// </summary>
		public Guid FrameElement
		{
			get{return guidFrameElement;}
			set{guidFrameElement=value;}
		}

		/// <summary>
		/// get/sets the index of the frame in the visu
		/// </summary>
		public int SelectedIndex
		{
			get{return selectedindex;}
			set{selectedindex=value;}
		}

		/// <summary>
		/// The serialization names "SelectedFrame" and "Selection" are the stored keys; renaming
		/// them breaks reading existing data.
		/// </summary>
		[DefaultSerialization("SelectedFrame")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		public Guid  guidFrameElement =Guid.Empty;

		[DefaultSerialization("Selection")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		public int   selectedindex    =-1;
	}

	/// <summary>
	/// Describes a global frame selection
	/// </summary>
	[TypeGuid("{F8C6F6C5-051B-44D6-BA67-8D147EE35427}")]
	[StorageVersion("3.3.0.0")]
	public class GlobalFrameSelection
		:GenericObject2, IGlobalFrameSelectionChange
	{		

		public override void AfterDeserialize()
		{
			base.AfterDeserialize ();

			// Hack from VisiuPlugin for changing: "frameGloballySelection.stAssignDirectly" to "stAssignDirectly"
			if (stAssignDirectly == string.Empty && stAssignDirectlyOld != null)
			{
				string [] arrayAssignDir = stAssignDirectlyOld.Split ('.');
				// Requires at least four parts, the fourth starting with "GENELEMINST" and the
				// second not, so already shortened paths are not cut again.
				if (arrayAssignDir.Length >= 4 && !arrayAssignDir [1].ToUpperInvariant ().StartsWith ("GENELEMINST") && arrayAssignDir [3].ToUpperInvariant ().StartsWith ("GENELEMINST"))
				{
					for (int i = 2; i < arrayAssignDir.Length; i ++)
					{
						// Rejoins parts from index 2 on, putting a dot only between parts.
						if (i > 2)
							stAssignDirectly += ".";

						stAssignDirectly += arrayAssignDir [i];
					}
				}
				else
					stAssignDirectly = stAssignDirectlyOld;
			}
		}

		/// <summary>
		/// Gets/Sets the type of the global selection
		/// </summary>
		public GlobalAssignType Type
		{
			get{return (GlobalAssignType)assignType;}
			set{assignType=(AssignType)value;}
		}

		/// <summary>
		/// Gets/Set the direct assignment
		/// </summary>
		public string AssignDirectly
		{
			get{return stAssignDirectly;}
			set{stAssignDirectly=value;}
		}
		
		/// <summary>
		/// Gets/Set the expression assignment
		/// </summary>
		public string AssignExpression
		{
			get{return stAssignExpression;}
			set{stAssignExpression=value;}
		}

		/// <summary>
		/// Gets/Set the index expression,that was used to create
		/// the giving index expressions, it is saved so that it can be
		/// restaured after reconfiguration is canceled
		/// </summary>
		public string IndexExpression
		{
			// Kept separately from the assignment so the former index expression can be restored
			// when reconfiguration is canceled.
			get{return stIndexExpression;}
			set{stIndexExpression=value;}
		}		

		[DefaultSerialization("IndExpr")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		public string stIndexExpression=string.Empty;

		/// <summary>
		/// Keeps reading the old "AssignDir" key so AfterDeserialize can convert it into
		/// "AssignDir33".
		/// </summary>
		[DefaultSerialization("AssignDir")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		internal string stAssignDirectlyOld=string.Empty;

		[DefaultSerialization("AssignDir33")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		public string stAssignDirectly=string.Empty; 

		[DefaultSerialization("AssignExpr")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		public string stAssignExpression=string.Empty;

		[DefaultSerialization("AssignType")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CopyValue)]
		public AssignType assignType=AssignType.Directly;
	}
}
