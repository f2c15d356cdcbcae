/*
 * Generates structured-text source for multi-language soft-menu support, and does so only when the
 * FW1V9 flag is set. Construction immediately adds fixed-length SOFT_STRING_nn struct types to the
 * drive customization types folder, so creating an instance changes the project. VarGlobalSection
 * gathers the displayed texts into a list of pointer expressions, keeping one entry per distinct
 * text: enum strings, parameter names and units, unit selector texts, and menu names. It then
 * writes that list as a zero-terminated array of string pointers. InitialisationSection emits the
 * call that registers the array under the same name.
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
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvreZo.Common.Plugin.DriveCustomization.Models
{
    /// <summary>
    /// Implements the language-model section pair; the sections and the type creation each do
    /// nothing unless FW1V9FeatureSupport is true.
    /// </summary>
    public class MultiLanguageModelLM : LanguageModelModelbase, ILanguageModelModel
    {
        /// <summary>
        /// Prefix of the generated table name. VarGlobalSection declares
        /// &lt;prefix&gt;_String_Table and InitialisationSection passes its address, so both calls
        /// must see the same value.
        /// </summary>
        public static string BASE_STRING_TABLE_NAME = "ENGLISH";

        IDriveCustomization driveCustomization;

        /// <summary>
        /// Set once by the constructor and gates every generated section and the type creation.
        /// </summary>
        private bool FW1V9FeatureSupport;

        /// <summary>
        /// Child menus are written with their own GetFriendlyKeyName as pointer base, so only the
        /// values of this map are used; the constructor replaces this initial empty map.
        /// </summary>
        Dictionary<string , UsedMenu > usedChildMenus = new Dictionary<string, UsedMenu>();

        /// <summary>
        /// For root menus the key itself becomes the pointer base (key plus ".Name"); the
        /// constructor replaces this initial empty map.
        /// </summary>
        Dictionary<string, UsedMenu> usedRootMenus = new Dictionary<string, UsedMenu>();


        public MultiLanguageModelLM(IDriveCustomization driveCustomization, Dictionary<string,UsedMenu > usedRootMenus, Dictionary<string, UsedMenu > usedChildMenus , bool FW1V9FeatureSupport)
        {
            this.driveCustomization = driveCustomization;
            this.usedRootMenus = usedRootMenus;
            this.usedChildMenus = usedChildMenus;

            this.FW1V9FeatureSupport = FW1V9FeatureSupport;

            // Runs inside the constructor, so it relies on driveCustomization and the flag being
            // assigned above it.
            CreateSoftString_Type_DUTObjects();

        }

        public override void VarGlobalSection(StringBuilder sb)
        {
            if (FW1V9FeatureSupport)
            {
                sb.AppendLine();
            sb.AppendLine("\t\t(* Multi-Language Support *)");
            sb.AppendLine("\t\tVAR_GLOBAL CONSTANT");
            sb.AppendLine();

            // Now construct a String_Table, Create new strings when required.
            List<LanguageStringPointer> StringPointerList = new List<LanguageStringPointer>();
            // Running table position; it advances only when an entry is really added, so positions
            // stay contiguous after duplicates are skipped.
            int index = 0;


            //=== Add Enumeration ==========================================================================================
            foreach (ISoftParameterEnum en in driveCustomization.SoftParameterEnums.OrderBy(e => e.Id))
            {
                int enumIndex = 0;
                // enumIndex counts every split string, including duplicates that are skipped,
                // because it addresses the element inside the enum's own Enum_Strings array rather
                // than the table. Example: enum G with texts A and B gives G.Enum_Strings[0] and
                // G.Enum_Strings[1] at table positions 0 and 1.
                foreach (string enumString in en.EnumList.Split(Seldelio.Common.Constants.SoftParameter.SoftParameterEnumDelimiter).ToList())
                {
                    string pointer = en.VarGlobalName + ".Enum_Strings[" + enumIndex.ToString() + "]";
                    
                    LanguageStringPointer lsp = new LanguageStringPointer() { Index = index, ObjectPointer = pointer, KeyString = enumString };
                    // Contains uses LanguageStringPointer.Equals, which compares KeyString only,
                    // so a text already in the table keeps its first pointer. For example, a later
                    // parameter named A adds nothing.
                    if (!StringPointerList.Contains(lsp))
                    {
                        StringPointerList.Add(lsp);
                        index++;
                    }
                    enumIndex++;

                }

            }



            // Now see if any of the Variable Unit have been used.
            List<int> UsedUnitSelectorIdList = new List<int>();

            // This first pass only collects the distinct unit selector ids of variable-unit
            // parameters; the selector loop below emits texts only for those ids.
            foreach (ISoftParameter4 sp in driveCustomization.SoftParameters.OrderBy(p => p.Tag).ToList())
            {
                if (sp.IsVariableUnits)
                {
                    // A missing selector id becomes -1 and is dropped by the check below.
                    int variableUnitSelectorId = (int)(sp.SoftParameterUnitSelectorId.GetValueOrDefault(-1));
                    if (variableUnitSelectorId >= 0)
                    {
                        if (!UsedUnitSelectorIdList.Contains(variableUnitSelectorId))
                        {
                            UsedUnitSelectorIdList.Add(variableUnitSelectorId);
                        }
                    }
                }

                
            }


            // Now Add Parameters
            foreach (ISoftParameter sp in driveCustomization.SoftParameters.OrderBy(p => p.Tag).ToList())
            {
                // Addresses the Name member of the variable whose identifier
                // ParameterNameGenerator derives from the parameter name and tag.
                string pointer = (ParameterNameGenerator.GetName(sp.Name + "_" + sp.Tag.ToString())) + ".Name";
                LanguageStringPointer lsp = new LanguageStringPointer() { Index = index, ObjectPointer = pointer, KeyString = sp.Name };

                if (!StringPointerList.Contains(lsp))
                {
                    StringPointerList.Add(lsp);
                    index++;
                }
            }



            // Now Add Units
            foreach (ISoftParameter3 sp in driveCustomization.SoftParameters.OrderBy(p => p.Tag).ToList())
            {
                // Parameters without units, and variable-unit parameters, add no fixed units
                // entry; variable units come from the selector loop instead.
                if (!string.IsNullOrEmpty(sp.Units))
                {
                    if (!sp.IsVariableUnits)
                    {
                        // No variable Units
                        // The drive's own types (INTENS, ENUMENS, ...) that were left out here are not
                        // in 039's ParameterType: every type gets its units string.
                        {
                            string pointer = (ParameterNameGenerator.GetName(sp.Name + "_" + sp.Tag.ToString())) + ".Units";
                            LanguageStringPointer lsp = new LanguageStringPointer() { Index = index, ObjectPointer = pointer, KeyString = sp.Units };

                            if (!StringPointerList.Contains(lsp))
                            {
                                StringPointerList.Add(lsp);
                                index++;
                            }
                        }
                    }
                }
            }


            //SoftParameterUnitSelectors
            foreach(ISoftParameterUnitSelector us in driveCustomization.SoftParameterUnitSelectors.OrderBy(p => p.Id).ToList())
            {
                // The base units and each unit text of a selector are added only when some
                // variable-unit parameter uses that selector id.
                if (UsedUnitSelectorIdList.Contains(us.Id))
                {
                    //Create a Base Pointer
                    LanguageStringPointer lsp = new LanguageStringPointer() { Index = index, ObjectPointer = ParameterNameGenerator.GetName(us.Name) + ".Base_Units", KeyString = us.BaseUnits };
                    if (!StringPointerList.Contains(lsp))
                    {
                        StringPointerList.Add(lsp);
                        index++;
                    }
                }
                
                foreach (ISoftParameterUnit paramUnit in us.SoftParameterUnits.OrderBy(p=>p.Id).ToList())
                {
                    if (UsedUnitSelectorIdList.Contains(us.Id))
                    {
                        LanguageStringPointer lsp = new LanguageStringPointer() { Index = index, ObjectPointer = ParameterNameGenerator.GetName(paramUnit.Name) + ".Units", KeyString = paramUnit.Units };
                        if (!StringPointerList.Contains(lsp))
                        {
                            StringPointerList.Add(lsp);
                            index++;
                        }
                    }
                }
            }


            // Now, Add USed Menu


            // Root Menu
            foreach (KeyValuePair<string, UsedMenu> rootMenu in usedRootMenus)
            {
                ISoftMenuNew1 menu = rootMenu.Value.Menu;
                string pointer = rootMenu.Key;
                LanguageStringPointer lsp = new LanguageStringPointer() { Index = index, ObjectPointer = pointer+".Name", KeyString = menu.Name };
                if (!StringPointerList.Contains(lsp))
                {
                    StringPointerList.Add(lsp);
                    index++;
                }
            }

            // Ordering by Id makes the child menu entries follow menu ids rather than dictionary
            // order.
            foreach (ISoftMenuNew1 menu in usedChildMenus.Select(o => o.Value.Menu).OrderBy(m=>m.Id).ToList())
            {
                string pointer =  menu.GetFriendlyKeyName();
                LanguageStringPointer lsp = new LanguageStringPointer() { Index = index, ObjectPointer = pointer + ".Name", KeyString = menu.Name };
                if (!StringPointerList.Contains(lsp))
                {
                    StringPointerList.Add(lsp);
                    index++;
                }
            }








            sb.AppendLine();
            // Placeholder string whose address is written for any entry without an ObjectPointer.
            sb.AppendLine("\t\tnullString : STRING[1] :='X';");

            sb.AppendLine();
            
            sb.AppendLine(tab2 + "{attribute 'hide'}");
            // The upper bound equals Count, giving Count+1 elements: one per entry plus the
            // trailing 0 written below. For example, three texts give ARRAY[0..3], with positions
            // 0 to 2 holding ADR(...) and position 3 holding 0.
            sb.AppendLine(tab2 + BASE_STRING_TABLE_NAME+"_String_Table" + " : ARRAY[0.." + StringPointerList.Count.ToString() + "] OF POINTER TO STRING :=");
            sb.AppendLine(tab2 + "[");
            foreach (LanguageStringPointer item in StringPointerList)
            {
                if (item.ObjectPointer != null)
                {
                    sb.AppendLine(tab3 + "ADR(" + item.ObjectPointer + "),");
                }
                else
                {
                    sb.AppendLine(tab3 + "ADR(nullString),");
                }
            }

            // Terminating null pointer that fills the extra array element.
            sb.AppendLine(tab3 + "0");
            sb.AppendLine(tab2 + "];");

            sb.AppendLine();
            sb.AppendLine("\t\tEND_VAR");
            }
        }



        public override void InitialisationSection(StringBuilder sb)
        {
            if (FW1V9FeatureSupport)
            {
                // The registration call needs multiple languages enabled and a non-null language
                // list, while the table itself is declared whenever the flag is set.
                if (driveCustomization.EnableMultiLanguages && driveCustomization.Languages!=null)
            {
                sb.AppendLine();
                sb.AppendLine("\t\t(* Multi-Language Support *)");
                sb.AppendLine("\t\t(* String Table Function Calls *)");

                
                sb.AppendLine("\t\tSoft_Menu_Add_String_Table(ADR(" + BASE_STRING_TABLE_NAME + "_String_Table),0);");


                sb.AppendLine();
            }
            }
        }


        #region "Soft_String Types and DUT Code Block Objects"





        /// <summary>
        /// Adds struct types SOFT_STRING_04 to SOFT_STRING_42, each holding one Name string whose
        /// length equals its number, and skips any name already present.
        /// </summary>
        public void CreateSoftString_Type_DUTObjects()
        {
            if (FW1V9FeatureSupport)
            {
                if (driveCustomization.MetaObject != null)
                {
                    // Get project handle (assume primary)
                    int handle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

                    IStructuredView deviceStructuredView = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetStructuredView(handle, ElreviaObjectHelper.GUID_DEVICES_STRUCTUREDVIEW);

                    ISVNode2 typesFolder = this.TypesFolderNode;

                    // i runs from 4 to 42, giving 39 types; PadLeft turns 4 into "04" so every
                    // name carries two digits.
                    for (int i = 4; i < 43; i++)
                    {
                        // An exception for one length is swallowed so the loop continues with the
                        // next.
                        try
                        {


                            string varName = "SOFT_STRING_"+ i.ToString().PadLeft(2, '0');


                            // Checks both the types folder and its parent, so a type already
                            // defined one level up is not created again.
                            if ((!ElreviaObjectHelper.NodeNamePresent(varName, typesFolder)) && (!ElreviaObjectHelper.NodeNamePresent(varName, typesFolder.Parent as ISVNode2)))
                            {
                                // Create the Code Block
                                IDUTObject utObj = ComponentManager.Singleton.CreateInstance<IDUTObject>(ElreviaObjectHelper.GUID_DUTOBJECT);


                                string strData = "STRUCT\r\n Name : STRING[" + i.ToString() + "];(* The string, to be null terminated *)\r\nEND_STRUCT";
                                

                                ((ITextVarDeclObject)utObj.Interface).TextDocument.Text = "{attribute 'qualified_only'}\r\nTYPE " + varName + " :\r\n" + strData + "\r\nEND_TYPE\r\n";
                                // Each new type gets a fresh Guid and is placed under the types
                                // folder.
                                typesFolder.AddObject(Guid.NewGuid(), utObj, varName, -1);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }



        /// <summary>
        /// Resolves the DriveCustomization types folder by calling CreateChildFolder for each level
        /// under the application that contains MetaObject. Returns null without MetaObject, a case
        /// CreateSoftString_Type_DUTObjects avoids by checking MetaObject first.
        /// </summary>
        private ISVNode2 TypesFolderNode
        {
            // Root or DriveCustomization
            get
            {
                if (driveCustomization.MetaObject != null)
                {
                    // Get project handle (assume primary)
                    int handle = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle;

                    // Get the application folder
                    var root = ElreviaObjectHelper.GetParentApplicationObject(driveCustomization.MetaObject).ApplicationGuid;

                    ISVNode2 dcFolder = ElreviaObjectHelper.CreateChildFolder(root, DriveCustomizationFactory.DRIVECUSTOMIZATION_FOLDERNAME, handle);

                    ISVNode2 dcTypesFolder = ElreviaObjectHelper.CreateChildFolder(dcFolder.ObjectGuid, DriveCustomizationFactory.DRIVECUSTOMIZATIONTYPES_FOLDERNAME, handle);

                    return dcTypesFolder;
                }
                else
                {
                    return null;
                }
            }
        }



        #endregion "Soft_String Types and DUT Code Block Objects"

    }







    /// <summary>
    /// One table entry; equality by KeyString alone drives the duplicate checks in
    /// VarGlobalSection.
    /// </summary>
    internal class LanguageStringPointer : IEquatable<LanguageStringPointer>
    {
        public int Index { get; set; }

        public string KeyString { get; set; }

        public string ObjectPointer { get; set; }

        public LanguageStringPointer()
        {
            // Starts KeyString as empty rather than null, so a new entry is comparable in Equals.
            KeyString = string.Empty;
        }

        public bool Equals(LanguageStringPointer other)
        {
            // An entry with a null KeyString never equals another, so the duplicate check always
            // lets it through.
            if (KeyString == null)
                return false;

            return this.KeyString.Equals(other.KeyString);
        }

        public override int GetHashCode()
        {
            return this.Index.GetHashCode();
        }
    }




    internal class Translation
    {
        public bool CreateConstant { get; set; }

        public string  Pointer { get; set; }

        public string  TranslationString{ get; set; }
    }
}
