using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// A POU (or type) row: the signature the compiler has and the one the object stores, and a
	/// variable row for each variable of either. It is invalid when the object stores it and the
	/// compiler does not know it, outdated when the two come from different library versions.
	/// </summary>
	internal class SymbolConfigPouTreeTableNode : AbstractSymbolConfigPouContainerTreeTableNode
	{
		private readonly Dictionary<string, SymbolConfigVariableTreeTableNode> _variablesByName = new Dictionary<string, SymbolConfigVariableTreeTableNode>(StringComparer.OrdinalIgnoreCase);
		private readonly List<SymbolConfigVariableTreeTableNode> _variables = new List<SymbolConfigVariableTreeTableNode>();
		private List<SymbolConfigVariableTreeTableNode> _shownVariables = new List<SymbolConfigVariableTreeTableNode>();

		internal SymbolConfigPouTreeTableNode(SymbolConfigEditorBaseModel model, AbstractSymbolConfigPouContainerTreeTableNode parent, string stName)
			: base(model, parent, stName)
		{
		}

		/// <summary>The compiler's signature where there is one, else the stored one.</summary>
		internal ISymbolConfigSignature Signature
		{
			get { return SignatureFromCompiler ?? SignatureFromObject; }
		}

		internal ISymbolConfigSignature SignatureFromCompiler { get; private set; }

		internal ISymbolConfigSignature SignatureFromObject { get; private set; }

		/// <summary>Set by the library update: the stored signature takes the compiler's library.</summary>
		internal bool TakeLibraryIdFromCompiler { get; set; }

		internal IEnumerable<SymbolConfigVariableTreeTableNode> Variables
		{
			get { return _variables; }
		}

		internal SymbolConfigVariableTreeTableNode GetVariable(string stName)
		{
			SymbolConfigVariableTreeTableNode node;
			return _variablesByName.TryGetValue(stName, out node) ? node : null;
		}

		internal override void PrepareForUpdate(SignatureType sigType)
		{
			switch (sigType)
			{
				case SignatureType.FromCompiler:
					SignatureFromCompiler = null;
					break;
				case SignatureType.FromObject:
					SignatureFromObject = null;
					TakeLibraryIdFromCompiler = false;
					break;
				default:
					throw new InvalidOperationException();
			}
			foreach (var variable in _variables)
				variable.PrepareForUpdate(sigType);
		}

		internal void UpdateSig(SignatureType sigType, ISymbolConfigSignature sig)
		{
			if (sigType == SignatureType.FromCompiler)
				SignatureFromCompiler = sig;
			else if (sigType == SignatureType.FromObject)
				SignatureFromObject = sig;
			else
				throw new InvalidOperationException();
			if (sig.Variables == null)
				return;
			foreach (var variable in sig.Variables)
			{
				var node = GetVariable(variable.Name);
				if (node == null)
				{
					node = new SymbolConfigVariableTreeTableNode(this, variable.Name);
					_variablesByName.Add(variable.Name, node);
					_variables.Add(node);
				}
				node.UpdateSig(sigType, sig as ISymbolConfigCompilerSignature, variable);
			}
		}

		internal override void AfterUpdateSignature()
		{
			foreach (var variable in _variables)
				variable.AfterSigUpdate();

			Color prevColor = Color;
			Model.NodesNotPresentInCompileContext.Remove(this);
			Model.NodesWithChangedLibraryPath.Remove(this);
			if (SignatureFromObject != null && SignatureFromCompiler == null)
			{
				Color = SymbolConfigObject.NodeColor.Invalid;
				Model.NodesNotPresentInCompileContext.Add(this);
			}
			else if (SignatureFromObject != null && !TakeLibraryIdFromCompiler
				&& Common.CommonStringComparer.Compare(SignatureFromObject.LibraryId ?? "", SignatureFromCompiler.LibraryId ?? "") != 0)
			{
				Color = SymbolConfigObject.NodeColor.Outdated;
				Model.NodesWithChangedLibraryPath.Add(this);
			}
			else
			{
				Color = SymbolConfigObject.NodeColor.Normal;
			}
			if (!UpdateCheckStateFromChildren() && prevColor != Color)
				RaiseNodeChanged();
		}

		internal override void UpdateVisibility()
		{
			foreach (var variable in _variables)
				variable.UpdateVisibility();
			_shownVariables = _variables.Where(v => v.Shown).ToList();
			base.UpdateVisibility();
		}

		protected override bool IsVisible
		{
			get { return _shownVariables.Count > 0 || Color == SymbolConfigObject.NodeColor.Invalid; }
		}

		/// <summary>Like a container, over the variables.</summary>
		internal override bool UpdateCheckStateFromChildren()
		{
			int nChecked = 0, nUnchecked = 0;
			foreach (var variable in _variables)
			{
				if (variable.CheckState == CheckState.Checked)
					nChecked++;
				else if (variable.Shown)
					nUnchecked++;
			}
			if (nChecked == 0)
				return SetCheckState(CheckState.Unchecked);
			return SetCheckState(nUnchecked == 0 ? CheckState.Checked : CheckState.Indeterminate);
		}

		internal override bool SetCheckStateRecursively(CheckState newState, ChildFirstUpdateSet notifiedParents, LList<SetCheckBoxBackup> oldStateBackup)
		{
			bool bChanged = false;
			// A POU that the compiler does not know any more only loses its variables.
			var variables = newState == CheckState.Checked ? _shownVariables : _variables;
			foreach (var variable in variables.ToList())
				bChanged |= variable.SetCheckStateRecursively(newState, notifiedParents, oldStateBackup);
			return bChanged;
		}

		/// <summary>
		/// Writes a signature with the exported variables; none when no variable is exported. The
		/// stored signature keeps its library unless the library update chose the compiler's.
		/// </summary>
		internal override void WriteTo(IList<ISymbolConfigSignature> destList, ISymbolConfigObject factory)
		{
			var template = (SignatureFromObject != null && !TakeLibraryIdFromCompiler) ? SignatureFromObject : Signature;
			if (template == null)
				return;
			var variables = new LList<ISymbolConfigVariable>();
			foreach (var variable in _variables)
				variable.WriteToIfConfigured(variables, template);
			if (variables.Count > 0)
				destList.Add(factory.CreateSignature(template, variables));
		}

		internal override Icon Icon
		{
			get { return CommonIcons.SmallSignatureIcon; }
		}

		#region ITreeTableNode Members

		public override int ChildCount
		{
			get { return _shownVariables.Count; }
		}

		public override ITreeTableNode GetChild(int nIndex)
		{
			return _shownVariables[nIndex];
		}

		public override int GetIndex(ITreeTableNode node)
		{
			return _shownVariables.IndexOf(node as SymbolConfigVariableTreeTableNode);
		}

		#endregion
	}
}
