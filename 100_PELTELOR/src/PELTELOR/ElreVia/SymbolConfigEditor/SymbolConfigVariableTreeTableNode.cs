/*
 * Represents one variable of a POU in the symbol configuration tree and keeps its export access in
 * step with two sources. The compiler signature supplies the type, maximal access and attribute
 * access; the stored configuration object supplies the configured access. Each source is refreshed
 * in three steps: PrepareForUpdate moves the current values into the *Old fields and clears them;
 * UpdateSig fills them from the new variable and compares them with the saved copies;
 * AfterSigUpdate recomputes check state, colour, detail flag and mapping state. User edits come
 * through SetAccessStateOriginal or the check-box path, both ending in SetAccessStateReplay, and
 * WriteToIfConfigured emits the configured variable back to a signature.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal class SymbolConfigVariableTreeTableNode : AbstractSymbolConfigLeafTreeTableNode
	{
		internal SymbolConfigVariableTreeTableNode(SymbolConfigPouTreeTableNode parent, string stName)
			: base(parent, stName)
		{
			// A variable counts as library content when its POU signature carries a library id.
			// IsVisible uses this flag to choose which "show unused" setting applies.
			_bFromLibrary = parent.Signature.LibraryId != null;
			this.TypeId = null;
			this.TypeLibraryId = null;
			this.TypeHasDetails = false;
		}
		
		internal override bool CheckStateAsWildCard
		{
			get
			{
				// The wildcard flag always follows the parent POU, so a variable never differs
				// from its POU here.
				return InternalParent.CheckStateAsWildCard;
			}
		}
		
		#region ICellRenderer Members

		public override bool IsEditable(int nColumnIndex)
		{
			// Only the access column (index 1) is editable, and only while the language model is
			// current and a maximal access from the compiler is known.
			return (nColumnIndex == 1) && Model.LanguageModelUpToDate && MaximalAccess.HasValue;
		}

		public override object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return new SymbolConfigSymbolData(this);

				case 1:

					// Under a wildcard parent, the column shows the maximal access minus Execute
					// instead of the stored value; for example, a maximal Read|Execute displays as
					// Read. A maximal access of exactly Execute falls through to the stored value.
					if (CheckStateAsWildCard && MaximalAccess.HasValue
						&& MaximalAccess != SymbolAccess.Execute)
						return new SymbolAccessRightsData(
							(MaximalAccess.Value & ~SymbolAccess.Execute),
							MaximalAccess.Value);
					else if (MaximalAccess.HasValue)
						return new SymbolAccessRightsData(this.CurrentValue, MaximalAccess.Value);
					else
						return new SymbolAccessRightsData(this.CurrentValue);

				case 2:
					if (MaximalAccess.HasValue)
						return new SymbolAccessRightsData(MaximalAccess.Value);
					else
						return "";

				case 3:
					if (ExportedViaAttribute)
						return new SymbolAccessRightsData(AttributeAccess);
					else
					    return "";

				case 4:
					// With an alias the text reads "Alias: Type". Without one it is the type id,
					// or an empty string while no type is known.
					if (string.IsNullOrEmpty(AliasType))
						return TypeId ?? "";
					else
						return string.Format("{0}: {1}", AliasType, TypeId);

				case 5:
					// Returning the node itself lets the type-info button renderer recognise rows
					// that have type details. Any other row gets an empty string and no button.
					if (TypeHasDetails)
						return this;
					else
						return "";

				case 6:
					return _stComment ?? "";

				default:
					return "";
			}
		}

		public override string GetToolTipText(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				// Both type columns share one tooltip: the fully qualified base type, followed by
				// the library id in brackets when one is set.
				case 4:
				case 5:
					if (string.IsNullOrEmpty(TypeLibraryId))
						return FullQualifiedBaseType;
					else
						return string.Format("{0} [{1}]", FullQualifiedBaseType, TypeLibraryId);

				default:
					return "";
			}
		}

		public override void SetValue(int nColumnIndex, object value)
		{
			switch (nColumnIndex)
			{
			case 1:
				// Edits are dropped when the editor has no object to modify, so the cast below is
				// reached only when there is a target to record into.
				if (Model.SymbolConfigEditor.GetObjectToModify() == null)
					return;
				SetAccessStateOriginal((SymbolAccessRightsData)value);
				break;
			}
		}

		#endregion

		protected override bool IsVisible
		{
			get
			{
				// The checks run in priority order. The __Main() entry is always hidden. A checked
				// or invalid variable is always shown. An attribute export whose known maximal
				// access is zero is hidden. An unchecked variable known to neither source is
				// hidden. Everything else follows the model's display filters.
				if (Name == "__Main()")
					return false;
				if (CheckState == CheckState.Checked)
					return true;
				if (Color == NodeColor.Invalid)
					return true;
				if (AttributeAccess != 0 && MaximalAccess == 0)
					return false;
				if (CheckState == CheckState.Unchecked && !FromCompiler.HasValue && !FromObject.HasValue)
					return false;
				if (ExportedViaAttribute)
					return Model.ShowAttributeExported;
				if (_bFromLibrary)
					return Model.ShowUnusedFromLibs;
				else
					return Model.ShowUnusedFromProject;
			}
		}

		/// <summary>
		/// Applies one source's data to this variable and returns whether anything visible changed.
		/// Changes are detected against the *Old fields, so PrepareForUpdate for the same signature
		/// type must run first, or the saved copies still hold older values.
		/// </summary>
		internal bool UpdateSig(SignatureType sigType, ISymbolConfigCompilerSignature sign, ISymbolConfigVariable variable)
		{
			bool bChanged = false;
			switch (sigType)
			{
			case SignatureType.FromCompiler:
				// FromCompiler and MaximalAccess were cleared by PrepareForUpdate, so the
				// comparison uses the saved copies.
				if (FromCompilerOld != variable.Access)
					bChanged = true;
				this.FromCompiler = variable.Access;

				if (MaximalAccessOld != variable.MaximalAccess)
					bChanged = true;
				this.MaximalAccess = variable.MaximalAccess;
				// TypeId and the variable type are not cleared beforehand, so they are compared
				// directly with the new values.
				if (TypeId != variable.Type)
				{
					bChanged = true;
					TypeId = variable.Type;
				}
				if (_variableType != variable.VariableType)
				{
					bChanged = true;
					_variableType = variable.VariableType;
				}
				
				ISymbolConfigVariable2 v2 = variable as ISymbolConfigVariable2;
				// Attribute export data exists only on the extended variable interface. Without
				// it, the variable is treated as not exported via attribute.
				if (v2 != null && v2.ExportedViaAttribute)
				{
					if (!this.ExportedViaAttributeOld || this.AttributeAccessOld != v2.AttributeAccess)
						bChanged = true;
					this.ExportedViaAttribute = true;
					this.AttributeAccess = v2.AttributeAccess;
				}
				else
				{
					if (this.ExportedViaAttributeOld)
						bChanged = true;
					this.ExportedViaAttribute = false;
					this.AttributeAccess = SymbolAccess.None;
				}
				
				if (v2 != null && v2.Comment != _stComment)
				{
					bChanged = true;
					// The comment is stored filtered, with a null comment filtered as an empty
					// string.
					_stComment = Common.FilterComments(v2.Comment ?? "");
				}
				
				if (v2 != null && v2.FullQualifiedBaseType != FullQualifiedBaseType)
				{
					FullQualifiedBaseType = v2.FullQualifiedBaseType;
					bChanged = true;
				}
				
				if (v2 != null && v2.TypeLibraryId != TypeLibraryId)
				{
					TypeLibraryId = v2.TypeLibraryId;
					bChanged = true;
				}
				
				ISymbolConfigVariable3 v3 = variable as ISymbolConfigVariable3;
				if (v3 != null && v3.AliasType != AliasType)
				{
					this.AliasType = v3.AliasType;
					bChanged = true;
				}
				
				// Resetting the cached mapping state makes CheckMappingState search for usage
				// again with the new compiler data.
				if (_mappingState != VariableUsingOrMappingState.MappingStateNotCalculated)
				{
					_mappingState = VariableUsingOrMappingState.MappingStateNotCalculated;
					bChanged = true;
				}
				
				// Both compiler references are cleared on every compiler update. The compiler
				// variable is set again only when a signature is given and the model is a POU tree
				// model; the callable signature comes from any callable variable.
				CompilerVariable = null;
				CallableCompilerSignature = null;
				if ((sign != null) && (Model is SymbolConfigPouTreeModel))
				{
					ISymbolConfigCompilerVariable scv = variable as ISymbolConfigCompilerVariable;
					if (scv != null)
					{
						CompilerVariable = scv.CompilerVariable;
					}
				}
				ISymbolConfigCallableCompilerVariable callableVariable =
					variable as ISymbolConfigCallableCompilerVariable;
				if (callableVariable != null)
				{
					CallableCompilerSignature = callableVariable.CompilerSignature;
				}
				
				break;
			case SignatureType.FromObject:
				// A missing previous object value counts as a change, even when the access is
				// None.
				if (!this.FromObjectOld.HasValue || this.FromObjectOld.Value != variable.Access)
				{
					bChanged = true;
				}
				this.FromObject = variable.Access;
				
				// PrepareForUpdate reset CurrentValue to None, so any configured access other than
				// None marks a change here.
				if (this.CurrentValue != variable.Access)
				{
					bChanged = true;
					this.CurrentValue = variable.Access;
				}
				
				// The object's type is used only when the compiler supplied none, and then no type
				// details are assumed.
				if (TypeId == null && !string.IsNullOrEmpty(variable.Type))
				{
					bChanged = true;
					TypeId = variable.Type;
					TypeHasDetails = false;
				}
				if (_variableType != variable.VariableType)
				{
					bChanged = true;
					_variableType = variable.VariableType;
				}
				break;
				
			default:
				// Only the two signature types handled above are supported; any other value
				// throws.
				throw new InvalidOperationException();
			}

			if (bChanged)
				RaiseNodeChanged();

			return bChanged;
		}

		internal bool AfterSigUpdate()
		{
			// Snapshots the visible state, so a single change can be reported after all
			// recomputation.
			CheckState prevCheckState = CheckState;
			Color prevColor = Color;
			UpdateCheckStateAndColor();

			bool prevTypeHasDetails = TypeHasDetails;
			// Details exist when the compiler knows a type signature for this type and the name
			// does not end in "()".
			TypeHasDetails = Model.GetTypeSignature(SignatureType.FromCompiler, TypeId, FullQualifiedBaseType) != null
				&& !Name.EndsWith("()");

			// HasHiddenExistingChildren is set when the compiler reports the variable but it is
			// unchecked.
			HasHiddenExistingChildren = FromCompiler != null && CheckState == CheckState.Unchecked;

			bool bMappingStateChanged = CheckMappingState();

			// Only whether a callable signature is present is compared, not which signature it is.
			bool callableSignatureChanged = (CallableCompilerSignature == null) != (CallableCompilerSignatureOld == null);

			if (prevCheckState != CheckState
				|| callableSignatureChanged
				|| bMappingStateChanged
				|| prevTypeHasDetails != TypeHasDetails
				|| prevColor != Color)
			{
				RaiseNodeChanged();
				return true;
			}
			else
			{
				return false;
			}
		}

		private bool CheckMappingState()
		{
			bool bMappingStateChanged = false;
			// The variable counts as exported for reading or writing when a Read or Write bit
			// remains after masking. The configured access is masked by the maximal access
			// (ReadWrite if unknown) and then combined with the attribute access. For example,
			// configured ReadWrite with maximal Read leaves Read, so the variable counts.
			if (((CurrentValue & (MaximalAccess ?? SymbolAccess.ReadWrite) | AttributeAccess) & (SymbolAccess.Read | SymbolAccess.Write)) != 0)
			{
				//Variable exportiert, prüfen, ob belegt...
				if (this._mappingState == VariableUsingOrMappingState.MappingStateNotCalculated
					&& CompilerVariable != null && Model.LastSeenCompileContext != null)
				{
					//checking and marking for symbols...
					//uses code in the target system for it
					this._mappingState = VariableUsingOrMappingState.DeviceNotOnline;
					// DeviceNotOnline, set just above, stays as the result when the extended
					// symbols interface, a POU parent or its compiler signature is missing. The
					// search runs only while the state is not calculated, so it happens once per
					// UpdateSig reset.
					ISymbolConfigObject9 theSymbols9 = this.Model.Symbols as ISymbolConfigObject9;
					SymbolConfigPouTreeTableNode theParentForUsageSearch = this.Parent as SymbolConfigPouTreeTableNode;
					if (theParentForUsageSearch != null && theSymbols9 != null)
					{
						ISymbolConfigCompilerSignature theSigForUsageSearch = theParentForUsageSearch.SignatureFromCompiler as ISymbolConfigCompilerSignature;
						if (theSigForUsageSearch != null && theSigForUsageSearch.CompilerSignature != null)
						{
							this._mappingState = theSymbols9.CalculateVariableUsageAndMappingState(CompilerVariable, theSigForUsageSearch.CompilerSignature, Model.LastSeenCompileContext);
						}
					}
				}
				// The model keeps a set of unused IO variables and a set of unused normal
				// variables, and a node sits in at most one. The results of Add and Remove are
				// OR-ed into the flag, and a variable not exported for Read or Write is removed
				// from both.
				if (this._mappingState == VariableUsingOrMappingState.UnusedIO)
				{
					// io
					bMappingStateChanged |= Model.NodesWithUnusedIOs.Add(this);
				}
				else
				{
					// no io
					bMappingStateChanged |= Model.NodesWithUnusedIOs.Remove(this);
				}
				
				if (this._mappingState == VariableUsingOrMappingState.UnusedNormalVariable)
				{
					// normal variable
					bMappingStateChanged |= Model.NodesWithUnusedNormalVariables.Add(this);
				}
				else
				{
					bMappingStateChanged |= Model.NodesWithUnusedNormalVariables.Remove(this);
				}
			}
			else
			{
				// not vis
				bMappingStateChanged |= Model.NodesWithUnusedIOs.Remove(this);
				// not vis
				bMappingStateChanged |= Model.NodesWithUnusedNormalVariables.Remove(this);
			}
			return bMappingStateChanged;
		}

		private void UpdateCheckStateAndColor()
		{
			// A variable counts as exported whenever any configured access bit is set.
			bool bExported = CurrentValue != SymbolAccess.None;

			// A variable whose maximal access is exactly Execute is never shown checked, even with
			// an access configured.
			if (bExported && MaximalAccess != SymbolAccess.Execute)
			{
				CheckState = CheckState.Checked;
			}
			else
			{
				CheckState = CheckState.Unchecked;
			}

			// The colour is Invalid when an access is configured but the compiler no longer
			// reports the variable. It is also Invalid when the configured access exceeds the
			// maximal one: configured ReadWrite with maximal Read gives ReadWrite & Read = Read,
			// which differs from ReadWrite. The Attribute colour marks variables exported only
			// through the attribute.
			if (!FromCompiler.HasValue && bExported)
			{
				this.Color = SymbolConfigObject.NodeColor.Invalid;
			}
			else if (MaximalAccess.HasValue && bExported && (CurrentValue & MaximalAccess.Value) != CurrentValue)
			{
				this.Color = SymbolConfigObject.NodeColor.Invalid;
			}
			else if (this.ExportedViaAttribute && !bExported)
			{
				this.Color = SymbolConfigObject.NodeColor.Attribute;
			}
			else
			{
				this.Color = SymbolConfigObject.NodeColor.Normal;
			}
		}

		internal void PrepareForUpdate(SignatureType type)
		{
			// Moves each value of the given source into its *Old field and clears it, so UpdateSig
			// can refill it and detect changes. A variable that the new data no longer contains
			// keeps the cleared values.
			switch (type)
			{
			case SignatureType.FromCompiler:
				FromCompilerOld = FromCompiler;
				FromCompiler = null;
				MaximalAccessOld = MaximalAccess;
				MaximalAccess = null;
				ExportedViaAttributeOld = ExportedViaAttribute;
				ExportedViaAttribute = false;
				AttributeAccessOld = AttributeAccess;
				AttributeAccess = 0;
				// The callable signature is saved here but not cleared; UpdateSig clears it.
				CallableCompilerSignatureOld = CallableCompilerSignature;
				break;
			case SignatureType.FromObject:
				FromObjectOld = FromObject;
				FromObject = null;
				// Clearing the configured access means a variable absent from the new
				// configuration ends up unexported.
				CurrentValue = SymbolAccess.None;
				break;
			default:
				throw new InvalidOperationException();
			}
		}

		#region Property stuff
		
		internal SymbolAccess CurrentAccessValue
		{
			get
			{
				return this.CurrentValue;
			}
		}

		internal string TypeId { get; private set; }
		internal string TypeLibraryId { get; private set; }
		internal string AliasType { get; private set; }
		internal string FullQualifiedBaseType { get; private set; }
		internal bool TypeHasDetails { get; private set; }

		#endregion

		#region Image stuff

		/// <summary>
		/// Every variable row shows an enabled check box.
		/// </summary>
		internal override bool CheckBoxPresent
		{
			get { return true; }
		}

		internal override bool CheckBoxEnabled
		{
			get { return true; }
		}

		internal override System.Drawing.Icon Icon
		{
			get { return CommonIcons.SmallVarIcon; }
		}

		#endregion

		#region Check state handling

		internal override bool SetCheckStateRecursively(System.Windows.Forms.CheckState newState, ChildFirstUpdateSet notifiedParents, PELTELOR.ElreVia.Utilities.LList<SetCheckBoxBackup> oldStateBackup)
		{
			// Nothing changes when the state already matches or when only Execute is allowed.
			if (CheckState == newState)
				return false;
			if (MaximalAccess == SymbolAccess.Execute)
				return false;

			SymbolAccess newAccess;
			if (newState == CheckState.Checked)
			{
				// check
				if (FromObject.HasValue)
					newAccess = FromObject.Value;
				else if (ExportedViaAttribute)
					newAccess = AttributeAccess;
				else
					newAccess = SymbolAccess.ReadWrite;
				if (MaximalAccess.HasValue)
					newAccess &= MaximalAccess.Value;
			}
			else
			{
				// uncheck
				newAccess = SymbolAccess.None;
			}

			// Masking can yield the current value, in which case nothing is recorded and false is
			// returned.
			if (newAccess == this.CurrentValue)
				return false;

			SymbolAccess oldAccess = this.CurrentValue;

			// The old and new access go into the backup list before the change is applied, and the
			// parent is added to the notified set.
			oldStateBackup.Add(new SetCheckBoxBackup { Node = this, OldAccess = oldAccess, NewAccess = newAccess });
			this.SetAccessStateReplay(newAccess);

			notifiedParents.Add(InternalParent);

			return true;
		}

		internal void WriteToIfConfigured(IList<ISymbolConfigVariable> destList, ISymbolConfigSignature sig)
		{
			// Only configured variables are written. The maximal access defaults to ReadWrite when
			// the compiler gave none.
			if (this.CurrentValue == SymbolAccess.None)
				return;
			if (Name.EndsWith("()") && this.CurrentValue == 0)
				return;

			ISymbolConfigVariable var = sig.CreateVariable(
				Name,
				TypeId,
				CurrentValue,
				MaximalAccess ?? SymbolAccess.ReadWrite,
				_variableType);
			destList.Add(var);
		}
		
		#endregion

		internal void SetAccessState(SymbolAccess newAccess, LList<SetCheckBoxBackup> oldStateBackup)
		{
			// Records the old and new access before applying them, in the same way as the
			// check-box path.
			oldStateBackup.Add(new SetCheckBoxBackup { Node = this, OldAccess = this.CurrentValue, NewAccess = newAccess });
			SetAccessStateReplay(newAccess);
		}

		private void SetAccessStateOriginal(SymbolAccessRightsData symbolAccessRightsData)
		{
			// Null or unchanged values do nothing, so no empty undo step is recorded.
			if (symbolAccessRightsData == null) { return; }
			if (symbolAccessRightsData.Access == CurrentValue) { return; }

			// The operation is recorded, applied through Redo, and then added to the undo manager.
			PerformSetAccessStateOperation theOperation = new PerformSetAccessStateOperation(Model.SymbolConfigEditor);
			theOperation.PerformAndRecord(this, symbolAccessRightsData.Access);
			theOperation.Redo();
			
			Model.UndoManager.AddAction(theOperation);
		}
		
		internal void SetAccessStateReplay(SymbolAccess desiredAccessState)
		{
			// Mapping state is recomputed before colour and check state, so the unused sets match
			// the new access before the change event fires.
			this.CurrentValue = desiredAccessState;
			CheckMappingState();
			UpdateCheckStateAndColor();
			RaiseNodeChanged();
		}
		
		public override string ToString()
		{
			// Qualifies the name with the parent's text, for example Pou.Var.
			return InternalParent.ToString() + "." + Name;
		}

		/// <summary>
		/// Configured access from the stored object or from user edits; None means not exported.
		/// </summary>
		private SymbolAccess CurrentValue = SymbolAccess.None;
		private ElreVia.Core.LanguageModel.Operator _variableType;
		private string _stComment;

		#region Variable access stuff
		/// <summary>
		/// Each source value has an *Old twin filled by PrepareForUpdate. A null value means the
		/// source did not report the variable.
		/// </summary>
		private SymbolAccess? FromCompiler = null, FromCompilerOld = null;
		private SymbolAccess? MaximalAccess = null, MaximalAccessOld = null;
		private SymbolAccess? FromObject = null, FromObjectOld = null;
		private bool ExportedViaAttribute = false, ExportedViaAttributeOld = false;
		private SymbolAccess AttributeAccess = 0, AttributeAccessOld = 0;
		#endregion
		/// <summary>
		/// Cached usage result. MappingStateNotCalculated makes CheckMappingState search again.
		/// </summary>
		private VariableUsingOrMappingState _mappingState = VariableUsingOrMappingState.MappingStateNotCalculated;
		internal IVariable4 CompilerVariable = null;

		// management of callable variables
		internal ISignature6 CallableCompilerSignature = null;
		/// <summary>
		/// Copy saved by PrepareForUpdate. AfterSigUpdate compares only whether each of the two is
		/// null.
		/// </summary>
		internal ISignature6 CallableCompilerSignatureOld = null;

		/// <summary>
		/// true if this is beneath a Libraries element, false otherwise
		/// </summary>
		private readonly bool _bFromLibrary = false;
	}
}
