/*
 * Writes structured-text declarations and start-up code for every soft parameter of a drive
 * customization into a StringBuilder. VarGlobalSection emits three blocks in a fixed order:
 * constant child-id arrays for multi-parameters, plain globals that hold the values of non-retain
 * parameters, and one constant function block instance per parameter whose pt_Value points at
 * those globals or arrays. The second block stores each global's name on the parameter as
 * VarGlobalName and the third block reads it back, so the order inside the method matters.
 * InitialisationSection then either registers each instance or calls it directly, depending on the
 * flag given to the constructor. Every loop walks the parameters sorted by Tag.
 */
using PELTELOR.ElreVia.DeviceObject;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class SoftParameterModelLM : LanguageModelModelbase, ILanguageModelModel
    {
        private IDriveCustomization driveCustomization = null;

        /// <summary>
        /// Fixed at construction; it switches between the fuller layout (child arrays, unit
        /// selectors, View_Level, Validity, registration calls) and the reduced one without them.
        /// </summary>
        private bool FW1V9FeatureSupport = false;

        public SoftParameterModelLM(IDriveCustomization driveCustomization, bool FW1V9FeatureSupport)
        {
            this.driveCustomization = driveCustomization;
            this.FW1V9FeatureSupport = FW1V9FeatureSupport;
        }

        public override void VarGlobalSection(StringBuilder sb)
        {
            sb.AppendLine();
            sb.AppendLine("\t\tVAR_GLOBAL CONSTANT");

            //  list the child parameter arrays of the multi-parameters
            foreach (ISoftParameter3 parameter in driveCustomization.SoftParameters.OrderBy(p => p.Tag))
            {
                if (parameter.IsMultiParameter == false)
                    continue;

                string pararray = "param_list_" + parameter.Tag.ToString();

                // An array is written only with FW1V9FeatureSupport and a non-null child list;
                // otherwise a multi-parameter adds nothing here and its instance below gets no
                // pt_Value.
                if (FW1V9FeatureSupport == true && parameter.IsMultiParameter == true && parameter.MultiParameterChildren != null)
                {
                    sb.AppendLine();
                    sb.AppendLine("\t\t(* Multi-Child Parameter *)");
                    sb.AppendLine(tab2 + "{attribute 'hide'}");
                    // The upper bound equals the child count, which gives one slot more than there
                    // are children, and the trailing 0 fills it: three children give ARRAY[0..3]
                    // holding the three ids and then 0.
                    sb.AppendLine(tab2 + pararray + " : ARRAY[0.." + parameter.MultiParameterChildren.Count.ToString() + "] OF UINT :=");
                    sb.AppendLine(tab2 + "[");

                    foreach (IParameterProxy child in parameter.MultiParameterChildren)
                        sb.AppendLine(tab3 + child.Id.ToString() + ",");
                   
                    sb.AppendLine(tab3 + "0");
                    sb.AppendLine(tab2 + "];");                    
                }
            }


            sb.AppendLine("\t\tEND_VAR");

            sb.AppendLine();
            sb.AppendLine("\t\tVAR_GLOBAL");

            //  list the soft parameters that are not retain
            foreach (ISoftParameter3 parameter in driveCustomization.SoftParameters.OrderBy(p => p.Tag).Where(r => r.Retain == false).Where(o => o.OverlayParameterTag.HasValue == false).Where(o => String.IsNullOrEmpty(o.ValuePointerOverride)))
            {
                if (parameter.IsMultiParameter == true)
                    continue;

                sb.AppendLine(tab2 + "{attribute 'hide'}");

                // Every branch names the global GlobalFor<Tag>, so tag 42 gives GlobalFor42; only
                // the declared type differs: a STRING of MaxStringLength, the enum's generated
                // type name, or the upper-cased ParameterType name.
                if (parameter.ParameterType == ParameterType.STRING)
                {
                    parameter.VarGlobalName = String.Format("GlobalFor{0}", parameter.Tag.ToString());                    
                    sb.AppendLine(tab2 + parameter.VarGlobalName + ": STRING[" + parameter.MaxStringLength.ToString() + "];");
                }
                else if (parameter.ParameterType == ParameterType.ENUM)
                {
                    var parameterenum = driveCustomization.SoftParameterEnums.Where(e => e.Id == parameter.EnumId).FirstOrDefault();
                    // An enum parameter whose enum id matches nothing gets no global and no
                    // VarGlobalName, so no pt_Value is written for it.
                    if (parameterenum != null)
                    {
                        parameter.VarGlobalName = String.Format("GlobalFor{0}", parameter.Tag.ToString());
                        sb.AppendLine(tab2 + parameter.VarGlobalName + " : " + ParameterNameGenerator.GetName(parameterenum.Name) + ";");
                    }
                    else
                    {
                        // A name left on the parameter from an earlier run is cleared, since the
                        // third block writes pt_Value whenever VarGlobalName is non-empty.
                        parameter.VarGlobalName = null;
                    }
                }
                else
                {
                    parameter.VarGlobalName = String.Format("GlobalFor{0}", parameter.Tag.ToString());
                    sb.AppendLine(tab2 + parameter.VarGlobalName + ": " + parameter.ParameterType.ToString().ToUpperInvariant() + ";");
                }
            }

            sb.AppendLine("\t\tEND_VAR");

            sb.AppendLine();
            sb.AppendLine("\t\t(* SoftParameters *)");
            sb.AppendLine("\t\tVAR_GLOBAL CONSTANT");

            // Every parameter gets an instance, whether it is a multi-parameter or retained, named
            // by the generated name of Name_Tag, the same name InitialisationSection uses.
            foreach (ISoftParameter3 parameter in driveCustomization.SoftParameters.OrderBy(p => p.Tag))
            {
                string pararray = "param_list_" + parameter.Tag.ToString();
                string instancename = ParameterNameGenerator.GetName(parameter.Name + "_" + parameter.Tag.ToString());

                sb.AppendLine(tab2 + "{attribute 'hide'}");
                sb.Append(tab2 + instancename + " : ");

                if (FW1V9FeatureSupport)
                {
                    sb.AppendLine(parameter.SoftFunctionBlockName + " :=");
                }
                else
                {                    
                    // Without FW1V9FeatureSupport every occurrence of _v2 and _With_Soft_Units is
                    // removed from the block name, so a name ending in _v2 is emitted without that
                    // suffix.
                    string blockname = parameter.SoftFunctionBlockName.Replace("_v2", "");
                    blockname = blockname.Replace("_With_Soft_Units", "");
                    sb.AppendLine(blockname + " :=");
                }

                sb.AppendLine(tab2 + "(");
                sb.Append(tab3 + "Name := ");


                // Name, like Units further down, goes through ReplaceSpecialCharacters before
                // being placed between single quotes as a string literal.
                sb.AppendLine("'" + ReplaceSpecialCharacters(parameter.Name) + "',");
                


                sb.AppendLine(tab3 + "Tag := " + parameter.Tag.ToString() + ",");
                
                //  pass in the address of the global or pass in the output of the multi-parameter function block
                
                if (parameter.IsMultiParameter == true)
                {
                    // A multi-parameter points at its child array only with FW1V9FeatureSupport,
                    // matching the first block; otherwise it gets no pt_Value.
                    if (FW1V9FeatureSupport)
                    {
                        sb.AppendLine(tab3 + "pt_Value := ADR(" + pararray + "),");
                    }
                }
                else
                {
                    if(parameter.OverlayParameterTag.HasValue == true)
                    {
                        // The other cases are tried in order: an overlay tag is written as a bare
                        // value without ADR, then the address of ValuePointerOverride, then the
                        // address of the GlobalFor global; if none applies, pt_Value is omitted.
                        sb.AppendLine(tab3 + "pt_Value := " + parameter.OverlayParameterTag + ",");
                    }
                    else if (String.IsNullOrEmpty(parameter.ValuePointerOverride) == false)
                    {
                        sb.AppendLine(tab3 + "pt_Value := ADR(" + parameter.ValuePointerOverride + "),");
                    }
                    else if (String.IsNullOrEmpty(parameter.VarGlobalName) == false)
                    {
                        // VarGlobalName is read as it stands, and the second block set it only for
                        // the non-retain parameters it declared.
                        sb.AppendLine(tab3 + "pt_Value := ADR(" + parameter.VarGlobalName + "),");
                    }
                }
                

                // Strings get a length limit and enums a pointer to their string table; every
                // other type except WORD and DWORD gets optional Max and Min plus either a unit
                // selector or fixed units and format, while WORD and DWORD get none of these.
                if (parameter.ParameterType == ParameterType.STRING)
                {
                    sb.AppendLine(tab3 + "MAX_Length := " + parameter.MaxStringLength.ToString() + ",");
                }
                else if (parameter.ParameterType == ParameterType.ENUM)
                {
                    var parameterenum = driveCustomization.SoftParameterEnums.Where(e => e.Id == parameter.EnumId).FirstOrDefault();
                    if (parameterenum != null)
                    {
                        // The enum's own VarGlobalName is used here; an EnumId that matches no
                        // enum writes no pt_Enum_Strings line.
                        sb.AppendLine(tab3 + "pt_Enum_Strings := ADR(" + parameterenum.VarGlobalName + "),");
                    }
                }
                else if (parameter.ParameterType != ParameterType.WORD &&
                    parameter.ParameterType != ParameterType.DWORD &&
                    parameter.ParameterType != ParameterType.STRING &&
                    parameter.ParameterType != ParameterType.ENUM)
                {
                    // Max and Min are copied verbatim as literals, and each is written only when
                    // it is non-empty.
                    if (String.IsNullOrEmpty(parameter.Max) == false)
                    {
                        sb.AppendLine(tab3 + "Max_Value := " + parameter.Max + ",");
                    }

                    if (String.IsNullOrEmpty(parameter.Min) == false)
                    {
                        sb.AppendLine(tab3 + "Min_Value := " + parameter.Min + ",");
                    }


                    // Variable units take the selector path only with FW1V9FeatureSupport, and a
                    // selector id with no match then writes no unit field at all; without the flag
                    // such a parameter falls through to Units and Format.
                    if (FW1V9FeatureSupport && parameter.IsVariableUnits)
                    {
                        var unitSelectorForThisParameter = driveCustomization.SoftParameterUnitSelectors.Where(s => s.Id == parameter.SoftParameterUnitSelectorId).FirstOrDefault();

                        if (unitSelectorForThisParameter != null)
                        {
                            sb.AppendLine(tab3 + "pt_Unit_Selector := ADR(" + ParameterNameGenerator.GetName(unitSelectorForThisParameter.Name) + "),");
                        }                        
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(parameter.Units) == false)
                        {
                            sb.AppendLine(tab3 + "Units := '" + ReplaceSpecialCharacters(parameter.Units) + "',");
                        }                       

                        if (String.IsNullOrEmpty(parameter.FormatIndex) == false)
                        {
                            sb.AppendLine(tab3 + "Format := " + parameter.FormatIndex + ",");
                        }

                    }
                }

                // The last field is written without a trailing comma: Validity with
                // FW1V9FeatureSupport, Write_Qualifier otherwise.
                if (FW1V9FeatureSupport)
                {
                    sb.AppendLine(tab3 + "Write_Qualifier := " + parameter.WriteQualifier.ToString() + ",");
                    sb.AppendLine(tab3 + "View_Level := " + ((IHasViewLevel)parameter).ViewLevel.ToString() + ",");
                    // For function-based validity rules, this is the number that
                    // SoftValidityFunctionRuleModelLM assigns in its constructor.
                    sb.AppendLine(tab3 + "Validity := " + ((ISoftParameter3)parameter).SoftValidityRule.ValidityNumber.ToString());
                }
                else
                {
                    sb.AppendLine(tab3 + "Write_Qualifier := " + parameter.WriteQualifier.ToString());
                }

                sb.AppendLine(tab2 + ");");                
            }
            
            sb.AppendLine("\t\tEND_VAR");
        }

        public override void InitialisationSection(StringBuilder sb)
        {
            if(FW1V9FeatureSupport)
            {
                // Each call passes the instance address and a DATA_TYPE_ constant formed from the
                // ParameterType enum name, so a WORD parameter is registered with DATA_TYPE_WORD.
                foreach (ISoftParameter3 parameter in driveCustomization.SoftParameters.OrderBy(p => p.Tag))
                {
                    string call = "User_Param_Register_Parameter(ADR(%PARAMETERNAME%), DATA_TYPE_%DATATYPE%);";

                    if (parameter.IsVariableUnits)
                    {
                        // The _WITH_SOFT_UNITS variant is used only when GetUnitSelector returns a
                        // selector without errors; otherwise the plain data type is registered.
                        var unitSelector = GetUnitSelector(parameter);
                        if (unitSelector != null)
                            call = "User_Param_Register_Parameter(ADR(%PARAMETERNAME%), DATA_TYPE_%DATATYPE%_WITH_SOFT_UNITS);";
                    }

                    string instancename = ParameterNameGenerator.GetName(parameter.Name + "_" + parameter.Tag.ToString());
                    call = call.Replace("%PARAMETERNAME%", instancename);
                    call = call.Replace("%DATATYPE%", parameter.ParameterType.ToString());

                    sb.AppendLine(tab + call);
                }
            }
            else
            {
                // Without FW1V9FeatureSupport each instance is simply called once, by the same
                // generated name used in the declarations.
                foreach (ISoftParameter3 parameter in driveCustomization.SoftParameters.OrderBy(p => p.Tag))
                {
                    string instancename = ParameterNameGenerator.GetName(parameter.Name + "_" + parameter.Tag.ToString());
                    sb.AppendLine(tab + instancename + "();");
                }
            }


            sb.AppendLine();
        }

        /// <summary>
        /// Returns the unit selector whose Id equals the parameter's selector id, or null when the
        /// id is unset, when no selector matches, or when the match has HasError set.
        /// </summary>
        private ISoftParameterUnitSelector GetUnitSelector(ISoftParameter3 parameter)
        {
            try
            {
                // A missing id is mapped to -1 and treated as unset, so an actual id of -1 is also
                // treated as unset.
                if (parameter.SoftParameterUnitSelectorId.GetValueOrDefault(-1) != -1)
                {
                    // First throws when nothing matches; the empty catch turns that, and any other
                    // exception in this block, into a null result.
                    var unitSelectorForThisParameter = driveCustomization.SoftParameterUnitSelectors.Where(s => s.Id == parameter.SoftParameterUnitSelectorId.Value).First();

                    if (unitSelectorForThisParameter != null)
                    {
                        if (!unitSelectorForThisParameter.HasError)
                        {
                            return unitSelectorForThisParameter;
                        }
                    }
                }
            }
            catch
            {
            }

            return null;
        }

    }
}
