using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

using System.Diagnostics;
using System.Drawing;
using System.Xml;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Generic property view.
	/// </summary>
	[TypeGuid("{509BF48E-49C9-456b-9FDD-6768E4C20B1D}")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/_visu_view_element_properties.htm")]
	[AssociatedOnlineHelpTopic("core_Visualization.chm::/element_properties_editor.htm")]
	public class PropertyView : UserControl, IView, IPropertyViewEx3, IPropertyViewEx2, IPropertyViewEx, IPropertyView, IOccasionalView, IInputAssistantTarget, IPropertyModelProvider4, IPropertyModelProvider3, IPropertyModelProvider2, IPropertyModelProvider, IGenericInterfaceExtensionProvider, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Contains all strings of Xml interface support of the PropertyView.
		/// </summary>
		public abstract class PropertyViewXmlConstants
		{
			/// <summary>
			/// Tag for input element.
			/// </summary>
			public const string TAG_INPUT = "Input";
			/// <summary>
			/// Tag for value element.
			/// </summary>
			public const string TAG_VALUE = "Value";


			/// <summary>
			/// Tag for string list element.
			/// </summary>
			public const string TAG_STRINGLIST = "StringList";
			/// <summary>
			/// Tag for class-based entry in string list.
			/// </summary>
			public const string TAG_STRING = "String";



			/// <summary>
			/// Tag for persistence guid element.
			/// </summary>
			public const string TAG_PERSISTENCEGUID = "PersistenceGuid";
			/// <summary>
			/// Tag for expanded nodes element.
			/// </summary>
			public const string TAG_EXPANDEDNODES = "ExpandedNodes";




			/// <summary>
			/// tag for topmost node
			/// </summary>
			internal const string TAG_TOPMOSTNODE = "TopmostNode";

		}

		private PropertyViewModel _model;
		private IPropertyViewModelProvider _modelProvider = null;
		/// <summary>
		/// This may be null, in which case the event methods of IGenericInterfaceExtensionProvider
		/// throw.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
		// the guid identifying the options page
		internal static readonly Guid OPTION_GUID = new Guid("{51F0B2B4-504E-4790-AFD5-A15C12763EF7}");
		#region members

		#region controls
		private PropertyControl _propertyControl;
		private System.Windows.Forms.Timer _timer;
		private IContainer components;
		#endregion

		#region imports

		#region views
		private IEditorView _editorViewInFront = null;
		private Control _activePane = null;
		#endregion

		#region property model
		private WeakMulticastDelegate _ehChanged = null;
		#endregion

		#region resize

		private bool _bOnlineModeChangedOnColumnWidthsChanged;
		private bool _bOnlineModeChangedOnSizeChanged;

		#endregion
		#endregion // imports
		#region expand all

		// internal flag attribute for expansion type
		private const int EXPAND_ALL = 0;
		/// <summary>
		/// These are the integer codes the provider returns as text from the generic
		/// GetExpansionType function.
		/// </summary>
		private const int COLLAPSE_ALL = 1;
		private const int EXPAND_AS_BEFORE = 2;

		#endregion

		#endregion // members

		#region construction
		/// <summary>
		/// Default constructor.
		/// </summary>
		public PropertyView()
		{
			// InitializeComponent must run first because it creates _propertyControl, which is
			// wired up below.
			this.InitializeComponent();

			_model = new PropertyViewModel();

			// from control to model
			_propertyControl.PropertyModelProvider = this;
			_propertyControl.ColumnWidthsChanged += this.OnColumnWidthsChanged;

			// from model to control and to view
			_model.ChangedProperties += this.OnPropertiesChanged;
			_model.DialogClosed += this.OnDialogClosed;
			
			// notification for resize of the property control
			_propertyControl.SizeChanged += this.OnSizeChanged;

			// Needed for Column Width Online/Offline-Change
			APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnAfterApplicationLogin);
			APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnAfterApplicationLogout);

			// register to the perspective manager's events
			if (APEnvironment.Engine.Frame is IFrame9)
				((IFrame9)APEnvironment.Engine.Frame).PerspectiveMgr.PerspectiveActivated += this.OnPerspectiveActivated;
		}

		// perspective switch done
		private void OnPerspectiveActivated (object sender, PerspectiveActivatedEventArgs e)
		{
			// for the sake of completeness, reset online state flags
			if (_bOnlineModeChangedOnColumnWidthsChanged)
				_bOnlineModeChangedOnColumnWidthsChanged = false;
			// A skip flag left pending from a login or logout would otherwise swallow the next
			// real resize or column drag after a perspective switch.
			if (_bOnlineModeChangedOnSizeChanged) 
				_bOnlineModeChangedOnSizeChanged = false;
		}

		#region resize

		/// <summary>
		/// The first size change after a login or logout is skipped and the flag cleared, so the
		/// widths just loaded for the new mode are not replaced by the even split below. Otherwise,
		/// when the control is wider than 80 pixels and either column is under 40, both columns
		/// share the full width. For example, a width of 301 gives 150 and 151.
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			if (_bOnlineModeChangedOnSizeChanged)
			{
				_bOnlineModeChangedOnSizeChanged = false;
				return;
			}

			if (_modelProvider != null &&
				_propertyControl.Bounds.Width > 80 &&
				OptionsHelper.ColumnWidths != null &&
				(_propertyControl.ColumnWidths[0] < 40 ||
				 _propertyControl.ColumnWidths[1] < 40))
			{
				// use the entire width
				int totalWidth = _propertyControl.Bounds.Width;
				OptionsHelper.ColumnWidths[0] = totalWidth / 2;
				OptionsHelper.ColumnWidths[1] = totalWidth - OptionsHelper.ColumnWidths[0];

				_propertyControl.ColumnWidths[0] = OptionsHelper.ColumnWidths[0];
				_propertyControl.ColumnWidths[1] = OptionsHelper.ColumnWidths[1];

				_propertyControl.UpdateModel();
			}
		}

		#endregion

		/// <summary>
		/// Both skip flags are set before SetColumnConfiguration because applying the stored widths
		/// can raise SizeChanged and ColumnWidthsChanged, and those first events must not write
		/// back. The suffix is changed first so the widths for the new mode are the ones read.
		/// </summary>
		private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
		{
			// Prepare for Online change
			_bOnlineModeChangedOnColumnWidthsChanged = true;
			_bOnlineModeChangedOnSizeChanged = true;

			// Adapt Suffix used to store Widths
			OptionsHelper.CURRENT_SUFFIX = "Online";
			this.SetColumnConfiguration();	// show right Column Widths
		}

		private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
		{
			// Prepare for Online change
			_bOnlineModeChangedOnColumnWidthsChanged = true;
			_bOnlineModeChangedOnSizeChanged = true;

			// Adapt Suffix used to store Widths
			OptionsHelper.CURRENT_SUFFIX = "";
			this.SetColumnConfiguration();	// show right Column Widths
		}

		/// <summary>
		/// Clean up resources.
		/// </summary>
		/// <param name="disposing">If true resources should be disposed explicitly.</param>
		protected override void Dispose(bool disposing)
		{
			// components owns the timer, so disposing it stops the polling ticks.
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose (disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// The timer is enabled here and ticks every 250 ms, so OnTimer polls for the editor and
		/// pane in front four times a second from construction on.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PropertyView));
			this._propertyControl = new PropertyControl();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// _propertyControl
			// 
			this._propertyControl.ColumnWidths = new int[] { 135, 15 };
			resources.ApplyResources(this._propertyControl, "_propertyControl");
			this._propertyControl.Name = "_propertyControl";
			this._propertyControl.PropertyModelProvider = null;
			this._propertyControl.ShowExpert = false;
			this._propertyControl.SortAscending = true;
			this._propertyControl.SortByCategory = "";
			this._propertyControl.SortByType = true;
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Interval = 250;
			this._timer.Tick += new EventHandler(this.OnTimer);
			// 
			// PropertyView
			// 
			this.Controls.Add(this._propertyControl);
			this.Name = "PropertyView";
			this.ResumeLayout(false);
		}

		#endregion

		#endregion // construction

		#region ITreeTableForm

		#region ITreeTableForm projection

		/// <summary>
		/// Sets the model provider; if it is no <see cref="IPropertyViewModelProvider"/>, the model provider is reset.
		/// </summary>
		/// <param name="propertyModelProvider">The new model provider.</param>
		public void SetPropertyModelProvider(object propertyModelProvider)
		{
			// Any object that is not an IPropertyViewModelProvider, including null, clears the
			// provider. Sorting and expert settings are then left as they are.
			IPropertyViewModelProvider newProvider = propertyModelProvider as IPropertyViewModelProvider;

			_modelProvider = newProvider;

			// The category filter and expert flag come from the new provider only for
			// IPropertyViewModelProvider2. Otherwise the values reset by OnTimer stay.
			if (newProvider is IPropertyViewModelProvider2)
			{
				IPropertyViewModelProvider2 newPropertyViewModelProvider = (IPropertyViewModelProvider2)newProvider;

				_propertyControl.SortByCategory = newPropertyViewModelProvider.CategoryFilter;
				_propertyControl.ShowExpert = newPropertyViewModelProvider.ShowExpert;
			}
		}

		/// <summary>
		/// Updates the whole model of the current model provider.
		/// </summary>
		public void UpdateModel ()
		{
			_propertyControl.UpdateModel ();
		}

		/// <summary>
		/// Tells the treetableform that a new selection is active.
		/// This function will pass the initial selection down to the control.
		/// </summary>
		public void ChangeSelection(object[] nodes)
		{
			// Array.CopyTo casts each element, so every entry must implement IPropertyNode or an
			// InvalidCastException is thrown. A null array throws on Length.
			IPropertyNode[] inodes = new IPropertyNode[nodes.Length];
			nodes.CopyTo(inodes, 0);
			_propertyControl.ChangeSelection(inodes);
		}

		/// <summary>
		/// Returns the current object's model provider of the control.
		/// </summary>
		/// <returns>The current object's model provider</returns>
		public object GetPropertyModelProvider()
		{
			return _modelProvider;
		}

		#endregion

		#region ITreeTableForm<PropertyViewNode> projection

		/// <summary>
		/// Tells the view that a new selection of property view nodes is active
		/// and passes it down to the control.
		/// </summary>
		/// <param name="nodes">
		/// Array of nodes.
		/// </param>
		public void ChangeSelection(IPropertyViewNode[] nodes)
		{
			IPropertyNode[] inodes = new IPropertyNode[nodes.Length];
			nodes.CopyTo(inodes, 0);
			_propertyControl.ChangeSelection(inodes);
		}

		/// <summary>
		/// This method is called upon changed modelprovider contents to cause an update in the view.
		/// </summary>
		public event PropertyViewModelEventHandler ChangedViewProperties
		{
			add
			{
				// Handlers are kept in _ehChanged and invoked from OnPropertiesChanged with the
				// view as sender.
				_ehChanged = WeakMulticastDelegate.CombineUnique(_ehChanged, value);
			}
			remove
			{
				_ehChanged = WeakMulticastDelegate.Remove(_ehChanged, value);
			}
		}

		/// <summary>
		/// Returns the nodes currently selected by the control.
		/// </summary>
		/// <returns>The selected nodes.</returns>
		public IPropertyViewNode[] GetSelectedNodes()
		{
			// With no provider an empty array is returned, even if the control still has a
			// selection.
			if (_modelProvider != null)
			{
				IPropertyNode[] selectedNodes = _propertyControl.GetSelectedNodes();
				IPropertyViewNode[] outNodes = new IPropertyViewNode[selectedNodes.Length];
				selectedNodes.CopyTo(outNodes, 0);
				return outNodes;
			}
			else
				return new IPropertyViewNode[]{};
		}

		/// <summary>
		/// Tries to put the edit box of the given node to the given position.
		/// </summary>
		/// <param name="node">The node being edited.</param>
		/// <param name="nIndex">The column index.</param>
		/// <param name="lPositionOffset">The position offset in the edit box.</param>
		/// <param name="bCancelEdit">Whether editing should be cancelled.</param>
		public void SetEditPositionOffset(IPropertyViewNode node, int nIndex, long lPositionOffset, bool bCancelEdit)
		{
			_propertyControl.SetEditPositionOffset(node, nIndex, lPositionOffset, bCancelEdit);
		}

		/// <summary>
		/// Gets the position in the edit box of the given node.
		/// </summary>
		/// <param name="node">The node being edited.</param>
		/// <param name="nIndex">The column index.</param>
		/// <returns>The offset of the edit box as asked.</returns>
		public long GetEditPositionOffset(IPropertyViewNode node, int nIndex)
		{
			return _propertyControl.GetEditPositionOffset(node, nIndex);
		}

		#endregion

		/// <summary>
		/// Used to check which editor is in front. If necessary resets sorting in the control and 
		/// the editor and reloads the model.
		/// </summary>
		public void CheckEditorViewInFront()
		{
			// refresh...
			OnTimer(null, new System.EventArgs());
		}

		/// <summary>
		/// This method is called to retrieve an identifying name for the currently used provider.
		/// </summary>
		public string ProviderName
		{
			get
			{
				if (_modelProvider != null)
					return _modelProvider.ProviderName;
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// Provider for the underlying properties model.
		/// </summary>
		public IPropertyModel PropertyModel
		{
			get
			{
				return _model;
			}
		}

		/// <summary>
		/// Root nodes of the underlying data model.
		/// </summary>
		public IPropertyNode[] PropertyRootNodes
		{
			get
			{
				if (_modelProvider != null)
				{
					IPropertyViewNode[] rootNodes = _modelProvider.PropertyRootNodes;
					IPropertyNode[] outNodes = new IPropertyNode[rootNodes.Length];
					rootNodes.CopyTo(outNodes, 0);
					return outNodes;
				}
				else
					return new IPropertyNode[]{};
			}
		}

		/// <summary>
		/// Returns null, because it is not supported in this view
		/// </summary>
		public IPropertyComparer PropertyComparer
		{
			get
			{
				return null; // not supported ; will use internal sorting
			}
		}

		/// <summary>
		/// Returns null, because it is not supported in this view
		/// </summary>
		public IPropertyFilter PropertyFilter
		{
			get
			{
				return null; // not supported ; will use internal filtering
			}
		}

		/// <summary>
		/// This method is called upon changed modelprovider contents to cause an update in the view.
		/// </summary>
		public event PropertyModelEventHandler ChangedProperties;
		private void nodeArrayMethod()
		{
			if (ChangedProperties != null)
				ChangedProperties(this, null);
		}

		/// <summary>
		/// Returns the expansion type that the current provider wants for this view.
		/// </summary>
		public PropertyNodeExpansionType ExpansionType
		{
			get
			{
				if (_modelProvider is IPropertyViewModelProvider3)
				{
					switch (((IPropertyViewModelProvider3)_modelProvider).ExpansionType)
					{
						case PropertyViewNodeExpansionType.All: return PropertyNodeExpansionType.All;
						case PropertyViewNodeExpansionType.None: return PropertyNodeExpansionType.None;
						case PropertyViewNodeExpansionType.AsBefore: return PropertyNodeExpansionType.AsBefore;
						default: return PropertyNodeExpansionType.All;
					}
				}
				else
				{
					// This uses the older generic call when the provider lacks
					// IPropertyViewModelProvider3. If the function is absent, 0 stands and maps to
					// All. Any integer outside 0 to 2 also maps to All, and non-integer text makes
					// XmlConvert.ToInt32 throw.
					int expansionType = EXPAND_ALL;

					if (_modelProvider is IGenericInterfaceExtensionProvider &&
						((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetExpansionType"))
					{
						XmlDocument inDocument = new XmlDocument();
						inDocument.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_INPUT));

						expansionType = XmlConvert.ToInt32(((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("GetExpansionType", inDocument).DocumentElement.InnerText);
					}

					switch (expansionType)
					{
						case EXPAND_ALL: return PropertyNodeExpansionType.All;
						case COLLAPSE_ALL: return PropertyNodeExpansionType.None;
						case EXPAND_AS_BEFORE: return PropertyNodeExpansionType.AsBefore;
						default: return PropertyNodeExpansionType.All;
					}
				}
			}
		}

		/// <summary>
		/// Returns the persistence guid that the current provider wants for this view.
		/// </summary>
		public Guid PersistenceGuid
		{
			get
			{
				if (_modelProvider is IPropertyViewModelProvider3)
					return ((IPropertyViewModelProvider3)_modelProvider).PersistenceGuid;

				// Guid.Empty is returned when the provider supports neither interface. Text that
				// is not a GUID makes XmlConvert.ToGuid throw.
				Guid persistenceGuid = Guid.Empty;

				if (_modelProvider is IGenericInterfaceExtensionProvider &&
					((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetPersistenceGuid"))
				{
					XmlDocument inDocument = new XmlDocument();
					inDocument.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_INPUT));

					persistenceGuid = XmlConvert.ToGuid(((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("GetPersistenceGuid", inDocument).DocumentElement.InnerText);
				}

				return persistenceGuid;
			}
		}

		/// <summary>
		/// [OPTIONAL] This method is called to load view-defined expanded nodes.
		/// </summary>
		/// <param name="persistenceGuid">The persistence guid of interest</param>
		/// <returns>A sequence of unique node identifiers</returns>
		public string[] GetExpandedNodes(Guid persistenceGuid)
		{
			if (_modelProvider is IPropertyViewModelProvider3)
				return ((IPropertyViewModelProvider3)_modelProvider).GetExpandedNodes(persistenceGuid);

			// This returns null, not an empty array, when the provider supports neither path.
			string[] expandedNodes = null;

			if (_modelProvider is IGenericInterfaceExtensionProvider &&
				((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("GetExpandedNodes"))
			{
				XmlDocument inDocument = new XmlDocument();
				inDocument.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
				inDocument.DocumentElement.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
				inDocument.DocumentElement[PropertyViewXmlConstants.TAG_VALUE].InnerText = XmlConvert.ToString(persistenceGuid);

				XmlDocument outDocument = ((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("GetExpandedNodes", inDocument);

				expandedNodes = ReadStringListFromXmlElement(outDocument.DocumentElement);
			}

			return expandedNodes;
		}

		/// <summary>
		/// [OPTIONAL] This method is called to save view-defined expanded nodes.
		/// </summary>
		/// <param name="persistenceGuid">The persistence guid of interest</param>
		/// <param name="expandedNodes">A sequence of unique node identifiers</param>
		public void SetExpandedNodes(Guid persistenceGuid, string[] expandedNodes)
		{
			if (_modelProvider is IPropertyViewModelProvider3)
				((IPropertyViewModelProvider3)_modelProvider).SetExpandedNodes(persistenceGuid, expandedNodes);
			else if (_modelProvider is IGenericInterfaceExtensionProvider &&
				((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("SetExpandedNodes"))
			{
				// The request is Input holding PersistenceGuid, with the GUID text and an empty
				// Value child, followed by ExpandedNodes wrapping a StringList of String elements.
				// On this path expandedNodes must not be null, because the foreach in
				// AddStringListToXmlElement enumerates it.
				XmlDocument inDocument = new XmlDocument();
				XmlElement rootElement = inDocument.CreateElement(PropertyViewXmlConstants.TAG_INPUT);

				XmlElement persistenceGuidElement = inDocument.CreateElement(PropertyViewXmlConstants.TAG_PERSISTENCEGUID);
				persistenceGuidElement.InnerText = XmlConvert.ToString(persistenceGuid);
				persistenceGuidElement.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
				rootElement.AppendChild(persistenceGuidElement);

				XmlElement expandedNodesElement = inDocument.CreateElement(PropertyViewXmlConstants.TAG_EXPANDEDNODES);
				AddStringListToXmlElement(inDocument, expandedNodesElement, expandedNodes);
				rootElement.AppendChild(expandedNodesElement);

				inDocument.AppendChild(rootElement);

				((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("SetExpandedNodes", inDocument);
			}
		}

		private void AddStringListToXmlElement(XmlDocument document, XmlElement element, string[] strings)
		{
			XmlElement stringListElement = document.CreateElement(PropertyViewXmlConstants.TAG_STRINGLIST);

			foreach (string str in strings)
			{
				XmlElement stringElement = document.CreateElement(PropertyViewXmlConstants.TAG_STRING);
				stringElement.InnerText = str;
				stringListElement.AppendChild(stringElement);
			}
			element.AppendChild(stringListElement);
		}

		private string[] ReadStringListFromXmlElement(XmlElement element)
		{
			List<string> lstStrings = new List<string>();

			// GetElementsByTagName searches descendants at any depth, so String elements are
			// collected whether or not they sit inside a StringList.
			foreach (XmlElement stringElement in element.GetElementsByTagName(PropertyViewXmlConstants.TAG_STRING))
			{
				lstStrings.Add(stringElement.InnerText);
			}

			return lstStrings.ToArray();
		}

		/// <summary>
		/// Returns a category filter in case of the default setting.
		/// </summary>
		public string DefaultCategory
		{
			get
			{
				if (_modelProvider is IPropertyViewModelProvider2)
					return ((IPropertyViewModelProvider2)_modelProvider).DefaultCategory;
				else
					return "";
			}
		}

		/// <summary>
		/// This method is called to load the uid of the topmost node that is visible.
		/// </summary>
		/// <param name="persistenceGuid">The current persistence guid</param>
		/// <returns>Unique identifier of the node of interest.</returns>
		public string GetTopmostNode (Guid persistenceGuid)
		{
			string uniqueNodeIdentifier = string.Empty;

			IGenericInterfaceExtensionProvider modelProvider = _modelProvider as IGenericInterfaceExtensionProvider;
			// Only the generic function path is tried here. IPropertyViewModelProvider3 is not
			// consulted for the topmost node.
			if (modelProvider != null && modelProvider.IsFunctionAvailable("GetTopmostNode"))
			{
				XmlDocument inDocument = new XmlDocument();
				inDocument.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_INPUT));
				inDocument.DocumentElement.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
				inDocument.DocumentElement[PropertyViewXmlConstants.TAG_VALUE].InnerText = XmlConvert.ToString(persistenceGuid);

				XmlDocument outDocument = modelProvider.CallFunction("GetTopmostNode", inDocument);

				// DecodeName reverses the EncodeName applied in SetTopmostNode, so identifiers
				// that are not valid XML names round-trip. An empty string is returned when the
				// provider lacks the function.
				uniqueNodeIdentifier = XmlConvert.DecodeName(outDocument.DocumentElement.InnerText);
			}

			return uniqueNodeIdentifier;
		}

		/// <summary>
		/// This method is called to save the uid of the topmost node that is visible.
		/// </summary>
		/// <param name="persistenceGuid">The current persistence guid</param>
		/// <param name="stUniqueIdentifier">Unique identifier of the node of interest.</param>
		public void SetTopmostNode (Guid persistenceGuid, string stUniqueIdentifier)
		{
			IGenericInterfaceExtensionProvider modelProvider = _modelProvider as IGenericInterfaceExtensionProvider;
			if (modelProvider != null && modelProvider.IsFunctionAvailable("SetTopmostNode"))
			{
				XmlDocument inDocument = new XmlDocument();
				XmlElement rootElement = inDocument.CreateElement(PropertyViewXmlConstants.TAG_INPUT);

				XmlElement persistenceGuidElement = inDocument.CreateElement(PropertyViewXmlConstants.TAG_PERSISTENCEGUID);
				persistenceGuidElement.InnerText = XmlConvert.ToString(persistenceGuid);
				persistenceGuidElement.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
				rootElement.AppendChild(persistenceGuidElement);

				XmlElement topmostNodeElement = inDocument.CreateElement(PropertyViewXmlConstants.TAG_TOPMOSTNODE);
				topmostNodeElement.InnerText = XmlConvert.EncodeName(stUniqueIdentifier);
				topmostNodeElement.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_VALUE));
				rootElement.AppendChild(topmostNodeElement);

				inDocument.AppendChild(rootElement);

				modelProvider.CallFunction("SetTopmostNode", inDocument);
			}
		}

		#endregion // ITreeTableForm projection

		#region local impl

		#region columns
		private void SetColumnConfiguration()
		{
			// On first use OptionsHelper has no widths and is seeded from the control, which
			// starts at 135 and 15 from InitializeComponent. After that, the stored widths
			// overwrite the control's.
			if (OptionsHelper.ColumnWidths == null)
				OptionsHelper.ColumnWidths = _propertyControl.ColumnWidths;   // store initial value
			else
				_propertyControl.ColumnWidths = OptionsHelper.ColumnWidths; // set stored value
		}

		/// <summary>
		/// Listener function that receives updates from the property control when columns are resized.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">EventArgs.</param>
		private void OnColumnWidthsChanged(object sender, System.EventArgs e)
		{
			// The first width change after a login or logout only reflects the widths loaded for
			// the new mode, so it is skipped once instead of being stored as a user choice.
			if (_bOnlineModeChangedOnColumnWidthsChanged)
			{
				_bOnlineModeChangedOnColumnWidthsChanged = false;
				return;
			}

			if (_modelProvider != null)
			{
				OptionsHelper.ColumnWidths = _propertyControl.ColumnWidths;
			}
		}

		#endregion

		/// <summary>
		/// Forwards the updated model changes to the provider, so it can do the job.
		/// </summary>
		/// <param name="sender">The property model.</param>
		/// <param name="e">Updated model</param>
		public void OnPropertiesChanged(object sender, PropertyModelEventArgs e)
		{
			if (_ehChanged != null)
			{
				IPropertyNode[] updatedNodes = e.PropertyNodes;
				IPropertyViewNode[] inNodes = new IPropertyViewNode[updatedNodes.Length];
				updatedNodes.CopyTo(inNodes, 0);

				PropertyViewModelEventArgs eventArgs = new PropertyViewModelEventArgs(inNodes, e.Values);
				// Column 1 is the value column. Only an ITreeTableViewEditor3 supplies
				// ImmediateUpdate, and other editors use the constructor without it.
				ITreeTableViewEditor editor = _model.GetColumnEditor(1);
				if (editor is ITreeTableViewEditor3)
				{
					ITreeTableViewEditor3 editor3 = editor as ITreeTableViewEditor3;
					eventArgs = new PropertyViewModelEventArgs(inNodes, e.Values, editor3.ImmediateUpdate);
				}
				_ehChanged.Invoke(new object[] { this, eventArgs });
			}
		}

		/// <summary>
		/// Stores the color dialog custom colors.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The property model arguments.</param>
		public void OnDialogClosed(object sender, PropertyModelEventArgs e)
		{
			// A new color editor is created only to read CustomColors. Nothing is stored when they
			// are null.
			ColorTreeTableViewEditor colorEditor = new ColorTreeTableViewEditor(false, false, true);
			if (colorEditor.CustomColors != null) 
				OptionsHelper.SetColorEditorCustomColors(OPTION_GUID, colorEditor.CustomColors);
		}

		#endregion // local impl

		#region Control equality by type comparison

		/// <summary>
		/// Control equality is checked by type function.
		/// </summary>
		/// <param name="obj">Object to compare.</param>
		public override bool Equals(object obj)
		{
			// All PropertyView instances compare equal, and GetHashCode uses the type to match, so
			// any two instances are interchangeable as keys.
			return (obj is PropertyView);
		}

		/// <summary>
		/// Provides a hash function that correlates to the <see cref="Equals"/> signature, too.
		/// </summary>
		public override int GetHashCode()
		{
			return this.GetType().GetHashCode();
		}

		#endregion // Control equality by type comparison

		#region IView Members
		/// <summary>
		/// Returns the window that should be instanziated and displayed for this editor.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// The frame may be interested in relevant panes for this editor.
		/// </summary>
		public Control[] Panes 
		{ 
			get
			{
				// A new array is returned on each call, holding only the property control.
				return new Control[] {_propertyControl};
			}
		}

		/// <summary>
		/// Returns a short description.
		/// </summary>
		public string Caption { get { return Strings.PropertyView_Name; } }
		/// <summary>
		/// Returns a description.
		/// </summary>
		public string Description { get { return this.Caption; } }
		/// <summary>
		/// Gets the small icon.
		/// </summary>
		public Icon SmallIcon { get { return Strings.PropertyViewSmall; } }
		/// <summary>
		/// Gets the large icon.
		/// </summary>
		public Icon LargeIcon { get { return SmallIcon; } }
		/// <summary>
		/// Determinates whether a standard command can executed now.
		/// </summary>
		/// <param name="commandGuid">Standard command which is in question.</param>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITUNDO ||
				commandGuid == GUID_EDITREDO)
			{
				// Undo and redo are forwarded only when the provider is also an IEditorView.
				// Otherwise the checks below do not match and false is returned.
				if (_modelProvider != null && _modelProvider is IEditorView)
					return ((IEditorView)_modelProvider).CanExecuteStandardCommand(commandGuid);
			}

			if (commandGuid == GUID_EDITCUT)
				return this.CanCut;
			else if (commandGuid == GUID_EDITCOPY)
				return this.CanCopy;
			else if (commandGuid == GUID_EDITPASTE)
				return this.CanPaste;
			else if (commandGuid == GUID_EDITDELETE)
				return this.CanDelete;
			else if (commandGuid == GUID_EDITSELECTALL)
				return this.CanSelectAll;

			return false;
		}

		/// <summary>
		/// Executes a standard command.
		/// </summary>
		/// <param name="commandGuid">Standard command wich is to execute.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// After forwarding undo or redo, the chain below matches none of these GUIDs, so
			// nothing else runs.
			if (commandGuid == GUID_EDITUNDO ||
				commandGuid == GUID_EDITREDO)
			{
				if (_modelProvider != null && _modelProvider is IEditorView)
					((IEditorView)_modelProvider).ExecuteStandardCommand(commandGuid);
			}

			if (commandGuid == GUID_EDITCUT)
				this.Cut();
			else if (commandGuid == GUID_EDITCOPY)
				this.Copy();
			else if (commandGuid == GUID_EDITPASTE)
				this.Paste();
			else if (commandGuid == GUID_EDITDELETE)
				this.Delete();
			else if (commandGuid == GUID_EDITSELECTALL)
				this.SelectAll();
		}
		/// <summary>
		/// Determines the default docking position.
		/// </summary>
		public DockingPosition DefaultDockingPosition { get { return DockingPosition.Bottom; } }
		/// <summary>
		/// Determines the possible docking positions.
		/// </summary>
		public DockingPosition PossibleDockingPositions {get { return DockingPosition.Left | DockingPosition.Right | DockingPosition.Top | DockingPosition.Bottom | DockingPosition.Float; } }

		#endregion

		#region Standard commands

		private bool CanCut
		{
			get
			{
				return _propertyControl.GetSelectedNodes().Length > 0;
			}
		}
		/// <summary>
		/// Cut is Copy followed by Delete, and Delete sets the value column of each selected node
		/// to an empty string.
		/// </summary>
		private void Cut()
		{
			this.Copy();
			this.Delete();
		}
		private bool CanCopy
		{
			get
			{
				return _propertyControl.GetSelectedNodes().Length > 0;
			}
		}
		private void Copy()
		{
			string stClipboardText = string.Empty;

			IPropertyNode[] selectedNodes = _propertyControl.GetSelectedNodes();
			if (selectedNodes.Length > 0)
			{
				// Only the value column of the first selected node is copied, whatever the
				// selection size. Passing true to SetDataObject keeps the text on the clipboard
				// after the application exits.
				stClipboardText += ((ITreeTableNode)selectedNodes[0]).GetValue(1); 
				// copy only the value column to the clipboard
				Clipboard.SetDataObject(stClipboardText, true);
			}
		}

		private bool CanPaste
		{
			get
			{
				// Clipboard access can throw, for example when another process holds the
				// clipboard. That case reports paste as unavailable.
				try
				{
					IDataObject data = Clipboard.GetDataObject();
					return (data != null) ? data.GetDataPresent(DataFormats.StringFormat) : false;
				}
				catch
				{
					return false;
				}
			}
		}
		private void Paste()
		{
			IDataObject dataOject = Clipboard.GetDataObject();
			if (dataOject != null && dataOject.GetDataPresent(DataFormats.StringFormat))
			{
				string stClipboardText = dataOject.GetData(DataFormats.StringFormat) as string;
				if (stClipboardText != null)
				{
					IPropertyNode[] selectedNodes = _propertyControl.GetSelectedNodes();
					foreach (IPropertyNode node in selectedNodes)
					{
						// Only PropertyViewNode entries are written. Nodes without a model get
						// this view's model before their value column is set.
						if (node is PropertyViewNode)
						{
							PropertyViewNode viewNode = (PropertyViewNode)node;
							if (viewNode.Model == null)
								viewNode.Model = _model;
							((ITreeTableNode)viewNode).SetValue(1, stClipboardText);
						}
					}
				}
			}
		}

		private bool CanDelete
		{
			get
			{
				return _propertyControl.GetSelectedNodes().Length > 0;
			}
		}
		private void Delete()
		{
			IPropertyNode[] selectedNodes = _propertyControl.GetSelectedNodes();
			foreach (IPropertyNode node in selectedNodes)
			{
				if (node is PropertyViewNode)
				{
					PropertyViewNode viewNode = (PropertyViewNode)node;
					if (viewNode.Model == null)
						viewNode.Model = _model;
					((ITreeTableNode)viewNode).SetValue(1, "");
				}
			}
		}

		private bool CanSelectAll
		{
			get
			{
				// This needs more than one node, so select all is disabled for a single-node list.
				return (_propertyControl.GetNodeCount() > 1);
			}
		}
		private void SelectAll()	
		{
			_propertyControl.SelectAll ();
		}
		#endregion

		#region Editor view management

		#region no events - just cheap execution

		/// <summary>
		/// Checks periodically for a new editor view or pane in front.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">EventArgs.</param>
		private void OnTimer(object sender, System.EventArgs e)
		{
			// test for new editor and pane
			IEditorView newEditorViewInFront = APEnvironment.Engine.Frame.EditorViewInFront;
			Control[] newPanes = (newEditorViewInFront == null) ? null : newEditorViewInFront.Panes;
			Control newActivePane = null;
			if (newPanes != null)
				foreach (Control control in newPanes)
					if (control.ContainsFocus)
					{
						newActivePane = control;
						break;
					}
			// A change counts only when another editor comes to front or a different pane takes
			// focus. When focus leaves all panes, newActivePane is null and the current provider
			// is kept.
			if (newEditorViewInFront != _editorViewInFront || newActivePane != null && _activePane != newActivePane)
			{
				// save categories and filter state
				// -->
				// First check if we have plugin categories 
				if (_modelProvider is IPropertyViewModelProvider2)
					((IPropertyViewModelProvider2)_modelProvider).CategoryFilter = _propertyControl.SortByCategory;
				// <--

				// reset
				_modelProvider = null;
				_propertyControl.ShowExpert = false;
				_propertyControl.SortByCategory = "";

				// look for providers
				_editorViewInFront = newEditorViewInFront;
				// The pane is checked after the editor, so a focused pane that is a provider
				// replaces the editor as provider.
				if (_editorViewInFront is IPropertyViewModelProvider)
					this.SetPropertyModelProvider(_editorViewInFront);
				_activePane = newActivePane;
				if (_activePane != null && _activePane is IPropertyViewModelProvider)
					this.SetPropertyModelProvider(_activePane);

				if (_modelProvider != null)
				{
					// make sure the right width configuration is used in case there
					// are different ones for each plugin
					this.SetColumnConfiguration();
				}

				// to make sure that even without previous model provider the control is empty
				UpdateModel();
			}
		}

		/// <summary>The active editor...</summary>
		private IInputAssistantTarget CurrentEditorAsInputAssistantTarget
		{
			get
			{
				// This is non-null only for exactly one selected node whose item has no
				// ObjectWrapper but has an editor factory. Each access creates a new editor, and
				// each formatter getter below accesses it twice.
				IPropertyNode[] activeNodes = _propertyControl.GetSelectedNodes();
				if (activeNodes != null && activeNodes.Length == 1)
				{
					IPropertyItem activeItem = activeNodes[0].PropertyItem;
					if (activeItem.ObjectWrapper == null && activeItem.EditorFactory != null) //  instanziate an editor, which is a target
					{
						ITreeTableViewEditor editor = activeItem.EditorFactory.CreateTreeTableViewEditor(activeItem.EditorGuid);
						if (editor is IInputAssistantTarget)
							return editor as IInputAssistantTarget;
					}
				}
				return null;
			}
		}

		#endregion // no events - just cheap execution

		#endregion // Editor view management

		#region IInputAssistantTarget Members

		/// <summary>
		/// No modification needed
		/// </summary>
		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get { return CurrentEditorAsInputAssistantTarget == null ? null : CurrentEditorAsInputAssistantTarget.FunctionBlockArgumentsFormatter; }
		}
		
		/// <summary>
		/// Return
		/// </summary>
		/// <returns>null or entries of the current editor</returns>
		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			return CurrentEditorAsInputAssistantTarget == null ? null : CurrentEditorAsInputAssistantTarget.GetInputAssistantCategories();
		}

		/// <summary>
		/// Sets the entry into the editor
		/// </summary>
		/// <param name="stText">The text to set.</param>
		public void InputAssistantCompleted(string stText)
		{
			if (stText != null && CurrentEditorAsInputAssistantTarget != null)
			{
				IPropertyNode[] activeNodes = _propertyControl.GetSelectedNodes();
				if (activeNodes.Length == 1)
				{
					// currently just simple nodes 
					if (activeNodes[0] is ITreeTableNode)
					{
						ITreeTableNode node = (ITreeTableNode)activeNodes[0];
						// The write is skipped when the text already equals the value column, so
						// no change is raised for an identical value.
						if (node.GetValue(1).ToString() != stText)
						{
							if (node is PropertyViewNode)
							{
								PropertyViewNode viewNode = (PropertyViewNode)node;
								if (viewNode.Model == null)
									viewNode.Model = _model;
								// fire value changed
								((ITreeTableNode)node).SetValue(1, stText);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// No modification needed
		/// </summary>
		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			get { return CurrentEditorAsInputAssistantTarget == null ? null : CurrentEditorAsInputAssistantTarget.ActionArgumentsFormatter; }
		}

		/// <summary>
		/// No modification needed
		/// </summary>
		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			get { return CurrentEditorAsInputAssistantTarget == null ? null : CurrentEditorAsInputAssistantTarget.ProgramArgumentsFormatter; }
		}

		/// <summary>
		/// The current value
		/// </summary>
		public bool IsEnabled
		{
			get { return CurrentEditorAsInputAssistantTarget != null; }
		}

		/// <summary>
		/// No modification needed
		/// </summary>
		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
			get { return CurrentEditorAsInputAssistantTarget == null ? null : CurrentEditorAsInputAssistantTarget.MethodArgumentsFormatter; }
		}

		/// <summary>
		/// No modification needed
		/// </summary>
		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get { return CurrentEditorAsInputAssistantTarget == null ? null : CurrentEditorAsInputAssistantTarget.FunctionArgumentsFormatter; }
		}

		#endregion

		#region IGenericInterfaceExtensionProvider Members
		/// <summary>
		/// Attach to an event.
		/// </summary>
		/// <param name="stEvent">Identifier of the event to subscribe for.</param>
		/// <param name="callback">Callback function to execute on event occurrance.</param>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			// The base provider comes from APEnvironment and may be null. Then every event call
			// throws NotImplementedException.
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Detach from an event.
		/// </summary>
		/// <param name="stEvent">Identifier of the event to unsubscribe.</param>
		/// <param name="callback">Callback function to remove from event.</param>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Raise an event of the component.
		/// </summary>
		/// <param name="stEvent">Identifier of the event to raise.</param>
		/// <param name="eventData">Event data.</param>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Checks if component handles specified function.
		/// </summary>
		/// <param name="stFunction">Name of the function.</param>
		/// <returns>Result of the function availability.</returns>
		public bool IsFunctionAvailable(string stFunction)
		{
			#region pre conditions
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			#endregion

			// Only DoNotSaveEditor is reported. CallFunction returns an empty Output element for
			// any other name.
			if (stFunction == "DoNotSaveEditor")
				return true;
			else
				return false;
		}

		/// <summary>
		/// Calls implemented function of the component.
		/// </summary>
		/// <param name="stFunction">Name of the function to call.</param>
		/// <param name="functionData">Data of the function call.</param>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			#region pre conditions
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");
			#endregion

			#region output document
			XmlDocument outDocument = new XmlDocument();
			outDocument.AppendChild(outDocument.CreateElement("Output"));
			#endregion

			if (stFunction == "DoNotSaveEditor")
			{
				#region get doNotSaveProvider
				// This defaults to false when the provider cannot answer. The result is written as
				// "true" or "false" by XmlConvert.ToString.
				bool doNotSaveProvider = false;
				if (_modelProvider is IGenericInterfaceExtensionProvider &&
					((IGenericInterfaceExtensionProvider)_modelProvider).IsFunctionAvailable("DoNotSaveProvider"))
				{
					XmlDocument inDocument = new XmlDocument();
					inDocument.AppendChild(inDocument.CreateElement(PropertyViewXmlConstants.TAG_INPUT));

					doNotSaveProvider = XmlConvert.ToBoolean(((IGenericInterfaceExtensionProvider)_modelProvider).CallFunction("DoNotSaveProvider", inDocument).DocumentElement.InnerText);
				}
				#endregion

				outDocument.DocumentElement.InnerText = XmlConvert.ToString(doNotSaveProvider);
			}

			return outDocument;
		}

		#region IHasAssociatedOnlineHelpTopic Members

		/// <summary>
		/// Called by the help system to get the most specific topic that may be associated to the object implementing this interface.
		/// Asks first the selected node if it has a help attribute and then its parents, after that asks the model provider
		/// if this should be used. If it is also true the help request is passed to the provider.
		/// </summary>
		/// <returns>Help attribute of selected item ore one of its parents</returns>
		public string GetOnlineHelpKeyword()
		{
			// first ask the selected item
			string helpKeyFromPropertyItem = FindOnlineHelpOfNodeRecursive(item => item.OnlineHelpKeyword);
			// Help on a selected node or its ancestors takes precedence over the provider's help.
			if (helpKeyFromPropertyItem != null)
				return helpKeyFromPropertyItem;

			// then ask the provider if one exits that wants to propagate its help
			IHasAssociatedOnlineHelpTopic hasHelpTopic = GetParentAsOnlineHelperProviderIf();
			if (hasHelpTopic != null)
				return hasHelpTopic.GetOnlineHelpKeyword();
			
			return null;
		}

		private IHasAssociatedOnlineHelpTopic GetParentAsOnlineHelperProviderIf()
		{
			IPropertyViewModelProvider4 modelProvider4= _modelProvider as IPropertyViewModelProvider4;
			IHasAssociatedOnlineHelpTopic hasHelpTopic = _modelProvider as IHasAssociatedOnlineHelpTopic;
			// The provider's help is used only when it implements both interfaces and opts in
			// through UseProviderOnlineHelp.
			if(hasHelpTopic!=null && modelProvider4!=null && modelProvider4.UseProviderOnlineHelp)
			{
				return hasHelpTopic;
			}
			return null;
		}

		/// <summary>
		/// Called by the help system to get the most specific topic that may be associated to the object implementing this interface.
		/// </summary>
		/// <returns>Help url of selected item ore one of its parents</returns>
		public string GetOnlineHelpUrl()
		{
			// first ask the selected item
			string helpUrlFromPropertyItem = FindOnlineHelpOfNodeRecursive(item => item.OnlineHelpURL);
			if (helpUrlFromPropertyItem != null)
				return helpUrlFromPropertyItem;

			// then ask the provider if one exits that wants to propagate its help
			IHasAssociatedOnlineHelpTopic hasHelpTopic = GetParentAsOnlineHelperProviderIf();
			if (hasHelpTopic != null)
				return hasHelpTopic.GetOnlineHelpUrl();

			return null;
		}

		private delegate string OnlineHelpCheckDelegate(IPropertyViewItem2 item);

		/// <summary>
		/// The walk starts at the first selected node and climbs ParentNode until a
		/// non-IPropertyNode or null. Items that are not IPropertyViewItem2 are skipped, and an
		/// empty keyword counts as none.
		/// </summary>
		private string FindOnlineHelpOfNodeRecursive(OnlineHelpCheckDelegate callback)
		{
			Debug.Assert(callback != null, "callback != null");

			IPropertyNode[] activeNodes = _propertyControl.GetSelectedNodes();
			if (activeNodes != null && activeNodes.Length > 0)
			{
				IPropertyNode activeNode = activeNodes[0];
				while (activeNode != null)
				{
					IPropertyViewItem2 item2 = activeNode.PropertyItem as IPropertyViewItem2;
					if (item2 != null)
					{
						string url = callback(item2);  // delegate
						if(!String.IsNullOrEmpty(url))
							return url;
					}

					activeNode = activeNode.ParentNode as IPropertyNode;
				}
			}
			return null;
		}


		#endregion

		#endregion

		#region IPropertyView Members

		/// <summary>
		/// Returns <c>true</c>, if currently in edit window is an <see cref="IPropertyViewModelProvider"/>,
		/// <c>false</c>, otherwise.
		/// </summary>
		public bool IsVisible
		{
			get
			{
				// This reads the frame directly rather than the cached provider, so it can differ
				// from the view's state until the next timer tick.
				IEditorView editorView = APEnvironment.Engine.Frame.EditorViewInFront;
				if(editorView==null) 
					return false;
				
				if(editorView is IPropertyViewModelProvider) 
					return true;

				Control[] panes = editorView.Panes;
				if(panes != null)
					foreach (Control pane in panes)
						if(pane is IPropertyViewModelProvider) return true;

				return false;
			}
		}
		#endregion
	}
}
