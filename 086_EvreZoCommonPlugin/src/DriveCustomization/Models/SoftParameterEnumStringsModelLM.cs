/*
 * Generates IEC 61131-3 code for soft parameter enumerations. At construction it adds STRUCT data
 * types, named by entry count, to a types folder under the parent application. VarGlobalSection
 * later writes one constant global per enumeration, and each global's type name comes from the
 * same count. Both parts split EnumList on the same delimiter, so the names they produce match.
 * The multi-language type is added only when FW1V9FeatureSupport and EnableMultiLanguages are both
 * true, and InitialisationSection writes nothing.
 */
using EvreZo.Common.SoftParameters;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using Seldelio.Common.Constants;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Constants = Seldelio.Common.Constants;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    public class SoftParameterEnumStringsModelLM : LanguageModelModelbase, ILanguageModelModel
    { 
        /// <summary>
        /// Source of the enums, languages and MetaObject; each enum item also receives its
        /// generated global name during VarGlobalSection.
        /// </summary>
        private SoftParameters.IDriveCustomization driveCustomization;
        private bool FW1V9FeatureSupport;

        /// <summary>
        /// Types are created here, so they exist before any section is written; with a null
        /// MetaObject nothing is created.
        /// </summary>
        public SoftParameterEnumStringsModelLM(SoftParameters.IDriveCustomization driveCustomization, bool FW1V9FeatureSupport)
        {
            this.driveCustomization = driveCustomization;
            this.FW1V9FeatureSupport = FW1V9FeatureSupport;

            // Create Global Type Objects
            CreateParameterEnum_String_Type_DUTObjects();
        }

        public override void VarGlobalSection(StringBuilder sb)
        {
            sb.AppendLine();
            sb.AppendLine("		(* SoftParameter Enumerated Strings *)");
            sb.AppendLine("		VAR_GLOBAL CONSTANT");

            // Each enumeration gets its own constant; with no enums the VAR_GLOBAL CONSTANT block
            // is written empty.
            foreach (SoftParameters.ISoftParameterEnum enumItem in driveCustomization.SoftParameterEnums)
            {
                sb.AppendLine($"{tab2}(* {enumItem.Name} *)");
                sb.AppendLine($"{tab2}{{attribute 'hide'}}");

                // Add validated unique names for enums here
                enumItem.VarGlobalName = ParameterNameGenerator.GetName($"GlobalForEnum_{enumItem.Name}");

                // Split always returns at least one entry, so the count is at least 1 even for an
                // empty EnumList; it must match the count used when the types were created or the
                // named type will not exist.
                var enumStringsCount = enumItem.EnumList.Split(Constants.SoftParameter.SoftParameterEnumDelimiter).Count();
                sb.AppendLine($"{tab2}{enumItem.VarGlobalName} : USER_PARAM_ENUM_{enumStringsCount}_STRINGS_TYPE :=");
                sb.AppendLine($"{tab3}(");
                sb.AppendLine($"{tab3}Enum_Strings := [");

                foreach (string enumString in enumItem.EnumList.Split(Constants.SoftParameter.SoftParameterEnumDelimiter).ToList())
                {
                    // Pads each entry with $00 escapes, the IEC 61131-3 zero character, up to 20
                    // characters, measured on the raw string before ReplaceSpecialCharacters; e.g.
                    // "Off" (length 3) gets 17 escapes, while entries of 20 or more characters get
                    // none.
                    var padCount = 20 - enumString.Length;
                    string padString = string.Empty;
                    for (var i = 0; i < padCount; i++)
                    {
                        padString += "$00";
                    }

                    sb.Append($"{tab7}'{ReplaceSpecialCharacters(enumString)}{padString}',\r\n");
                }

                // Remove the last comma ','
                sb.Remove(sb.Length - 3, 3);
                // The removal also dropped the last entry's line break, so it is restored here;
                // the removal always has ",\r\n" to strip because the loop appends at least once.
                sb.AppendLine();

                sb.AppendLine(($"{tab3}]"));
                sb.AppendLine($"{tab2});");
            }

            sb.AppendLine("		END_VAR");
        }

        #region Create Global Type Objects


        /// <summary>
        /// Declaration Typed Node contained in the Types App Object
        /// </summary>
        private PELTELOR.ElreVia.Core.Objects.ISVNode2 TypesFolderNode
        {
            // Each read calls CreateChildFolder twice: first for the drive customization folder
            // under the parent application of MetaObject, then for the types folder inside it.
            get
            {
                if (driveCustomization.MetaObject != null)
                {
                    int Handle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;
                    var applicationGUid = Common.ElreviaObjectHelper.GetParentApplicationObject(driveCustomization.MetaObject).ApplicationGuid;
                    PELTELOR.ElreVia.Core.Objects.ISVNode2 node78 = Common.ElreviaObjectHelper.CreateChildFolder(applicationGUid, DriveCustomizationFactory.DRIVECUSTOMIZATION_FOLDERNAME, Handle);
                    PELTELOR.ElreVia.Core.Objects.ISVNode2 node79 = Common.ElreviaObjectHelper.CreateChildFolder(node78.ObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATIONTYPES_FOLDERNAME, Handle);

                    return node79;
                }
                return null;
            }
        }

        /// <summary>
        /// This method should create Global Type Declarations based on the SoftParameterEnums. The number of elements in the enum array is Count+1
        /// </summary>
        public void CreateParameterEnum_String_Type_DUTObjects()
        {
            if (driveCustomization.MetaObject != null)
            {
                PELTELOR.ElreVia.Core.Objects.ISVNode2 node79 = TypesFolderNode;

                foreach (SoftParameters.ISoftParameterEnum enumItem in driveCustomization.SoftParameterEnums)
                {
                    // Same count rule as VarGlobalSection, e.g. an EnumList splitting into 3
                    // entries yields USER_PARAM_ENUM_3_STRINGS_TYPE with ARRAY [0..3] OF
                    // STRING[20].
                    var enumCount = enumItem.EnumList.Split(Constants.SoftParameter.SoftParameterEnumDelimiter).Count();
                    // Any failure is swallowed so the remaining enums are still processed.
                    try
                    {
                        string typeName = $"USER_PARAM_ENUM_{enumCount}_STRINGS_TYPE";
                        // Types are shared by count: a name already found in the types folder or
                        // its parent is not added again, so two enums with equal counts use one
                        // type.
                        if (!Common.ElreviaObjectHelper.NodeNamePresent(typeName, node79) && !Common.ElreviaObjectHelper.NodeNamePresent(typeName, node79.Parent as PELTELOR.ElreVia.Core.Objects.ISVNode2))
                        {
                            IDUTObject dut = ComponentManager.Singleton.CreateInstance<IDUTObject>(Common.ElreviaObjectHelper.GUID_DUTOBJECT);
                            string enums = $"STRUCT\r\n Enum_Strings : ARRAY [0..{enumCount}] OF STRING[20];\r\nEND_STRUCT";
                            ((ITextVarDeclObject)dut.Interface).TextDocument.Text = $"{{attribute 'qualified_only'}}\r\nTYPE {typeName} :\r\n{enums}\r\nEND_TYPE\r\n";
                            node79.AddObject(System.Guid.NewGuid(), dut, typeName, -1);
                        }
                    }
                    catch
                    {
                    }
                }

                //Add multi language array
                if (FW1V9FeatureSupport && driveCustomization.EnableMultiLanguages)
                {
                    // Sized by language count; if this equals an enum count, the name check below
                    // finds the existing type and adds nothing.
                    var languageCount = driveCustomization.Languages.Count();
                    try
                    {
                        string typeName = $"USER_PARAM_ENUM_{languageCount}_STRINGS_TYPE";
                        if (!Common.ElreviaObjectHelper.NodeNamePresent(typeName, node79) && !Common.ElreviaObjectHelper.NodeNamePresent(typeName, node79.Parent as PELTELOR.ElreVia.Core.Objects.ISVNode2))
                        {
                            IDUTObject dut = ComponentManager.Singleton.CreateInstance<IDUTObject>(Common.ElreviaObjectHelper.GUID_DUTOBJECT);
                            string enums = $"STRUCT\r\n Enum_Strings : ARRAY [0..{languageCount}] OF STRING[20];\r\nEND_STRUCT";
                            ((ITextVarDeclObject)dut.Interface).TextDocument.Text = $"{{attribute 'qualified_only'}}\r\nTYPE {typeName} :\r\n{enums}\r\nEND_TYPE\r\n";
                            node79.AddObject(System.Guid.NewGuid(), dut, typeName, -1);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion Create Global Type Objects

        /// <summary>
        /// Writes nothing; all output of this model comes from VarGlobalSection.
        /// </summary>
        public override void InitialisationSection(StringBuilder sb)
        {
            //Not Implemented
        }
    }
}
