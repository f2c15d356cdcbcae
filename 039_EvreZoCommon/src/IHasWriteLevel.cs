using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common
{
	/// <summary>
	/// Provides access to the WriteLevel Property of a DataElementNode.
	/// </summary>
     [ReleasedInterface]
    public interface IHasWriteLevel
    {
         /// <summary>
         /// Gets the write level.
         /// </summary>
         /// <value>The write level.</value>
        WriteLevel WriteLevel { get; }
    }
}
