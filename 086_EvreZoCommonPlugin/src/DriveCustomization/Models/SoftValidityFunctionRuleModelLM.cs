/*
 * Gives every validity rule that names an existing function a consecutive validity number, then
 * emits a table of those function addresses and the call that registers it. The constructor does
 * all the numbering: it collects rules from the parameters and then the menus, drops duplicates
 * and unknown functions, numbers the rules that remain from a fixed start value, and writes the
 * numbers back to the parameter and menu rules by function name. VarGlobalSection lists the
 * functions in that same order, so a rule's number minus the start value is its position in the
 * table. Without FW1V9FeatureSupport nothing is collected or written.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.SoftParameters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class SoftValidityFunctionRuleModelLM : LanguageModelModelbase, ILanguageModelModel
    {
        private string instanceName = "SoftValidityRulesTable";
        private string typeName = "SOFT_VALIDITY_RULES_TABLE";

        private IDriveCustomization driveCustomization = null;

        private bool FW1V9FeatureSupport = false;

        /// <summary>
        /// An ordered, duplicate-free list built in the constructor; its order fixes both the
        /// validity numbers and the table layout.
        /// </summary>
        private List<ISoftValidity> elreviaFunctionValidityRules = new List<ISoftValidity>();

        public SoftValidityFunctionRuleModelLM(IDriveCustomization driveCustomization, bool FW1V9FeatureSupport)
        {
            this.driveCustomization = driveCustomization;
            this.FW1V9FeatureSupport = FW1V9FeatureSupport;
            // Numbering runs here, so the numbers are on the rules as soon as the object exists,
            // before its own sections are written.
            InitializeValidityRules();
        }

        private void InitializeValidityRules()
        {
            if (FW1V9FeatureSupport == true)
            {
                elreviaFunctionValidityRules.Clear();

                //  build an ordered list of the ElreVia functions used for validity rules
                foreach (ISoftParameter3 parameter in driveCustomization.SoftParameters)
                {
                    if (parameter.SoftValidityRule.ValidityRuleType == ValidityRuleType.ElreviaFunction)
                    {
                        CheckAndAdd(parameter.SoftValidityRule);
                    }
                }

                foreach (ISoftMenuNew menu in driveCustomization.SoftMenusLinkedList)
                {
                    if (menu.SoftValidityRule.ValidityRuleType == ValidityRuleType.ElreviaFunction)
                    {
                        CheckAndAdd(menu.SoftValidityRule);
                    }
                }

                // Numbers count up from the start constant in list order: three listed rules get
                // start, start+1 and start+2, each cast to ushort.
                var validityRuleNumber = SoftValidityRule.SoftValidityRuleFunctionStartingValidityNumber;

                foreach (ISoftValidity elreviavalidity in elreviaFunctionValidityRules)
                {
                    elreviavalidity.ValidityNumber = (ushort)validityRuleNumber;
                    ++validityRuleNumber;
                }

                // Rules that were left out of the list, such as ones the comparer treated as
                // already present, still receive the number of the listed rule whose function name
                // matches, ignoring case.
                foreach (ISoftParameter3 parameter in driveCustomization.SoftParameters)
                {
                    if (parameter.SoftValidityRule.ValidityRuleType == ValidityRuleType.ElreviaFunction)
                    {
                        var validityNumber = GetValidityNumberForFunction(parameter.SoftValidityRule.ElreviaFunctionName);
                        // A result of 0 means no listed rule has that name, for example because
                        // the function does not exist, and the rule's existing number is then left
                        // unchanged.
                        if (validityNumber > 0)
                            parameter.SoftValidityRule.ValidityNumber = validityNumber;
                    }
                }

                foreach (ISoftMenuNew menu in driveCustomization.SoftMenusLinkedList)
                {
                    if (menu.SoftValidityRule.ValidityRuleType == ValidityRuleType.ElreviaFunction)
                    {
                        var validityNumber = GetValidityNumberForFunction(menu.SoftValidityRule.ElreviaFunctionName);
                        if (validityNumber > 0)
                            menu.SoftValidityRule.ValidityNumber = validityNumber;
                        
                    }
                }


            }
        }

        private ushort GetValidityNumberForFunction(string functionName)
        {
            // Names are compared after ToLowerInvariant; a null name matches nothing and yields 0.
            var validityrule = elreviaFunctionValidityRules.Where(v => functionName != null && v.ElreviaFunctionName.ToLowerInvariant() == functionName.ToLowerInvariant()).FirstOrDefault();
            if (validityrule != null)
                return validityrule.ValidityNumber;
            else
                return 0;
        }

        private void CheckAndAdd(ISoftValidity softValidity)
        {
            // SoftValidityComparer decides what counts as a duplicate, and a rule is kept only if
            // its function exists in the customization's meta object, so rules naming unknown
            // functions never get a table slot.
            if (elreviaFunctionValidityRules.Contains(softValidity, new SoftValidityComparer()) == false)
            {
                if (ElreviaObjectHelper.FunctionExists(((IObject)driveCustomization).MetaObject, softValidity.ElreviaFunctionName))
                {
                    elreviaFunctionValidityRules.Add(softValidity);
                }
            }
        }

        public override void VarGlobalSection(StringBuilder sb)
        {
            if (FW1V9FeatureSupport == true)
            {
                if (elreviaFunctionValidityRules.Count > 0)
                {
                    sb.AppendLine("\t\t(* SoftValidity Rule Function Pointers *)");
                    sb.AppendLine("\t\tVAR_GLOBAL");
                    // Declares one structured global whose validity_rules array holds the address
                    // of each function, in list order.
                    sb.AppendLine(tab2 + instanceName + " : " + typeName + " :=");
                    sb.AppendLine(tab2 + "(");
                    sb.AppendLine(tab3 + "validity_rules :=");
                    sb.AppendLine(tab3 + "[");

                    var itemadded = false;

                    foreach (ISoftValidity elreviavalidity in elreviaFunctionValidityRules)
                    {
                        sb.AppendLine(tab4 + "ADR(" + elreviavalidity.ElreviaFunctionName + "),");
                        itemadded = true;
                    }

                    if(itemadded == true)
                    {
                        // Removes the last comma together with the line break after it (three
                        // characters with a \r\n break) before the line is ended again.
                        sb.Remove(sb.Length - 3, 3); //  remove the last comma (,) and junk
                        sb.AppendLine();
                    }
                    sb.AppendLine(tab3 + "]");
                    sb.AppendLine(tab2 + ");");


                    sb.AppendLine("\t\tEND_VAR");

                }

            }
        }

        public override void InitialisationSection(StringBuilder sb)
        {
            if (FW1V9FeatureSupport == true)
            {
                if (elreviaFunctionValidityRules.Count > 0)
                {
                    var numberofvalidityrules = elreviaFunctionValidityRules.Count;
                    // Passes the table address and the number of entries, so the registered length
                    // matches the array written in VarGlobalSection.
                    sb.AppendLine("\t\tRegister_Validity_Rules_Table(ADR(" + instanceName + ")," + numberofvalidityrules + ");");
                }
            }            
        }
    }
    
}
