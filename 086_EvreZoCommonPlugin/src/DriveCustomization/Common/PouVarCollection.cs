/*
 * Builds a tree node that lists the variables of a POU type found by name through
 * SignatureVariableHelper. A "Program" gets its variables gathered under one LocalVarWrapper
 * child, sorted by name and added only when not empty. Any other POU type gets its variables added
 * directly and unsorted. Temporaries and variables with the "hide" attribute are left out in both
 * cases.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using EvreZo.Common.PouTreeBrowser;

namespace EvreZo.Common.Plugin.DriveCustomization.Common {
	public class PouVarCollection : BasePouTreeItem, EvreZo.Common.PouTreeBrowser.IPouTreeItem {
		private Guid applicationGuid;

		#region constructor
		/// <summary>
		/// InstanceType must be set before GetVariables, which looks the signature up by it. If no
		/// signature is found, the node has no children and POUType stays unset.
		/// </summary>
		public PouVarCollection(string typeName, Guid applicationGuid) {
			this.InstanceType = typeName;
			this.applicationGuid = applicationGuid;
			GetVariables();
		}
		#endregion
		private void GetVariables() {
			SignatureVariableHelper signatureVariableHelper = new SignatureVariableHelper(this.applicationGuid);
			ISignature signature = signatureVariableHelper.GetSignatureForType(this.InstanceType);
			if (signature != null) {
				this.POUType = signature.POUType.ToString();

				#region Insert Local Variables
				if (this.POUType == "Program") {
					LocalVarWrapper localVars = new LocalVarWrapper();
					localVars.TreeParentItem = this;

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
							varViewModel.KindOfCall = "Variable";
							// The tree parent is the local-variables group, so the variable
							// appears nested under it, while the POU parent is still this node.
							varViewModel.TreeParentItem = localVars;
							varViewModel.PouParentItem = this;
							localVars.Items.Add(varViewModel);
						}
					}

					// An empty group is not added. A null InstanceName makes the sort throw; the
					// exception is swallowed.
					if (localVars.Items.Count > 0) {
						try {
							localVars.Items.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName));
						}
						catch {

						}
						this.items.Add(localVars);
					}
				}
				#endregion
				#region Insert Global, Interface, Output and Input Variables
				else {
					// POUTypes can't have local vars so just add the Interface, Output and Input Vars
					foreach (IVariable3 variable3 in signature.All) {
						// Temp Variables don't count ...
						if (signature.Temps.Contains(variable3) ||
							variable3.Type.Class == TypeClass.Userdef		// No user-defined type variables
							|| variable3.Type.Class == TypeClass.Enum	// No enum variables
							) {
							continue;
						}

						if (!variable3.Attributes.Contains("hide")) {
							VariableWrapper varViewModel = new VariableWrapper(variable3, this.applicationGuid, this.POUType);
							varViewModel.KindOfCall = "Variable";
							varViewModel.TreeParentItem = this;
							varViewModel.PouParentItem = this;
							this.items.Add(varViewModel);
						}
					}
				}
				#endregion
			}
		}

		public override string ToString() {
			return InstanceType;
		}
	}
}
