using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.InputAssistant
{
	#region SignatureCollector

	/// <summary>
	/// Base collector that gathers input assistant items and returns them as one array. Filtering
	/// is delegated to the selector's callbacks, and sorting happens lazily in GetResult.
	/// </summary>
	internal abstract class SignatureCollector : PreCompileContextWalker
	{
		private bool _bSort;

		public LList<IInputAssistantItem> _resultListUnsorted = new LList<IInputAssistantItem>();

		protected SignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort)
			: base(selector, iasScope)
		{
			_bSort = bSort;
		}

		/// <summary>
		/// Returns a new array copy each time, so callers can't change the internal list through
		/// it. The sort runs at most once per instance.
		/// </summary>
		public IInputAssistantItem[] GetResult()
		{
			if (_bSort)
			{
				// sort items by name
				_resultListUnsorted.Sort(delegate(IInputAssistantItem left, IInputAssistantItem right)
				{
									   return left.Name.CompareTo(right.Name);
								   });
				// Clearing the flag stops later calls from sorting again. Items added after the
				// first call therefore stay in insertion order at the end.
				_bSort = false;
			}

			IInputAssistantItem[] retVal = new IInputAssistantItem[_resultListUnsorted.Count];
			_resultListUnsorted.CopyTo(retVal, 0);
			return retVal;
		}

		/// <summary>
		/// A signature passes unless a signature callback exists and rejects it.
		/// </summary>
		protected bool CheckSignature(IPreCompileContext pcc, ISignature signature, ISignature signParent)
		{
			if (Selector.signatureCallback == null) // no callback => always return true
				return true;

			return Selector.signatureCallback(pcc, signature, signParent);
		}

		/// <summary>
		/// Unlike CheckSignature, a missing variable callback counts as a rejection. Callers are
		/// expected to test variableCallback before calling.
		/// </summary>
		protected bool CheckVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel)
		{
			if (Selector.variableCallback == null)
			{
				// not supposed to get here
				System.Diagnostics.Debug.Assert(false);
				return false;
			}

			return Selector.variableCallback(pcc, signature, variable, signTopLevel);
		}

		/// <summary>
		/// Any exception from the list is swallowed, and the caller only sees false. The item is
		/// then simply not part of the result.
		/// </summary>
		protected bool AddResult(IInputAssistantItem item)
		{
			try
			{
				_resultListUnsorted.Add(item);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		public override bool HasItems()
		{
			return _resultListUnsorted.Count > 0;
		}

		/// <summary>
		/// Builds a signature item for generated code. If the signature names a provider, that
		/// provider supplies the icon, help and origin. The provider is also passed out so embedded
		/// variables can take icons from it.
		/// </summary>
		internal SignatureInputAssistantItem CreateGeneratedItem(ISignature signature, bool bSelectable, string stQualifiedName, string stName, out IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider)
		{
			generatedCodeInputAssistantItemProvider = null;

			SignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stName, stQualifiedName, bSelectable);
			bool bError = false;

			try
			{
				// The attribute value is a GUID without braces. A malformed value makes the Guid
				// constructor throw, and the catch below turns that into the unknown-item icon.
				string guidstring = signature.GetAttributeValue("generated_intellisense_item");

				if (!string.IsNullOrEmpty(guidstring))
				{
					Guid guid = new Guid("{" + guidstring + "}");
					generatedCodeInputAssistantItemProvider = APEnvironment.TryCreateGeneratedCodeInputAssistantItemProvider(guid);
					// No provider found is not treated as an error. The item keeps its default
					// icon and gets no documentation.
					if (generatedCodeInputAssistantItemProvider != null)
					{
						item.SetIcon(generatedCodeInputAssistantItemProvider.SmallIcon);
						item.SetHtmlDocumentation(generatedCodeInputAssistantItemProvider.GetHtmlDocumentation(signature.OrgName));
						item.Origin = generatedCodeInputAssistantItemProvider.Provider;
					}
				}
			}
			catch
			{
				bError = true;
			}

			if (bError)
				item.SetIcon(APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.UnknownItemSmall.ico"));

			return item;
		}
	}

	#endregion

	#region StructuredSignatureCollector

	internal class StructuredSignatureCollector : SignatureCollector
	{
		private LDictionary<IntPlusGuid, IInputAssistantItem> _items = new LDictionary<IntPlusGuid, IInputAssistantItem>();
		private LDictionary<string, IInputAssistantItem> _namespaceItems = new LDictionary<string, IInputAssistantItem>();

		public StructuredSignatureCollector(ISelector selector, InputAssistantScope iasScope, bool bSort)
			: base(selector, iasScope, bSort)
		{
		}

		/// <summary>
		/// Every pre-compile context is walked. Filtering is done per signature below.
		/// </summary>
		protected override bool Accept(IAPreCompileContext iapcc)
		{
			return true;
		}

		/// <summary>
		/// Returning true means the signature was placed in the tree. Returning false skips it,
		/// including generated signatures that were inserted here directly.
		/// </summary>
		protected override bool Accept(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, string stQualifier)
		{
			IPreCompileContext pcc = iapcc.PCC;

			// 1. check if the signature matches
			if (!CheckSignature(pcc, signature, signParent))
				return false;

			// 2. check if the signature is the root signature of the node
			ISVNode parentNode = _iasScope.GetSVNode(signature, signParent);

			// Signatures without a structured-view node are skipped, except generated ones. Those
			// are only added when no sub-signature callback is set.
			if (parentNode == null)
			{
				if (signature.HasAttribute("generated_intellisense_item") && Selector.subSignatureCallback == null)
				{
					// it's a generated entity
					IGeneratedCodeInputAssistantItemProvider item;
					SignatureInputAssistantItem generatedSignadd;
					bool bSelectable = true;
					
					if (this.Selector != null)
						bSelectable = this.Selector.GetFlag(SelectorFlags.SignaturesSelectable);
					
					generatedSignadd = this.CreateGeneratedItem(signature, bSelectable, signature.OrgName, signature.OrgName, out item);

					// add it anyhow, even if there is no provider able to provide it
					InsertItemToRoot(iapcc, generatedSignadd);

					// if the variable filter is turned on, we need to add the variables now, as no regular signature code will be executed
					if (Selector.variableCallback != null)
						InsertVariables(generatedSignadd, iapcc, signature, stQualifier, item);

					// Sub-signatures are attached as children only for top-level signatures, or
					// when the selector allows more than top-level ones. They are always
					// selectable, whatever SignaturesSelectable says.
					if (_iasScope.IsTopLevel(iapcc.PCC, signature, _signCurrent, true) || !Selector.GetFlag(SelectorFlags.TopLevelSignaturesOnly))
					{
						List<ISignature> subSignatureList = _iasScope.GetAllSubSignatures(signature, iapcc.PCC);
						if (subSignatureList != null && subSignatureList.Count > 0)
						{
							foreach (ISignature subSignature in subSignatureList)
							{
								SignatureInputAssistantItem subSign = this.CreateGeneratedItem(subSignature, true, subSignature.OrgName, subSignature.OrgName, out item);
								generatedSignadd.AddItem(subSign);
							}
						}
					}
				}

				// no document node for signature exists
				// system signatures also have no document node!
				// => we don't have to deal with them
				return false;
			}
			else
			{
				// 3. cases of signatures
				// (!) AT-EXPRESSION (at Variable):  case signature == parentNode (Signature)
				// (*) PROPERTY (at Variable): attribute signatures are part of the Structured Object tree, were implicit names are defined as well

				ISVNode svNodeParent = parentNode.Parent; // folder or plc_logi_obj....
				// The signature's own parent object differs from the walk parent. In that case the
				// parent's node is used as the container instead of the structured-view parent.
				if (signParent != null && signature.ParentObjectGuid != Guid.Empty && signature.ParentObjectGuid != signParent.ObjectGuid)
				{
					// embedded POU (COP extension)
					svNodeParent = _iasScope.GetSVNode(signParent, signParent);
				}

				// Property signatures get a PropertyInputAssistantItem. All other signatures go
				// through InsertSignatureItem.
				if (signature.HasAttribute((CompileAttributes.ATTRIBUTE_PROPERTY)))
					InsertPropertyItem(iapcc, signature, signParent, parentNode, svNodeParent, stQualifier);
				else
					InsertSignatureItem(iapcc, signature, parentNode, svNodeParent, stQualifier);

				return true;
			}
		}

		/// <summary>
		/// inserts a PropertyInputAssistantItem to the parent node(which can be an IPlcLogicObject)
		/// the node for the Name will be constructed as PropertyInputAssistantItem (derivate of InputAssistantItemBase)
		/// the node for the Node will be constructed as PropertyInputAssistantItem (derivate of InputAssistantItemBase)
		/// </summary>
		/// <param name="signature">signature of attribute</param>
		/// <param name="svNode">structured object of attribute</param>
		/// <param name="svNodeParent">structured object of parent</param>
		private InputAssistantItemBase InsertPropertyItem(IAPreCompileContext iapcc, ISignature signature, ISignature signParent, ISVNode svNode, ISVNode svNodeParent, string stQualifier)
		{
			Debug.Assert(svNode != null);
			Debug.Assert(signature != null);
			Debug.Assert(stQualifier != null);
			IPreCompileContext pcc = iapcc.PCC;

			// this is a workaround for libraries which
			// contain accessors like __getREALTOSTR  __setREALTOSTR copied from another library
			string orgName = signature.OrgName.Replace("__get", "");
			orgName = orgName.Replace("__set", "");

			// some libraries are created with 3.4.8 and lower
			IIdentifierInfo[] infos = pcc.GetIdentifierInfo(signature.ParentObjectGuid, orgName);
			// An ambiguous lookup (more than one hit) is dropped just like no hit at all.
			if (infos == null || infos.Length != 1)
				return null;

			IVariable var = infos[0].Variable;
			if (var == null || !var.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY) || VisibilityUtil.IsHiddenVariable(signature, var, GUIHidingFlags.IntellisenseHidden))
				return null;

			// check if we have both read/write implementations to the property
			// if yes, we need to throw away the variable, because VisualComponentDesigner is not able to handle it
			// we have to use delegates instead
			if (!string.IsNullOrEmpty(signature.LibraryPath))
			{
				//  GetAcessor returns only the first hit 
				ISignature[] subSignatures = pcc.GetSubSignatures(signature.ObjectGuid);
				// The accessor names are built from the variable, e.g. variable "Speed" gives
				// "__getSpeed" and "__setSpeed". They are compared case-insensitively.
				string readMethod = "__get" + var.OrgName;
				string writeMethod = "__set" + var.OrgName;
				bool readImplFound = false;
				bool writeImplFound = false;
				int implFoundCount = 0;
				foreach (ISignature sig in subSignatures)
				{
					if (String.Equals(sig.OrgName, readMethod, StringComparison.OrdinalIgnoreCase))
					{
						if (sig.GetFlag(SignatureFlag.IsImplemented))
						{
							readImplFound = true;
							// can't break here, maybe we're going to find a setter as well
							implFoundCount++;
						}
					}
					else if (String.Equals(sig.OrgName, writeMethod, StringComparison.OrdinalIgnoreCase))
					{
						if (sig.GetFlag(SignatureFlag.IsImplemented))
						{
							writeImplFound = true;
							// can't break here, maybe we're going to find a getter as well
							implFoundCount++;
						}
					}

					// Only two implemented accessors are needed, so the scan stops once both could
					// have been found.
					if (implFoundCount >= 2)
						break;
				}
				// if someone has implemented both get and set methods, we don't want to bring in the variable because
				// CDP can't handle it
				if (readImplFound && writeImplFound)
					return null;
			}

			// A transition is addressed by its own node. Everything else uses the parent node's
			// name.
			bool bTransition = signature.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION);

			IntPlusGuid svNodeInMultigrid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);

			// both actions and transitions are always allowed, because they have nothing we can address them with, and therefore we can simply use their name
			// all the other checks in quick input filter still have to be made however 
			ISVNode currentSignatureNode = null;

			if (bTransition)
				currentSignatureNode = svNode;
			else
				currentSignatureNode = svNodeParent;

			Debug.Assert(currentSignatureNode != null);

			// the way this is implemented, the variable can not fall back to the program name
			string stSignatureNameOrg = currentSignatureNode.Name;

			string stSignatureQualifiedName;
			// An empty qualifier gives just the name. Otherwise a dot joins them, e.g. "Lib" and
			// "PRG" give "Lib.PRG".
			if (stQualifier.Length > 0)
				stSignatureQualifiedName = stQualifier + "." + stSignatureNameOrg;
			else
				stSignatureQualifiedName = stSignatureNameOrg;

			PropertyInputAssistantItem item = new PropertyInputAssistantItem(_iasScope, _iapccTopLevel, signature, currentSignatureNode, stSignatureNameOrg, stSignatureQualifiedName, true, bTransition);

			IntPlusGuid svProgram = new IntPlusGuid(currentSignatureNode.ProjectHandle, currentSignatureNode.ObjectGuid);
			// If the container node already has an item, that item is returned. The new one is
			// discarded before any variables are inserted into it.
			if (_items.ContainsKey(svProgram))
				return _items[svProgram] as InputAssistantItemBase;

			if (Selector.variableCallback != null)
			{
				InsertVariables(item, iapcc, signature, stQualifier, null);
				// With a variable filter, a property whose variables are all filtered out is not
				// shown.
				if (item.ItemCount == 0)
					return null;
			}

			// Non-top-level properties go under their folder chain. Top-level ones go to the root,
			// unless the selector ignores the current signature and this is that signature.
			if (!_iasScope.IsTopLevel(pcc, signature, _signCurrent, true) && currentSignatureNode.Parent != null)
			{
				// the property item is placed inside by folder, we must not place it to the root
				InputAssistantItemBase locationFolder = InsertStructuringItem(iapcc, currentSignatureNode.Parent);
				// No folder structuring items for properties
				_items[svNodeInMultigrid] = item;
				locationFolder.AddItem(item);
			}
			else if (!Selector.GetFlag(SelectorFlags.IgnoreCurrentSignature) || _signCurrent != signature)
			{
				// regular sort, we only add the item on root level
				InsertItemToRoot(iapcc, item);
			}

			return item;
		}

		/// <summary>
		/// Returns true for folders and for nodes with no meta object stub. Otherwise it returns
		/// false when the object type matches any excluded type, so the parent search climbs past
		/// that node.
		/// </summary>
		private bool IsStructuringNode(ISVNode svNode)
		{
			if (svNode.IsFolder)
				return true;

			IMetaObjectStub mos = svNode.GetMetaObjectStub();
			if (mos == null)
				return true;

			// if types are specified, only these types will be looked for in the structure
			if (Selector.typesToExclude != null)
			{
				foreach (Type type in Selector.typesToExclude)
				{
					// While global variable lists are shown, device objects are never excluded.
					// This keeps their variables reachable through the device.
					if (Selector.Category.GetFlag(CategoryFlags.ShowGlobalVariableLists) && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
					{
						// FB:4472, Input Asssistant shows wrong Input/Output variables for Devices (_AT/VAR_INPUT declared variables not shown)
						continue;
					}

					if (type.IsAssignableFrom(mos.ObjectType))
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// inserts a SignatureInputAssistantItem to the parent node (which can be an IPlcLogicObject)
		/// the node for the Name is constructed as SignatureInputAssistantItem (derivate of InputAssistantItemBase)
		/// the node for the Node is constructed as FolderInputAssistantItem (derivate of InputAssistantItemBase)
		/// </summary>
		/// <param name="iapcc">iapcc</param>
		/// <param name="signature">signature which is inserted as first item</param>
		/// <param name="svNode">structured object of signature</param>
		/// <param name="svNodeParent">structured object of parent (may be null)</param>
		private InputAssistantItemBase InsertSignatureItem(IAPreCompileContext iapcc, ISignature signature, ISVNode svNode, ISVNode svNodeParent, string stQualifier)
		{
			Debug.Assert(svNode != null);
			Debug.Assert(signature != null);
			Debug.Assert(stQualifier != null);

			// save all items
			IntPlusGuid svNodeInMultigrid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);

			string stSignatureNameOrg;
			stSignatureNameOrg = signature.OrgName;

			string stSignatureQualifiedName;
			if (stQualifier.Length > 0)
				stSignatureQualifiedName = stQualifier + "." + stSignatureNameOrg;
			else
				stSignatureQualifiedName = stSignatureNameOrg;

			// Signatures are always selectable when there is no variable filter. With a filter,
			// the selector flag decides.
			bool bSelectable = (Selector.variableCallback == null || Selector.GetFlag(SelectorFlags.SignaturesSelectable));
			SignatureInputAssistantItem item = new SignatureInputAssistantItem(_iasScope, _iapccTopLevel, signature, null, stSignatureNameOrg, stSignatureQualifiedName, bSelectable);

			if (Selector.GetFlag(SelectorFlags.TestIfEmpty))
			{
				// In test-if-empty mode, one result is enough to answer the question, so no
				// further items are built.
				if (this.HasItems())
					return null;
			}
			IPreCompileContext pcc = iapcc.PCC;

			if (Selector.variableCallback != null)
			{
				this.InsertVariables(item, iapcc, signature, stQualifier, null);
				// With a variable filter, signatures left with no matching variables are dropped.
				if (item.ItemCount == 0)
					return null;
			}

			bool bGlobalVarDecl = Common.IsIOConfigGVL(signature);
			bool bStoreInMultiGrid = true;

			if (bGlobalVarDecl)
			{
				// With structuring names or in the system assistant, IO-config lists are placed by
				// folder rather than under the logic object. They are also kept out of _items, so
				// later lookups by this node create a new entry.
				if (this.Selector.GetFlag(SelectorFlags.UseStructuringNames) || this.Selector.Category.GetFlag(CategoryFlags.SystemInputAssistant))
				{
					// IO variables should be inserted in folder hierarchy instead of in Device tree hierarchy (FB:3338)
					if (svNodeParent != null && typeof(IPlcLogicObject).IsAssignableFrom(svNodeParent.ObjectType))
						svNodeParent = svNodeParent.Parent;
					
					bGlobalVarDecl = false;
					bStoreInMultiGrid = false;
				}
			}

			// Signatures that are callable child methods of the current signature are not nested
			// in folders. They fall through to the root branch.
			if (svNodeParent != null && !bGlobalVarDecl && !Common.IsCallableChildMethod(signature, this._signCurrent))
			{
				// the signature items is placed inside by folder
				InputAssistantItemBase locationFolder = InsertStructuringItem(iapcc, svNodeParent);

				// only the methods will be stored in the multigrid, not gvcls -> possibly problem with update
				if (bStoreInMultiGrid)
					_items[svNodeInMultigrid] = item;

				locationFolder.AddItem(item);
				
				// Top-level library signatures appear twice: inside their folder and at root level
				// under the library namespace.
				if (_iasScope.IsTopLevel(pcc, signature, _signCurrent, true) && signature.ParentObjectGuid != Guid.Empty)
				{
					// All signatures in libraries will be stored in a namespace item.
					// The structured view requires that all action items are at root level (FB 4018).
					this.InsertItemToRoot(iapcc, item);
				}
			}
			else if (!Selector.GetFlag(SelectorFlags.IgnoreCurrentSignature) || _signCurrent != signature)
			{
				// regular sort, we only add the item on root level
				InsertItemToRoot(iapcc, item);
			}

			return item;
		}

		/// <summary>
		/// adds a VariableInputAssistantItem to the parent node
		/// the node is constructed as VariableInputAssistantItem (derivate of InputAssistantItemBase)
		/// and added to the parent with ParentNode.Nodes.Add
		/// </summary>
		/// <param name="item">parent item where to add variables to</param>
		/// <param name="iapcc">iapcc</param>
		/// <param name="signature">signature of POU</param>
		/// <param name="stQualifier">qualified string of parent item</param>
		private void InsertVariables(InputAssistantItemBase item, IAPreCompileContext iapcc, ISignature signature, string stQualifier, IGeneratedCodeInputAssistantItemProvider generatedCodeInputAssistantItemProvider)
		{
			IPreCompileContext pcc = iapcc.PCC;
			
			// Top-level variables are inserted flat at the root with their bare name. Nested ones
			// go under the signature item with a qualified name.
			bool bIsTopLevel = _iasScope.IsTopLevel(pcc, signature, _signCurrent, false);

			IVariable2[] variables = _iasScope.GetAllVariables(signature, pcc.ApplicationGuid);

			// search variables form structured view log visu
			bool bIsIOConfigGVL = Common.IsIOConfigGVL(signature);

			if (variables != null && variables.Length > 0)
			{
				foreach (IVariable variable in variables)
				{
					IType type = variable.Type;
					if (type == null)
						continue;

					// filtering by the callback
					if (Selector.variableCallback(iapcc.PCC, signature, variable, signature))
					{
						string varName = variable.OrgName;

						if (bIsTopLevel)
						{
							if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
							{
								// step 2: check if getter or setter exist => than skip variables
								List<ISignature> subSignatures = this._iasScope.GetAllSubSignatures(signature, pcc);
								bool bGetterOrSetter = false;

								if (subSignatures != null && subSignatures.Count > 0)
								{
									foreach (ISignature sign in subSignatures)
									{
										if (sign.OrgName == "__get" + varName || sign.OrgName == "__set" + varName)
										{
											// Only the first matching accessor decides. If it is
											// implemented or incomplete and derived for this
											// signature, the plain property variable is hidden in
											// favour of the accessor.
											bGetterOrSetter = (sign.GetFlag(SignatureFlag.IncompleteImpl) || sign.GetFlag(SignatureFlag.IsImplemented)) && Common.IsDerived(pcc, sign, signature);
											break;
										}
									}
								}

								if (bGetterOrSetter)
									continue;
								// end check if getter or setter exist => than skip variables
							}
						}

						string stVarNameQualified;
						if (bIsTopLevel)
							stVarNameQualified = varName;
						else
						{
							if (stQualifier.Length > 0)
								stVarNameQualified = stQualifier + "." + signature.OrgName + "." + variable.OrgName;
							else
								stVarNameQualified = signature.OrgName + "." + variable.OrgName;
						}

						bool bStructured = Common.IsStructured(variable.Type);
						bool bInsertable = this.IsAllowedType(pcc, variable.Type, Selector);

						if (Selector.GetFlag(SelectorFlags.InstanceCalls))
						{
							// In instance-call mode, only structured, callable variables are
							// listed. Classes, function blocks, or everything in
							// sub-signature-only mode stay visible but not insertable.
							if (!bStructured) // cylic call only with structured variables
								continue;

							bool conversionRequired = false;
							if (!this.IsCallable(pcc, type, Selector, null, out conversionRequired))
								continue;

							if (type.Class == TypeClass.Class || type.Class == TypeClass.FunctionBlock || Selector.GetFlag(SelectorFlags.SubSignaturesOnly))
							{
								// Class and FunctionBlocks may only be stored as Signatures (or instances)
								bInsertable = false;
							}
						}
						VariableInputAssistantItem varitem = new VariableInputAssistantItem(_iapccTopLevel, variable, varName, stVarNameQualified, bInsertable, signature, Selector, bStructured);

						// IO configuration variables get their origin from the source position
						if (bIsIOConfigGVL)
							varitem.Origin = Common.FindOriginBySourcePosition(pcc, variable);

						if (generatedCodeInputAssistantItemProvider != null)
						{
							Icon varitemicon = generatedCodeInputAssistantItemProvider.GetEmbeddedItemIcon(varName, signature.OrgName);
							if (varitemicon != null)
								varitem.SetIcon(varitemicon);

							string varitemhtml = generatedCodeInputAssistantItemProvider.GetEmbeddedItemHtmlDocumentation(varName, signature.OrgName);
							if (!string.IsNullOrEmpty(varitemhtml))
								varitem.SetHtmlDocumentation(varitemhtml);
						}

						if (bIsTopLevel)
						{
							this.InsertItemToRoot(iapcc, varitem);
						}
						else
						{
							item.AddItem(varitem);
						}
					}
				}
			}
		}

		/// <summary>
		/// inserts a folder (implicit structuring element) of type FolderInputAssistantItem
		/// to the parent node (which can be an IPlcLogicObject)
		/// </summary>
		/// <param name="iapcc">iapcc</param>
		/// <param name="svNode">structured object of the folder</param>
		private InputAssistantItemBase InsertStructuringItem(IAPreCompileContext iapcc, ISVNode svNode)
		{
			// Creates the folder item for a node once per project handle and object GUID, then
			// hooks it under its nearest structuring ancestor. The node with no such ancestor goes
			// to the root.
			Debug.Assert(svNode != null);

			IPreCompileContext pcc = iapcc.PCC;
			IntPlusGuid svNodeInMultigrid = new IntPlusGuid(svNode.ProjectHandle, svNode.ObjectGuid);

			if (_items.ContainsKey(svNodeInMultigrid))
				return _items[svNodeInMultigrid] as InputAssistantItemBase;

			// create the structuring item
			InputAssistantItemBase item = new StructuringInputAssistantItem(iapcc, _iasScope, svNode, !string.IsNullOrEmpty(pcc.LibraryPath));

			// store it in the multigrid
			_items[svNodeInMultigrid] = item;

			// find the next folder node as a parent, don't stop at non-IO nodes like deviceTemplate 
			ISVNode parentNode = svNode.Parent;
			while (parentNode != null && !IsStructuringNode(parentNode))
				parentNode = parentNode.Parent;

			// place it
			if (parentNode != null)
			{
				InputAssistantItemBase locationFolder = InsertStructuringItem(iapcc, parentNode);
				locationFolder.AddItem(item);
			}
			else
				InsertItemToRoot(iapcc, item);

			return item;
		}

		#region parent item management

		/// <summary>
		/// Items outside a library go straight into the result. Library items are grouped under one
		/// namespace item per library path, created on first use.
		/// </summary>
		private void InsertItemToRoot(IAPreCompileContext iapcc, IInputAssistantItem item)
		{
			IPreCompileContext pcc = iapcc.PCC;
			Debug.Assert(pcc != null);
			Debug.Assert(item != null);

			if (string.IsNullOrEmpty(pcc.LibraryPath))
			{
				// add to root level
				AddResult(item);
				return;
			}

			// add to library namespace
			string namespaceOfLibrary = _iasScope.GetNamespaceOfLibrary(pcc);

			InputAssistantItemBase parentExpl = null;
			// The key is the library path, not the namespace name. Two libraries with the same
			// namespace therefore still get separate namespace items.
			if (_namespaceItems.ContainsKey(pcc.LibraryPath))
				parentExpl = _namespaceItems[pcc.LibraryPath] as InputAssistantItemBase;

			if (parentExpl == null)
			{
				parentExpl = new NamespaceInputAssistantItem(iapcc, namespaceOfLibrary);
				
				AddResult(parentExpl);
				_namespaceItems[pcc.LibraryPath] = parentExpl;

				Debug.Assert(parentExpl != null);
			}

			parentExpl.AddItem(item);
		}
		#endregion
	}
	#endregion
}
