/*
 * Builds a tree table of device descriptions from the device repository and keeps it in step with
 * additions and removals. Refill collects devices from one source, from the merged repository, or
 * from each source in turn. It filters them, can keep only the newest version per device, hands
 * each remaining device to AddDeviceNodes and sorts the result. AddDeviceNodes puts a device
 * either flat at the root or under family, category, subcategory or miscellaneous group nodes,
 * creating missing groups and their ancestors on demand. The lookup dictionaries for group nodes
 * and device nodes are shared state: Refill clears them, the GetOrCreate methods fill them, and
 * RemoveDeviceNodes with RemoveGroupNodeIfEmpty prunes them and any groups left empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CommonIcons;
using System.Security;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// treemodel of device repository. Contains two levels. devicecategory and devicetype
	/// </summary>
	internal class DeviceRepositoryModel: AbstractTreeTableModel
	{

        #region Constructors

        /// <summary>
        /// Creates a new DeviceRepositoryModel .
        /// </summary>
        /// <param name="source"> source to display, null for all sources</param>
        /// <param name="bExcludeShadowedDevices">if <c>true</c> order the devices so that shadow devices are excluded </param>
        /// <param name="stVendor">only devices of this vendor are displayed, null for all</param>
        /// <param name="filter">to apply additional filters</param>
        /// <param name="bVendorSpecificStructure">if <c>true</c> categorize by vendor</param>
        /// <param name="context">device to which all devices have to be compatible(as parent or child)</param>
        /// <param name="bFilterNewestVersions">it <c>true</c> only the newest versions are displayed</param>
        /// <param name="versionMatch">a specific version has to match</param>
        /// <param name="AllowOnlyDevices"> only this devices are allowed</param>
        /// <param name="bDisplayVersions"> shows the version column</param>
        /// <param name="bRepositoryDialog"> is the modell used for repository dialog ?</param>
        /// <param name="bDisplayOutdated"> are outdated devices hidden</param>
        /// <param name="bGroupByCategory">groups devices by category</param>
        /// <param name="addDeviceContext">additional context controlling the matching</param>
        /// <param name="stSearchText">additional filter for the device name</param>
        public DeviceRepositoryModel(IRepositorySource source, bool bExcludeShadowedDevices, string stVendor, IDeviceCatalogueFilter filter, bool bVendorSpecificStructure, IDeviceIdentification context, bool bFilterNewestVersions, IDeviceIdentification versionMatch, IDeviceIdentification[] AllowOnlyDevices, bool bDisplayVersions, bool bRepositoryDialog, bool bDisplayOutdated, bool bGroupByCategory, AddDeviceContext addDeviceContext, string stSearchText)
        {
            // Every setting is stored before any column or node is built, because the renderer
            // delegates and Refill both read these fields.
            _source = source;
            _bExcludeShadowedDevices = bExcludeShadowedDevices;
            _stVendor = stVendor;
            _filter = filter;
            _context = context;
            _versionMatch = versionMatch;
            _alAllowOnlyDevices = AllowOnlyDevices;
            _bVendorSpecificStructure = bVendorSpecificStructure;
            _addDeviceContext = addDeviceContext;
            _stSearchText = stSearchText;

            // Columns are added in order Name, Vendor, optional Version, Description, optional
            // Location. Each renderer gets a delegate that reads _stSearchText when it runs, so a
            // later change through SearchText reaches the renderers without recreating them.
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameName"), HorizontalAlignment.Left, new RepositoryIconLabelTreeTableViewRenderer(delegate { return _stSearchText; }, false), TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameVendor"), HorizontalAlignment.Left, new MyLabelTreeTableViewRenderer(delegate { return _stSearchText; }, false), TextBoxTreeTableViewEditor.TextBox, false);
            // Without the version column, Description takes position 2, so COLIDX_VERSION and the
            // later column constants only line up with the columns when bDisplayVersions is true.
            if (bDisplayVersions)
            {
                UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameVersion"), HorizontalAlignment.Left, new MyLabelTreeTableViewRenderer(delegate { return _stSearchText; }, false), TextBoxTreeTableViewEditor.TextBox, false);
            }
            UnderlyingModel.AddColumn(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameDescription"), HorizontalAlignment.Left, new MyLabelTreeTableViewRenderer(delegate { return _stSearchText; }, false), TextBoxTreeTableViewEditor.TextBox, false);
            // The Location column is only added when devices from all sources are listed side by
            // side, the case in which a device can come from more than one source.
            if (!_bExcludeShadowedDevices)
            {
                UnderlyingModel.AddColumn("Location", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            }
            // In the repository dialog both factory fields keep their empty default lists, so
            // Refill skips the plugin filter and the category filters never reject anything.
            if (!bRepositoryDialog)
            {
                _factories = APEnvironment.CreateDeviceCatalogueFactories();
                _categoryfactories = APEnvironment.CreateDeviceCategoryFactories();
            }
            // Refill runs last because it needs the columns, the factories and every stored filter
            // already in place.
            Refill(bFilterNewestVersions, bDisplayOutdated, bGroupByCategory);
        }
        #endregion

        #region Methods


        /// <summary>
        /// Creates the miscellaneous group lazily and inserts it at root index 0, so it comes
        /// before roots added earlier. Refill and RemoveGroupNodeIfEmpty reset the field to null,
        /// which lets the next call create it again.
        /// </summary>
        private MiscellaneousDeviceCategoryNode GetOrCreateMiscellaneousDeviceCategoryNode()
        {
            if (_miscellaneousDeviceCategoryNode == null)
            {
                _miscellaneousDeviceCategoryNode = new MiscellaneousDeviceCategoryNode();
                UnderlyingModel.InsertRootNode(0, _miscellaneousDeviceCategoryNode);
            }
            return _miscellaneousDeviceCategoryNode;
        }


        /// <summary>
        /// Fills the model. Removes all nodes, then loops over all devices and calls AddDeviceNodes
        /// </summary>
        public void Refill(bool bFilterNewestVersions, bool bDisplayOutdated, bool bGroupByCategory)
        {
            // mos is the meta object of the first selected node in the primary project. It stays
            // null when there is no project or nothing is selected; then the category filters are
            // skipped, but the plugin factories are still called with null.
            IMetaObjectStub mos = null;
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if(project != null)
            {
                ISVNode[] svNodes = project.SelectedSVNodes;
                if(svNodes != null && svNodes.Length > 0)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(svNodes[0].ProjectHandle, svNodes[0].ObjectGuid);
                }
            }

            // The family dictionary and the miscellaneous node are reset together with the roots.
            UnderlyingModel.ClearRootNodes();
            // Clearing _deviceNodez is essential: AddDeviceNodes adds nothing for an
            // identification that is already a key, so stale entries would leave the rebuilt tree
            // without those devices.
            _deviceFamilyNodes.Clear();
            _miscellaneousDeviceCategoryNode = null;
            _deviceTypeNodes.Clear();
            _deviceNodez.Clear();
            _deviceSubCategoryNodes.Clear();

            // Three gathering modes. With a fixed _source only that source is read. With shadowed
            // devices excluded the repository-wide collection is read, and the source is recorded
            // as null. Otherwise every source is read separately and each device keeps the source
            // it came from. _context, when set, narrows every query to devices compatible with it.
            LList<DevicePlusSource> enuAllDevices = new LList<DevicePlusSource>();
            if (_source != null)
            {
                IDeviceCollection enuDeviceSource;
                if (_context == null)
                {
                    enuDeviceSource = APEnvironment.DeviceRepository.GetAllDevices(_source);
                }
                else
                {
                    enuDeviceSource = APEnvironment.DeviceRepository.GetAllDevices(_context, _source);
                }
                Debug.Assert(enuDeviceSource != null);
                foreach (IDeviceDescription enuDevice in enuDeviceSource)
                {
                    enuAllDevices.Add(new DevicePlusSource(enuDevice, _source));
                }
            }
            else if (_bExcludeShadowedDevices)
            {
                IDeviceCollection enuDeviceSource;
                if (_context == null)
                {
                    enuDeviceSource = APEnvironment.DeviceRepository.GetAllDevices();
                }
                else
                {
                    enuDeviceSource = APEnvironment.DeviceRepository.GetAllDevices(_context);
                }
                Debug.Assert(enuDeviceSource != null);
                foreach (IDeviceDescription enuDevice in enuDeviceSource)
                {
                    enuAllDevices.Add(new DevicePlusSource(enuDevice, null));
                }
            }
            else
            {
                IRepositorySourceCollection enuSources = APEnvironment.DeviceRepository.Sources;
                Debug.Assert(enuSources != null);
                foreach (IRepositorySource enuSrc in enuSources)
                {
                    IDeviceCollection enuDeviceSource;
                    if (_context == null)
                    {
                        enuDeviceSource = APEnvironment.DeviceRepository.GetAllDevices(enuSrc);
                    }
                    else
                    {
                        enuDeviceSource = APEnvironment.DeviceRepository.GetAllDevices(_context, enuSrc);
                    }
                    Debug.Assert(enuDeviceSource != null);
                    foreach (IDeviceDescription enuDevice in enuDeviceSource)
                    {
                        enuAllDevices.Add(new DevicePlusSource(enuDevice, enuSrc));
                    }
                }
            }
            // deviceList receives only devices that pass every filter below. FilterNewestVersions
            // and AddDeviceNodes then work on this list.
            LList<DevicePlusSource> deviceList = new LList<DevicePlusSource>();

            foreach (DevicePlusSource deviceInfo in enuAllDevices)
            {
                #region Applying filters ---------------------------------------------------------------------
                // Allow-list check, done outside the try block so that its exceptions are not
                // swallowed. A device passes if any entry has the same Id and Type and either an
                // empty Version or the same Version. An entry that is a module identification also
                // requires the device to be a module with an equal ModuleId. Example: an entry
                // with Id "A" and empty Version admits both A 1.0 and A 2.0.
                if (_alAllowOnlyDevices != null && _alAllowOnlyDevices.Length > 0)
                {
                    bool bSkip = true;
                    foreach (IDeviceIdentification id in _alAllowOnlyDevices)
                    {
                        if (!(id is IModuleIdentification) || (deviceInfo.Device.DeviceIdentification is IModuleIdentification && !((id as IModuleIdentification).ModuleId != (deviceInfo.Device.DeviceIdentification as IModuleIdentification).ModuleId)))
                        {
                            if (id.Id == deviceInfo.Device.DeviceIdentification.Id && id.Type == deviceInfo.Device.DeviceIdentification.Type)
                            {
                                if (id.Version == string.Empty || id.Version == deviceInfo.Device.DeviceIdentification.Version)
                                {
                                    bSkip = false;
                                }
                            }
                        }
                    }
                    if (bSkip)
                    {
                        continue;
                    }
                }

                // Any exception thrown while filtering one device only drops that device; the loop
                // continues with the next.
                try
                {
                    bool bHideDevice = false;
                    //Plugin specific filter
                    if (_factories.Any())
                    {
                        bool bSkipDevice = false;
                        foreach (IDeviceCatalogueFactory factory in _factories)
                        {
                            if (factory is IDeviceCatalogueFactory2)
                                bHideDevice = (factory as IDeviceCatalogueFactory2).Match(mos, deviceInfo.Device, deviceInfo.Source, ref bSkipDevice, _addDeviceContext);
                            else
                                bHideDevice = factory.Match(mos, deviceInfo.Device, deviceInfo.Source, out bSkipDevice);
                            if (bHideDevice)
                                break;
                        }

                        if (bSkipDevice)
                        {
                            continue;
                        }
                    }

                    // This if governs only the _versionMatch block. The outdated, hidden, vendor,
                    // custom and search filters that follow always run.
                    if (!bHideDevice)
                        if (_versionMatch != null) //Repository dialog for adding specific version (replace version)
                        {
                            // For a module identification the device must also be a module with
                            // equal Id, Type and ModuleId. Every device, module or not, must then
                            // match Id and Type; Version is not compared, so all versions of the
                            // matched device remain.
                            if (_versionMatch is IModuleIdentification) //matching module id
                            {
                                if (!(deviceInfo.Device.DeviceIdentification is IModuleIdentification))
                                {
                                    continue;
                                }
                                else
                                {
                                    IModuleIdentification devId = deviceInfo.Device.DeviceIdentification as IModuleIdentification;
                                    if (!(devId.Id != _versionMatch.Id) && devId.Type == _versionMatch.Type && devId.ModuleId == (_versionMatch as IModuleIdentification).ModuleId)
                                    {
                                        //good
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                            if (deviceInfo.Device.DeviceIdentification.Id != _versionMatch.Id || deviceInfo.Device.DeviceIdentification.Type != _versionMatch.Type)
                            {
                                continue;
                            }
                        }
                    // Devices whose description is flagged invalid are kept only when
                    // bDisplayOutdated is true; devices of other description types are never
                    // removed by this check.
                    if (deviceInfo.Device is DeviceDescriptionBase && (deviceInfo.Device as DeviceDescriptionBase).DevDescInvalid && !bDisplayOutdated)
                    {
                        continue;
                    }

                    if (deviceInfo.Device.HideInCatalogue)
                    {
                        continue;
                    }

                    // Vendor is compared with exact, case-sensitive string equality.
                    if (_stVendor != null && deviceInfo.Device.DeviceInfo.Vendor != _stVendor)
                    {
                        continue;
                    }

                    if (_filter != null && !_filter.Match(deviceInfo.Device))
                        continue;

                    // Search text is matched as a case-insensitive substring against Name, then
                    // Description, then Vendor, then Version, stopping at the first hit; null
                    // fields are skipped. Example: "cpu" matches the name "MyCPU" at index 2, so
                    // the device is kept.
                    if (!String.IsNullOrEmpty(_stSearchText))
                    {
                        int index = -1;
                        if(deviceInfo?.Device?.DeviceInfo?.Name != null)
                            index = deviceInfo.Device.DeviceInfo.Name.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                        if(index < 0 && deviceInfo?.Device?.DeviceInfo?.Description != null)
                            index = deviceInfo.Device.DeviceInfo.Description.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                        if (index < 0 && deviceInfo?.Device?.DeviceInfo?.Vendor != null) 
                            index = deviceInfo.Device.DeviceInfo.Vendor.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                        if (index < 0 && deviceInfo?.Device?.DeviceIdentification?.Version != null) 
                            index = deviceInfo.Device.DeviceIdentification.Version.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                        if (index < 0)
                            continue;
                    }

                    deviceList.Add(deviceInfo);
                }
                catch
                {
                    //Do Nothing
                }
                #endregion --------------------------------------
            }
            // Newest-version filtering runs after the other filters, so it picks the newest among
            // the devices that remain, not among all devices.
            if (bFilterNewestVersions)
            {
                FilterNewestVersions(deviceList);
            }

            // Sorting once after all insertions leaves the nodes in comparer order, whatever order
            // they were added in.
            foreach(var device in deviceList)
                AddDeviceNodes(mos, device.Device, device.Source, bGroupByCategory);
            Sort();
        }


		private static void FilterNewestVersions(LList<DevicePlusSource> list)
		{
			LDictionary<string, DevicePlusSource> stringRep2Format = new LDictionary<string, DevicePlusSource>();
			foreach (DevicePlusSource format in list)
			{
				Version version = DeviceIdentification.ParseVersion(format.Device.DeviceIdentification.Version);
				if (version == null)
				{
					stringRep2Format[GetStringRepresentation(format.Device.DeviceIdentification, true)] = format; // no version info, always use it, so we use another key
				}
				else
				{
					string stringRep = GetStringRepresentation(format.Device.DeviceIdentification, false);
					DevicePlusSource oldFormat;
					stringRep2Format.TryGetValue(stringRep, out oldFormat);
					// oldFormat.Version is never null here: only entries whose version parsed are
					// stored under a versionless key.
					if (oldFormat == null || version > oldFormat.Version)
					{
						stringRep2Format[stringRep] = format;
					}
				}
			}

			// The list is rebuilt in place so the caller's reference sees the reduced contents.
			list.Clear();
			list.AddRange(stringRep2Format.Values);
		}
		

		/// <summary>
		/// Gets the string representation.
		/// </summary>
		/// <param name="deviceId">The device desc.</param>
		/// <param name="bIncludeVersion">if set to <c>true</c> [b include version].</param>
		/// <returns></returns>
		private static string GetStringRepresentation(IDeviceIdentification deviceId, bool bIncludeVersion)
		{
			// Builds a dictionary key from Type and Id, plus ModuleId for module identifications
			// and the version when requested. Example: a non-module device with Type 1, Id "A",
			// version 2.0 gives "Type=1;DeviceId=A" without the version and
			// "Type=1;DeviceId=A;Version=2.0" with it. Including ModuleId keeps different modules
			// of the same device apart.
			if (deviceId is IModuleIdentification)
			{
				if (bIncludeVersion)
					return string.Format("Type={0};DeviceId={1};ModuleId={2};Version={3}", deviceId.Type, deviceId.Id, (deviceId as IModuleIdentification).ModuleId, deviceId.Version);
				else
					return string.Format("Type={0};DeviceId={1};ModuleId={2}", deviceId.Type, deviceId.Id, (deviceId as IModuleIdentification).ModuleId);
			}
			else
			{
				if (bIncludeVersion)
					return string.Format("Type={0};DeviceId={1};Version={2}", deviceId.Type, deviceId.Id, deviceId.Version);
				else
					return string.Format("Type={0};DeviceId={1}", deviceId.Type, deviceId.Id);
			}
		}

		/// <summary>
		/// Sorts the nodes with <see cref="DeviceRepositoryNodeComparer"/>.
		/// </summary>
		public void Sort()
		{
			// Sorts through the base-class overload, passing the shared static COMPARER so every
			// sort in every instance uses the same ordering.
			Sort(null, true, COMPARER);
		}


		/// <summary>
		/// Adds the device nodes.
		/// </summary>
		/// <param name="mos">project</param>
		/// <param name="device">The device.</param>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		public DeviceDescriptionNode[] AddDeviceNodes(IMetaObjectStub mos, IDeviceDescription device, IRepositorySource source, bool bGroupByCategory)
		{
			// A device whose identification is already a key in _deviceNodez gets no new nodes;
			// the call only returns its existing nodes. This keeps a device from being inserted
			// twice.
			if (device == null)
				throw new ArgumentNullException("device");

			if (!_deviceNodez.ContainsKey(device.DeviceIdentification))
			{
				// The list is registered before any node is built, so the identification counts as
				// present even if grouping adds no node, for example when every category is
				// filtered out.
				_deviceNodez[device.DeviceIdentification] = new LList<DeviceDescriptionNode>();


				// parentNodes records each group that already received this device, so two
				// families or categories that resolve to the same node produce only one device
				// node there.
				LList<AbstractDeviceGroupNode> parentNodes = new LList<AbstractDeviceGroupNode>();
				if (!bGroupByCategory)
				{
					DeviceDescriptionNode node = new DeviceDescriptionNode(null, device, source);
					UnderlyingModel.AddRootNode(node);
					_deviceNodez[device.DeviceIdentification].Add(node);
				}
				else
				{
					// The family hierarchy is used only with the vendor-specific structure and a
					// non-empty family list; otherwise bVendorHierarchyDone stays or becomes false
					// and the category hierarchy below is used.
					bool bVendorHierarchyDone = _bVendorSpecificStructure;
					if (bVendorHierarchyDone)
					{
						string[] arrDeviceFamilies = device.DeviceInfo.Families;
						Debug.Assert(arrDeviceFamilies != null);

						if (arrDeviceFamilies.Length == 0)
						{
							bVendorHierarchyDone = false;
						}
						else
						{
							foreach (string stDeviceFamily in arrDeviceFamilies)
							{
								// An unknown family yields null. If the device has a TypeCategory,
								// a subcategory node named after its SubCategory is created at the
								// root instead. Without one, the device node itself becomes a
								// root, and null in parentNodes then blocks a second root node for
								// another unknown family.
								AbstractDeviceGroupNode deviceFamilyNode = GetOrCreateDeviceFamilyNode(stDeviceFamily);
								if (deviceFamilyNode == null && device.DeviceInfo is DeviceInfo && !String.IsNullOrEmpty((device.DeviceInfo as DeviceInfo).TypeCategory))
								{
									//Catagory-Node for obsolate categories, generates Root-Nodes for all categorie-nodes

									string stAlmagamationName = (device.DeviceInfo as DeviceInfo).TypeCategory;
									string stTypeCategory = (device.DeviceInfo as DeviceInfo).SubCategory;
									deviceFamilyNode = GetOrCreateSubCategoryNodeNode(deviceFamilyNode, stTypeCategory);
								}

								if (parentNodes.Contains(deviceFamilyNode))
								{
									continue;
								}

								DeviceDescriptionNode deviceNode = new DeviceDescriptionNode(deviceFamilyNode, device, source);
								parentNodes.Add(deviceFamilyNode);
								_deviceNodez[device.DeviceIdentification].Add(deviceNode);

								if (deviceFamilyNode != null)
								{
									deviceFamilyNode.AddChildNode(deviceNode);
									// RaiseInserted is raised with the child's index after
									// AddChildNode, so listeners see the node at its final
									// position under the group.
									RaiseInserted(new TreeTableModelEventArgs(deviceFamilyNode, deviceFamilyNode.GetIndex(deviceNode), deviceNode));
								}
								else
								{
									UnderlyingModel.AddRootNode(deviceNode);
								}
							}
						}
					}
					if (!bVendorHierarchyDone)
					{
						// An empty category list is replaced by a single -1 so the loop runs once.
						// When the repository returns no category for a number,
						// GetOrCreateDeviceCategoryNode places the device under the miscellaneous
						// node.
						int[] arrDeviceCategorys = device.DeviceInfo.Categories;
						Debug.Assert(arrDeviceCategorys != null);

						if (arrDeviceCategorys.Length == 0)
						{
							arrDeviceCategorys = new int[] { -1 };
						}

						foreach (int nDeviceCategory in arrDeviceCategorys)
						{
							bool bSkip = false;
							AbstractDeviceGroupNode deviceCategoryNode = GetOrCreateDeviceCategoryNode(mos, nDeviceCategory, out bSkip);
							// A category rejected by a category filter, directly or through an
							// ancestor, gets no device node, but the other categories of the
							// device are still tried.
							if (bSkip)
							{
								continue;
							}
							Debug.Assert(deviceCategoryNode != null);
							if (parentNodes.Contains(deviceCategoryNode))
							{
								continue;
							}

							// When a TypeCategory is present the device goes one level deeper,
							// under a subcategory node below the category. parentNodes still
							// records the category itself, not the subcategory.
							if (device.DeviceInfo is DeviceInfo && !String.IsNullOrEmpty((device.DeviceInfo as DeviceInfo).TypeCategory))
							{
								// obsolete subcategory support,generates extract category nodes for all categorie-nodes
								string stAlmagamationName = (device.DeviceInfo as DeviceInfo).TypeCategory;
								string stTypeCategory = (device.DeviceInfo as DeviceInfo).SubCategory;
								deviceCategoryNode = GetOrCreateSubCategoryNodeNode(deviceCategoryNode, stTypeCategory);
							}
							DeviceDescriptionNode deviceNode = new DeviceDescriptionNode(deviceCategoryNode, device, source);
							deviceCategoryNode.AddChildNode(deviceNode);
							parentNodes.Add(deviceCategoryNode);
							_deviceNodez[device.DeviceIdentification].Add(deviceNode);
							RaiseInserted(new TreeTableModelEventArgs(deviceCategoryNode, deviceCategoryNode.GetIndex(deviceNode), deviceNode));
						}
					}
				}
			}
			// The returned array comes from GetDeviceNodes, so it is a copy of the stored list, or
			// null if no list exists.
			return GetDeviceNodes(device.DeviceIdentification);
		}

		/// <summary>
		/// Gets the device nodes.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>device or null if none</returns>
		public DeviceDescriptionNode[] GetDeviceNodes(IDeviceIdentification device)
		{
			LList<DeviceDescriptionNode> list;
			// The exact key lookup is tried first. The scans below only run when it finds no list,
			// and each scan costs time proportional to the number of devices.
			_deviceNodez.TryGetValue(device, out list);
			if (list == null)
			{
				try
				{
					// A version of "*" selects the identification with the greatest version
					// among the same Type and Id. Versions are compared numerically when both
					// parse, otherwise as strings with CompareTo.
					if (device.Version == "*")
					{
						IDeviceIdentification newest = null;
						foreach (KeyValuePair<IDeviceIdentification, LList<DeviceDescriptionNode>> key in _deviceNodez)
						{
							IDeviceIdentification id = key.Key;
							if (id.Type == device.Type && id.Id == device.Id)
	                        {
	                            // Module identifications count as the same device only when their
	                            // ModuleIds are equal as well; otherwise the entry is passed over.
	                            if(!(device is IModuleIdentification && id is IModuleIdentification && ((device as IModuleIdentification).ModuleId != (id as IModuleIdentification).ModuleId)))
	                                if (newest == null || DeviceIdentificationComparer.CompareVersions(newest.Version, id.Version) < 0)
								    {
									    newest = id;
									    _deviceNodez.TryGetValue(id, out list);
								    }
	                        }
						}
					}
					else
					{
						//Name Matching
						foreach (KeyValuePair<IDeviceIdentification, LList<DeviceDescriptionNode>> key in _deviceNodez)
						{
							IDeviceIdentification id = key.Key;
							if (id.Equals(device))
							{
								_deviceNodez.TryGetValue(id, out list);
							}
						}
					}
				}
				catch
				{
					//Device Invalid, Name problem
				}
			}


			if (list != null)
			{
				// The nodes are copied into a new array, so callers can neither add nor remove
				// entries in the stored list.
				DeviceDescriptionNode[] ret = new DeviceDescriptionNode[list.Count];
				list.CopyTo(ret);
				return ret;
			}
			return null;
		}

		/// <summary>
		/// Gets the device category node.
		/// </summary>
		/// <param name="deviceCategory">The device category.</param>
		/// <returns></returns>
		public AbstractDeviceGroupNode GetDeviceCategoryNode(IDeviceCategory deviceCategory)
		{
			// Looks in the defined-category map first, then in the subcategory map by the
			// category's Name. A null category returns the miscellaneous node, which is null until
			// some device has been placed there.
			if (deviceCategory != null)
			{
				AbstractDeviceGroupNode o;
				if (_deviceTypeNodes.TryGetValue(deviceCategory, out o))
					return o;
				if (_deviceSubCategoryNodes.TryGetValue(deviceCategory.Name, out o))
					return o;
				else
					return null;
			}
			else
			{
				return _miscellaneousDeviceCategoryNode;
			}
		}

		public void RemoveDeviceNodes(IDeviceIdentification device)
		{
			// The nodes are resolved through GetDeviceNodes, so the same fallback lookups apply,
			// but only the key equal to device is removed from _deviceNodez at the end.
			DeviceDescriptionNode[] list = GetDeviceNodes(device);
			if (list == null)
				return;
			foreach (DeviceDescriptionNode node in list)
			{
				// Root device nodes, from flat lists or unknown families, are removed from the
				// root list; nested ones are detached from their group.
				if (node.Parent == null)
				{
					UnderlyingModel.RemoveRootNode(node);
				}
				else
				{
					AbstractDeviceGroupNode p = node.ParentNode;
					// The index is read before removal, because afterwards the node is no longer
					// in the group and the removal event needs its former position.
					int i = p.GetIndex(node);
					p.RemoveChildNode(node);
					RaiseRemoved(new TreeTableModelEventArgs(p, i, node));
					RemoveGroupNodeIfEmpty(p);
				}
			}
			_deviceNodez.Remove(device);
		}





		/// <summary>
		/// Removes a group that has no children and repeats for each ancestor that becomes empty in
		/// turn, stopping at the first one that still has children or at the root. Each removed
		/// group is also dropped from its lookup map, so a later GetOrCreate call builds a fresh
		/// one.
		/// </summary>
		private void RemoveGroupNodeIfEmpty(AbstractDeviceGroupNode node)
		{
			if (node.HasChildren)
				return;

			// The miscellaneous node is always a root; clearing the field lets
			// GetOrCreateMiscellaneousDeviceCategoryNode recreate it later.
			if (node is MiscellaneousDeviceCategoryNode)
			{
				Debug.Assert(node == _miscellaneousDeviceCategoryNode);
				_miscellaneousDeviceCategoryNode = null;
				UnderlyingModel.RemoveRootNode(node);
				return;
			}

			Debug.Assert(node.Parent == null || node.Parent is AbstractDeviceGroupNode);

			AbstractDeviceGroupNode parent = (AbstractDeviceGroupNode)node.Parent;
			if (parent == null)
			{
				UnderlyingModel.RemoveRootNode(node);
			}
			else
			{
				int i = parent.GetIndex(node);
				parent.RemoveChildNode(node);
				RaiseRemoved(new TreeTableModelEventArgs(parent, i, node));
				// Recursion walks upward, so removing the last device of a deeply nested category
				// can remove the whole chain of empty ancestors.
				RemoveGroupNodeIfEmpty(parent);
			}

			if (node is DeviceFamilyNode)
			{
				_deviceFamilyNodes.Remove(((DeviceFamilyNode)node).DeviceFamily);
			}
			else if (node is DefinedDeviceCategoryNode)
			{
				_deviceTypeNodes.Remove(((DefinedDeviceCategoryNode)node).DeviceCategory);
			}
			else if (node is SubCategoryNode)
			{
				// The key is the SubCategory string the node was created with, the same key
				// GetOrCreateSubCategoryNodeNode used.
				_deviceSubCategoryNodes.Remove(((SubCategoryNode)node).SubCategory);
			}
			else
			{
				Debug.Fail("Unhandled group node " + node.GetType().FullName);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Resolves a numeric category and runs it through the category filters, discarding their
		/// out value; a match sets bSkip and returns null. Ancestors are created first through the
		/// Guid overload. If any ancestor is rejected, bSkip propagates and no node is created for
		/// this category, so the device is hidden. The parent chain ends at a category whose
		/// ParentDeviceCategory is Guid.Empty.
		/// </summary>
		private AbstractDeviceGroupNode GetOrCreateDeviceCategoryNode(IMetaObjectStub mos, int nDeviceCategory, out bool bSkip)
		{
			IDeviceCategory deviceCategory = APEnvironment.DeviceRepository.GetDeviceCategory(nDeviceCategory);
			bSkip = false;

			if (deviceCategory != null)
			{
				// The category itself goes through the category filters too, as its ancestors do in
				// the Guid overload; a rejected category hides the device under it.
				if (mos != null && _categoryfactories.Any(factory => factory.Match(mos, TypeGuidAttribute.FromObject(deviceCategory).Guid, out _, _addDeviceContext)))
				{
					bSkip = true;
					return null;
				}
				if (!_deviceTypeNodes.ContainsKey(deviceCategory))
				{
					AbstractDeviceGroupNode parentNode = (deviceCategory.ParentDeviceCategory != Guid.Empty) ? GetOrCreateDeviceCategoryNode(mos, deviceCategory.ParentDeviceCategory, out bSkip) : null;
					if (bSkip)
						return null;

					AbstractDeviceGroupNode deviceCategoryNode = new DefinedDeviceCategoryNode(parentNode, deviceCategory);
					if (parentNode != null)
					{
						parentNode.AddChildNode(deviceCategoryNode);
						RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(deviceCategoryNode), deviceCategoryNode));
					}
					else
					{
						UnderlyingModel.AddRootNode(deviceCategoryNode);
					}

					_deviceTypeNodes[deviceCategory] = deviceCategoryNode;
				}

				// Existing nodes are reused, so several devices in one category share a single
				// group node.
				return _deviceTypeNodes[deviceCategory];
			}
			else
			{
				// An unknown category number falls back to the miscellaneous node, and bSkip stays
				// false.
				return GetOrCreateMiscellaneousDeviceCategoryNode();
			}
		}

		/// <summary>
		/// Gets the or create device category node.
		/// </summary>
		/// <param name="mos">The mos.</param>
		/// <param name="typeGuid">The type GUID.</param>
		/// <returns></returns>
		private AbstractDeviceGroupNode GetOrCreateDeviceCategoryNode(IMetaObjectStub mos, Guid typeGuid, out bool bSkip)
		{
			// Guid variant used for ancestor categories. Filters run before the lookup, so a
			// rejected ancestor creates no node at all. If no factory matches, bSkip keeps the out
			// value of the last factory checked, and the callers treat a true value as a skip.
			bSkip = false;
			if (_categoryfactories.Any() && mos != null)
			{
				foreach (IDeviceCategoryFilterFactory factory in _categoryfactories)
				{
					if (factory.Match(mos, typeGuid, out bSkip, _addDeviceContext))
					{
						bSkip = true;
						return null;
					}
				}
			}
			
			IDeviceCategory deviceCategory = APEnvironment.DeviceRepository.GetDeviceCategory(typeGuid);
			if (deviceCategory != null)
			{
				if (!_deviceTypeNodes.ContainsKey(deviceCategory))
				{
					// The parent call overwrites bSkip, so only the ancestor's result decides
					// whether this category is skipped from here on.
					AbstractDeviceGroupNode parentNode = (deviceCategory.ParentDeviceCategory != Guid.Empty) ? GetOrCreateDeviceCategoryNode(mos, deviceCategory.ParentDeviceCategory, out bSkip) : null;
					if (bSkip)
						return null;
					AbstractDeviceGroupNode deviceCategoryNode = new DefinedDeviceCategoryNode(parentNode, deviceCategory);
					if (parentNode != null)
					{
						parentNode.AddChildNode(deviceCategoryNode);
						RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(deviceCategoryNode), deviceCategoryNode));
					}
					else
					{
						UnderlyingModel.AddRootNode(deviceCategoryNode);
					}

					_deviceTypeNodes[deviceCategory] = deviceCategoryNode;
				}

				return _deviceTypeNodes[deviceCategory];
			}
			else
			{
				// An unknown Guid also ends at the miscellaneous node, so a category whose parent
				// Guid is unknown becomes a child of the miscellaneous group.
				return GetOrCreateMiscellaneousDeviceCategoryNode();
			}
		}

		/// <summary>
		/// Gets the or create device family node.
		/// </summary>
		/// <param name="stDeviceFamily">The device family.</param>
		/// <returns></returns>
		private AbstractDeviceGroupNode GetOrCreateDeviceFamilyNode(string stDeviceFamily)
		{
			// Resolves a family by name and creates its ancestor families first, walking
			// ParentFamily names. An unknown parent name makes the family a root. Returns null for
			// an unknown family, and AddDeviceNodes handles that case.
			IDeviceFamily deviceFamily = APEnvironment.DeviceRepository.GetDeviceFamily(stDeviceFamily);
			if (deviceFamily != null)
			{
				if (!_deviceFamilyNodes.ContainsKey(deviceFamily))
				{
					AbstractDeviceGroupNode parentNode = (deviceFamily.ParentFamily != null) ? GetOrCreateDeviceFamilyNode(deviceFamily.ParentFamily) : null;
					AbstractDeviceGroupNode deviceFamilyNode = new DeviceFamilyNode(parentNode, deviceFamily);
					if (parentNode != null)
					{
						parentNode.AddChildNode(deviceFamilyNode);
						RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(deviceFamilyNode), deviceFamilyNode));
					}
					else
					{
						UnderlyingModel.AddRootNode(deviceFamilyNode);
					}

					_deviceFamilyNodes[deviceFamily] = deviceFamilyNode;
				}

				return _deviceFamilyNodes[deviceFamily];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Subcategory nodes are keyed by name alone. A later call with the same name but another
		/// parent returns the node created first, under its first parent.
		/// </summary>
		private AbstractDeviceGroupNode GetOrCreateSubCategoryNodeNode(AbstractDeviceGroupNode parentNode, string stTypeCategory)
		{
			if (!_deviceSubCategoryNodes.ContainsKey(stTypeCategory))
			{
				AbstractDeviceGroupNode subCategoryNode = new SubCategoryNode(parentNode, stTypeCategory);
				if (parentNode != null)
				{
					parentNode.AddChildNode(subCategoryNode);
					RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(subCategoryNode), subCategoryNode));
				}
				else
				{
					UnderlyingModel.AddRootNode(subCategoryNode);
				}

				_deviceSubCategoryNodes[stTypeCategory] = subCategoryNode;
			}

			return _deviceSubCategoryNodes[stTypeCategory];
		}

		#endregion




        #region Properties

        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The datasource.</value>
        public IRepositorySource Source
		{
			// Read-only; changing the source requires a new model, since Refill uses the value
			// fixed at construction.
			get { return _source; }
		}

		/// <summary>
		/// Gets whether shadow devices are excluded
		/// </summary>
		public bool ExcludeShadowedDevices
		{
			get { return _bExcludeShadowedDevices; }
		}

		/// <summary>
		/// Gets the vendor.
		/// </summary>
		/// <value>The vendor.</value>
		public string Vendor
		{
			get { return _stVendor; }
		}

		/// <summary>
		/// Gets the additional.
		/// </summary>
		/// <value>The filter.</value>
		public IDeviceCatalogueFilter Filter
		{
			get { return _filter; }
		}

		/// <summary>
		/// Gets the search Filter.
		/// </summary>
		/// <value>The filter.</value>
		public string SearchText
		{
			// Setting the text does not refilter the tree; the new text is used for filtering only
			// from the next Refill, though the renderers read it at once through their delegates.
			get { return _stSearchText; }
			set { _stSearchText = value; }
		}

		/// <summary>
		/// Gets whether vendor specific structure should be displayed, otherwise the old generic structure is displayed.
		/// </summary>
		/// <value>The vendor specific structure.</value>
		public bool VendorSpecificStructure
		{
			// Decides only whether AddDeviceNodes tries families before categories; a device with
			// no families still falls back to categories.
			get { return _bVendorSpecificStructure; }
		}

        #endregion

        #region Private members

        /// <summary>
        /// Shared instance of DeviceRepositoryNodeComparer used for sorting.
        /// </summary>
        private static readonly DeviceRepositoryNodeComparer COMPARER = new DeviceRepositoryNodeComparer();

        /// <summary>
        /// Name column index. 
        /// </summary>
        public static readonly int COLIDX_NAME = 0;
        /// <summary>
        /// Vendor column index. 
        /// </summary>
        public static readonly int COLIDX_VENDOR = 1;
        /// <summary>
        /// Version column index. 
        /// </summary>
        public static readonly int COLIDX_VERSION = 2;
        /// <summary>
        /// Description column index. 
        /// </summary>
        public static readonly int COLIDX_DESCRIPTION = 3;
        /// <summary>
        /// Source column index. 
        /// </summary>
        public static readonly int COLIDX_SOURCE = 4;

        /// <summary>
        /// default icon of a device node.
        /// </summary>
        public static readonly System.Drawing.Icon DEFAULT_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");

        /// <summary>
        /// safety icon of a device node.
        /// </summary>
        public static readonly System.Drawing.Icon DEFAULT_SAFETY_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.Safety_Small.ico");

        /// <summary>
        /// safetyIO icon of a device node.
        /// </summary>
        public static readonly System.Drawing.Icon DEFAULT_SAFETYIO_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.SafetyIos_Small.ico");

        /// <summary>
        /// warning overlay icon of a device node.
        /// </summary>
        public static readonly System.Drawing.Icon WARNING_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), "PELTELOR.ElreVia.DeviceRepository.Images.InfoWarning.ico");

        /// <summary>
        /// collapsed folder icon.
        /// </summary>
        public static readonly System.Drawing.Icon FOLDER_ICON = APEnvironment.FirstCommonIconsProviderOrNull.GetIcon(CommonIconNames.FOLDER_SMALL);

		/// <summary>
		/// Pairs a device with the source it was read from, null in the merged repository view. It
		/// caches the parsed version so FilterNewestVersions can compare versions without parsing
		/// them again.
		/// </summary>
		private class DevicePlusSource
		{
			public readonly IDeviceDescription Device;
			public readonly IRepositorySource Source;
			public readonly Version Version;

			public DevicePlusSource(IDeviceDescription device, IRepositorySource source)
			{
				Device = device;
				Source = source;
				// ParseVersion can return null; FilterNewestVersions only compares entries whose
				// version parsed.
				Version = DeviceIdentification.ParseVersion(device.DeviceIdentification.Version);
			}
		}

        private IRepositorySource _source;
        private bool _bExcludeShadowedDevices;
        private string _stVendor;
        private IDeviceCatalogueFilter _filter;
        private IDeviceIdentification _context;
        private IDeviceIdentification _versionMatch;
        private IDeviceIdentification[] _alAllowOnlyDevices;
        private bool _bVendorSpecificStructure;
        /// <summary>
        /// Both factory fields start as empty lists and are replaced only outside the repository
        /// dialog, so Any() is false whenever the constructor skips them.
        /// </summary>
        private IEnumerable<IDeviceCatalogueFactory> _factories= new List<IDeviceCatalogueFactory>();
        private IEnumerable<IDeviceCategoryFilterFactory> _categoryfactories = new List<IDeviceCategoryFilterFactory>();
        private AddDeviceContext _addDeviceContext;
        /// <summary>
        /// Starts empty rather than null, so the search filter in Refill is off until text is set.
        /// </summary>
        private string _stSearchText = string.Empty;
        
        /// <summary>
        /// Maps each defined category to its group node; filled by both
        /// GetOrCreateDeviceCategoryNode overloads, and read by GetDeviceCategoryNode.
        /// </summary>
        private LDictionary<IDeviceCategory, AbstractDeviceGroupNode> _deviceTypeNodes = new LDictionary<IDeviceCategory, AbstractDeviceGroupNode>();
        /// <summary>
        /// IDeviceFamily -> Node
        /// </summary>
        private LDictionary<IDeviceFamily, AbstractDeviceGroupNode> _deviceFamilyNodes = new LDictionary<IDeviceFamily, AbstractDeviceGroupNode>();
        /// <summary>
        /// Subcategory -> Node
        /// </summary>
        private LDictionary<string, AbstractDeviceGroupNode> _deviceSubCategoryNodes = new LDictionary<string, AbstractDeviceGroupNode>();


        /// <summary>
        /// Lazily created holder for devices whose category is unknown; null when no such device is
        /// in the tree.
        /// </summary>
        private MiscellaneousDeviceCategoryNode _miscellaneousDeviceCategoryNode;
		/// <summary>
		/// Device identification -> device nodes
		/// </summary>
		private LDictionary<IDeviceIdentification, LList<DeviceDescriptionNode>> _deviceNodez = new LDictionary<IDeviceIdentification, LList<DeviceDescriptionNode>>();
        #endregion
    }
}
