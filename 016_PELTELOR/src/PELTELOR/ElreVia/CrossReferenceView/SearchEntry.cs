using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// A symbol to search the cross references of: a signature (a POU, a global variable list,
	/// ...) and optionally one of its variables, restricted to one instance path where it is set.
	/// </summary>
	internal class SearchEntry
	{
		public SearchEntry(ISignature6 signature, IVariable4 variable)
		{
			Signature = signature;
			Variable = variable;
		}

		public ISignature6 Signature { get; private set; }

		public IVariable4 Variable { get; private set; }

		/// <summary>The (signature precompile id, variable precompile id) pairs of the instances the access goes through.</summary>
		public Tuple<int, int>[] InstancePath { get; set; }

		public bool HasInstancePath
		{
			get { return InstancePath != null && InstancePath.Length > 0; }
		}

		public int SignaturePrecompileId
		{
			get { return Signature == null ? -1 : Signature.PrecompileId; }
		}

		public int VariablePrecompileId
		{
			get { return Variable == null ? -1 : Variable.PrecompileId; }
		}

		/// <summary>Two entries are equal when they name the same signature, variable and instance path.</summary>
		public override bool Equals(object obj)
		{
			SearchEntry other = obj as SearchEntry;
			if (other == null)
				return false;
			return SignaturePrecompileId == other.SignaturePrecompileId
				&& VariablePrecompileId == other.VariablePrecompileId
				&& Equals(Signature, other.Signature)
				&& Equals(Variable, other.Variable)
				&& (InstancePath ?? new Tuple<int, int>[0]).SequenceEqual(other.InstancePath ?? new Tuple<int, int>[0]);
		}

		public override int GetHashCode()
		{
			return SignaturePrecompileId * 397 ^ VariablePrecompileId ^ (Signature == null ? 0 : Signature.GetHashCode());
		}
	}
}
