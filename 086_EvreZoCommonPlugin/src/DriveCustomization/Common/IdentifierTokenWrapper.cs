/*
 * Holds two small data types. PouIOWrapper describes a POU input or output for display.
 * IdentifierTokenWrapper gathers, for one identifier token, the signatures and variables it may
 * refer to, and removes duplicate signatures by original name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace EvreZo.Common.Plugin.DriveCustomization.Common {
	public class PouIOWrapper {

		#region ctor
		public PouIOWrapper() {
			Attributes = new List<string>();
		}
		#endregion

		public List<string> Attributes { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Has a public setter but a private getter, so outside code reads it only through
		/// TypeName.
		/// </summary>
		public TypeClass Type { private get; set; }

		#region UI Access
		/// <summary>
		/// Uses the enum member name except for two members that are given underscored spellings.
		/// Example: TypeClass.TimeOfDay gives "TIME_OF_DAY".
		/// </summary>
		public string TypeName {
			get {
				String displayName = Type.ToString();
				if (Type == TypeClass.DateAndTime) { displayName = "DATE_AND_TIME"; }
				if (Type == TypeClass.TimeOfDay) { displayName = "TIME_OF_DAY"; }
				return displayName;
			}
		}

		#endregion
	}

	public class IdentifierTokenWrapper {
		/// <summary>
		/// Treats two signatures as equal when their OrgName strings are equal, which is a
		/// case-sensitive comparison. Contains with this comparer calls Equals on each element, so
		/// duplicates are found by name even for different signature objects.
		/// </summary>
		internal class SignatureComparer : IEqualityComparer<ISignature> {
			public bool Equals(ISignature x, ISignature y) {
				return x.OrgName == y.OrgName;
			}

			public int GetHashCode(ISignature obj) {
				return obj.GetHashCode();
			}
		}
		public string IdentifierName { get; set; }
		//
		// Summary:
		//     Object that is returned by the WalkVarIter
		public IToken Token { get; set; }

		//
		// Summary:
		//     List of POU's that this identifier may call or match
		public List<ISignature> MatchedSignatures { get; set; }
		//
		// Summary:
		//     List of Variables they may match
		public List<IVariable> MatchedVariables { get; set; }


		//
		// Summary:
		//     Used to delineate difference between methods of the same function block and other
		//     global function calls!
		public List<ISignature> ParentSignatures { get; set; }

		public IdentifierTokenWrapper(string identifierName, IToken token) {
			this.MatchedSignatures = new List<ISignature>();
			this.ParentSignatures = new List<ISignature>();
			this.MatchedVariables = new List<IVariable>();
			this.IdentifierName = identifierName;
			this.Token = token;
		}
		public override string ToString() {
			return this.IdentifierName;
		}

		internal void AddSignature(ISignature signature) {
			// A linear scan over the list on each add, which keeps at most one signature per
			// OrgName.
			if (!this.MatchedSignatures.Contains(signature, new SignatureComparer())) {
				this.MatchedSignatures.Add(signature);
			}
		}

		/// <summary>
		/// Unlike the signature lists, there is no duplicate check, so the same variable can be
		/// added more than once.
		/// </summary>
		internal void AddVariable(IVariable variable) {
			this.MatchedVariables.Add(variable);
		}

		internal void AddParentSignature(ISignature signature) {
			if (!this.ParentSignatures.Contains(signature, new SignatureComparer())) {
				this.ParentSignatures.Add(signature);
			}
		}
	}
}
