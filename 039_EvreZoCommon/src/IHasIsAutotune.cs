using PELTELOR.ElreVia.Core.Components;
using System.Xml.Serialization;

namespace EvreZo.Common
{
	/// <summary>
	/// "IHasIsAutotune".
    /// This interface is required by the GUI to restrict editing to 
    /// only those values that can be changed in the First Time Setup Screen.
    /// Only values that the Drive Autotune is known to affect are permitted
	/// </summary>
    [ReleasedInterface]
    public interface IHasIsAutotune
    {
        /// <summary>
        /// Returns whether the IDataElementNode is an Parameter that can be 
        /// produced as the results of a Drive Autotune.
        /// </summary>
        /// <value><c>true</c> if this instance is autotune; otherwise, <c>false</c>.</value>
        bool IsAutotune { get; }
    }
}
