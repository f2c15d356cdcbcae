using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	/// <summary>Matches Frame parameter types.</summary>
	internal class FrameArgumentTypeMatcher
	{
		#region Construction
		internal FrameArgumentTypeMatcher (IPreCompileContext comcon)
		{
			Debug.Assert (comcon != null, "comcon != null");

			_comcon = comcon;
		}
		#endregion

		#region Methods

		/// <summary>Resolvs a IType for the string</summary>
		/// <param name="st">the type declaration as string</param>
		/// <returns>The type found, null when nothing found</returns>
		internal IType GetTypeOfTypeString (string st)
		{
			// Parsed strictly as a type declaration; a variable name here yields null.
			Debug.Assert (st != null, "st != null");
			bool dummy;
			return GetTypeOfExpression (st, false, out dummy);
		}

		/// <summary>Resolves a IType for the string</summary>
		/// <param name="st">the type declaration or fullName of a variable as string</param>
		/// <returns>The type found, null when nothing found</returns>
		internal IType GetTypeOfTypeStringOrInstancePath (string st)
		{
			Debug.Assert (st != null, "st != null");
			bool dummy;
			return GetTypeOfTypeStringOrInstancePath (st, out dummy);
		}

		/// <summary> Resolves a IType for the string</summary>
		internal IType GetTypeOfTypeStringOrInstancePath (string st, out bool isVariable)
		{
			Debug.Assert (st != null, "st != null");
			return GetTypeOfExpression (st, true, out isVariable);
		}

		internal string NormalizeType (IType type)
		{
			Debug.Assert (type != null, "type != null");
			
			// Strips array, reference and pointer wrappers down to the innermost element type.
			IType baseMostType = GetBaseMostType(type);
			string baseMostString = UnqualifyType(baseMostType).ToUpperInvariant ();
			string baseMostTypeString = baseMostType.ToString ().ToUpperInvariant ();

			string typeString = type.ToString ().ToUpperInvariant ();
			// Swaps the qualified element type for its last segment, upper-cased, so types compare
			// by short name; e.g. "ARRAY[0..2] OF LIB.MYSTRUCT" becomes "ARRAY[0..2] OF MYSTRUCT".
			return typeString.Replace (baseMostTypeString, baseMostString);
		}

		private static string UnqualifyType (IType type)
		{
			Debug.Assert (type != null, "type != null");
			// A string with no dot gives one token, so the whole string is returned.
			string [] tokens = type.ToString ().Split (new char [] { '.' });
			Debug.Assert (tokens.Length > 0, "tokens.Length > 0");
			return tokens [tokens.Length - 1];
		}

		private static IType GetBaseMostType (IType type)
		{
			Debug.Assert (type != null, "type != null");
			// Recurses until a type that is neither array, reference nor pointer is reached.
			switch (type.Class) {
				case TypeClass.Array:
					return GetBaseMostType (((IArrayType) type).Base);
				case TypeClass.Reference:
					return GetBaseMostType (((IReferenceType) type).Base);
				case TypeClass.Pointer:
					return GetBaseMostType (((IPointerType) type).Base);
				default:
					return type;
			}
		}


		/// <summary>Resolvs a IType for the string</summary>
		private IType GetTypeOfExpression (string st, bool canBeInstancePath, out bool isVariable)
		{
			Debug.Assert (st != null, "st != null");

			//Type may be an instancePath
			// When an instance path is allowed, the string is still tried as a type first, unless
			// it names a variable.
			if ( (!canBeInstancePath) || (!NamesVariable (st))) {
				//its a type declaration
				IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner (st, false, false, false, false);
				IParser parser = SystemInstances.LanguageModelMgr.CreateParser (scanner);
				IType t = parser.ParseTypeDeclaration ();
				if (t != null) {
					isVariable = false;
					return t;
				}
				//else continue
			}

			isVariable = false;

			//Type is an instancePath
			IIdentifierInfo[] info = _comcon.GetIdentifierInfo (Guid.Empty, st);
			if (info == null) {
				isVariable = false;
				return null;
			}
			foreach (IIdentifierInfo i in info) {
				if (i.Type != null) {
					isVariable = (i.Flags & IdentifierInfoFlags.Variable) == IdentifierInfoFlags.Variable;
					return i.Type; 
				}
			}

			isVariable = false;
			return null;

		}

		private bool NamesVariable (string st)
		{
			IIdentifierInfo[] info = _comcon.GetIdentifierInfo (Guid.Empty, st);
			if (info != null) {
				foreach (IIdentifierInfo i in info) {
					if (i.Type != null)
						return (i.Flags & IdentifierInfoFlags.Variable) == IdentifierInfoFlags.Variable;
				}
			}
			return false;
		}

		#endregion

		#region Implementation

		private IPreCompileContext _comcon;

		#endregion
	}
}
