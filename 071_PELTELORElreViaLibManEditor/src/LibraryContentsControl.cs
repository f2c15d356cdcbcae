using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;



namespace PELTELOR.ElreVia.LibManEditor
{
	#region controls LibraryContentsControl

	/// <summary>
	/// Displays the content if a library (including all objecgts in the same project).
	/// </summary>
	public class LibraryContentsControl : UserControl
	{
		#region construction, disposition, internal types

		/// <summary>
		/// initializes the LibraryContentsControl
		/// </summary>
		public LibraryContentsControl()
		{
			InitializeComponent();
		}


		/// <summary>
		/// does some initialization: 
		/// create the navigator control, register on some of its events
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// In the designer there is no environment to create the navigator from.
			if(DesignMode)
				return;

			_navigatorControl = APEnvironment.CreateNavigatorControl();
			Debug.Assert(_navigatorControl != null);
			_navigatorControl.MultiSelect = false;
			// The tree is only for browsing; double-click opens editors outside this control.
			_navigatorControl.ReadOnly = true;
			_navigatorControl.Control.Dock = DockStyle.Fill;
			_navigatorControl.SelectionChanged += 
				new EventHandler(OnNavigatorControlSelectionChanged);
			_navigatorControl.PerformAction += 
				new EventHandler(OnNavigatorControlPerformAction);
			_navigatorCallback = 
				new NavigatorControlFilterCallback(NavigatorCallback);

			_splitContainer.Panel1.Controls.Add(_navigatorControl.Control);
			_pleaseWaitPictureBox.Image =
					Bitmap.FromHicon(SystemIcons.Information.Handle);
		}


		/// <summary>
		/// Initialize the view.
		/// </summary>
		/// <param name="bPerformActionOnDoubleClick">
		/// if true, perform action on doubleclick on navigator control should be performed (open in editor)
		/// </param>
		/// <param name="libManItemProvider">
		/// delegate returning library item to show contents for
		/// </param>
		internal void Initialize(bool bPerformActionOnDoubleClick, 
			LibManItemProviderDelegate libManItemProvider, 
			LibManControl host)
		{
			_bPerformActionOnDoubleClick = bPerformActionOnDoubleClick;
			_libManItemProvider = libManItemProvider;
			_host = host;
		}


		internal bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Commands are offered only to the view in the selected tab, and only while that view
			// has the focus.
			if(_tabControl.SelectedTab == null || _tabControl.SelectedTab.Controls.Count == 0)
				return false;

			Control v = _tabControl.SelectedTab.Controls[0];

			if(!v.ContainsFocus)
				return false;

			if(v is ILibManEditorViewHasExtendedFunctions)
				return ((ILibManEditorViewHasExtendedFunctions)v).CanExecuteStandardCommand(commandGuid);
			else if(v is IGenericInterfaceExtensionProvider &&
				((IGenericInterfaceExtensionProvider) v).IsFunctionAvailable("CanExecuteStandardCommand") &&
				((IGenericInterfaceExtensionProvider) v).IsFunctionAvailable("ExecuteStandardCommand")) {
				// The input is built as <Input><commandGuid>guid</commandGuid></Input>, the same
				// shape that ExecuteStandardCommand sends.
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.AppendChild(doc.CreateElement("Input"));
				doc.DocumentElement.AppendChild(doc.CreateElement("commandGuid"));
				doc.DocumentElement["commandGuid"].InnerText = commandGuid.ToString();
				System.Xml.XmlDocument output = 
					((IGenericInterfaceExtensionProvider) v).CallFunction("CanExecuteStandardCommand", doc);
				// The reply's root text is read as xs:boolean, so "true" or "1" enable the
				// command.
				return System.Xml.XmlConvert.ToBoolean(output.DocumentElement.InnerText);
			}
			return false;
		}


		internal bool ExecuteStandardCommand(Guid commandGuid)
		{
			if(_tabControl.SelectedTab == null || _tabControl.SelectedTab.Controls.Count == 0)
				return false;

			Control v = _tabControl.SelectedTab.Controls[0];

			if(!v.ContainsFocus)
				return false;

			// Returns true once the command is handed to the view; it does not tell whether the
			// view acted on it.
			if(v is ILibManEditorViewHasExtendedFunctions) {
				((ILibManEditorViewHasExtendedFunctions)v).ExecuteStandardCommand(commandGuid);
				return true;
			} else if(v is IGenericInterfaceExtensionProvider &&
				((IGenericInterfaceExtensionProvider) v).IsFunctionAvailable("CanExecuteStandardCommand") &&
				((IGenericInterfaceExtensionProvider) v).IsFunctionAvailable("ExecuteStandardCommand")) {
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.AppendChild(doc.CreateElement("Input"));
				doc.DocumentElement.AppendChild(doc.CreateElement("commandGuid"));
				doc.DocumentElement["commandGuid"].InnerText = commandGuid.ToString();
				((IGenericInterfaceExtensionProvider) v).CallFunction("ExecuteStandardCommand", doc);
				return true;
			}
			return false;
		}


		#endregion

	
		#region providing properties

		/// <summary>
		/// Gets the panes to be created (used for external integration)
		/// </summary>
		internal Control[] Panes
		{
			// Both panes must exist, so this is valid only after OnLoad has created the navigator.
			get 
			{
				return new Control[] {_navigatorControl.Control, _tabControl};
			}
		}


		/// <summary>
		/// remembers that the handle has been destroyed
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed (e);
			_bHandleDestroyed = true;
		}


		#endregion

		#region handling views
		/// <summary>
		/// Recreates the views depending on which objects are currently selected in the navigator.
		/// </summary>
		/// <param name="variableToSelect">The variable to select as GUID, or null.</param>
		internal void RefreshViews(string variableToSelect)
		{
			// Once the handle is gone the tab control can no longer host new views, so refreshes
			// are ignored for the rest of this control's life; the flag is set in
			// OnHandleDestroyed and never reset.
			if(_bHandleDestroyed)
				return;
		
			Control focusOnThisControl = _navigatorControl.Control;
			// The factory of the current tab is kept so that the same kind of view is reselected
			// after the rebuild, where that factory still produces one.
			ILibManEditorViewFactory oldFactory = 
				_tabControl.SelectedTab != null ?
					_tabControl.SelectedTab.Tag as ILibManEditorViewFactory :
					null;

			// Old views are disposed, not only removed, because a new set is created from the
			// factories on every refresh.
			foreach(TabPage page in _tabControl.TabPages)
				page.Dispose();
			_tabControl.TabPages.Clear();

			// Factories are created once on first use and then reused for every refresh.
			if(_viewFactories == null)
				_viewFactories = APEnvironment.CreateLibManEditorViewFactories();
			Debug.Assert(_viewFactories != null);

			try
			{
				IMetaObjectStub mos = GetSelectedObject();
				ILibManItem selectedLibItem = _libManItemProvider();

				if(selectedLibItem != null)
				{
					if(mos != null)
					{
						LList<ILibManEditorViewFactory> viewFactories =
							new LList<ILibManEditorViewFactory>();

						TabPage selectedTabPage = null;
						TabPage selectedVariableTabPage = null;

						// collect all viewFactories which accept the given meta object stub
						foreach(ILibManEditorViewFactory factory in _viewFactories)
						{
							// A factory that throws is skipped, so one failing factory cannot hide
							// the views of the others.
							try
							{
								if(factory.AcceptsObject(selectedLibItem, mos.ProjectHandle, mos.ObjectGuid))
									viewFactories.Add(factory);
							}
							catch
							{
							}
						}

						// Customizers run after the acceptance filter and may add, remove or
						// reorder entries; tabs follow the order of the list as it stands
						// afterwards.
						foreach(ICustomizedLibManEditorViewFactorySelector customizer in
							APEnvironment.CustomizedLibManEditorViewFactorySelectors)
						{
							customizer.EditEditorViewFactoryList(
								viewFactories,
								selectedLibItem,
								mos.ProjectHandle, mos.ObjectGuid);
						}

						foreach(ILibManEditorViewFactory factory in viewFactories)
						{
							try
							{
								Control view;
								Control variableSelectionView = null;
								// Interfaces are tested from version 4 down, and the first match
								// is used. Every versioned overload needs _host; without a host
								// the basic CreateView is called.
								if(factory is ILibManEditorViewFactory4 && _host != null)
								{
									ILibManEditorViewFactory4 factory4 =
										(ILibManEditorViewFactory4)factory;
									// The overload with variable selection is used only when a
									// variable was requested; it reports the control to focus
									// through variableSelectionView.
									if(factory4.SupportsVariableSelection && variableToSelect != null)
										view = factory4.CreateView(selectedLibItem,
											mos.ProjectHandle, mos.ObjectGuid, (ILibManEditor)_host,
											_host.GetSelectedTopLevelNodes().Count == 1,
											variableToSelect, out variableSelectionView);
									else
										view = factory4.CreateView(selectedLibItem,
											mos.ProjectHandle, mos.ObjectGuid, (ILibManEditor)_host,
											_host.GetSelectedTopLevelNodes().Count == 1);
								}
								else if(factory is ILibManEditorViewFactory3 && _host != null)
									view = ((ILibManEditorViewFactory3)factory).CreateView(selectedLibItem,
										mos.ProjectHandle, mos.ObjectGuid, (ILibManEditor)_host,
										_host.GetSelectedTopLevelNodes().Count == 1);
								else if(factory is ILibManEditorViewFactory2 && _host != null)
									view = ((ILibManEditorViewFactory2)factory).CreateView(selectedLibItem,
										mos.ProjectHandle, mos.ObjectGuid, (ILibManEditor)_host);
								else
									view = factory.CreateView(selectedLibItem,
										mos.ProjectHandle, mos.ObjectGuid);
								// A factory may decline by returning null; then no tab is created
								// for it.
								if(view == null)
									continue;

								TabPage tabPage = new TabPage();
								tabPage.Text = factory.Name;
								tabPage.Tag = factory;
								_tabControl.TabPages.Add(tabPage);
								view.Dock = DockStyle.Fill;
								tabPage.Controls.Add(view);

								// select either the configured or the 1st view
								if(selectedTabPage == null || oldFactory == factory)
									selectedTabPage = tabPage;

								// The first view that could select the requested variable wins
								// over the remembered tab and also receives the focus.
								if(selectedVariableTabPage == null && variableSelectionView != null)
								{
									selectedVariableTabPage = tabPage;
									focusOnThisControl = variableSelectionView;
								}
							}
							catch
							{
							}
						}

						if(selectedVariableTabPage != null)
							_tabControl.SelectedTab = selectedVariableTabPage;
						else if(selectedTabPage != null)
							_tabControl.SelectedTab = selectedTabPage;
					}
					else if(selectedLibItem.FileReference != null)
					{
						IManagedLibrary lib = null;
						if(selectedLibItem is IManagedLibManItem)
							lib = (selectedLibItem as IManagedLibManItem).ManagedLibrary;
						else if(selectedLibItem is IPlaceholderLibManItem)
							lib = (selectedLibItem as IPlaceholderLibManItem).EffectiveResolution;

						if(lib != null)
						{
							DocumentationViewFactory viewFactory = 
								(_viewFactories.ToList().FirstOrDefault(p => p is DocumentationViewFactory))
								as DocumentationViewFactory;
							if(viewFactory != null)
							{
								Control view = viewFactory.CreateView(selectedLibItem, -1, Guid.Empty);
								if(view != null)
								{
									TabPage tabPage = new TabPage();
									tabPage.Text = viewFactory.Name;
									tabPage.Tag = viewFactory;
									_tabControl.TabPages.Add(tabPage);
									view.Dock = DockStyle.Fill;
									tabPage.Controls.Add(view);
									_tabControl.SelectedTab = tabPage;
								}
							}
						}
					}
				}
			}
			catch(InvalidProjectHandleException)
			{
				// there is nothing we can do ... but the navigator will be refreshed soon...
			}

			// Focus goes to the navigator unless a view selected the requested variable.
			focusOnThisControl.Focus();
		}

		#endregion

		#region event handling

		/// <summary>
		/// gets the selected object stub. 
		/// If there is a navigator selection error due to an invalid project handle the error will 
		/// be resolved.
		/// </summary>
		private IMetaObjectStub GetSelectedObject()
		{
			ISVNode[] nodes = _navigatorControl.SelectedSVNodes;
			Debug.Assert(nodes != null);

			if(nodes.Length == 1)
			{
				try
				{
					return APEnvironment.ObjectMgr.GetMetaObjectStub(
						nodes[0].ProjectHandle, nodes[0].ObjectGuid);
				}
				catch(InvalidProjectHandleException)
				{
					// the given object stub is either not existing then something went wrong and we
					// just leave or we recreate because of a switch start page
					try
					{
						if(!_bDuringRefillOnInvalidProjectHandle)
						{
							// Guards against endless recursion: an invalid handle triggers at most
							// one refill and one retry. If the retry hits the same exception
							// again, the flag is already set and null is returned.
							_bDuringRefillOnInvalidProjectHandle= true;
							RefillNavigator(Guid.Empty);
							return GetSelectedObject();
						}
						else
							return null;
					}
					finally
					{
						// Cleared in every case, so that a later selection can again try one
						// refill.
						_bDuringRefillOnInvalidProjectHandle = false;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// Selects object given by projecthandle and guid.
    /// </summary>
		internal bool SetSelectedObject(int projectHandle, Guid objectGuid)
		{
			ISVNode[] nodes = _navigatorControl.AllSVNodes;
			foreach(ISVNode node in nodes)
			{
				// A match needs both the handle and the guid, because the same object guid can
				// occur in several projects.
				if(node.ProjectHandle == projectHandle && node.ObjectGuid == objectGuid)
				{
					_navigatorControl.SelectedSVNodes = new ISVNode[] {node};
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Reloads the contents shown in the navigator.
		/// </summary>
		/// <param name="objectGuidToSelect">the object to select after reloading, or Guid.Empty</param>
		internal void RefillNavigator(Guid objectGuidToSelect)
		{
			if(_navigatorControl == null)
				return;

			try
			{
				Cursor = Cursors.WaitCursor;

				// determine the new project handle to show
				int nNewHandle = _navigatorControl.ProjectHandle;
				// -2 is the navigator content meaning "no project". It stays -2 when no library
				// item is selected.
				int nProjectHandle = -2;
				ILibManItem selectedLibItem = _libManItemProvider();
				if(selectedLibItem != null)
				{
					selectedLibItem.Load();	// ensure that the metaobjectstubs are loaded
					if(selectedLibItem.FileReference != null)
						nProjectHandle = 
							((ILibraryLoader2)APEnvironment.LibraryLoader).GetProjectHandle(
							selectedLibItem.FileReference.GetAbsolutePath(false));
					else
						nProjectHandle = selectedLibItem.FileReference != null ?
							selectedLibItem.FileReference.ProjectHandle : -1;
				}

				// set the new content, if necessary
				if(nNewHandle != nProjectHandle)
				{
					// Any negative handle is normalized to -2, the same "no project" value that
					// the wait and error paths below use.
					if(nProjectHandle < 0)
						nProjectHandle = -2;
					else
						APEnvironment.ObjectMgr.FinishLoadProject(nProjectHandle);

					// check if the baseline generating file (e.g. the binary library) exists
					IManagedLibrary mlib;
					if(selectedLibItem is IManagedLibManItem)
						mlib = ((IManagedLibManItem)selectedLibItem).ManagedLibrary;
					else if(selectedLibItem is IPlaceholderLibManItem)
						mlib = ((IPlaceholderLibManItem)selectedLibItem).EffectiveResolution;
					else
						mlib = null;
					ILibraryLicenseInfo pllib = 
						mlib is IManagedLibrary5 ?
							((IManagedLibrary5)mlib).RequiredLicenseInfo :
							null;
					bool bMissingLicense = pllib != null && !(pllib.CheckLicense());
					IPreCompileContext pcc = selectedLibItem != null ? 
						GetPreCompileContext(selectedLibItem) :
						null;

					// A loaded project with no precompile context yet means the compile is still
					// running. The navigator is then emptied and the timer polls for the context.
					// The code below the try, including selecting objectGuidToSelect, is skipped
					// on this path.
					if(pcc == null && nProjectHandle >= 0 && !bMissingLicense)
					{
						// wait until compile has finished
						EnterPleaseWait(nProjectHandle);
						return;
					}
					else
					{
						// Without a required license the library content is not shown at all and
						// no waiting takes place.
						if(pcc == null && nProjectHandle >= 0 && bMissingLicense)
						{
							_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW,
							  _navigatorCallback, null);
							_navigatorControl.Refill();
						}
						else
						{
							_navigatorControl.SetContent(nProjectHandle, GUID_STRUCTUREDVIEW,
								_navigatorCallback, pcc);
							_navigatorControl.Refill();
						}
					}
				}
			}
			catch
			{
				_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW,
					_navigatorCallback, null);
				_navigatorControl.Refill();
			}
			finally
			{
				// Restored on every exit, including the early return into please-wait mode.
				Cursor = Cursors.Default;
			}

			// Runs only after a normal refill. Both the wait path and the exception path end with
			// -2 content, so no node can match there.
			if(objectGuidToSelect != Guid.Empty)
			{
				// find and select newly added node
				ISVNode[] nodes = _navigatorControl.AllSVNodes;
				foreach(ISVNode node in nodes)
				{
					if(node.ObjectGuid == objectGuidToSelect)
					{
						_navigatorControl.SelectedSVNodes = new ISVNode[]{node};
						_navigatorControl.Control.Focus();
						_navigatorControl.Control.Select();
						break;
					}
				}
			}
		}

		#endregion

		#region event handling of navigator control


		/// <summary>
		/// The event handler for for the PerformAction event of the
		/// embedded navigator control. This event is triggered by a double
		/// click. It opens the default editor of the selected objects; for objects
		/// of a compiled library it opens the object in the source library.
		/// </summary>
		private void OnNavigatorControlPerformAction(object sender, EventArgs e)
		{
			if(!_bPerformActionOnDoubleClick)
				return;

			try
			{
				Cursor = Cursors.WaitCursor;

				foreach(ISVNode node in _navigatorControl.SelectedSVNodes)
				{
					try
					{
						IMetaObjectStub mos = node.GetMetaObjectStub();
						Debug.Assert(mos != null);
						Debug.Assert(APEnvironment.Engine.Frame != null);

						Guid factory = GetDefaultEditorViewFactory(mos);
						IEditorViewFactory factoryObject = APEnvironment.Engine.Frame.ViewFactoryManager.GetEditorViewFactory(factory);
						// The source library is tried only when no editor opened in place and the
						// default factory is not an external editor, which is not expected to
						// return a view.
						if(APEnvironment.Engine.Frame.OpenEditorView(mos, factory, null) == null &&
							 !(factoryObject is IExternalEditorViewFactory))
						{
							IProject project =
								APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
							if(project != null && project.HasAttribute(ProjectAttributes.CompiledLibrary))
							{
								// if the project is a compiled library, search for the source project and open
								// the object in that project
								int hProjSource =
									APEnvironment.ReloadedSourceLibraries.
									GetSourceLibraryProjectHandleOrAskForLoad(project.Handle);
								// A negative handle means no source project is available, for
								// example when the user declined loading it.
								if(hProjSource >= 0)
								{
									try
									{
										mos = APEnvironment.ObjectMgr.GetMetaObjectStub(
											hProjSource, mos.ObjectGuid);
										Debug.Assert(mos != null);
										Debug.Assert(APEnvironment.Engine.Frame != null);

										factory = GetDefaultEditorViewFactory(mos);
										APEnvironment.Engine.Frame.OpenEditorView(mos, factory, null);
									}
									catch
									{
									}
								}
							}
						}
					}
					catch(Exception ex)
					{
						APEnvironment.Engine.MessageService.Error(ex.Message);
					}
				}
			}
			finally
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// selection invalidates the views shown
		/// </summary>
		private void OnNavigatorControlSelectionChanged(object sender, EventArgs e)
		{
			RefreshViews(null);
		}


    /// <summary>
    /// Checks if the NavigatorControl should show the given object.
    /// </summary>
    /// <param name="mos">Describes the object to check.</param>
    /// <param name="data">Data meant as input.</param>
    /// <returns>True, if NavigatorControl should show the object.</returns>
    private bool NavigatorCallback(INavigatorControl control,
			IMetaObjectStub mos, object data)
		{
			bool bIsLibManObject = typeof(ILibManObject).IsAssignableFrom(mos.ObjectType);
			bool bIsDeviceObject = typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType);
			bool bIsPlcLogicObject = typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType);
			bool bIsExtention = 
				typeof(ILanguageModelProvider).IsAssignableFrom(mos.ObjectType) || 
				typeof(IEmptyObject).IsAssignableFrom(mos.ObjectType);
			bool bIsFolderObject = typeof(IFolderObject).IsAssignableFrom(mos.ObjectType);
			bool bIsModuleDeclObject = typeof(PELTELOR.ElreVia.Composer.IModuleDeclObject).IsAssignableFrom(mos.ObjectType);
			bool bIsExternalFileObject = typeof(PELTELOR.ElreVia.ExternalFileObject.IExternalFileObject).IsAssignableFrom(mos.ObjectType);

			// Shown are folders, external files, module declarations, and language-model or empty
			// objects that are not devices, library-manager objects or PLC logic objects.
			// Everything else is hidden before any signature lookup.
			if(!((!bIsDeviceObject && !bIsLibManObject && !bIsPlcLogicObject && bIsExtention) || 
				bIsFolderObject || bIsExternalFileObject || bIsModuleDeclObject))
				return false;


			// if MOS is excluded from build => don't show
			if(IsExcludedFromBuild(mos))
				return false;

			// buildresults are stored in PreCompileContext, therefore get library
			IPreCompileContext context = (IPreCompileContext)data;
			// Without a context (for example in "no project" mode or with a missing license) no
			// signatures exist, and visibility relies on the checks below.
			ISignature signature = context != null ?
				context.GetSignature(mos.ObjectGuid) :
				null;


			#region show only visible objects

			// filter on visible objects
			if(typeof(ILibManVisibility).IsAssignableFrom(mos.ObjectType))
			{
				ILibManVisibility visibleObject = 
					APEnvironment.ObjectMgr.GetObjectToRead(
						mos.ProjectHandle, mos.ObjectGuid).Object as ILibManVisibility;
				if(visibleObject != null)
				{
					// show only visible objects
					return visibleObject.IsVisible(signature);
				}
			}
			else if (typeof(IFolderObject).IsAssignableFrom(mos.ObjectType))
			{
				// only show folders, which do have visible content or do have a documentation
				IDocumentationProperty dp = Common.GetDocumentationProperty(mos);
				// A folder with documentation is shown even when it is empty.
				if(dp != null && !String.IsNullOrEmpty(dp.Documentation))
					return true;

				IPSNode node = APEnvironment.ObjectMgr.GetProjectStructure(
					mos.ProjectHandle).FindNode(mos.ObjectGuid, true);
				IPSNode[] nodes = node.GetNodes();
				if(nodes != null)
					foreach(IPSNode subNode in nodes)
					{
						IMetaObjectStub subMos = APEnvironment.ObjectMgr.GetMetaObjectStub(
							subNode.ProjectHandle, subNode.ObjectGuid);
						// Recursive: a folder is shown if any descendant passes this same filter,
						// so nested empty folders stay hidden.
						if(NavigatorCallback(control, subMos, data))
							return true;
					}
				return false;
			}

			#endregion

			// if a signature exists, show the object unless the signature is hidden
			if(signature != null)
			{
				if(VisibilityUtil.IsHiddenSignature(signature, GUIHidingFlags.AllCommonFlags))
					return false;
				return true;
			}

			if(context != null)
			{
				// the current object has no signature, check if the parent
				//	signature has a property and the current signature is the getter or setter
				//	and in this case check if the getter is visible

				ISignature parentSignature = context.GetSignature(mos.ParentObjectGuid);
				if(parentSignature != null)
				{
					// Property accessors are sub-objects named with "__get"/"__set". Their
					// visibility follows the property declared in the parent signature.
					foreach(Guid guid in mos.SubObjectGuids)
					{
						ISignature accessorSignature = context.GetSignature(guid);
						if(accessorSignature != null &&
							(accessorSignature.OrgName.StartsWith("__set") || accessorSignature.OrgName.StartsWith("__get")))
						{
							// this is the getter or setter...
							string propName = accessorSignature.OrgName.Substring(PROPERTY_GETTER_SETTER_PREFIX_LENGTH);

							IVariable assignedProperty = parentSignature[propName];
							if(assignedProperty != null)
							{
								// we have a property and this signature is internally for setting or getting
								// do not show this signature if the getter is hidden
								GUIHidingFlags flags = GUIHidingFlags.IncompleteOrBuildBreaking;
								// ATTRIBUTE_HIDE may not be translated into 
								// "IncompleteOrBuildBreaking" for create sfc view
								// check "IncompleteOrBuildBreaking" if ATTRIBUTE_HIDE is not set
								if(!assignedProperty.HasAttribute(CompileAttributes.ATTRIBUTE_HIDE))
									flags |= GUIHidingFlags.OverwriteHiding;

								if(VisibilityUtil.IsHiddenSignature(accessorSignature, flags))
									return false;
							}
						}
					}
				}
			}
			return true;
		}

		#endregion

		#region helper functions

		/// <summary>
		/// Returns whether the given object is excluded from build.
		/// </summary>
		/// <param name="mos">Specifies the object.</param>
		/// <returns>True, if the object is excluded from build.</returns>
		private static bool IsExcludedFromBuild(IMetaObjectStub mos)
		{
			return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).IsExcludedFromBuild(mos.ProjectHandle, mos.ObjectGuid);
		}


		private static Guid GetDefaultEditorViewFactory(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null);
			Debug.Assert(APEnvironment.Engine.Frame != null);

			Type objectType = mos.ObjectType;
			Type[] embeddedTypes = mos.EmbeddedObjectTypes;
			return APEnvironment.Engine.Frame.ViewFactoryManager.
				GetDefaultEditorViewFactory(objectType, embeddedTypes);
		}

		#endregion
		
		#region compile


		/// <summary>
		/// Gets compile context for a library manager item.
		/// 
		/// For a managed item the related resolved library is used.
		/// </summary>
		/// <param name="lmi">The library manager item. May be <c>null</c>.</param>
		/// <returns>the pre compile context for the given library or <c>null</c>.</returns>
		private IPreCompileContext GetPreCompileContext(ILibManItem lmi)
		{
			Debug.Assert(lmi != null);

			// The resolved library's display name is preferred; only an item without a resolution
			// falls back to its own name.
			if(lmi is IManagedLibManItem && 
				((IManagedLibManItem)lmi).ManagedLibrary != null)
				return Common.GetLibraryContext(((IManagedLibManItem)lmi).ManagedLibrary.DisplayName);

			if(lmi is IPlaceholderLibManItem &&
				((IPlaceholderLibManItem)lmi).EffectiveResolution != null)
				return Common.GetLibraryContext(((IPlaceholderLibManItem)lmi).EffectiveResolution.DisplayName);

			if(lmi != null)
				return Common.GetLibraryContext(lmi.Name);
			return null;
		}


		#endregion
		
		#region handling of please wait

		/// <summary>
		/// Enters PleaseWait mode:
		/// 
		/// An empty navigator content is shown and the please wait notice is displayed
		/// until the library context is available.
		/// <see cref="LeavePleaseWait"/> is invoked once the build has finished
		/// </summary>
		private void EnterPleaseWait(int nProjectHandle)
		{
			// Remembered so that LeavePleaseWait can show this project once the context exists. -1
			// means no wait is in progress.
			_nPleaseWaitProjectHandle = nProjectHandle;

			// while the context is built show no project content
			_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW,
				_navigatorCallback, null);
			_navigatorControl.Refill();
			
			_pleaseWaitPanel.Visible = true;
			// Interval is 500 ms; each tick polls GetPreCompileContext until it returns a context.
			_pleaseWaitTimer.Enabled = true;
		}


		/// <summary>
		/// Leaves please waitmode. 
		/// If the passed <c>PreCompileContext</c> is valid the contents is updated.
		/// </summary>
		private void LeavePleaseWait(IPreCompileContext pcc)
		{
			
			if(pcc != null)
			{
				// reset structure view...
				try
				{
					_navigatorControl.SetContent(_nPleaseWaitProjectHandle, GUID_STRUCTUREDVIEW,
						_navigatorCallback, pcc);
				}
				catch(InvalidProjectHandleException)
				{
					// seems like the project was closed: set "no project" mode
					_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW, _navigatorCallback, null);
				}
			}
			else
				_navigatorControl.SetContent(-2, GUID_STRUCTUREDVIEW, _navigatorCallback, null);
			_navigatorControl.Refill();

			// Resetting to -1 together with stopping the timer ends wait mode; both must change
			// together.
			_nPleaseWaitProjectHandle = -1;
			_pleaseWaitPanel.Visible = false;
			_pleaseWaitTimer.Enabled = false;
		}


		private void _pleaseWaitTimer_Tick(object sender, EventArgs e)
		{
			ILibManItem selectedLibItem = _libManItemProvider();
			// While an item is selected but its context is still null, nothing happens and the
			// next tick tries again. Only a vanished selection or an available context ends the
			// wait.
			if(selectedLibItem != null)
			{
				IPreCompileContext pcc = GetPreCompileContext(selectedLibItem);
				if(pcc != null)
				{
					LeavePleaseWait(pcc);
					return;
				}
			}
			else
				LeavePleaseWait(null);
		}

		#endregion


		/// <summary>
		/// Gets navigator control.
		/// </summary>
		internal INavigatorControl NavigatorControl {get {return _navigatorControl;}}
		
		#region Vom Windows Form Designer generierter Code

		private static readonly Guid GUID_STRUCTUREDVIEW = 
			new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		private static readonly Guid GUID_BUILDPROPERTY = 
			new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Die Designerunterstützung erforderliche Methode - Inhalt mit dem Code-Editor nicht ändern
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryContentsControl));
			this._pleaseWaitPanel = new System.Windows.Forms.Panel();
			System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
			this._pleaseWaitPictureBox = new System.Windows.Forms.PictureBox();
			this._splitContainer = new System.Windows.Forms.SplitContainer();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._pleaseWaitTimer = new System.Windows.Forms.Timer(this.components);
			this._pleaseWaitPanel.SuspendLayout();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pleaseWaitPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _pleaseWaitPanel
			// 
			this._pleaseWaitPanel.BackColor = System.Drawing.SystemColors.Info;
			this._pleaseWaitPanel.Controls.Add(label1);
			this._pleaseWaitPanel.Controls.Add(this._pleaseWaitPictureBox);
			resources.ApplyResources(this._pleaseWaitPanel, "_pleaseWaitPanel");
			this._pleaseWaitPanel.Name = "_pleaseWaitPanel";
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel2
			// 
			this._splitContainer.Panel2.Controls.Add(this._tabControl);
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			// 
			// _pleaseWaitPictureBox
			// 
			resources.ApplyResources(this._pleaseWaitPictureBox, "_pleaseWaitPictureBox");
			this._pleaseWaitPictureBox.Name = "_pleaseWaitPictureBox";
			this._pleaseWaitPictureBox.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _pleaseWaitTimer
			// 
			this._pleaseWaitTimer.Interval = 500;
			this._pleaseWaitTimer.Tick += new System.EventHandler(this._pleaseWaitTimer_Tick);
			// 
			// LibraryContentsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._splitContainer);
			this.Controls.Add(this._pleaseWaitPanel);
			this.Name = "LibraryContentsControl";
			this._pleaseWaitPanel.ResumeLayout(false);
			this._splitContainer.Panel2.ResumeLayout(false);
			this._splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._pleaseWaitPictureBox)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region data

		/// <summary>
		/// delegate providing ILibManItem
		/// </summary>
		internal delegate ILibManItem LibManItemProviderDelegate();


		private INavigatorControl _navigatorControl;
		private NavigatorControlFilterCallback _navigatorCallback;
		private bool _bPerformActionOnDoubleClick;
		private IEnumerable<ILibManEditorViewFactory> _viewFactories;
		private LibManItemProviderDelegate _libManItemProvider;
		private LibManControl _host;
		private bool _bHandleDestroyed;
		private bool _bDuringRefillOnInvalidProjectHandle;
		private const int PROPERTY_GETTER_SETTER_PREFIX_LENGTH = 5; // "__get" or "__set"

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel _pleaseWaitPanel;
		private System.Windows.Forms.SplitContainer _splitContainer;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.PictureBox _pleaseWaitPictureBox;
		/// <summary>
		/// projecthandle of the source project for which LibMan already displays informations
		/// but the compile has not yet finished.
		/// </summary>
		private int _nPleaseWaitProjectHandle = -1;
		private System.Windows.Forms.Timer _pleaseWaitTimer;

		#endregion

	}

	#endregion

}
