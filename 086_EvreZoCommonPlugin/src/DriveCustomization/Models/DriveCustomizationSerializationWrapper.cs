using System.Collections.Generic;
using System.Linq;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// A drive customization as the repository export writes it with the XML serializer (and the
    /// import reads it back): its macros, enumerations, parameters, menus, diagram items, unit
    /// selectors and diagram settings.
    /// </summary>
    public class DriveCustomizationSerializationWrapper
    {
        public DriveCustomizationSerializationWrapper()
        {
            ApplicationMacros = new List<Macro>();
            SoftParameterEnums = new List<SoftParameterEnum>();
            SoftParameters = new List<SoftParameter>();
            SoftMenusInternal = new List<SoftMenuNew>();
            DiagramItems = new List<DiagramItem>();
            SoftParameterUnitSelectors = new List<SoftParameterUnitSelector>();
        }

        public DriveCustomizationSerializationWrapper(IDriveCustomization driveCustomization)
            : this()
        {
            ApplicationMacros.AddRange(driveCustomization.ApplicationMacros.OfType<Macro>());
            SoftParameterEnums.AddRange(driveCustomization.SoftParameterEnums.OfType<SoftParameterEnum>());
            SoftParameters.AddRange(driveCustomization.SoftParameters.OfType<SoftParameter>());
            SoftMenusInternal.AddRange(driveCustomization.SoftMenusLinkedList.OfType<SoftMenuNew>());
            DiagramItems.AddRange(driveCustomization.DiagramItems.OfType<DiagramItem>());
            SoftParameterUnitSelectors.AddRange(driveCustomization.SoftParameterUnitSelectors.OfType<SoftParameterUnitSelector>());
            IsCustomGkpWizard = driveCustomization.IsCustomGkpWizard;
            IsCustomTopMenu = driveCustomization.IsCustomTopMenu;
            IsGridVisible = driveCustomization.IsGridVisible;
            IsPanMode = driveCustomization.IsPanMode;
            IsSnapToGrid = driveCustomization.IsSnapToGrid;
        }

        public List<Macro> ApplicationMacros { get; set; }

        public List<SoftParameterEnum> SoftParameterEnums { get; set; }

        public List<SoftParameter> SoftParameters { get; set; }

        public List<SoftMenuNew> SoftMenusInternal { get; set; }

        public List<DiagramItem> DiagramItems { get; set; }

        public List<SoftParameterUnitSelector> SoftParameterUnitSelectors { get; set; }

        public bool IsCustomGkpWizard { get; set; }

        public bool IsCustomTopMenu { get; set; }

        public bool IsGridVisible { get; set; }

        public bool IsPanMode { get; set; }

        public bool IsSnapToGrid { get; set; }
    }
}
