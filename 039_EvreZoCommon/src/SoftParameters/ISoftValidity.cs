/*
 * Answers whether an item is valid for an application number. Its state holds switches for
 * application, fixed and soft rule validity, the rule type and number, the fixed rules, and an
 * editor reference.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftValidity : INotifyPropertyChanged
    {
        /// <summary>
        /// ignoreFilters defaults to false, so callers that pass only the application number get
        /// the filtered check.
        /// </summary>
        bool IsValid(int applicationNo, bool ignoreFilters = false);
        int ApplicationCount { get; }
        /// <summary>
        /// Used with ValidityRuleType.ElreviaFunction.
        /// </summary>
        string ElreviaFunctionName { get; set; }

        IDriveCustomizationEditor DriveCustomizationEditor { get; set; }

        bool EnableApplicationRuleValidity { get; set; }

        bool EnableFixedRuleValidity { get; set; }

        bool EnableSoftRuleValidity { get; set; }

        string Expression { get; }

        List<IValidityRule1> FixedValidityRules { get; }

        ushort ValidityNumber { get; set; }

        ValidityRuleType  ValidityRuleType { get; set; }
	}

}
