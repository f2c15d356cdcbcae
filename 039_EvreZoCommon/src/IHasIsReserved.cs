using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// Provides the GUI with a means to detect if the parameter is a reserved one.
    /// This information in turn can be used to override the WriteLevel restrictions.
	/// </summary>
    [ReleasedInterface]
    public interface IHasIsReserved
    {
        /// <summary>
        /// True for reserved parameters. The GUI may use this to override WriteLevel restrictions.
        /// </summary>
        bool IsReserved { get; }
    }
}
