/*
 * Keeps a selection of data source items as a tree under one root item (_sentinel), plus a
 * hashtable from item path to item that is built after deserialization or on first use. Adding an
 * item copies it and any missing ancestors into the tree, then lets extension providers named in
 * item attributes contribute further items. Removing an item first applies the providers' removal
 * lists, then detaches the item and prunes ancestors left without children. UpdateDutsGuids
 * rebuilds the stored type list from the application's compile context, or reuses the stored list
 * when there is none, and creates DUTs and enums from it. The class passes itself to the code and
 * language model generators and serves them compile names, GUIDs and new items.
 */
namespace PELTELOR.ElreVia.DataSourceObject
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Xml;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.DataSourceObject.CodeGeneration;
	using PELTELOR.ElreVia.DataSourceObject.Obsolete;
    using PELTELOR.ElreVia.ApplicationObject;

    #endregion

	[TypeGuid("{18A10AA5-A282-4656-8236-43BD90BD0E8D}")][StorageVersionAttribute("3.3.0.0")]
	public class DataSourceSelection : GenericObject2, IDataSourceSelection3, IDataSourceSelection2, IDataSourceSelection, IDataSource, ICompileNameInfoProvider, IDataSourceItemFactory, IStructuredLanguageModelContentProvider
	{
		#region Constructor

		public DataSourceSelection()
		{
		}

		#endregion

		#region IDataSourceSelection implementation

		/// <summary>
		/// Holds the type list that UpdateDutsGuids last built, or the list restored from storage
		/// under "DataTypes"; only this assembly can replace it.
		/// </summary>
		public ArrayList DataTypes
		{
			get { return _alTypes; }
			internal set { _alTypes = value; }
		}

		/// <summary>
		/// An item without a parent is ignored entirely. Extensions run only when the first root
		/// child has a compile context, that is, when the application has been built.
		/// </summary>
		public void AddItem(IDataSourceItem item, IDataSourceItem originallyInsertedItem)
		{
			if (item.Parent != null)
			{
				// Create the path-to-item table, first use of the DataSource object.
				if (_pathToItem.Count == 0)
				{
					CreatePathToItemTable();
				}
				AddItemToParent(item.Parent, item);
				IDataSourceItem itemNewlyAddedCompleteSymbol, insertedChildOfSelectionTreeItem;
				// The lookup returns the selection's own copy, or the item that was already stored
				// at that path, so extension attributes are read from the selection's tree.
				itemNewlyAddedCompleteSymbol = (IDataSourceItem)_pathToItem[item.Path];
                insertedChildOfSelectionTreeItem = itemNewlyAddedCompleteSymbol; 

                // Cleared before any lookup so that CreateInstance never works with the walk info
                // of an older compile context; it stays null when there is no build.
                _walkInfo2 = null;

                // The first child of the root is taken as the application entry.
                NamespacePathItem entryApp = (NamespacePathItem)_sentinel.GetChild(0);
                
                ICompileContext ccAppl = APEnvironment.LanguageModelMgr.GetCompileContext(entryApp.Guid);
                if (ccAppl != null)
                {
                    _walkInfo2 = CreateWalkInfo(ccAppl, entryApp.Guid);

                    // process extensions.
                    ICollection<DataSourceItemGuidBundle> guids = GetDataSourceExtensionProviderGuids(insertedChildOfSelectionTreeItem, _metaObject.ProjectHandle);

                    foreach (DataSourceItemGuidBundle bundle in guids)
                    {
                        IDataSourceExtensionProvider ip = APEnvironment.TryCreateDataSourceExtensionProvider(bundle.Guid);

                        if (ip != null)
                        {
                            {
                                // Providers that also implement the second interface are
                                // initialized with the project handle before they are asked for
                                // items.
                                IDataSourceExtensionProvider2 ipEx = ip as IDataSourceExtensionProvider2;
                                if (ipEx != null)
                                {
                                    ipEx.Initialize(_metaObject.ProjectHandle);
                                }
                            }

                            // This object is passed twice, and the originally inserted item is
                            // passed through. Returned items are only registered in the path
                            // table, without their children.
                            ICollection<IDataSourceItem> itemsExt = ip.GetExtensionToAdd(ccAppl, bundle.ApplicationDataSourceItem, this, this, originallyInsertedItem);
                            foreach (IDataSourceItem item2re in itemsExt)
                            {
                                AddItemToTable(item2re, false);
                            }
                        }
                        else
                        {
                            // A provider GUID that yields no provider is reported as a compiler
                            // error, and the remaining bundles are still processed.
                            ErrorProcessing(String.Format(Strings.NoDataSourceExtensionProvider, bundle.Guid));
                        }
                    }
                }
			}
		}

		public void AddItem(IDataSourceItem item)
		{
			AddItem(item, null);
		}

		/// <summary>
		/// Paths that are not in the selection change nothing except the empty-table check at the
		/// end. Extension items are removed before the item itself, so providers still see the item
		/// in place.
		/// </summary>
		public void RemoveItem(IDataSourceItem item)
		{
			// Create the path-to-item table, first use of the DataSource object.
			if (_pathToItem.Count == 0)
			{
				CreatePathToItemTable();
			}
			IDataSourceItem itemPresent = (IDataSourceItem)_pathToItem[item.Path];
			if (itemPresent != null)
			{
				// process extensions.
                ICollection<DataSourceItemGuidBundle> guids = GetDataSourceExtensionProviderGuids(itemPresent, _metaObject.ProjectHandle);

                foreach (DataSourceItemGuidBundle bundle in guids)
                {
                    IDataSourceExtensionProvider ip = APEnvironment.TryCreateDataSourceExtensionProvider(bundle.Guid);

                    if (ip != null)
                    {
                        {
                            IDataSourceExtensionProvider2 ipEx = ip as IDataSourceExtensionProvider2;
                            if (ipEx != null)
                            {
                                ipEx.Initialize(_metaObject.ProjectHandle);
                            }
                        }

                        ICollection<IDataSourceItem> itemsExt = ip.GetExtensionToRemove(bundle.ApplicationDataSourceItem);
                        foreach (IDataSourceItem item2re in itemsExt)
                        {
                            IDataSourceItem itemParent = item2re.Parent;
                            if (itemParent != null) // may have already be deleted as an extended item 
                            {
                                // Each extension item leaves the table with its whole subtree,
                                // then the parent is pruned upward if it has no children left.
                                RemoveItemFromTable(item2re, true);
                                itemParent.RemoveItem(item2re);
                                if (itemParent.ChildCount == 0)
                                {
                                    RemoveItemFromParent(itemParent.Parent, itemParent);
                                }
                            }
                        }
                    }
                    else
                    {
                        ErrorProcessing(String.Format(Strings.NoDataSourceExtensionProvider, bundle.Guid));
                    }
                }

                // remove the item
				IDataSourceItem itemPresentParent = itemPresent.Parent;
				// A normal item is detached, and its ancestors are removed in turn while they have
				// no children left.
				if (itemPresentParent != null)
				{
					RemoveItemFromTable(itemPresent, true);
					itemPresentParent.RemoveItem(itemPresent);
					if (itemPresentParent.ChildCount == 0)
					{
						RemoveItemFromParent(itemPresentParent.Parent, itemPresentParent);
					}
				}
				else
				{
					// The parentless root is never detached. Instead each of its children is
					// removed through this same method.
					IDataSourceItem[] items = itemPresent.GetItems();
					foreach (IDataSourceItem itemi in items)
					{
						RemoveItem(itemi);
					}
				}
			}

			// Once the table is empty, the root's children are cleared and only the root is
			// re-registered. Later calls therefore find a non-empty table and skip the rebuild.
			if (_pathToItem.Count == 0 && _sentinel != null)
			{
				_sentinel.RemoveAllItems();
				AddItemToTable(_sentinel, false);
			}
		}

		/// <summary>
		/// Only items[0] seeds the provider database, and the error list may be null through the
		/// shorter overload. Every selected item from the root down is then checked. Without items
		/// or without a root, the types are regenerated instead.
		/// </summary>
		public void UpdateItems(IDataSourceItem[] items, List<string> lstErrors)
		{
			if (items != null && items.Length != 0 && _sentinel != null)
			{
				DataSourceProviderDatabase database = new DataSourceProviderDatabase(items[0], lstErrors);
				List<KeyValuePair<IDataSourceItem, IDataSourceItem>> lstToReplace = new List<KeyValuePair<IDataSourceItem, IDataSourceItem>>();
				CheckSelection(database, _sentinel, lstToReplace);
			}
			else
			{
				UpdateDutsGuids();
			}
		}

		public void UpdateItems(IDataSourceItem[] items)
		{
            UpdateItems(items, null);
        }

		/// <summary>
		/// Returns null for an unknown path, because the Hashtable indexer yields null for a
		/// missing key. Keys are compared exactly, case included.
		/// </summary>
		public IDataSourceItem FindItemByPath(String stPath)
		{
			// Create the path-to-item table, first use of the DataSource object.
			if (_pathToItem.Count == 0)
			{
				CreatePathToItemTable();
			}
			return (IDataSourceItem)_pathToItem[stPath];
		}

		/// <summary>
		/// Each root child except the symbol type root gives one variable. Its type is the item's
		/// own type for variables, or else a second-level function block name built from this
		/// object's name and the item name. Both arrays therefore always have equal length. Without
		/// a root or its children, the method returns false and leaves the outputs null and
		/// Guid.Empty.
		/// </summary>
		public bool GetGlobalVarEntries(out string stGvl, out Guid gvlGuid, out string[] stVariables, out string[] stTypes)
		{
			Debug.Assert(_metaObject != null);

			stGvl = null;
			stVariables = null;
			stTypes = null;
			gvlGuid = Guid.Empty;

			if (_sentinel != null && _sentinel.ChildCount > 0)
			{
				IDataSourceItem[] items = _sentinel.GetItems();
				ArrayList alVars = new ArrayList();
				ArrayList alTypes = new ArrayList();
				foreach (IDataSourceItem item in items)
				{
					if (!(item is SymbolTypeRootDataSourceItem))
					{
						alVars.Add(item.Name);
						if (item is IVariableDataSourceItem)
						{
							alTypes.Add(item.Type);
						}
						else
						{
							alTypes.Add(Common.Get2ndLevelFunctionBlockName(_metaObject.Name, item.Name, false));
						}
					}
				}
				stGvl = _sentinel.Name;
				gvlGuid = _lmGuids[Names.GvlGuidKey];
				stVariables = new string[alVars.Count];
				stTypes = new string[alTypes.Count];
				alVars.CopyTo(stVariables);
				alTypes.CopyTo(stTypes);
				return true;
			}
			return false;
		}

		#endregion

		#region ICompileNameInfoProvider Implementation

		/// <summary>
		/// Must be set before adding items, updating types or asking for names, since those paths
		/// read the project handle and object name from it.
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		#endregion

		#region IDataSource Implementation

		/// <summary>
		/// Get all items.
		/// </summary>
		/// <param name="bStructuredView">bStructuredView == FALSE - means that the items will be displayed 
		/// in a listview (no structure), 
		/// where the name in the listview is built as "object.attribute1.attribute2[Type]"</param>
		/// <returns></returns>
		public IDataSourceItem[] GetItems(bool bStructuredView)
		{
			// The structured view returns the root itself. The flat view returns only the leaves,
			// for example root > App > Sig > {a, b} gives [a, b].
			if ((_sentinel != null) && (_sentinel.ChildCount > 0))
			{
				if (bStructuredView)
				{
					return new IDataSourceItem[] { _sentinel };
				}

				// The leaves are gathered under a new container item named like the root, with an
				// empty GUID.
				IDataSourceItem entries = new NamespacePathItem(_sentinel.Name, _sentinel.QualifiedName, Guid.Empty);
				foreach (IDataSourceItem item in _sentinel.GetItems())
				{
					CollectVariableItems(entries, item);
				}
				return entries.GetItems();
			}
			// An empty array is returned when nothing is selected.
			return new IDataSourceItem[] { };
		}

		#endregion

		#region Language model snippet

		/// <summary>
		/// Parent links are refreshed only when the root is a namespace item with children. The
		/// generator's result is returned.
		/// </summary>
		public bool AddLanguageModelSnippet(XmlWriter xmlwriter)
		{
			// remember parent items.
			if (_sentinel != null && _sentinel.ChildCount > 0 && _sentinel is NamespacePathItem)
			{
				UpdateParentLinks(_sentinel);
			}
			DataSourceSelectionCodeGeneration_Textual generator = new DataSourceSelectionCodeGeneration_Textual(this, xmlwriter);
			return generator.Generate();

		}

		#endregion

		#region IStructuredLanguageModelContentProvider Members

		/// <summary>
		/// Both arguments are required. The builder is wrapped in a helper and container that the
		/// generator works with.
		/// </summary>
		public void AddLanguageModelContent(ILanguageModel languageModel, ILanguageModelBuilder3 lmBuilder)
		{
			if (languageModel == null)
			{
				throw new ArgumentNullException("languageModel");
			}
			if (lmBuilder == null)
			{
				throw new ArgumentNullException("lmBuilder");
			}

			SelectionLanguageModel generator = new SelectionLanguageModel(this, new LanguageModelContainer(languageModel, new LanguageModelHelper(lmBuilder)));
			generator.Generate();
		}

		#endregion

		#region IDataSourceSelection3 Members

		internal IDataSourceItem _Sentinel
		{
			get { return _sentinel; }
		}

        #endregion

		#region Private methods

		/// <summary>
		/// Clears the Invalid mark in every case. An updateable item of the same runtime type is
		/// updated in place. One of a different type is queued, paired with a duplicate of the
		/// provider item, for the caller to swap. Items that are not updateable only lose the mark.
		/// </summary>
		private void RefreshItem(IDataSourceItem selectionItem, IDataSourceItem providerItem, List<KeyValuePair<IDataSourceItem, IDataSourceItem>> lstToReplace)
		{
			if (selectionItem.HasAttribute(DataSourceItemAttributes.Invalid))
			{
				selectionItem.RemoveAttribute(DataSourceItemAttributes.Invalid);
			}
			if (selectionItem is ICompilerelevantUpdateable)
			{
				if (selectionItem.GetType() == providerItem.GetType())
				{
					(selectionItem as ICompilerelevantUpdateable).Update(providerItem);
				}
				else
				{
					Debug.Assert(lstToReplace != null, "lstToReplace != null");
					// move replacement to after-the-loop to fail-safe the enumeration over the children
					lstToReplace.Add(new KeyValuePair<IDataSourceItem, IDataSourceItem>(selectionItem, providerItem.Duplicate()));
				}
			}
		}

		/// <summary>
		/// An exact path-and-type match refreshes the item. Otherwise a path-only match refreshes
		/// it only when both items are variable path items, after copying the reference's type and
		/// base type. Anything else is marked Invalid with an empty value. Example: a selected x
		/// typed INT whose database entry is DINT gets DINT if both are variable items, and is
		/// marked Invalid if not.
		/// </summary>
		private void CheckSelection(DataSourceProviderDatabase database, IDataSourceItem item, List<KeyValuePair<IDataSourceItem, IDataSourceItem>> lstToReplace)
		{
			// Check complete path.
			IDataSourceItem dsiReference;
			if (database.TryGetByPathType(item.Path, item.Type, out dsiReference))
			{
				RefreshItem(item, dsiReference, lstToReplace);
			}
			else
			{
				bool bAllInfoSet = true;

				IDataSourceItem dsiReferenceByPath;
				if (database.TryGetByPath(item.Path, out dsiReferenceByPath))
				{
					var varItem = item as VariablePathItemBase;
					var varItemRef = dsiReferenceByPath as VariablePathItemBase;
					if ((varItem != null) && (varItemRef != null))
					{
                        varItem.SetTypes(varItemRef.Type, varItemRef.BaseType);
						RefreshItem(item, dsiReferenceByPath, lstToReplace);
						bAllInfoSet = false;
					}
				}
				if (bAllInfoSet)
				{
					item.AddAttribute(DataSourceItemAttributes.Invalid, String.Empty);
				}
			}

			// Each child gets its own replacement list, which is applied to this item after the
			// child's check. Replacements happen only when this item is a DataSourceItemBase.
			foreach (IDataSourceItem child in item.GetItems())
			{
				List<KeyValuePair<IDataSourceItem, IDataSourceItem>> lstToReplace2 = new List<KeyValuePair<IDataSourceItem, IDataSourceItem>>();

				CheckSelection(database, child, lstToReplace2);

				foreach (KeyValuePair<IDataSourceItem, IDataSourceItem> pair in lstToReplace2)
				{
					DataSourceItemBase itemB = item as DataSourceItemBase;
					if (itemB != null)
					{
						itemB.RemoveItem(pair.Key);
						itemB.AddItem(pair.Value);
					}
				}
			}
		}

		/// <summary>
		/// An invalid item that has a parent is detached with its subtree, and its children are not
		/// visited. The path table is not touched here.
		/// </summary>
		public void RemoveInvalidItems(IDataSourceItem item)
		{
			if (item.HasAttribute(DataSourceItemAttributes.Invalid) && item.Parent != null)
			{
				item.Parent.RemoveItem(item);
			}
			else
			{
				foreach (IDataSourceItem child in item.GetItems())
				{
					RemoveInvalidItems(child);
				}
			}
		}

		/// <summary>
		/// Items without children are leaves and are added to the container; every other item only
		/// passes its children down.
		/// </summary>
		private void CollectVariableItems(IDataSourceItem parent, IDataSourceItem item)
		{
			if (item.ChildCount == 0)
			{
				parent.AddItem(item);
			}
			else
			{
				foreach (IDataSourceItem child in item.GetItems())
				{
					CollectVariableItems(parent, child);
				}
			}
		}

		/// <summary>
		/// Refreshes parent links from the root, then rebuilds the types.
		/// </summary>
		private void UpdateAfterChanges()
		{
			// Update the parent links.
			UpdateParentLinks(_sentinel);

			UpdateDutsGuids();
		}

		/// <summary>
		/// Sets each child's Parent to the item that holds it, depth first, so that parent walks
		/// such as GetApplicationDataSourceItem follow the current tree.
		/// </summary>
		private void UpdateParentLinks(IDataSourceItem item)
		{
			if (item.ChildCount > 0)
			{
				foreach (IDataSourceItem child in item.GetItems())
				{
					child.Parent = item;
					UpdateParentLinks(child);
				}
			}
		}

		/// <summary>
		/// Runs only when the root has children and its first child is a namespace item, which is
		/// taken as the application entry.
		/// </summary>
		private void UpdateDutsGuids()
		{
			if (_sentinel != null && _sentinel.ChildCount > 0)
			{
				UpdateParentLinks(_sentinel);

				if (!(_sentinel.GetChild(0) is NamespacePathItem))
				{
					return;
				}

				NamespacePathItem entryApp = (NamespacePathItem)_sentinel.GetChild(0);

				// The second root child is taken as the symbol type root. It is detached while the
				// types are rebuilt and added back afterwards.
				SymbolTypeRootDataSourceItem symbolTypesItem = (SymbolTypeRootDataSourceItem)_sentinel.GetChild(1);
				if (symbolTypesItem != null)
				{
					_sentinel.RemoveItem(symbolTypesItem);
				}

				ICompileContext ccAppl = APEnvironment.LanguageModelMgr.GetCompileContext(entryApp.Guid);
				// With neither a build nor stored types there is nothing to generate from, and the
				// types item is put back as it was.
				if (ccAppl == null && _alTypes == null)
				{
					if (symbolTypesItem != null)
					{
						_sentinel.AddItem(symbolTypesItem);
					}
					return;
				}

				// Collects types keyed by variable name. With a build it is seeded from the
				// current symbol types, each marked as selected and not moved.
				GeneratedTypeList listTypes = new GeneratedTypeList();

				ArrayList alAddedItems = new ArrayList();

                if (symbolTypesItem != null && ccAppl != null)
                {
                    foreach (SymbolTypeItem type in symbolTypesItem.GetItems())
                    {
                        type.Selection = true;
                        type.MovedInArrayList = false;
                        listTypes.AddType(type.VariableName, type);
                    }
                }

				// The walk info is rebuilt for the current build, so that later CreateInstance
				// calls carry it.
				_walkInfo2 = null;

				if (ccAppl != null)
				{
					_walkInfo2 = CreateWalkInfo(ccAppl, entryApp.Guid);

					WalkCompileContextInfo walkInfo = _walkInfo2;

					ISignature[] signatures = ccAppl.AllSignatures;
					if (signatures != null)
					{
						foreach (ISignature sign in signatures)
						{
							// An exception thrown for one signature is swallowed, so the remaining
							// signatures are still processed.
							try
							{ 
								// Only type-name and library-init-sub signatures are used. A
								// signature marked "DataSource" is added to the application entry
								// first, if no item of that name is there yet.
								if (sign.POUType == Operator.TypeNameSignature || sign.POUType == Operator.LibInitSubSignature)
								{
									AddAlwaysTransferredSignatureIfNecessary(entryApp, alAddedItems, walkInfo, sign);

									foreach (SignaturePathItem signatureItem in entryApp.GetItems())
									{
										// Invalid items that came from a "DataSource" signature
										// are dropped. For a name match (case ignored), addresses
										// are refreshed only while the flag set by
										// AfterDeserialize is on, and the signature's types are
										// then added.
										if (signatureItem.HasAttribute(DataSourceItemAttributes.Invalid) && signatureItem.HasAttribute("DataSource"))
										{
											entryApp.RemoveItem(signatureItem);
										}

										if (String.Compare(signatureItem.Name, sign.Name, StringComparison.OrdinalIgnoreCase) == 0)
										{
											if (_bUpdateAddressInfo)
												Common.UpdateDataSourceItems(signatureItem, walkInfo, sign, true, alAddedItems, false);
											Common.AddTypes(sign, signatureItem, walkInfo, listTypes, true);
										}
									}
								}
							}
							catch { }
						}

						// Stores the rebuilt list and clears the address flag, so the address
						// refresh runs once. Both steps are skipped when the context has no
						// signatures.
						_alTypes = listTypes.GetAsTypeArrayList();

						_bUpdateAddressInfo = false;
					}
				}
				else
				{
					// Without a build, the list stored from an earlier build is merged in.
					listTypes.AddRangeIfNew(_alTypes);
				}

				if (symbolTypesItem != null)
				{
					_sentinel.AddItem(symbolTypesItem);
				}

				// The type list gets one extra SymbolTypeItem per signature item under the
				// application entry. Each extra item carries that item's name and attributes,
				// including "OriginalDataSourceType".
				ArrayList alSomethingSignIndep = listTypes.GetAsTypeArrayList();

				foreach (IDataSourceItem sign in entryApp.GetItems())
				{
					SymbolTypeItem item = new SymbolTypeItem();
					item.Name = sign.Name;
					if (sign.HasAttribute("OriginalDataSourceType"))
					{
						item.AddAttribute("OriginalDataSourceType", sign.GetAttributeValue("OriginalDataSourceType"));
					}
					if (item != null && sign is DataSourceItemBase)
					{
						AttributesTransferrer.CopyAttributes(item, (DataSourceItemBase)sign);
					}
					alSomethingSignIndep.Add(item);
				}

				// Reset so that the generated DUT names from GetNextNormalName restart for each
				// rebuild.
				_iDutNameCounter = 0;


				// DUTs are created first for the root's non-variable children, then for struct
				// types with a type name. Enums with children get one only when the compiler
				// version is at least 3.2.0.4.
				ChildTypesDutCollection childsOfDUTs = new ChildTypesDutCollection();
				foreach (IDataSourceItem item in _sentinel.GetItems())
				{
					if (!(item is IVariableDataSourceItem))
					{
                        childsOfDUTs.CreateDut(item, this, true, item.Type, _metaObject, alSomethingSignIndep, MetaObject.Name, _sentinel);
                    }
				}


                foreach (SymbolTypeItem type in alSomethingSignIndep)
                {
                    if (type.Type != null && type.Type.Length > 0)
                    {
                        if (type.TypeClass == TypeClass.TcStruct)
                        {
                            childsOfDUTs.CreateDut(type, this, false, type.Type, _metaObject, alSomethingSignIndep, MetaObject.Name, _sentinel);
                        }
                        else if (type.TypeClass == TypeClass.TcEnum && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 4) &&
                            (type.ChildCount > 0)
                            )
                        {
                            childsOfDUTs.CreateEnum(type, this, type.Type, _metaObject, alSomethingSignIndep, MetaObject.Name);
                        }
                    }
                }
                childsOfDUTs = null;
            }
		}

		/// <summary>
		/// Returns a new list filled by the recursive overload; it is empty when no item in the
		/// subtree names a provider.
		/// </summary>
		private ICollection<DataSourceItemGuidBundle> GetDataSourceExtensionProviderGuids(IDataSourceItem dataSourceItem, int iProjectHandle)
		{
			List<DataSourceItemGuidBundle> result = new List<DataSourceItemGuidBundle>();

			GetDataSourceExtensionProviderGuids(dataSourceItem, iProjectHandle, result);

			return result;
		}

		/// <summary>
		/// Depth first over the subtree, each item with a non-empty "DataSourceExtensionProvider"
		/// value adds one bundle. The value must come without braces, since braces are added before
		/// parsing. A value that does not parse is reported and skipped. The same GUID on several
		/// items gives several bundles.
		/// </summary>
		private void GetDataSourceExtensionProviderGuids(IDataSourceItem dataSourceItem, int iProjectHandle, ICollection<DataSourceItemGuidBundle> result)
		{
            if (dataSourceItem.HasAttribute("DataSourceExtensionProvider"))
            {
                string stGuid = dataSourceItem.GetAttributeValue("DataSourceExtensionProvider");

			    if (!string.IsNullOrEmpty(stGuid))
                {
				    string stBracedGuid = string.Format("{{{0}}}", stGuid);
				    Guid idGuid = Guid.Empty;
				    try
				    {
					    idGuid = new Guid(stBracedGuid);
				    }
                    catch
                    {
                        ErrorProcessing(string.Format(Strings.NoValidGuid, stGuid, "DataSourceExtensionProvider")); 
                    }

				    Guid guidEmpty = Guid.Empty;
				    if (!guidEmpty.Equals(idGuid))
				    {
					    IDataSourceItem dataSourceItemApplication = GetApplicationDataSourceItem(dataSourceItem, iProjectHandle);

					    result.Add(new DataSourceItemGuidBundle(idGuid, dataSourceItemApplication));
				    }
			    }
            }

			foreach (IDataSourceItem child in dataSourceItem.GetItems())
			{
				GetDataSourceExtensionProviderGuids(child, iProjectHandle, result);
			}
		}

		/// <summary>
		/// Logs the text as an error-severity message in the compiler message category.
		/// </summary>
		private void ErrorProcessing(string stErrMsg)
		{
			APEnvironment.MessageStorage.AddMessage(APEnvironment.CompilerMessageCategory, new Message(stErrMsg, Severity.Error));
		}

		/// <summary>
		/// Walks up the parent chain and returns the first item whose non-empty GUID belongs to an
		/// object of application type. GUIDs that are unknown to the object manager are passed
		/// over. Returns null when no ancestor matches.
		/// </summary>
		private IDataSourceItem GetApplicationDataSourceItem(IDataSourceItem dataSourceItem, int iProjectHandle)
		{
			IDataSourceItem itemApp = null;

			Guid guid = Guid.Empty;
			if (!guid.Equals(dataSourceItem.Guid))
			{
				try
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, dataSourceItem.Guid);
					if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
					{
						itemApp = dataSourceItem;
					}
				}
                catch (InvalidObjectGuidException)
                { /* ignored */ }
			}
			if (itemApp == null && dataSourceItem.Parent != null)
			{
				itemApp = GetApplicationDataSourceItem(dataSourceItem.Parent, iProjectHandle);
			}
			return itemApp;

		}

		/// <summary>
		/// Acts only for signatures marked "DataSource". It adds the signature to the application
		/// entry when no existing item has the same name, ignoring case.
		/// </summary>
		internal static void AddAlwaysTransferredSignatureIfNecessary(NamespacePathItem entryApp, ArrayList alAddedItems, WalkCompileContextInfo walkInfo, ISignature sign)
		{
			Debug.Assert(entryApp != null);
			Debug.Assert(alAddedItems != null);
			Debug.Assert(walkInfo != null);
			Debug.Assert(sign != null);

			bool bTransferred = sign.HasAttribute("DataSource");
			if (bTransferred)
			{
				bool bFound = false;
				foreach (IDataSourceItem signatureItem in entryApp.GetItems())
				{
					if (String.Compare(((SignaturePathItem)signatureItem).Name, sign.Name, StringComparison.OrdinalIgnoreCase) == 0)
					{
						bFound = true;
					}
				}
				if (!bFound)
				{
					Common.UpdateDataSourceItems(entryApp, walkInfo, sign, true, alAddedItems, true);
				}
			}
		}

		/// <summary>
		/// Pairs the compile context with the application GUID resolved from this object's project
		/// and object GUID, and with the GUID of the application entry being walked.
		/// </summary>
		internal WalkCompileContextInfo CreateWalkInfo(ICompileContext ccAppl, Guid gdUsingApplication)
		{
			Debug.Assert(ccAppl != null);

			Guid gdAppl = Common.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

			return new WalkCompileContextInfo(ccAppl, gdAppl, gdUsingApplication);
		}

		/// <summary>
		/// Converts an older item tree into path items. Devices and applications become namespace
		/// items, and signatures directly under an application become signature items; these keep
		/// mapped children. Nested signatures, arrays and variables become childless volatile
		/// items, and variables keep their access right. Example: Device &gt; App &gt; Sig &gt; Var
		/// becomes Namespace &gt; Namespace &gt; Signature &gt; Volatile. Any other item type maps
		/// to null.
		/// </summary>
		private IDataSourceItem MapToNewSymbolicItems(IDataSourceItem item)
		{
            IDataSourceItem mapped = null;
            if (item is DeviceDataSourceItem || item is ApplicationDataSourceItem)
            {
                mapped = new NamespacePathItem(item.Name, item.QualifiedName, item.Guid);
            }
            else if (item is SignatureDataSourceItem && item.Parent is ApplicationDataSourceItem)
            {
                mapped = new SignaturePathItem(item.Name, item.QualifiedName, item.Guid, item.Type, item.Icon);
            }
            else if ((item is SignatureDataSourceItem && !(item.Parent is ApplicationDataSourceItem)) || item is ArrayDataSourceItem)
            {
                mapped = new VolatileVariablePathItem(item.Name, item.QualifiedName, item.Icon);
            }
            else if (item is VariableDataSourceItem)
            {
                mapped = new VolatileVariablePathItem(item.Name, item.QualifiedName, item.Icon);
                ((VolatileVariablePathItem)mapped).AccessRight = ((VariableDataSourceItem)item).AccessRight;
            }
            if (mapped != null && !(mapped is VolatileVariablePathItem))
            {
                foreach (IDataSourceItem child in item.GetItems())
                {
                    mapped.AddItem(MapToNewSymbolicItems(child));
                }
            }
            return mapped;
		}

		#endregion
		#region Serialization

		/// <summary>
		/// A root of the older device type is mapped to the new item classes, and the flag is set
		/// so that the next type rebuild refreshes address info.
		/// </summary>
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
            if (_sentinel != null && _sentinel is DeviceDataSourceItem)
            {
                _bUpdateAddressInfo = true;
                _sentinel = MapToNewSymbolicItems(_sentinel);
            }
            // The table is built after an older tree is mapped, so its entries refer to the items
            // of the selection.
            CreatePathToItemTable();
        }

        /// <summary>
        /// Set by AfterDeserialize for older trees, and cleared by UpdateDutsGuids after a rebuild
        /// from signatures.
        /// </summary>
        internal bool UpdateAddressInfo
        {
            get
            {
                return _bUpdateAddressInfo;
            }
            set
            {
                _bUpdateAddressInfo = value;
            }
        }

		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Registers the root and its whole subtree. Without a root the table stays empty and
		/// lookups return null.
		/// </summary>
		private void CreatePathToItemTable()
		{
			if (_sentinel != null)
			{
				AddItemToTable(_sentinel, true);
			}
		}

		/// <summary>
		/// When two items share a path, the first one registered stays. A non-recursive call
		/// registers only the item itself.
		/// </summary>
		private void AddItemToTable(IDataSourceItem item, bool bRecursive)
		{
			if (!_pathToItem.ContainsKey(item.Path))
			{
				_pathToItem.Add(item.Path, item);
			}
			if (bRecursive)
			{
				IDataSourceItem[] children = item.GetItems();
				foreach (IDataSourceItem child in children)
				{
					AddItemToTable(child, bRecursive);
				}
			}
		}

		/// <summary>
		/// Children leave before their parent. Paths that are not in the table are ignored.
		/// </summary>
		private void RemoveItemFromTable(IDataSourceItem item, bool bRecursive)
		{
			if (bRecursive)
			{
				IDataSourceItem[] children = item.GetItems();
				foreach (IDataSourceItem child in children)
				{
					RemoveItemFromTable(child, bRecursive);
				}
			}
			if (_pathToItem.ContainsKey(item.Path))
			{
				_pathToItem.Remove(item.Path);
			}
		}

		/// <summary>
		/// Makes sure the parent's path exists in the selection, recursing upward, and then stores
		/// a copy of the item unless its path is already taken. Example: adding Dev.App.Sig.x to an
		/// empty selection makes the root a copy of Dev, then copies App, Sig and x in turn. Only
		/// each copy itself enters the table.
		/// </summary>
		private void AddItemToParent(IDataSourceItem parent, IDataSourceItem item)
		{
			if (parent.Parent == null && _sentinel == null)
			{
				_sentinel = parent.Duplicate();
				AddItemToTable(_sentinel, false);
			}
			IDataSourceItem itemPresent = (IDataSourceItem)_pathToItem[parent.Path];
			if (itemPresent == null)
			{
				AddItemToParent(parent.Parent, parent);
				itemPresent = (IDataSourceItem)_pathToItem[parent.Path];
			}
			if (itemPresent != null && (IDataSourceItem)_pathToItem[item.Path] == null)
			{
				IDataSourceItem newItem = item.Duplicate();

				if (itemPresent is SymbolTypeItem) // insertion positional (if necessary) needed e.g, if ADD_device_firstORsecond from the middle
				{
					SymbolTypeItem sti = itemPresent as SymbolTypeItem;
					// Sibling indices come from the source tree. The new item goes before the
					// first existing child whose source index is higher, or is appended otherwise.
					// Example: siblings [a, b, c], selection [a, c], adding b gives index 1; c has
					// index 2, so b lands at position 1. A child whose name is not among the
					// siblings keeps the previous child's index.
					IDataSourceItem[] siblings = item.Parent.GetItems();

					int index_itemPresent = 0;

					for (int i = 0; i < siblings.Length; ++i)
					{
						if (String.Compare(siblings[i].Name, item.Name, StringComparison.OrdinalIgnoreCase) == 0)
						{
							index_itemPresent = i;
							break;
						}
					}

					IDataSourceItem[] existingChildren = itemPresent.GetItems();
					int index_child = 0;
					bool bSomethingInserted = false;
					for (int childidi = 0; childidi < existingChildren.Length; ++childidi)
					{
						for (int i = 0; i < siblings.Length; ++i)
						{
							if (String.Compare(existingChildren[childidi].Name, siblings[i].Name, StringComparison.OrdinalIgnoreCase) == 0)
							{
								index_child = i;
								break;
							}
						}

						if (index_child > index_itemPresent)
						{
							// index found, has to be INSERTED immediately before
							bSomethingInserted = true;
							sti.InsertItem(childidi, newItem);

							break; // inserted, stop search for childidi
						}
					}

					if (!bSomethingInserted) // search for childidi was in vain
					{
						itemPresent.AddItem(newItem);
					}
				}
				else // standard behavior: simply append
				{
					itemPresent.AddItem(newItem);
				}

				AddItemToTable(newItem, false);
			}
		}

		/// <summary>
		/// Removes the subtree from the table and detaches it, then climbs while parents are left
		/// empty. The climb stops at a null parent, so the root itself is never removed here.
		/// </summary>
		private void RemoveItemFromParent(IDataSourceItem parent, IDataSourceItem item)
		{
			if (parent != null)
			{
				RemoveItemFromTable(item, true);
				parent.RemoveItem(item);
				if (parent.ChildCount == 0)
				{
					RemoveItemFromParent(parent.Parent, parent);
				}
			}

		}

		#endregion

		#region Compile names

		/// <summary>
		/// Original types keep their name with dots turned into underscores, so "App.T" becomes
		/// "App_T". Other names are generated from the object name and the running counter.
		/// </summary>
		public string GetNextNormalName(string stBaseName, bool bOriginalType)
		{
			if (bOriginalType)
			{
				return stBaseName.Replace('.', '_');
			}
			return Common.GetNextDUTName(_metaObject.Name, stBaseName, bOriginalType, ref _iDutNameCounter);

		}

		public string Get2ndLevelName(string stObjectName, string stBaseName, bool bForceOld)
		{
			return Common.Get2ndLevelFunctionBlockName(stObjectName, stBaseName, bForceOld);
		}

		/// <summary>
		/// Returns the GUID that the helper holds for a key such as Names.GvlGuidKey.
		/// </summary>
		public Guid GetLanguageModelGuid(string stName)
		{
			return _lmGuids[stName];
		}

		#endregion

		#region IDataSourceItemFactory Implementation

		/// <summary>
		/// The path is the parent path, a dot and the signature's original name, so "Dev.App" and
		/// "Sig" give "Dev.App.Sig". The item is appended to the parent but is not put into the
		/// path table.
		/// </summary>
		public IDataSourceItem CreateInstance(IDataSourceItem parentItem, ISignature signature)
		{
			string path = String.Format("{0}.{1}", parentItem.Path, signature.OrgName);
			SignaturePathItem item = new SignaturePathItem(signature, signature.OrgName, path, signature.ObjectGuid);
			parentItem.AddItem(item);
			return item;
		}

		/// <summary>
		/// Address info is looked up by the built path. Any failure leaves it null. The item
		/// carries _walkInfo2, which is null without a build.
		/// </summary>
		public IDataSourceItem CreateInstance(IDataSourceItem parentItem, ISignature signature, IVariable variable)
		{
			string path = String.Format("{0}.{1}", parentItem.Path, variable.OrgName);
			IAddressInfo addressInfo = null;
			try
			{
				addressInfo = APEnvironment.LanguageModelMgr.GetVarReference(path).AddressInfo;
			}
			catch { }
            VolatileVariablePathItem item = new VolatileVariablePathItem(_walkInfo2, signature, variable, variable.OrgName, path, addressInfo);
			parentItem.AddItem(item);
			return item;
		}

		#endregion

		#region inner class DataSourceSelectionLMMEntryProvider

		/// <summary>
		/// Names the four keys for which the GUID helper keeps language-model GUIDs.
		/// </summary>
		private class DataSourceSelectionLMMEntryProvider : ILanguageModelGuidEntryProvider
		{
			#region ILanguageModelGuidEntryProvider Members

			public string[] EntryNames
			{
				get { return new string[] { Names.InitFbGuidKey, Names.InitFbMyInit, Names.InitFbMyInitDataSource, Names.GvlGuidKey }; }
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// Function block, method and key names. The key strings index _lmGuids, and GvlGuidKey
		/// gives the GUID returned by GetGlobalVarEntries.
		/// </summary>
		internal static class Names
		{
			public const string InitFb = "InitSelection";
			public const string InitFbItems = "InitItems";
			public const string InitFbMyInit = "Initialize";
			public const string InitFbMyInitDataSource = "InitializeDataSource";

			public const string InitFbGuidKey = "{0C68CD88-B665-4BE6-B607-22A3774EABEA}";
			public const string GvlGuidKey = "{26ED2FFD-51E0-45BD-9E1D-E73194175B0C}";
		}

        #region member variables

        /// <summary>
        /// Shared by reference when the object is duplicated, and stored under "LMGuids".
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("LMGuids")]
        [StorageVersion("3.3.0.0")]
        private LanguageModelGuidHelper _lmGuids = new LanguageModelGuidHelper(new DataSourceSelectionLMMEntryProvider());

        /// <summary>
        /// Root of the selection tree. It stays null until the first AddItem copies a top-level
        /// ancestor, and is stored under "DataSourceSelection".
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("DataSourceSelection")]
        [StorageVersion("3.3.0.0")]
        private IDataSourceItem _sentinel;

        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("DataTypes")]
        [StorageVersion("3.3.0.0")]
        private ArrayList _alTypes;

        /// <summary>
        /// Maps item paths to the selection's items. It is not stored, and is rebuilt after
        /// deserialization or when empty.
        /// </summary>
        private Hashtable _pathToItem = new Hashtable();
        /// <summary>
        /// Counter passed by reference to DUT name generation, and reset for each type rebuild.
        /// </summary>
        private int _iDutNameCounter;
        private IMetaObject _metaObject;

        private bool _bUpdateAddressInfo;

        /// <summary>
        /// Walk info of the last compile context found by AddItem or UpdateDutsGuids, or null;
        /// CreateInstance hands it to new variable items.
        /// </summary>
        private WalkCompileContextInfo _walkInfo2;

        #endregion
    }
}
