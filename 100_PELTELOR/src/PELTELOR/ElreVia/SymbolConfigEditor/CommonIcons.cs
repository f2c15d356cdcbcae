/*
 * Loads each icon once from the assembly's embedded resources into static fields when the class is
 * first used, and maps an access right to its icon by testing its bits in a fixed order.
 */
using System.Drawing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// The icons of the editor's rows and access rights, embedded as
	/// "PELTELOR.ElreVia.SymbolConfigEditor.Icons.NAME.ico".
	/// </summary>
	internal static class CommonIcons
	{
		internal static readonly Icon SmallVarIcon = Load("SmallVar");
		internal static readonly Icon SmallVarInputIcon = Load("SmallVarInput");
		internal static readonly Icon SmallVarOutputIcon = Load("SmallVarOutput");
		internal static readonly Icon SmallNamespaceIcon = Load("SmallNamespace");
		internal static readonly Icon SmallSignatureIcon = Load("SmallSignature");
		internal static readonly Icon SmallSymbolConfigIcon = Load("SmallSymbolConfig");
		internal static readonly Icon LargeSymbolConfigIcon = Load("LargeSymbolConfig");

		private static readonly Icon s_accessRead = Load("SymbolAccessRead");
		private static readonly Icon s_accessWrite = Load("SymbolAccessWrite");
		private static readonly Icon s_accessReadWrite = Load("SymbolAccessReadWrite");
		private static readonly Icon s_accessExecute = Load("SymbolAccessExecute");

		/// <summary>The width of the widest access icon.</summary>
		internal static int SymbolAccessMaxIconWidth
		{
			// Equals the 16 by 16 size that Load requests for every icon.
			get { return 16; }
		}

		/// <summary>The icon of an access right; none for no access.</summary>
		internal static Icon GetIcon(SymbolAccess access)
		{
			// Combined read and write is tested first; after it, a Write bit wins over Read, and
			// both win over Execute, so Write together with Execute shows the write icon.
			if ((access & SymbolAccess.ReadWrite) == SymbolAccess.ReadWrite)
				return s_accessReadWrite;
			if ((access & SymbolAccess.Write) != 0)
				return s_accessWrite;
			if ((access & SymbolAccess.Read) != 0)
				return s_accessRead;
			if ((access & SymbolAccess.Execute) != 0)
				return s_accessExecute;
			return null;
		}

		private static Icon Load(string stName)
		{
			// The resource stream is closed as soon as the icon has been built from it.
			using (var stream = typeof(CommonIcons).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.SymbolConfigEditor.Icons." + stName + ".ico"))
				return new Icon(stream, 16, 16);
		}
	}
}
