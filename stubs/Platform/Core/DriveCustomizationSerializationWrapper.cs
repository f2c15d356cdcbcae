// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class DriveCustomizationSerializationWrapper
    {
        public DriveCustomizationSerializationWrapper(object driveCustomization)
        {
        }
        public IEnumerable<GenericObject2> SoftParameterUnitSelectors { get; set; }

        public IEnumerable<GenericObject2> DiagramItems { get; set; }

        public IEnumerable<GenericObject2> SoftMenusInternal { get; set; }

        public IEnumerable<GenericObject2> SoftParameters { get; set; }

        public IEnumerable<GenericObject2> SoftParameterEnums { get; set; }

        public IEnumerable<GenericObject2> ApplicationMacros { get; set; }

        public bool IsSnapToGrid { get; set; }

        public bool IsPanMode { get; set; }

        public bool IsGridVisible { get; set; }

        public bool IsCustomTopMenu { get; set; }

        public bool IsCustomGkpWizard { get; set; }
    }
}
