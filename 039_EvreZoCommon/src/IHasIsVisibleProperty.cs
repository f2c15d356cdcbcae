using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
	/// <summary>
	/// Defines a object which has a IsVisible Property
	/// </summary>
     [ReleasedInterface]
    public interface IHasIsVisibleProperty
    {
         /// <summary>
         /// Gets the identifier.
         /// </summary>
         /// <value>The identifier.</value>
        long Identifier { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
        bool IsVisible { get; set; }

    }
}
