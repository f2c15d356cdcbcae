using System;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem.Table.Exceptions;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Table.TableModel
{
	/// <summary>
	/// Provides a documents item's user defined type columns.
	/// </summary>
	internal sealed class UserDefTableDataProvider : AbstractTableDataProvider
	{
		#region Private fields

		/// <summary>
		/// Holds the <see cref="IUserdefType">IUserdefType</see> object from which to get the columns. Is null if not used.
		/// </summary>
		private IUserdefType _type;
		
		/// <summary>
		/// Holds the <see cref="IUserdefType">IUserdefType</see> object's signatures.
		/// </summary>
		private List<ISignature> _signaturesUserDefType;

		#endregion
						
		#region Public methods
		
		/// <summary>
		/// Sets the type the signatures are determined for.
		/// </summary>
		/// <param name="type">The type.</param>
		public override void SetType(IType type)
		{
			// Only the debug build checks the argument; in a release build a type that is not an
			// IUserdefType leaves _type null, and the column methods then look up an empty type
			// name.
			Debug.Assert(type is IUserdefType, "No IUserdefType passed");
			_type = type as IUserdefType;
		}

		/// <summary>
		/// Returns the index of the first row.
		/// </summary>
		/// <returns>
		/// The index of the first row, 0 if available. Returns -0x80000000 if no rows are available. 
		/// </returns>
		public override int GetFirstRowIndex()
		{
			return 0;
		}

		/// <summary>
		/// Returns the index of the first column.
		/// </summary>
		/// <returns>
		/// The index of the first column, 0 if available. Returns -0x80000000 if no columns are available. 
		/// </returns>
		public override int GetFirstColumnIndex()
		{
			return 0;
		}

		/// <summary>
		/// Returns the number of columns.
		/// </summary>
		/// <returns>
		/// The number of columns.
		/// </returns>
		public override int GetColumnCount()
		{
			int iCount = 0;

			// The signature list is rebuilt from the language model on every call, so each column
			// query reflects the type's current declaration.
			DetermineSignaturesUserDefType();

			// count the number of column in userdef type
			foreach (ISignature signature in _signaturesUserDefType)
			{
				// Only a signature with a non-null All array counts here; an enum anywhere in the
				// chain makes the whole count 1.
				if (signature.All != null)
				{
					// if signature is an enum, we return 1 in any case
					if (signature.GetFlag(SignatureFlag.Enum))
						return 1;

					// Columns of a type and its base types are counted together, in the order the
					// list holds them: the type first, then each base.
					iCount += signature.All.Length;
				}					
			}

			return iCount;
		}

		/// <summary>
		/// Returns the number of rows.
		/// </summary>
		/// <returns>
		/// The number of rows.
		/// </returns>
		public override int GetRowCount()
		{
			return 1;
		}

		/// <summary>
		/// Gets the column's name.
		/// Notice: The type <see cref="IType"/> must be initialized by calling <see cref="SetType(IType)">SetType(IType)</see>before.
		/// </summary>
		/// <param name="iColumnIndex">Index of the column</param>
		/// <param name="bFullyQualified">True if the column name should be fully qualified, false otherwise.</param>
		/// <returns>
		/// The specific column's name. If the column can't be determined, "???" is returned.
		/// </returns>
		public override string GetColumnName(int iColumnIndex, bool bFullyQualified)
		{
			StringBuilder stColumnName = new StringBuilder();

			// A fully qualified name starts with the variable name, so the result reads like
			// "var.member"; otherwise it starts with ".".
			if (bFullyQualified)
				stColumnName.Append(GetVariableName());

			// Get all signatures in all base types
			DetermineSignaturesUserDefType();

			int iIndex;
			ISignature signature;

			// Find index for the column
			if (FindSignatureAndIndex(0, iColumnIndex, out signature, out iIndex))
			{
				// if signature is an enum, return empty string in any case
				if (!signature.GetFlag(SignatureFlag.Enum))
				{
					// An enum column gets no suffix at all, so its name is only the variable name,
					// or empty when not fully qualified.
					stColumnName.Append(".");
					if (signature.All != null)
					{
						// FindSignatureAndIndex already keeps the index below All.Length, so "???"
						// appears only if that rule changes.
						if (iIndex >= 0 && iIndex < signature.All.Length)
						{
							// Write the column name
							stColumnName.Append(signature.All[iIndex].OrgName);

							// Add postfix '^' for pointer
							if (TypeClass.Pointer == signature.All[iIndex].Type.Class)
								stColumnName.Append("^");
						}
						else
						{
							stColumnName.Append("???");
						}
					}
				}
			}
			

			return stColumnName.ToString();
		}

		/// <summary>
		/// Gets the column's type.
		/// Notice: The type <see cref="IType"/> must be initialized by calling <see cref="SetType(IType)">SetType(IType)</see>before.
		/// </summary>
		/// <param name="iColumnIndex">Index of the column.</param>
		/// <returns>
		/// The column's type or <see cref="TypeClass.Unknown"/> if the column can't be found.
		/// </returns>
		public override TypeClass GetColumnType(int iColumnIndex)
		{
			DetermineSignaturesUserDefType();

			int iIndex = -1;
			ISignature signature = null;

			// A column index past the last member of the deepest base type yields Unknown rather
			// than an exception.
			if (FindSignatureAndIndex(0, iColumnIndex, out signature, out iIndex))
				return signature.All[iIndex].Type.Class;
			
			return TypeClass.Unknown;
		}


		/// <summary>
		/// Determines whether the type contains a base type.
		/// </summary>
		/// <returns>
		/// True if the base type is available, false otherwise.
		/// </returns>
		public override bool HasBaseType()
		{
			return false;
		}
		#endregion

		#region Private methods
		
		/// <summary>
		/// Determines the signatures userdef type.
		/// </summary>
		private void DetermineSignaturesUserDefType()
		{
			// VisualizationContext supplies the project handle and application guid for the lookup
			// below, so it must be set before any column query.
			Debug.Assert(this.VisualizationContext != null, "SetVisualizationContext must be called before using GetSignatureUserDefType");

			_signaturesUserDefType = new List<ISignature>();

			string stName = string.Empty;
			// Without an IUserdefType2 the lookup runs with an empty name, and an unresolved name
			// throws UnknownUserDefinedTypeException.
			if (_type is IUserdefType2)
			{
				stName = ((IUserdefType2)_type).NameExpression.ToString();
			}

			DetermineSignaturesUserDefType(stName);
		}

		/// <summary>
		/// Determines the signatures userdef type.
		/// Recursively determines the signature and its base signatures if there are.
		/// </summary>
		/// <param name="stSearchedType">The searched type.</param>
		/// <exception cref="UnknownUserDefinedTypeException">Is thrown if the type couldn't be found.</exception>
		private void DetermineSignaturesUserDefType(string stSearchedType)
		{
            ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(VisualizationContext.VisualizationProjectHandle,
                VisualizationContext.ApplicationGuid, Guid.Empty, stSearchedType);
			if (signatures != null && signatures.Length > 0)
			{
				// Only the first match is used when several signatures share the name.
				_signaturesUserDefType.Add(signatures[0]);
				ISignature2 signature2 = signatures[0] as ISignature2;

				if (null != signature2 && null != signature2.BaseExpression)
				{
					// Recursion follows the base-type chain, appending each base after its derived
					// type; a type that lists itself as a base would recurse without end.
					DetermineSignaturesUserDefType(signature2.BaseExpression.ToString());
				}
			}
			else
			{
				// Throws out of every public column method that triggers the lookup.
				throw new UnknownUserDefinedTypeException(stSearchedType);
			}
		}

		/// <summary>
		/// This method adds up the size of all signatures separated by baseType and find the type and size.
		/// </summary>
		/// <param name="iSignatureIndex">Index of the signature to start.</param>
		/// <param name="iColumnIndex">Index of the column.</param>
		/// <param name="signature">The found signature.</param>
		/// <param name="iIndex">The index.</param>
		/// <returns></returns>
		private bool FindSignatureAndIndex(int iSignatureIndex, int iColumnIndex,
			out ISignature signature, out int iIndex)
		{
			signature = null;
			iIndex = -1;

			ISignature currentSignature = null;
			if (iSignatureIndex < _signaturesUserDefType.Count)
				currentSignature = _signaturesUserDefType[iSignatureIndex];

			if (currentSignature != null)
			{
				// Example: the type has 3 members and its base has 2; column 4 is 4 - 3 = 1 in the
				// base, i.e. the base's second member.
				if (iColumnIndex < currentSignature.All.Length)
				{
					// The searched column has been found, return the signature
					signature = currentSignature;
					iIndex = iColumnIndex;
					return true;
				}
				else
				{
					// The column is in the base type -- reduce the column index and look up in the base type
					iColumnIndex -= currentSignature.All.Length;
					++iSignatureIndex;
					return FindSignatureAndIndex(iSignatureIndex, iColumnIndex, out signature, out iIndex);
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Determines whether the userdef type is an enum or not.
		/// </summary>
		/// <returns>
		/// True if it is an enum, false otherwise
		/// </returns>
		internal bool IsEnum()
		{
			bool bIsEnum = false;

			int iIndex = -1;
			ISignature signature = null;

			// search for the first appropriate signature, we need no column index 0, because it could be an enum => all further columns returns 0
			if (FindSignatureAndIndex(0, 0, out signature, out iIndex))
			{
				bIsEnum = signature.GetFlag(SignatureFlag.Enum);
			}
			return bIsEnum;
		}
		#endregion
	}
}
