using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// Builds the call tree: the roots for a POU name (or symbols), below each row the accesses to
	/// its symbol from other POUs (its callers), one level ahead of what is shown. A POU that calls
	/// itself again higher up in the tree is not expanded any further.
	/// </summary>
	internal class CallTreeConstructionAgent
	{
		private LList<CallTreeNode> _rootNodes = new LList<CallTreeNode>();

		public event ConstructionDone Done;

		public event Cancelled Cancelled;

		internal IList<CallTreeNode> RootNodes
		{
			get { return _rootNodes; }
		}

		/// <summary>Roots for each signature of that name ("POU", "POU.ACTION", "LIBRARY.POU"), in the contexts of the primary project.</summary>
		internal void SetRootsForCallTree(string stPou)
		{
			LList<Tuple<ISignature6, IVariable4>> symbols = new LList<Tuple<ISignature6, IVariable4>>();
			string[] parts = stPou.Split('.');
			foreach (IPreCompileContext context in Common.GetPrecompileContexts())
			{
				ISignature sign = context.GetSignature(stPou);
				if (sign == null && parts.Length > 1)
				{
					// "LIBRARY.POU" names the POU of a library; "POU.ACTION" a sub-signature.
					sign = string.Equals(context.Namespace, parts[0], StringComparison.OrdinalIgnoreCase)
						? context.GetSignature(string.Join(".", parts.Skip(1)))
						: context.GetSignature(parts[0]) == null ? null : context.GetSignature(parts[0]).SubSignatures.FirstOrDefault(s => string.Equals(s.Name, parts[1], StringComparison.OrdinalIgnoreCase));
				}
				ISignature6 sign6 = sign as ISignature6;
				if (sign6 != null && !symbols.Any(s => s.Item1.PrecompileId == sign6.PrecompileId))
					symbols.Add(new Tuple<ISignature6, IVariable4>(sign6, null));
			}
			SetRootsForCallTree(symbols);
		}

		internal void SetRootsForCallTree(IEnumerable<Tuple<ISignature6, IVariable4>> symbols)
		{
			LList<CallTreeNode> roots = new LList<CallTreeNode>();
			foreach (Tuple<ISignature6, IVariable4> symbol in symbols.Where(s => s != null && s.Item1 != null))
			{
				CallTreeNode root = new CallTreeNode(symbol.Item1, symbol.Item2);
				Evaluate(root);
				roots.Add(root);
			}
			_rootNodes = roots;
			if (roots.Count == 0)
			{
				if (Cancelled != null)
					Cancelled();
				return;
			}
			EvaluateNextChildLevel(null);
			if (Done != null)
				Done();
		}

		/// <summary>Finds the callers of the children of the row (of the roots with null), so that each shown row knows whether it has children.</summary>
		internal void EvaluateNextChildLevel(CallTreeNode node)
		{
			IEnumerable<CallTreeNode> rows = node == null ? _rootNodes : Enumerable.Range(0, node.ChildCount).Select(i => (CallTreeNode)node.GetChild(i));
			foreach (CallTreeNode row in rows)
			{
				for (int i = 0; i < row.ChildCount; i++)
					Evaluate((CallTreeNode)row.GetChild(i));
			}
		}

		private static void Evaluate(CallTreeNode node)
		{
			if (node.Evaluated)
				return;
			node.Evaluated = true;
			ISignature6 sign = node.Signature;
			if (sign == null || IsRecursion(node))
				return;
			IEnumerable<ICrossReferenceNode> accesses = node.IsRootNode && node.RootVariable != null && !Common.IsImplicitReturnVariable(node.RootSignature, node.RootVariable)
				? APEnvironment.PrecompileCrossReferenceService.GetVariableCrossReferences(sign.PrecompileId, node.RootVariable.PrecompileId)
				: APEnvironment.PrecompileCrossReferenceService.GetSignatureCrossReferences(sign.PrecompileId);
			foreach (ICrossReferenceNode access in accesses ?? new ICrossReferenceNode[0])
			{
				// The declaration of the symbol, and accesses from inside its own POU, call nothing.
				ISignature6 caller = access.Signature as ISignature6;
				if (caller == null || caller.PrecompileId == sign.PrecompileId)
					continue;
				node.AddChildNode(new CallTreeNode(access));
			}
		}

		/// <summary>Whether the POU of the row stands already higher up in the tree.</summary>
		private static bool IsRecursion(CallTreeNode node)
		{
			int nId = node.Signature.PrecompileId;
			for (CallTreeNode parent = node.ParentNode; parent != null; parent = parent.ParentNode)
			{
				if (parent.Signature != null && parent.Signature.PrecompileId == nId)
					return true;
			}
			return false;
		}
	}
}
