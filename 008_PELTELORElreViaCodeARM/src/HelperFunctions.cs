using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;


namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary> 
    /// Kind of a string entry
    /// </summary>
    internal enum StringEntryType : byte { 
        /// <summary>
        /// Zero, the default of a new entry, means the kind was not set.
        /// </summary>
        Unknown = 0, 
        Comment = 1, 
        Error = 2
    }
    
    /// <summary>
	/// FPU (Floating Point Unit) type
	/// </summary>
	public enum FPUType : byte
	{
		/// <summary>
		/// Zero is the default, so an unset value means no FPU.
		/// </summary>
		None = 0,
		Single = 1,
		Double = 2
	}
	
	/// <summary>
    /// Role of a floating point register in an FPU instruction.
    /// </summary>
	public enum FPURegister 
	{
		/// <summary>
		/// Values run from zero, so a default value is Fd.
		/// </summary>
		Fd = 0,
		Fn = 1,			
		Fm = 2
	}
}
