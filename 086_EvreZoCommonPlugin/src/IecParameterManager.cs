/*
 * Generates IEC declaration text from a device's parameter set and adds each result as an object
 * under a structured-view folder node. CreateIecParameters runs three steps in order.
 * GetAllParameterSections builds a map from section Id to wrapper with generated names and nesting
 * levels, and fills uniqueSectionNames. GetTopLevelGlobalVar writes one global variable list
 * holding an instance of each root section plus every allowed parameter without a section.
 * CreateStructs emits one STRUCT per section, plus extra struct types for parameters with
 * sub-elements. usedStructNames lives as long as the manager, while uniqueSectionNames is rebuilt
 * on each run and must exist before CreateStruct reads it.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvreZo.Common.Plugin
{
    public class IecParameterManager : IIecParameterManager
    {
        /// <summary>
        /// Component type identifiers passed to CreateInstance to create, respectively, the global
        /// variable list, the data unit type, the POU and the ST implementation factory.
        /// </summary>
        private static readonly Guid GUID_GVLOBJECT = new Guid("{ffbfa93a-b94d-45fc-a329-229860183b1d}");
        private static readonly Guid GUID_DUTOBJECT = new Guid("{2db5746d-d284-4425-9f7f-2663a34b0ebc}");
        private static readonly Guid GUID_POUOBJECT = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        private static readonly Guid GUID_ST_IMPLEMENTATION_OBJFACTORY = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");

        /// <summary>
        /// Per-section record. TypeName is derived from InstanceName, UniqueModifier and Level:
        /// InstanceName "Motor" with no modifier at Level 2 gives "Motor_2", and with modifier "A"
        /// gives "MotorA_2". A null modifier concatenates as an empty string.
        /// </summary>
        internal class SectionWrapper
        {
            public string InstanceName { get; set; }
            public string TypeName { get { return InstanceName + this.UniqueModifier + "_" + Level.ToString(); } }
            public int Level { get; set; }
            public IParameterSection3 ParameterSection { get; set; }

            public SectionWrapper()
            {
                // -1 marks a section whose nesting level has not been assigned yet.
                this.Level = -1;
            }

            public string UniqueModifier { get; set; }
        }

        /// <summary>
        /// Lowercase names of structs already generated for parameters with sub-elements; it is not
        /// cleared anywhere, so names stay reserved for the lifetime of this manager.
        /// </summary>
        private List<string> usedStructNames = new List<string>();
        /// <summary>
        /// Lowercase section instance and type names, used so element struct names cannot collide
        /// with sections; null until GetAllParameterSections runs.
        /// </summary>
        private List<string> uniqueSectionNames = null;

        private ComponentManager componentManager;

        public IecParameterManager(ComponentManager componentManager)
        {
            this.componentManager = componentManager;
        }

        /// <summary>
        /// The steps depend on order: the section map and uniqueSectionNames must be filled before
        /// the global list and the structs are generated.
        /// </summary>
        public void CreateIecParameters(int nProjectHandle, IStructuredView structuredView, IDeviceObject parentDevice, Guid folderObjectGuid)
        {
            // Every generated object is added as a child of the node for folderObjectGuid.
            var node = (ISVNode2)structuredView.GetNode(folderObjectGuid);
            Dictionary<int, SectionWrapper> parameterSectionWrappers = new Dictionary<int, SectionWrapper>();

            this.GetAllParameterSections(parentDevice, parameterSectionWrappers);
            this.GetTopLevelGlobalVar(nProjectHandle, node, parentDevice, parameterSectionWrappers);
            this.CreateStructs(nProjectHandle, node, parentDevice, parameterSectionWrappers);
        }        

        

        /// <summary>
        /// Walks each parameter's section chain up to its root, registering every section once by
        /// Id. It then assigns nesting levels and makes the type names unique.
        /// </summary>
        private void GetAllParameterSections(IDeviceObject parentDevice, Dictionary<int, SectionWrapper> parameterSections)
        {
            uniqueSectionNames = new List<string>();
            foreach (IParameter param in parentDevice.DeviceParameterSet)
            {
                IParameterSection3 section = param.Section as IParameterSection3;
                // Climbing through section.Section also registers ancestor sections that hold no
                // parameters directly.
                while (section != null)
                {
                    if(!parameterSections.ContainsKey(section.Id))
                    {
                        SectionWrapper sectionWrapper = new SectionWrapper();
                        string sectionName = ParameterNameGenerator.GetName(section.Name);
                        // The instance name is recorded so that later type names also avoid
                        // clashing with it.
                        uniqueSectionNames.Add(sectionName.ToLowerInvariant());
                        sectionWrapper.InstanceName = sectionName;
                        sectionWrapper.ParameterSection = section;
                        // Root sections, which have no parent, get Level 1; all others keep -1 for
                        // now.
                        if(section.Section == null)
                        {
                            sectionWrapper.Level = 1;
                        }
                        parameterSections.Add(section.Id, sectionWrapper);
                    }
                    section = section.Section as IParameterSection3;
                }
            }

            var s0 = parameterSections.Values.Where(s => s.Level == 0).ToList();
            foreach (SectionWrapper section in s0)
            {
                AddLevelToSectionWrapper(parameterSections, section, 1);
            }

            // Levels come from a single pass. A child of a root (Level 1) becomes 2, while a child
            // whose parent still holds -1 at that moment becomes 0.
            var sList = parameterSections.Values.Where(s => s.Level == -1).ToList();
            foreach (SectionWrapper s in sList)
            {
                // The cast to the parent section relies on these wrappers being non-roots, since
                // roots were set to 1 above.
                int id = ((IParameterSection3)s.ParameterSection.Section).Id;
                if (parameterSections.ContainsKey(id))
                {
                    s.Level = parameterSections[id].Level + 1;
                }
            }
            // Type names are made unique case-insensitively against instance names and earlier
            // type names: first plain, then with modifier "A", then "B". For example, three
            // sections named "Axis" at Level 2 give "Axis_2", "AxisA_2" and "AxisB_2"; the "B"
            // name is added without a further check.
            foreach (SectionWrapper section in parameterSections.Values)
            {
                if (!uniqueSectionNames.Contains(section.TypeName.ToLowerInvariant()))
                {
                    uniqueSectionNames.Add(section.TypeName.ToLowerInvariant());
                }
                else
                {
                    section.UniqueModifier = "A";
                    if (!uniqueSectionNames.Contains(section.TypeName.ToLowerInvariant()))
                    {
                        uniqueSectionNames.Add(section.TypeName.ToLowerInvariant());
                    }
                    else
                    {
                        section.UniqueModifier = "B";
                        uniqueSectionNames.Add(section.TypeName.ToLowerInvariant());
                    }
                }
            }
        }

        /// <summary>
        /// Recursively sets every registered subsection below s, depth first, to one more than the
        /// given level. Called with 1, direct children get 2 and grandchildren 3. Unregistered
        /// subsections are skipped together with their descendants.
        /// </summary>
        private void AddLevelToSectionWrapper(Dictionary<int, SectionWrapper> parameterSections, SectionWrapper s, int level)
        {
            level++;
            foreach (IParameterSection3 sub in s.ParameterSection.SubSections)
            {
                if (parameterSections.ContainsKey(sub.Id))
                {
                    parameterSections[sub.Id].Level = level;
                    AddLevelToSectionWrapper(parameterSections, parameterSections[sub.Id], level);
                }
            }
        }

        /// <summary>
        /// Builds one qualified-only VAR_GLOBAL list holding an instance of each root section's
        /// struct and every allowed parameter that has no section, then adds it under the name
        /// "Drive".
        /// </summary>
        private void GetTopLevelGlobalVar(int nProjectHandle, ISVNode2 node, IDeviceObject parentDevice, Dictionary<int, SectionWrapper> parameterSectionWrappers)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{attribute 'qualified_only'}");
            sb.AppendLine("VAR_GLOBAL");

            List<string> usedParameterNames = new List<string>();
            foreach (SectionWrapper section in parameterSectionWrappers.Values)
            {
                // Only root sections are declared here; nested sections appear as members of their
                // parent's struct.
                if (section.ParameterSection.Section == null)
                {
                    sb.Append("\t");
                    sb.AppendLine(section.InstanceName + " : " + section.TypeName + ";");
                    // Section instance names are reserved so parameter fields cannot reuse them.
                    usedParameterNames.Add(section.InstanceName.ToLowerInvariant());
                }
            }

            foreach (IParameter12 param in parentDevice.DeviceParameterSet)
            {
                if (IsBaseTypeAllowed(param as IDataElement2))
                {                    
                    if (param.Section == null)
                    {
                        // Each field is preceded by a comment with its padded id, base type and
                        // description, and by a device_parameter attribute carrying the parameter
                        // id.
                        GetComment(sb, param as IDataElement2);
                        GetDeviceParameterAttribute(sb, param.Id);
                        GetReadOnlyAttribute(sb, param.GetAccessRight(true));
                        string fieldName = ParameterNameGenerator.GetName(param.VisibleName);
                        string baseFieldName = fieldName;
                        int uniqueCounter = 1;
                        // Case-insensitive clashes get an incrementing suffix: if "speed" is
                        // taken, "Speed" becomes "Speed_1", then "Speed_2" if that is also taken.
                        while (usedParameterNames.Contains(fieldName.ToLowerInvariant()))
                        {
                            fieldName = baseFieldName + "_" + uniqueCounter++;
                        }
                        usedParameterNames.Add(fieldName.ToLowerInvariant());
                        sb.Append("\t");
                        sb.Append(fieldName);
                        sb.Append(": ");
                        sb.Append(this.ParseBaseType(param as IDataElement2));
                        sb.AppendLine(";");
                    }
                }
            }            
            sb.AppendLine("END_VAR");

            IGVLObject3 gvl = this.componentManager.CreateInstance<IGVLObject3>(GUID_GVLOBJECT);
            ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = sb.ToString();
            node.AddObject(Guid.NewGuid(), gvl, "Drive", -1);
        }

        private void CreateDUTEnum(string name, List<string>enumList)
        {

        }

        /// <summary>
        /// Emits a STRUCT named by the section's TypeName, holding the section's own allowed
        /// parameters and one member per registered subsection, then adds it to the node.
        /// </summary>
        private void CreateStruct(int nProjectHandle, ISVNode2 node, IDeviceObject parentDevice, SectionWrapper sectionWrapper, Dictionary<int, SectionWrapper> parameterSections)
        {
            IDUTObject dutObject = this.componentManager.CreateInstance<IDUTObject>(GUID_DUTOBJECT);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{attribute 'qualified_only'}");
            sb.Append("TYPE ");
            sb.Append(sectionWrapper.TypeName);
            sb.AppendLine(" :");
            sb.AppendLine("STRUCT");

            // Field names only have to be unique within this one struct.
            List<string> usedParameterNames = new List<string>();

            foreach (IParameter12 param in parentDevice.DeviceParameterSet)
            {
                if (param.Section != null)
                {
                    // Only parameters directly in this section are included; parameters of
                    // subsections go into their own structs.
                    if(((IParameterSection3)param.Section).Id == sectionWrapper.ParameterSection.Id)
                    {
                        if (IsBaseTypeAllowed(param as IDataElement2))
                        {
                            // A parameter with sub-elements becomes a member typed by its own
                            // generated struct. A WORD or DWORD parameter of this kind is also
                            // declared as a plain field before that member.
                            if(param.HasSubElements)
                            {
                                if(((IDataElement2)param).HasBaseType && (param.BaseType.ToLowerInvariant() == "word" || param.BaseType.ToLowerInvariant() == "dword"))
                                {
                                    CreateParameterAccessText(sb, usedParameterNames, param as IDataElement2, param.GetAccessRight(true), param.Id, false, null, -1);
                                }
                                string structName = ParameterNameGenerator.GetName(param.VisibleName + "_Elements");
                                string baseStructName = structName;
                                int structCounter = 1;
                                // Element struct names must avoid earlier element structs and all
                                // section names. If the generated name is taken, suffixes _1, _2
                                // and so on are tried in turn.
                                while (usedStructNames.Contains(structName.ToLowerInvariant()) || uniqueSectionNames.Contains(structName.ToLowerInvariant()))
                                {
                                    structName = baseStructName + "_" + structCounter++;
                                }
                                usedStructNames.Add(structName.ToLowerInvariant());
                                // The child struct object is added to the node before this
                                // section's struct, and the member uses the same text for its
                                // instance and type names.
                                CreateStructForChildElement(nProjectHandle, node, param, structName);
                                sb.Append("\t");
                                sb.AppendLine(structName + " : " + structName + ";");
                            }
                            else
                            {
                                CreateParameterAccessText(sb, usedParameterNames, param as IDataElement2, param.GetAccessRight(true), param.Id, false, null, -1);
                            }
                        }                        
                    }                                           
                }
            }
            
            // A subsection appears only if it has a parent set and is registered in the map; it is
            // declared as an instance of its own struct type.
            foreach (IParameterSection3 section in sectionWrapper.ParameterSection.SubSections)
            {
                if (section.Section != null)
                {
                    if (parameterSections.ContainsKey(section.Id))
                    {
                        SectionWrapper subWrapper = parameterSections[section.Id];
                        sb.Append("\t");
                        sb.AppendLine(subWrapper.InstanceName + " : " + subWrapper.TypeName + ";");
                    }
                }
            }

            sb.AppendLine("END_STRUCT");
            sb.AppendLine("END_TYPE");

            ((ITextVarDeclObject)dutObject.Interface).TextDocument.Text = sb.ToString();
            // The object is named after its type name.
            node.AddObject(Guid.NewGuid(), dutObject, sectionWrapper.TypeName, -1);
        }

        /// <summary>
        /// Creates a struct for one parameter's sub-elements and adds it to the node under
        /// structName. Every element shares the parent's access right.
        /// </summary>
        private void CreateStructForChildElement(int nProjectHandle, ISVNode2 node, IParameter12 parent, string structName)
        {
            IDUTObject dutObject = this.componentManager.CreateInstance<IDUTObject>(GUID_DUTOBJECT);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("{attribute 'qualified_only'}");
            sb.Append("TYPE ");
            sb.Append(structName);
            sb.AppendLine(" :");
            sb.AppendLine("STRUCT");

            List<string> usedParameterNames = new List<string>();

            // Element ids count up from the parent id, including skipped elements: with parent id
            // 100, the first element gets 101 and the second 102. elementIndex also counts every
            // element.
            long id = parent.Id;
            int elementIndex = 0;
            foreach (IDataElement2 element in parent.SubElements)
            {
                id++;
                if (IsBaseTypeAllowed(element))
                {
                    CreateParameterAccessText(sb, usedParameterNames, element, parent.GetAccessRight(true), id, true, structName, elementIndex);
                }
                elementIndex++;
            }

            sb.AppendLine("END_STRUCT");
            sb.AppendLine("END_TYPE");

            ((ITextVarDeclObject)dutObject.Interface).TextDocument.Text = sb.ToString();
            node.AddObject(Guid.NewGuid(), dutObject, structName, -1);
        }

        /// <summary>
        /// Writes one field declaration with its comment and device_parameter attribute into sb and
        /// records the name in usedParameterNames. Top-level parameters are named from VisibleName
        /// and get the full comment. Child elements with a base type use VisibleName; others use
        /// parentName_elementIndex, and both get an id-only comment. If no name results, nothing is
        /// written.
        /// </summary>
        private void CreateParameterAccessText(StringBuilder sb, List<string> usedParameterNames, IDataElement2 param, AccessRight accessRight, Int64 parameterId, bool isChildElement, string parentName, int elementIndex)
        {
            string fieldName = null;
            if (isChildElement == false)
            {
                this.GetComment(sb, param);
                fieldName = ParameterNameGenerator.GetName(param.VisibleName);
                int uniqueCounter = 1;
                // On a clash the counter stays at 1 and the suffix accumulates: "Speed" becomes
                // "Speed_1", then "Speed_1_1", until the name is free.
                while (usedParameterNames.Contains(fieldName.ToLowerInvariant()))
                {
                    fieldName = fieldName + "_" + uniqueCounter;
                }
            }
            else
            {
                if(param.HasBaseType)
                {
                    if (!string.IsNullOrEmpty(param.VisibleName))
                    {
                        fieldName = ParameterNameGenerator.GetName(param.VisibleName);
                    }
                }
                else
                {
                    // For example, parentName "Status_Elements" with index 3 gives
                    // "Status_Elements_3".
                    fieldName = parentName + "_" + elementIndex.ToString();
                }                                                   
                // A child with a base type but an empty visible name gets no name and is left out
                // entirely, comment included.
                if (!string.IsNullOrEmpty(fieldName))
                {
                    this.GetComment(sb, parameterId);
                }
            }

            if (!string.IsNullOrEmpty(fieldName))
            {
                GetDeviceParameterAttribute(sb, parameterId);
                GetReadOnlyAttribute(sb, accessRight);
                sb.Append("\t");
                sb.Append(fieldName);
                sb.Append(": ");
                sb.Append(this.ParseBaseType(param));
                sb.AppendLine(";");
                usedParameterNames.Add(fieldName.ToLowerInvariant());
            }
        }

        /// <summary>
        /// Every registered section gets its own struct, in the dictionary's enumeration order.
        /// </summary>
        private void CreateStructs(int nProjectHandle, ISVNode2 node, IDeviceObject parentDevice, Dictionary<int, SectionWrapper> parameterSections)
        {
            foreach(SectionWrapper wrapper in parameterSections.Values)
            {
                CreateStruct(nProjectHandle, node, parentDevice, wrapper, parameterSections);
            }
        }

        /// <summary>
        /// Reports whether any direct child of parentNode has the given name, comparing lowercase;
        /// deeper descendants are not searched.
        /// </summary>
        private bool NodeFolderPresent(string name, ISVNode2 parentNode)
        {
            foreach (ISVNode2 childNode in parentNode.Children)
            {
                if (childNode.Name.ToLowerInvariant() == name.ToLowerInvariant())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes "(* (id) (BaseType)  Description *)" with the id left-padded to four digits, so
        /// id 7 gives "0007". p must be an IParameter12 or the cast throws.
        /// </summary>
        private void GetComment(StringBuilder sb, IDataElement2 p)
        {
            string id = ((IParameter12)p).Id.ToString().PadLeft(4, '0');
            sb.Append("\t");
            sb.Append("(* (" + id + ")"); 
            sb.Append(" (");
            sb.Append(p.BaseType);
            sb.Append(")  ");
            sb.Append(p.Description);
            sb.AppendLine(" *)");
        }

        /// <summary>
        /// Id-only variant for sub-elements: id 12 yields "(* (0012) *)".
        /// </summary>
        private void GetComment(StringBuilder sb, long parameterId)
        {
            string id = parameterId.ToString().PadLeft(4, '0');
            sb.Append("\t");
            sb.Append("(* (" + id + ")");            
            sb.AppendLine(" *)");
        }

        private void GetReadOnlyAttribute(StringBuilder sb, PELTELOR.ElreVia.DeviceObject.AccessRight accessRight)
        {
        }

        /// <summary>
        /// Emits an indented {attribute 'device_parameter' := 'id'} line linking the declaration to
        /// the parameter id.
        /// </summary>
        private void GetDeviceParameterAttribute(StringBuilder sb, Int64 id)
        {
            sb.Append("\t");
            sb.Append("{attribute ");
            sb.Append("'device_parameter' := ");
            sb.Append("'");
            sb.Append(id.ToString());
            sb.AppendLine("'}");
        }

        /// <summary>
        /// Any base type starting with "string", case-insensitively, is declared as plain STRING,
        /// dropping any length suffix; other base types pass through unchanged.
        /// </summary>
        private string ParseBaseType(IDataElement2 p)
        {
            if(p.BaseType.ToLowerInvariant().StartsWith("string"))
            {
                return "STRING";
            }
            return p.BaseType;
        }

        /// <summary>
        /// Accepts arrays (judged by the type string), any string type and the listed elementary
        /// types, compared in lowercase. Anything else, or an exception while reading the type,
        /// yields false, so the parameter is skipped.
        /// </summary>
        private bool IsBaseTypeAllowed(IDataElement2 p)
        {
            try
            {
                if (p.GetTypeString().ToLowerInvariant().StartsWith("array"))
                {
                    return true;
                }
                if(p.BaseType.ToLowerInvariant().StartsWith("string"))
                {
                    return true;
                }
                switch(p.BaseType.ToLowerInvariant())
                {
                    case "bool":
                    case "sint":
                    case "int":
                    case "dint":
                    case "usint":
                    case "uint":
                    case "udint":
                    case "real":
                    case "byte":
                    case "word":
                    case "dword":
                    case "time":
                    case "time_of_day":
                    case "date":
                    case "date_and_time":
                        return true;
                }
                
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a FUNCTION_BLOCK named after the section's TypeName plus "_FB". Each allowed,
        /// unstructured parameter of the section becomes a VAR_INPUT entry, the VAR_OUTPUT block
        /// stays empty, and a fresh implementation comes from the ST factory before the POU is
        /// added to the node.
        /// </summary>
        private void CreateFB(int nProjectHandle, ISVNode2 node, IDeviceObject parentDevice, SectionWrapper sectionWrapper, Dictionary<int, SectionWrapper> parameterSections)
        {
            IPOUObject pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>(GUID_POUOBJECT);

            StringBuilder sb = new StringBuilder();
            StringBuilder sbVarIn = new StringBuilder();
            StringBuilder sbVarOut = new StringBuilder();

            sb.AppendLine("FUNCTION_BLOCK " + sectionWrapper.TypeName + "_FB");
            sbVarIn.AppendLine("VAR_INPUT");
            sbVarOut.AppendLine("VAR_OUTPUT");

            List<string> usedParameterNames = new List<string>();

            foreach (IParameter12 param in parentDevice.DeviceParameterSet)
            {
                if (param.Section != null)
                {
                    if (((IParameterSection3)param.Section).Id == sectionWrapper.ParameterSection.Id)
                    {
                        if (IsBaseTypeAllowed(param as IDataElement2))
                        {
                            if (param.HasSubElements)
                            {
                                // Parameters with sub-elements are left out of the function block.
                                continue;
                            }
                            else
                            {
                                CreateParameterFbDefinitionText(sbVarIn, usedParameterNames, param as IDataElement2, param.GetAccessRight(true), param.Id, false, null, -1);
                            }
                        }
                    }
                }
            }

            sbVarIn.AppendLine("END_VAR");
            sbVarOut.AppendLine("END_VAR");
            sb.Append(sbVarIn.ToString());
            sb.Append(sbVarOut.ToString());

            ((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = sb.ToString();
            IImplementationObjectFactory stf = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(GUID_ST_IMPLEMENTATION_OBJFACTORY);
            IImplementationObject io = stf.Create();
            pouObject.Implementation = io;
            node.AddObject(Guid.NewGuid(), pouObject, sectionWrapper.TypeName + "_FB", -1);
        }

        /// <summary>
        /// Applies the same naming rules as CreateParameterAccessText, but writes a bare "name :
        /// type;" line with no comment or attribute.
        /// </summary>
        private void CreateParameterFbDefinitionText(StringBuilder sb, List<string> usedParameterNames, IDataElement2 param, AccessRight accessRight, Int64 parameterId, bool isChildElement, string parentName, int elementIndex)
        {
            string fieldName = null;
            if (isChildElement == false)
            {
                fieldName = ParameterNameGenerator.GetName(param.VisibleName);
                int uniqueCounter = 1;
                while (usedParameterNames.Contains(fieldName.ToLowerInvariant()))
                {
                    // The suffix accumulates as in CreateParameterAccessText, so "Speed" becomes
                    // "Speed_1", then "Speed_1_1".
                    fieldName = fieldName + "_" + uniqueCounter;
                }
            }
            else
            {
                if (param.HasBaseType)
                {
                    if (!string.IsNullOrEmpty(param.VisibleName))
                    {
                        fieldName = ParameterNameGenerator.GetName(param.VisibleName);
                    }
                }
                else
                {
                    fieldName = parentName + "_" + elementIndex.ToString();
                }
                
            }

            if (!string.IsNullOrEmpty(fieldName))
            {                
                sb.Append("\t");
                sb.Append(fieldName);
                sb.Append(" : ");
                sb.Append(this.ParseBaseType(param));
                sb.AppendLine(";");
                usedParameterNames.Add(fieldName.ToLowerInvariant());
            }
        }
    }    
}
