/*
 * Describes a data type by its TypeClass plus a name and qualified name, built either from a
 * language model IType or from an IEC keyword. Every constructor and factory here sets both names
 * to the same text. Instances are treated as unchangeable: Clone hands back the same object, so
 * all holders share one instance.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualElem
{
	[StorageVersion("3.3.0.0")] // introduced in VisuElems 3.3 as SP 3.2
	[TypeGuid("{B12A9636-E818-4598-AE0D-FB6A2446102C}")]
	public class TypeNodeType : GenericObject2, ITypeNodeType
	{
		#region fields #############################################################################
		[DefaultSerialization("TypeClass"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		protected TypeClass m_typeClass;

		[DefaultSerialization("QualifiedName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		protected string m_qualifiedName;

		[DefaultSerialization("Name"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		protected string m_name;
		#endregion

		#region constructors
		public TypeNodeType()
		{
			// A default instance is INT with empty names; FromKeyword and StringType overwrite the
			// fields afterwards.
			m_typeClass = TypeClass.TcInt;
			m_qualifiedName = string.Empty;
			m_name = string.Empty;
		}

		public TypeNodeType(IType type)
		{
			m_typeClass = type.Class;
			IReferenceType r;
			// For a reference type with a base, the names come from the base while the class stays
			// the reference's own. For example, a reference whose base prints as INT is named INT
			// but keeps the reference's TypeClass.
			if ((r = type as IReferenceType) != null && r.Base != null)
				m_qualifiedName = m_name = r.Base.ToString();
			else
				m_qualifiedName = m_name = type.ToString();
		}
		#endregion

		#region properties

		public TypeClass Class
		{
			get
			{
				return m_typeClass;
			}
		}

			
		public string QualifiedName
		{
			get
			{
				return m_qualifiedName;
			}
		}
			
		public string Name
		{
			get
			{
				return m_name;
			}
		}

		#endregion

		internal static TypeNodeType FromKeyword(string st)
		{
			TypeClass c;
			// The match is case-sensitive and covers only these seventeen upper-case keywords;
			// anything else, including lower-case spellings, throws ArgumentException.
			switch (st)
			{
				case "BYTE":
					c = TypeClass.TcByte;
					break;
				case "USINT":
					c = TypeClass.TcUsint;
					break;
				case "SINT":
					c = TypeClass.TcSint;
					break;
				case "WORD":
					c = TypeClass.TcWord;
					break;
				case "UINT":
					c = TypeClass.TcUint;
					break;
				case "INT":
					c = TypeClass.TcInt;
					break;
				case "DWORD":
					c = TypeClass.TcDword;
					break;
				case "UDINT":
					c = TypeClass.TcUdint;
					break;
				case "DINT":
					c = TypeClass.TcDint;
					break;
				case "LWORD":
					c = TypeClass.TcLword;
					break;
				case "ULINT":
					c = TypeClass.TcUlint;
					break;
				case "LINT":
					c = TypeClass.TcLint;
					break;
				case "REAL":
					c = TypeClass.TcReal;
					break;
				case "LREAL":
					c = TypeClass.TcLreal;
					break;
				case "BOOL":
					c = TypeClass.TcBool;
					break;
				case "STRING":
					c = TypeClass.TcString;
					break;
				case "WSTRING":
					c = TypeClass.TcWstring;
					break;
				default:
					throw new ArgumentException(
						string.Format("Unknown Type: {0}", st), "st");
			}
			TypeNodeType tnt = new TypeNodeType();
			tnt.m_name = tnt.m_qualifiedName = st;
			tnt.m_typeClass = c;
			return tnt;
		}

		internal static TypeNodeType StringType
		{
			get
			{
				// Builds a new instance on every get, so results are not shared between callers.
				TypeNodeType tnt = new TypeNodeType();
				tnt.m_name = "STRING";
				tnt.m_qualifiedName = "STRING";
				tnt.m_typeClass = TypeClass.TcString;
				return tnt;
			}
		}

		#region ICloneable

		/// <summary>
		/// return the very same reference, because a type clone should never change anyway
		/// (not wonderful, but there is no shallow clone in the framework)
		/// </summary>
		public override object Clone()
		{
			// Because the same object is shared, its fields must not be changed after it has been
			// handed out.
			return this;
		}

		#endregion
	}
}
