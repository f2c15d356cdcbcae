/*
 * Emits a soft-menu configuration constant in VarGlobalSection and, in InitialisationSection, the
 * call that registers its address; both happen only when the FW1V9 flag is set.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using Seldelio.Common.Constants;
using System.Text;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class SoftMenuConfigModelLM : LanguageModelModelbase, ILanguageModelModel
    {
        IDriveCustomization driveCustomization;

        private bool FW1V9FeatureSupport;


        /// <summary>
        /// instanceName ties the declaration in VarGlobalSection to the ADR call in
        /// InitialisationSection.
        /// </summary>
        string instanceName = "SoftMenuConfig";
        string typeName = "SOFT_MENU_CONFIGURATION_DATA" ;


        


        public SoftMenuConfigModelLM(IDriveCustomization driveCustomization, bool FW1V9FeatureSupport)
        {
            this.driveCustomization = driveCustomization;

            this.FW1V9FeatureSupport = FW1V9FeatureSupport;
        }

        public override void VarGlobalSection(StringBuilder sb)
        {

            if (FW1V9FeatureSupport)
            {
                sb.AppendLine("\t\t(* SoftMenu Configuration *)");
                sb.AppendLine("\t\tVAR_GLOBAL CONSTANT");

                //SoftMenuConfig
                string gkpC = driveCustomization.IsCustomGkpWizard ? "1" : "0";
                sb.AppendLine(tab2 + "{attribute 'hide'}");
                // The first Config_data entry is 1 for a custom GKP wizard and 0 otherwise; the
                // other three entries are always 0 and Length is fixed at 2.
                sb.AppendLine(tab2 + instanceName +" : " + typeName + " := ( Length:= 2,Config_data:=["+ gkpC + ",0,0,0] );");

                sb.AppendLine("\t\tEND_VAR");
            }

        }


        public override void InitialisationSection(StringBuilder sb)
        {

            if (FW1V9FeatureSupport)
            {
                // Takes the address of the constant declared in VarGlobalSection, so that block
                // must be emitted into the same program.
                sb.AppendLine("\t\tSoft_Menu_Add_Configuration_Data(ADR("+ instanceName+"));");
            }
        }
    }
}
