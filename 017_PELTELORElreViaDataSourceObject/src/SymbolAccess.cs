using System;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Specifies the access to the symbol.
	/// </summary>
	public enum SymbolAccess
	{
		/// <summary>
		/// No read or write access, no access count checking.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// Read access, no write access, count checked.
		/// </summary>
		Read = 1,
		
		/// <summary>
		/// No read access, write access, count checked.
		/// </summary>
		Write = 2,
		
		/// <summary>
		/// Read and write access, count checked.
		/// </summary>
		ReadWrite = 3,

        /// <summary>
        /// Read access, write access and read count checked.
		/// </summary>
        Void = 4
	}
}
