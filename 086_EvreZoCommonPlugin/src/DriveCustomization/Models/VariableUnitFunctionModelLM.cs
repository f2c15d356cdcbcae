/*
 * Generates structured-text code for soft parameters whose units can be switched, and does nothing
 * unless the feature flag passed in is true. On construction it builds a read and a write
 * conversion function for each unit of each unit selector, inside a unit-converter folder beside
 * the drive customization object. VarGlobalSection then writes globals that hold the address of
 * each of those functions. It also writes constant selector records that chain their units into
 * linked lists pointing at those globals. Every generated name comes from the same unit data, so
 * the functions, pointer globals and unit records refer to each other by matching names.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class VariableUnitFunctionModelLM : LanguageModelModelbase, ILanguageModelModel
    {
        private IDriveCustomization driveCustomization;
        private bool FW1V9FeatureSupport;

        /// <summary>
        /// Both arguments are stored before the functions are built because
        /// CreateUnitConverterFunctions reads them; construction passes false for deleteExisting.
        /// </summary>
        public VariableUnitFunctionModelLM(IDriveCustomization driveCustomization, bool FW1V9FeatureSupport)
        {
            this.driveCustomization = driveCustomization;
            this.FW1V9FeatureSupport = FW1V9FeatureSupport;

            this.CreateUnitConverterFunctions(false);

        }
        /// <summary>
        /// Does nothing unless the flag is set, the drive customization has a meta object and at
        /// least one unit selector exists. Each unit's read and write functions are added under
        /// that unit's fixed GUIDs, so any node already at those GUIDs is removed first and the new
        /// one takes its place. For example, two selectors with three units and one unit produce
        /// eight functions. Failures are swallowed: a failing unit is skipped while the rest
        /// continue, and a failure outside the loop ends the run silently.
        /// </summary>
        public void CreateUnitConverterFunctions(bool deleteExisting)
        {
            if (this.FW1V9FeatureSupport)
            {
                try
                {
                    if (driveCustomization.MetaObject != null &&  driveCustomization.SoftParameterUnitSelectors.Count > 0)
                    {

                        // Nodes are looked up in the devices view of the meta object's project,
                        // while the folder helper uses the primary project's handle.
                        PELTELOR.ElreVia.Core.Objects.IStructuredView sv = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetStructuredView(driveCustomization.MetaObject.ProjectHandle, ElreviaObjectHelper.GUID_DEVICES_STRUCTUREDVIEW);

                        ISVNode2 unitconvertersFolderNode = CreateUnitConvertersFolderNode(deleteExisting);
                        if (unitconvertersFolderNode != null)
                        {
                            foreach (ISoftParameterUnitSelector selector in driveCustomization.SoftParameterUnitSelectors)
                            {
                                foreach (ISoftParameterUnit unit in selector.SoftParameterUnits)
                                {
                                    try
                                    {
                                        if (sv.GetNode(unit.ReadFunctionGuid) != null)
                                            sv.GetNode(unit.ReadFunctionGuid).Remove();


                                        if (sv.GetNode(unit.WriteFunctionGuid) != null)
                                            sv.GetNode(unit.WriteFunctionGuid).Remove();


                                        // The same comment list is reused for the write function,
                                        // which only replaces its second line.
                                        List<string> comments = new List<string>();
                                        comments.Add("The following function is created using a tool. Any manual changes made will be lost.");
                                        comments.Add(selector.Name + " : This function converts from Base Units '" +  selector.BaseUnits + "' TO '"  + unit.Units + "'");

                                        List<PouIOWrapper> inputs = new List<PouIOWrapper>();
                                        // Each read function takes one REAL input named after the
                                        // unit's read variable, returns REAL, has no outputs and
                                        // uses the unit's read expression as its body. The write
                                        // function mirrors this with the write name, variable and
                                        // expression.
                                        inputs.Add(new PouIOWrapper() { Name = unit.ReadVarName, Type = TypeClass.Real });
                                        IPOUObject pouObject = ElreviaObjectHelper.CreateSTFunction(unit.ReadFunctionName, TypeClass.Real, inputs, new List<PouIOWrapper>(), unit.ReadExpression, comments);

                                        unitconvertersFolderNode.AddObject(unit.ReadFunctionGuid, pouObject, unit.ReadFunctionName, -1);


                                        // Create Write Function
                                        comments[1] =selector.Name + " : This function converts from '" + unit.Units + "' BACK TO Base Units '"+ selector.BaseUnits + "'";
                                        List<PouIOWrapper> writeInputs = new List<PouIOWrapper>();
                                        writeInputs.Add(new PouIOWrapper() { Name = unit.WriteVarName, Type = TypeClass.Real });
                                        pouObject = ElreviaObjectHelper.CreateSTFunction(unit.WriteFunctionName, TypeClass.Real, writeInputs, new List<PouIOWrapper>(), unit.WriteExpression,comments);

                                        unitconvertersFolderNode.AddObject(unit.WriteFunctionGuid, pouObject, unit.WriteFunctionName, -1);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns null when there is no meta object, which makes CreateUnitConverterFunctions skip
        /// every unit. Otherwise it gets the folder beside the meta object from the helper, passing
        /// deleteExisting through.
        /// </summary>
        private ISVNode2 CreateUnitConvertersFolderNode(bool deleteExisting)
        {
            if (this.driveCustomization.MetaObject != null)
            {
                int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

                return ElreviaObjectHelper.CreatePeerFolder(driveCustomization.MetaObject.ObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATION_UNITCONVERTERS_FOLDERNAME, projectHandle, deleteExisting);
            }
            return null;
        }

        /// <summary>
        /// Emits nothing unless the flag is set and at least one selector exists. If selectors
        /// exist but no variable-unit parameter refers to any of them, both blocks are still
        /// written, empty.
        /// </summary>
        public override void VarGlobalSection(StringBuilder sb)
        {
            if (this.FW1V9FeatureSupport)
            {
                if (this.driveCustomization.SoftParameterUnitSelectors.Count > 0)
                {
                    // Create a list of the selectors that are actually needed based on which user parameters exist
                    // i.e. its possible to have a selector that is not used by any user parameter

                    List<int> selectorIdInUse = new List<int>();
                    foreach (ISoftParameter3 param in this.driveCustomization.SoftParameters)
                    {
                        if (param.IsVariableUnits)
                        {
                            // A parameter without a selector id maps to -1 and, like any negative
                            // id, is left out; each id is recorded once.
                            var id = param.SoftParameterUnitSelectorId.GetValueOrDefault(-1);
                            if (id >= 0 && !selectorIdInUse.Contains(id))
                                selectorIdInUse.Add(id);

                        }
                    }


                    // Create a list of unique function names from list of selectors / units
                    List<string> readFunctionNames = new List<string>();
                    // Despite its name, the list gathers read and write names alike, each only
                    // once: units with read names f1, f1 and write names f2, f3 give f1, f2, f3.
                    foreach (var selector in driveCustomization.SoftParameterUnitSelectors)
                    {
                        if (selectorIdInUse.Contains(selector.Id))  // Only interested in selectors that have soft parameters
                        {
                            foreach (var unit in selector.SoftParameterUnits)
                            {
                                if (!readFunctionNames.Contains(unit.ReadFunctionName))
                                    readFunctionNames.Add(unit.ReadFunctionName);

                                if (!readFunctionNames.Contains(unit.WriteFunctionName))
                                    readFunctionNames.Add(unit.WriteFunctionName);
                            }
                        }
                    }

                    sb.AppendLine();
                    sb.AppendLine("\t\t(* Variable Unit Function Pointers *)");
                    sb.AppendLine("\t\tVAR_GLOBAL");
                    
                    foreach (var functionName in readFunctionNames)
                    {
                        // Each function gets one hidden UDINT global, pt_pt_<name>_func, holding
                        // its address. The unit records below point at these globals using the
                        // same untidied name.
                        sb.AppendLine(tab2 + "{attribute 'hide'}");
                        sb.AppendLine(tab2 + "pt_pt_" + functionName + "_func : UDINT := ADR(" + functionName + ");");
                    }
                    sb.AppendLine("\t\tEND_VAR");
                    sb.AppendLine();


                    // Unit Selectors
                    sb.AppendLine();
                    sb.AppendLine("\t\t(* Variable Unit Selectors *)");
                    sb.AppendLine("\t\tVAR_GLOBAL CONSTANT");
                    sb.AppendLine();

                    foreach (var selector in driveCustomization.SoftParameterUnitSelectors)
                    {                       
                        if (selectorIdInUse.Contains(selector.Id))  // Only interested in selectors that have soft parameters
                        {
                            sb.AppendLine(tab1 + "(* SELECTOR : " + selector.Name + "*)");
                            sb.AppendLine(tab2 + "{attribute 'hide'}");
                            // Selector and unit names go through TidyString both where they are
                            // declared and where ADR refers to them, so the references resolve to
                            // the declarations.
                            sb.AppendLine(tab2 + ParameterNameGenerator.TidyString(selector.Name) + ": USER_PARAM_SOFT_UNIT_SELECTOR :=");
                            sb.AppendLine(tab2 + "(");

                            // Base_Units and Units lines are left out when the text is null or
                            // empty; otherwise they are written as quoted strings after
                            // ReplaceSpecialCharacters.
                            if (!string.IsNullOrEmpty(selector.BaseUnits))
                                sb.AppendLine(tab3 + "Base_Units := " + "'" + ReplaceSpecialCharacters(selector.BaseUnits) + "',");

                            sb.AppendLine(tab3 + "Base_Format := " + selector.BaseFormat.ToString() + ",");
                            sb.AppendLine(tab3 + "Units_Select := ADR(" + selector.UnitsSelect + "),");

                            // A selector with no units ends its record with a zero first pointer;
                            // otherwise the first pointer names its first unit.
                            if (selector.SoftParameterUnits.Count == 0)
                            {
                                sb.AppendLine(tab3 + "pt_first_soft_unit := 0 (* no more *)");
                                sb.AppendLine(tab2 + ");");
                                sb.AppendLine();

                            }
                            else
                            {
                                sb.AppendLine(tab3 + "pt_first_soft_unit := ADR(" + ParameterNameGenerator.TidyString(selector.SoftParameterUnits[0].Name) + ")");

                                sb.AppendLine(tab2 + ");");
                                sb.AppendLine();


                                // Units are declared in list order, and each record points at the
                                // next one: U1, U2, U3 give U1 to U2, U2 to U3, and U3 to 0, which
                                // ends the chain.
                                for (int i = 0; i < selector.SoftParameterUnits.Count; i++)
                                {
                                    var unit = selector.SoftParameterUnits[i];
                                    sb.AppendLine(tab2 + "{attribute 'hide'}");
                                    sb.AppendLine(tab2 + ParameterNameGenerator.TidyString(unit.Name) + " : USER_PARAM_SOFT_UNIT_TYPE := ");
                                    sb.AppendLine(tab2 + "(");
                                    if (!string.IsNullOrEmpty(unit.Units))
                                        sb.AppendLine(tab3 + "Units := " + "'" + ReplaceSpecialCharacters(unit.Units) + "',");

                                    sb.AppendLine(tab3 + "Format := " + unit.Format.ToString() + ",");
                                    sb.AppendLine(tab3 + "pt_pt_pt_Read_Function := ADR(pt_pt_" + unit.ReadFunctionName + "_func),");

                                    sb.AppendLine(tab3 + "pt_pt_pt_Write_Function := ADR(pt_pt_" + unit.WriteFunctionName + "_func),");

                                    if (i + 1 < selector.SoftParameterUnits.Count)
                                        sb.AppendLine(tab3 + "pt_next_soft_unit := ADR(" + ParameterNameGenerator.TidyString(selector.SoftParameterUnits[i + 1].Name) + ")");
                                    else
                                        sb.AppendLine(tab3 + "pt_next_soft_unit := 0 (* no more *)");

                                    sb.AppendLine(tab2 + ");");
                                }
                                sb.AppendLine();
                                sb.AppendLine();
                            }
                        }
                    }
                    sb.AppendLine("\t\tEND_VAR");
                    sb.AppendLine();
                }
            }
        }

        /// <summary>
        /// Contributes nothing to the initialisation section.
        /// </summary>
        public override void InitialisationSection(StringBuilder sb)
        {
        }

        private static LocalUniqueIdGenerator localUniqueIdGenerator = new LocalUniqueIdGenerator();
    }
}
