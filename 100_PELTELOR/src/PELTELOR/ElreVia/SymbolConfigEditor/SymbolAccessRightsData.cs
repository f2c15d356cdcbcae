using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>The access of an access cell and the most it may be set to.</summary>
	internal class SymbolAccessRightsData
	{
		internal SymbolAccessRightsData(SymbolAccess access, SymbolAccess maximalAccess)
		{
			Access = access;
			MaximalAccess = maximalAccess;
		}

		internal SymbolAccessRightsData(SymbolAccess access)
			: this(access, SymbolAccess.ReadWrite)
		{
		}

		internal SymbolAccess Access { get; private set; }

		internal SymbolAccess MaximalAccess { get; private set; }

		public override string ToString()
		{
			return Access.ToString();
		}
	}
}
