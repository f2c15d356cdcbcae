// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class DriveCustomizationSerializationWrapper
    {
        public DriveCustomizationSerializationWrapper(object driveCustomization)
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.GenericObject2> SoftParameterUnitSelectors { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.GenericObject2> DiagramItems { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.GenericObject2> SoftMenusInternal { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.GenericObject2> SoftParameters { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.GenericObject2> SoftParameterEnums { get; set; }

        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.GenericObject2> ApplicationMacros { get; set; }

        public bool IsSnapToGrid { get; set; }

        public bool IsPanMode { get; set; }

        public bool IsGridVisible { get; set; }

        public bool IsCustomTopMenu { get; set; }

        public bool IsCustomGkpWizard { get; set; }
    }
}
