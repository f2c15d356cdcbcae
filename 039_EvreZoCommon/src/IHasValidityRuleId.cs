using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// Provides access to the ValidityRuleId Property of a DataElementNode.
	/// </summary>
     [ReleasedInterface]
    public interface IHasValidityRuleId
    {
         /// <summary>
         /// Gets the identifier of this parameter.
         /// </summary>
         /// <value>The parameter identifier.</value>
        long ParameterId { get; }
        
         /// <summary>
         /// Gets the validity rule id.
         /// </summary>
         /// <value>The validity rule id.</value>
        int? ValidityRuleId { get; }

        /// <summary>
        /// Gets or sets the validity rule valid.
        /// </summary>
        /// <value>The validity rule valid.</value>
        bool ValidityRuleValid { get; set; }
    }
}
