using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// Provides access to the SaveLevel Property of a DataElementNode.
    /// See the IDataElementNode, regarding the SaveLevel Property.
	/// </summary>
     [ReleasedInterface]
    public interface IHasSaveLevel
    {
         /// <summary>
         /// Gets the specified SaveLevel for this parameter.
         /// </summary>
         /// <value>The save level.</value>
        SaveLevel SaveLevel { get; }
    }
}
