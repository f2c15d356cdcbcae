using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// Provides access to a DataElemnet Nodes Returnvalue.
	/// </summary>
     [ReleasedInterface]
    public interface IHasReturnValue
    {
         /// <summary>
         /// Gets the returnvalue of a DataElementNode (SUCCESS, ERROR, ILLEGAL_PARAMETER, or SPECIFIED_DENIED) 
         /// </summary>
         /// <value>The returnvalue.</value>
         object Returnvalue { get; }

    }
}
