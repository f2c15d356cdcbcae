/*
 * Builds one tree node for a CFC block element and expands it recursively. The node reads its
 * instance type and name from the element's text entries and lists the non-temporary variables of
 * that type's signature as its first children. It then adds child block nodes, either from the
 * element's own nested items or, when it has none, from the CFC implementation of the POU named by
 * its type. Each child is built through this same constructor, so expansion continues down every
 * block whose kind of call is in the supplied list. Variables are sorted among themselves, and
 * child blocks are sorted among themselves and placed after the variables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.POUObject;

namespace EvreZo.Common.Plugin.DriveCustomization.Common {
	public class CFCVarCollection : BasePouTreeItem, EvreZo.Common.PouTreeBrowser.IPouTreeItem {
		private ICFCElement3 cfcElement;
		private IMetaObjectStub deviceMos;
		private Guid applicationGuid;
		private List<KindOfCall> kindOfCalls;

		/// <summary>
		/// Reads the text entry one past the input and output count, so the texts are taken as one
		/// entry per pin, then the type, then the name. Example: 2 inputs and 1 output give i = 3,
		/// so the name is Texts[4]; with fewer than 5 texts it returns null. The setter ignores any
		/// value.
		/// </summary>
		public string InstanceName {
			get {
				if (cfcElement != null) {
					int i = cfcElement.Inputs.Count + cfcElement.Outputs.Count;
					if (i >= 0 && i + 1 < cfcElement.Texts.Count) {
						return ((ICFCText)cfcElement.Texts[i + 1]).Text;
					}
				}
				return null;
			}
			set {
			}
		}
		/// <summary>
		/// Uses the same index as InstanceName but without the +1. Example: 2 inputs and 1 output
		/// give Texts[3]; with 3 or fewer texts it returns null.
		/// </summary>
		public string InstanceType {
			get {
				if (cfcElement != null) {
					int i = cfcElement.Inputs.Count + cfcElement.Outputs.Count;
					if (i >= 0 && i < cfcElement.Texts.Count) {
						return ((ICFCText)cfcElement.Texts[i]).Text;
					}
				}
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// cfcElement is dereferenced immediately, so a null element throws. GetVariables must run
		/// first because GetChildCfcItems appends to the same items list, which keeps variables
		/// ahead of child blocks; the fallback branch there also relies on InstanceType, which
		/// needs cfcElement already assigned.
		/// </summary>
		public CFCVarCollection(ICFCElement3 cfcElement, IMetaObjectStub deviceMos, Guid applicationGuid, List<KindOfCall> kindOfCalls) {
			this.cfcElement = cfcElement;
			this.deviceMos = deviceMos;
			this.applicationGuid = applicationGuid;
			this.kindOfCalls = kindOfCalls;

			this.KindOfCall = cfcElement.KindOfCall.ToString();
			this.ImplementationType = "CFC";
			GetVariables();
			GetChildCfcItems();
		}

		private void GetChildCfcItems() {
			SignatureVariableHelper signatureVariableHelper = new SignatureVariableHelper(this.applicationGuid);
			bool parentInstanceIsMethod = false;
			List<EvreZo.Common.PouTreeBrowser.IPouTreeItem> tempTreeItem = new List<EvreZo.Common.PouTreeBrowser.IPouTreeItem>();
			if (cfcElement.Items != null) {
				foreach (object obj in cfcElement.Items) {
					if (obj is ICFCElement3) {
						// This local hides the cfcElement field, so only the this.-prefixed
						// members below refer to the current node.
						ICFCElement3 cfcElement = obj as ICFCElement3;
						if (this.kindOfCalls.Contains(cfcElement.KindOfCall)) {
							CFCVarCollection cfcVariableCollection = new CFCVarCollection(cfcElement, this.deviceMos, this.applicationGuid, kindOfCalls);
							ISignature signature = null;

							cfcVariableCollection.TreeParentItem = this;
							if (parentInstanceIsMethod) {
								cfcVariableCollection.PouParentItem = this;
							}

							if (signature != null) {
								cfcVariableCollection.POUType = signature.POUType.ToString();
							}

							cfcVariableCollection.KindOfCall = cfcElement.KindOfCall.ToString();

							tempTreeItem.Add(cfcVariableCollection);
						}
					}
				}
			}
			else {
				// Used only when the element has no nested items: the POU named by InstanceType is
				// looked up under the device, and its implementation is expanded only if it is a
				// CFC implementation. If any step yields null, no child blocks are added.
				IMetaObjectStub metaObjectStub = this.GetMetaObjectByName(this.deviceMos, this.InstanceType);
				if (metaObjectStub != null) {
					IPOUObject3 pouObject3 = ObjectMgr.GetObjectToRead(Engine.Projects.PrimaryProject.Handle, metaObjectStub.ObjectGuid).Object as IPOUObject3;
					if (pouObject3 != null) {
						ICFCImplementationObject cfcImplementationObject = ((IPOUObject)pouObject3).Implementation as ICFCImplementationObject;
						if (cfcImplementationObject != null) {
							if (cfcImplementationObject.Items != null) {
								foreach (object obj in cfcImplementationObject.Items) {
									if (obj is ICFCElement3) {
										ICFCElement3 cfcElement = obj as ICFCElement3;
										if (this.kindOfCalls.Contains(cfcElement.KindOfCall)) {
											CFCVarCollection cfcVariableCollection = new CFCVarCollection(cfcElement, this.deviceMos, this.applicationGuid, kindOfCalls);
											// Decided per child from the child's name and this
											// node's type; only when true does the child also get
											// this node as its POU parent.
											parentInstanceIsMethod = signatureVariableHelper.CheckParentTypeForInstance(cfcVariableCollection.InstanceName, this.InstanceType);
											cfcVariableCollection.TreeParentItem = this;
											if (parentInstanceIsMethod) {
												cfcVariableCollection.PouParentItem = this;
											}
											// A child whose type has no signature keeps the
											// POUType set by its own constructor, which also stays
											// unset in that case.
											ISignature signature = signatureVariableHelper.GetSignatureForType(cfcVariableCollection.InstanceType);

											if (signature != null) {
												cfcVariableCollection.POUType = signature.POUType.ToString();
											}

											cfcVariableCollection.KindOfCall = cfcElement.KindOfCall.ToString();

											tempTreeItem.Add(cfcVariableCollection);
										}
									}
								}
							}
						}
					}
				}
			}
			try {
				// A null InstanceName makes CompareTo throw; the exception is swallowed and the
				// list is added in whatever order it is left in.
				tempTreeItem.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName));
			}
			catch { }
			items.AddRange(tempTreeItem);
		}

		/// <summary>
		/// Variables of the signature are filtered in three steps: temporaries are skipped,
		/// user-defined types are kept only when the helper reports them as enums, and anything
		/// carrying the "hide" attribute is left out. Each kept variable gets this node as both its
		/// tree parent and its POU parent.
		/// </summary>
		private void GetVariables() {
			SignatureVariableHelper signatureVariableHelper = new SignatureVariableHelper(this.applicationGuid);
			ISignature signature = signatureVariableHelper.GetSignatureForType(this.InstanceType);
			if (signature != null) {
				this.POUType = signature.POUType.ToString();

				foreach (IVariable3 variable3 in signature.All) {
					// Temp Variables don't count ...
					if (signature.Temps.Contains(variable3)) {
						continue;
					}

					#region Trap Enum Types
					// Need to deal with ENUM type. Either include all of the Enum sub types or 'hide' it.
					if (variable3.Type.Class == TypeClass.Userdef) {
						bool isEnum = false;
						ISignature signatureEnum = signatureVariableHelper.GetSignatureForTypeAndTestForEnum(variable3.OrgName,
							variable3.Type.ToString(),
							out isEnum);

						if (!isEnum) {
							continue;
						}
					}
					#endregion
					if (!variable3.Attributes.Contains("hide")) {
						VariableWrapper varViewModel = new VariableWrapper(variable3, this.applicationGuid, this.POUType);
						varViewModel.TreeParentItem = this;
						varViewModel.PouParentItem = this;
						varViewModel.KindOfCall = "Variable";
						items.Add(varViewModel);
					}
				}

				try {
					// Runs before any child blocks exist, so only the variables are sorted here; a
					// null InstanceName throws, and the exception is swallowed.
					items.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName));
				}
				catch { }
			}
		}

		public override string ToString() {
			return this.InstanceType;
		}
	}
}
