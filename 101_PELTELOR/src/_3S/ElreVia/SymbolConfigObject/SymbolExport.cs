/*
 * Writes one symbol configuration XML file for a project, device and application, using a single
 * XmlWriter that every method appends to in call order. The constructor creates the file, opens
 * the Symbolconfiguration root and writes the Header. Callers then add a TypeList through
 * AddTypes, and a NodeList through OpenNodeList, AddNode/CloseNode pairs and CloseNodeList. Close
 * ends the root and closes the writer. AddType writes a complete, closed element with its member,
 * enum and dimension children, while AddNode leaves its Node open so nested nodes can go inside it
 * before CloseNode.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.SymbolConfigObject {
    public class SymbolExport {
		/// <summary>
		/// Library version thresholds that AddType compares with SymbolTypeNode.LibVersion to
		/// choose between the older and newer forms of type elements and attributes.
		/// </summary>
		private static Version s_version35350 = new Version("3.5.3.50");
        private static Version s_version3550 = new Version("3.5.5.0");

        /// <summary>
        /// The only output channel. XmlWriter nests elements by call order, so every opening call
        /// must be matched by its closing call before Close() ends the root.
        /// </summary>
        private XmlWriter _xmlwriterExport;
        private string _stFile = "";
        private string _stDirectory = "";
        private string _stProject = "";
        private string _stDevice = "";
        private string _stApplication = "";
        /// <summary>
        /// Counts the type elements written by AddType; reference types write nothing and are not
        /// counted.
        /// </summary>
        private UInt32 _typesExported;
        private SymbolConfigObject _symbolconfig;


        /// <summary>
        /// Builds the path from the directory, a backslash, then project, device and application
        /// joined by dots; "C:\out", "Prj", "PLC", "App" gives "C:\out\Prj.PLC.App.xml". The file
        /// is created right away, so a path that cannot be written fails in the constructor. Header
        /// holds Version, SymbolConfigObject and ProjectInfo, and the root stays open afterwards.
        /// </summary>
        public SymbolExport(string stDirectory, string stProject, string stDevice, string stApplication, SymbolConfigObject symbolconfig, Version libVersion) {
            _stDirectory = stDirectory;
            _stProject = stProject;
            _stDevice = stDevice;
            _stApplication = stApplication;
            _stFile = _stDirectory + "\\" + _stProject + "." + _stDevice + "." + _stApplication + ".xml";
            _symbolconfig = symbolconfig;

            //create XML file with "Symbolconfiguration" as root element
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = System.Text.Encoding.UTF8;
            _xmlwriterExport = XmlWriter.Create(_stFile, settings);
            _xmlwriterExport.WriteStartElement("Symbolconfiguration", "http://www.vendor.example/schemas/Symbolconfiguration.xsd");

            // Header (Version)
            _xmlwriterExport.WriteStartElement("Header");
            _xmlwriterExport.WriteStartElement("Version");
            // The header version and the SymbolConfigObject version attribute are both fixed
            // strings.
            _xmlwriterExport.WriteString("3.5.5.0");
            _xmlwriterExport.WriteEndElement();

            _xmlwriterExport.WriteStartElement("SymbolConfigObject");
            _xmlwriterExport.WriteAttributeString("version", "3.5.5.0");
            _xmlwriterExport.WriteEndElement();

            // write project info
            _xmlwriterExport.WriteStartElement("ProjectInfo");
            _xmlwriterExport.WriteAttributeString("name", _stProject);
            _xmlwriterExport.WriteAttributeString("devicename", _stDevice);
            _xmlwriterExport.WriteAttributeString("appname", _stApplication);
            _xmlwriterExport.WriteEndElement();
            // Ends Header; the root element stays open for the type and node lists.
            _xmlwriterExport.WriteEndElement();
        }

	    /// <summary>
	    /// Must come after every list and node has been closed, because the end element written
	    /// here is meant for the root; closing the writer then flushes and releases the file.
	    /// </summary>
	    public void Close() {
            _xmlwriterExport.WriteEndElement(); //</Symbolconfiguration>
            _xmlwriterExport.Close();
        }

        /// <summary>
        /// Writes one ArrayDim element per dimension in declaration order, with bounds evaluated in
        /// scope; ARRAY[1..10, 0..3] gives minrange 1, maxrange 10, then minrange 0, maxrange 3.
        /// All bound evaluations share the one bError flag.
        /// </summary>
        private void AddArrayDim(IArrayType array, IScope scope) {
            IArrayDimension[] dims = array.Dimensions;
            bool bError = false;
            for (int i = 0; i < dims.Length; i++) {
                int minrange = dims[i].LowerBorderInt(ref bError, scope);
                int maxrange = dims[i].UpperBorderInt(ref bError, scope);
                _xmlwriterExport.WriteStartElement("ArrayDim");
                _xmlwriterExport.WriteAttributeString("minrange", minrange.ToString());
                _xmlwriterExport.WriteAttributeString("maxrange", maxrange.ToString());
                _xmlwriterExport.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one UserDefElement child per member of the user type, taking members from the
        /// type's signature and its base signatures, inherited ones first. It skips members without
        /// symbolic access under the signature table, properties, and members whose property check
        /// throws, so the output can hold fewer members than the type declares.
        /// </summary>
        private void AddUserDefElement(ICompileContext comcon, IUserdefType type, IScope scope, SymbolConfigSignatureTable datatypesSignsTable) {
            int signId = type.SignatureId;
            ISignature2 sign = (ISignature2)scope[signId];
            LList<IVariable> variabs = new LList<IVariable>();
            GetAllVariables(variabs, sign, scope);
            // Element
            int newOffset = 0;
            int size = 0;
            int offset = 0;
            SymbolAccess access;
            foreach (IVariable2 vari in variabs) {
                // nur symbolische Zugriffe mitnehmen
                if (!SymbolConfigObject.IsDataTypeVariableWithSymbolicAccess(comcon, sign, vari, datatypesSignsTable, out access))
                    continue;
                // Exclude Properties from the .xml file
                try {
                    // A property is skipped, and so is a member for which this call throws.
                    if (SymbolConfigObject.IsPropertyVariable(vari))
                        continue;
                } catch {
                    continue;
                }

                _xmlwriterExport.WriteStartElement("UserDefElement");

                // the root level must be exported, so that
                // there can be called a validation routine
                try {
                    // Reference members are named by their base type; if the name lookup throws,
                    // the element is written without a type attribute.
                    if (vari.CompiledType.Class == TypeClass.Reference) {
                        _xmlwriterExport.WriteAttributeString("type", SymbolTypeNode.GetVariableName(vari.CompiledType.BaseType, vari, scope));
                    } else {
                        _xmlwriterExport.WriteAttributeString("type", SymbolTypeNode.GetVariableName(vari.CompiledType, vari, scope));
                    }
                } catch (Exception) {
                }


                _xmlwriterExport.WriteAttributeString("iecname", vari.OrgName);

			    // For example, after a member at offset 4 with size 4 the end is 8, so a next
			    // member declared at 6 is written at 8 and one declared at 12 at 12. Members
			    // without a data location get no byteoffset and leave the running end unchanged.
			    if (vari.DataLocation != null && vari.DataLocation != null) {
				    // Calculate new offset
				    if (vari.DataLocation.Offset < ( offset + size ))
						    newOffset = ( offset + size );
				    else
						    newOffset = vari.DataLocation.Offset;
				    _xmlwriterExport.WriteAttributeString("byteoffset", newOffset.ToString());
                    // A reference member's size comes from its base type, matching the type name
                    // chosen above.
                    if (vari.CompiledType.Class == TypeClass.Reference)
						    size = vari.CompiledType.BaseType.Size(scope);
                    else
						    size = vari.CompiledType.Size(scope);
                    offset = newOffset;
                }

                // Variable type
                if (vari.GetFlag(VarFlag.Input))
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR_INPUT");
                else if (vari.GetFlag(VarFlag.Output))
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR_OUTPUT");
                else if (vari.GetFlag(VarFlag.InOut))
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR_IN_OUT");
                else if (vari.GetFlag(VarFlag.BLOCKVAR)) {
                    // A member with no input, output, in-out or block variable flag (a structure
                    // member) gets no vartype attribute.
                    _xmlwriterExport.WriteAttributeString("vartype", "VAR");
                }

                // close XML node for this element
                _xmlwriterExport.WriteEndElement();
            }
        }

		  /// <summary>
		  /// Writes one UserDefElement per enum constant, gathered like user type members from the
		  /// signature chain with inherited constants first. Unlike AddUserDefElement, no access or
		  /// property filtering is done. Each constant carries its type name, declared name and
		  /// value.
		  /// </summary>
		  private void AddEnumElement(ICompileContext comcon, IEnumType2 type, IScope scope, SymbolConfigSignatureTable datatypesSignsTable)
		  {
			  int signId = type.SignatureId;
			  ISignature2 sign = (ISignature2)scope[signId];
			  LList<IVariable> variabs = new LList<IVariable>();
			  GetAllVariables(variabs, sign, scope);

			  // Element
			  foreach (IVariable2 var in variabs)
			  {
				  _xmlwriterExport.WriteStartElement("UserDefElement");

				  // the root level must be exported, so that
				  // there can be called a validation routine
				  try
				  {
					  // always use the name of the datatype!
					  _xmlwriterExport.WriteAttributeString("type", SymbolTypeNode.GetVariableName(var.CompiledType, var, scope));
				  }
				  catch (Exception)
				  {
					  // Debug.Assert acts only in debug builds; in other builds the element is
					  // written without a type attribute.
					  Debug.Assert(false);
				  }


				  _xmlwriterExport.WriteAttributeString("iecname", var.OrgName);

				  // write enum value
				  // if no value is assigned, than enum == 0
				  string stEnumValue = "0";  //enum starts with 0
				  // The fallback applies to each constant on its own: a constant with no initial
				  // value is written as 0, whatever the constants before it hold.
				  if (var.Initial != null)
				  {
					  stEnumValue = var.Initial.ToString();
				  }
				  _xmlwriterExport.WriteAttributeString("enumvalue", stEnumValue);

				  // close XML node for this element
				  _xmlwriterExport.WriteEndElement();
			  }
		  }

		/// <summary>
		/// Wraps the given nodes in one TypeList element in list order; an empty list still yields
		/// an empty TypeList.
		/// </summary>
		public void AddTypes(ICompileContext comcon, LList<SymbolTypeNode> types, IScope scope, SymbolConfigSignatureTable datatypesSignsTable) {
            OpenTypeList();

            foreach (SymbolTypeNode type in types) {
                AddType(comcon, type, scope, datatypesSignsTable);
            }
            CloseTypeList();
        }

        public void AddType(ICompileContext comcon, SymbolTypeNode typeNode, IScope scope, SymbolConfigSignatureTable datatypesSignsTable) {
            if (typeNode.Type == null) {
                _xmlwriterExport.WriteStartElement("TypeSimple");
            } else {
                switch (typeNode.Type.Class) {
                    case TypeClass.Array:
                        _xmlwriterExport.WriteStartElement("TypeArray");
                        break;
                    case TypeClass.Userdef:
                        _xmlwriterExport.WriteStartElement("TypeUserDef");
                        break;
                    case TypeClass.Reference:
                        return;
                    case TypeClass.Enum:
                        if (typeNode.SupportOPCUA && typeNode.LibVersion >= s_version3550)
                            _xmlwriterExport.WriteStartElement("TypeUserDef");
                        else
                            _xmlwriterExport.WriteStartElement("TypeSimple");
                        break;
                    default:
                        _xmlwriterExport.WriteStartElement("TypeSimple");
                        break;
                }
            }


            _xmlwriterExport.WriteAttributeString("name", typeNode.VariableName);

            if (typeNode.Type == null) {
                  _xmlwriterExport.WriteAttributeString("size", typeNode.Size.ToString());
              } else if (typeNode.BitFieldSizeNeeded && CompilerVersions.GE_V35_5_0) {
                  _xmlwriterExport.WriteAttributeString("size", typeNode.BitFieldSize.ToString());
              } else if (typeNode.LibVersion >= s_version35350 && typeNode.Type.Class == TypeClass.Reference) {
                  _xmlwriterExport.WriteAttributeString("size", typeNode.Type.Size(scope).ToString());
              } else {
                  _xmlwriterExport.WriteAttributeString("size", typeNode.Size.ToString());
              }

            if (typeNode.Type == null) {
                _xmlwriterExport.WriteAttributeString("swapsize", typeNode.SwapSize.ToString());
            } else {
                switch (typeNode.Type.Class) {
                    case TypeClass.Array:
                        _xmlwriterExport.WriteAttributeString("nativesize", typeNode.NativeSize.ToString());
                        break;
                    case TypeClass.Userdef:
                        _xmlwriterExport.WriteAttributeString("nativesize", typeNode.NativeSize.ToString());
                        break;
                    case TypeClass.Reference:
                        if (typeNode.LibVersion >= s_version35350 && typeNode.Type.Class == TypeClass.Reference)
                            _xmlwriterExport.WriteAttributeString("swapsize", typeNode.Type.Size(scope).ToString());
                        else
                            _xmlwriterExport.WriteAttributeString("swapsize", typeNode.SwapSize.ToString());
                        break;
                    case TypeClass.Enum:
                        if (typeNode.SupportOPCUA && typeNode.LibVersion >= s_version35350)
                            _xmlwriterExport.WriteAttributeString("nativesize", typeNode.NativeSize.ToString());
                        else
                            _xmlwriterExport.WriteAttributeString("swapsize", typeNode.SwapSize.ToString());
                        break;
                    default:
                        _xmlwriterExport.WriteAttributeString("swapsize", typeNode.SwapSize.ToString());
                        break;
                }
            }

            _xmlwriterExport.WriteAttributeString("typeclass", typeNode.TypeClassString);

            // Only user types get pouclass; a POU class other than function, function block or
            // program is written as STRUCTURE.
            if (typeNode.Type != null && typeNode.Type.Class == TypeClass.Userdef) {
                string stPouClass;
                if (typeNode.POUClass == Operator.Fun)
                    stPouClass = "FUNCTION";
                else if (typeNode.POUClass == Operator.Fb)
                    stPouClass = "FUNCTION_BLOCK";
                else if (typeNode.POUClass == Operator.Prog)
                    stPouClass = "PROGRAM";
                else
                    stPouClass = "STRUCTURE";
                _xmlwriterExport.WriteAttributeString("pouclass", stPouClass);
            }

            _xmlwriterExport.WriteAttributeString("iecname", typeNode.GetTypeIecString(scope));
            // Type-specific attributes and children follow. XmlWriter accepts attributes only
            // before the first child element, so basetype has to be written before AddArrayDim or
            // AddEnumElement adds children.
            if (typeNode.Type != null) {
                switch (typeNode.Type.Class) {
                    case TypeClass.Array:
                        IArrayType arr;
                        arr = typeNode.Type as IArrayType;
                        ICompiledType basetype;
                        basetype = typeNode.Type.BaseType;
                        _xmlwriterExport.WriteAttributeString("basetype", SymbolTypeNode.GetVariableName(basetype, null, scope));
                        AddArrayDim(arr, scope);
                        break;
                    case TypeClass.Userdef:
                        AddUserDefElement(comcon, (IUserdefType)typeNode.Type, scope, datatypesSignsTable);
                        break;
                    case TypeClass.Enum:
                        if(typeNode.SupportOPCUA && typeNode.LibVersion >= s_version3550)
						{
							IEnumType2 enumType = (IEnumType2)(typeNode.Type);
							ICompiledType enumBaseType = enumType.BaseType;
							_xmlwriterExport.WriteAttributeString("basetype", SymbolTypeNode.GetVariableName(enumBaseType, null, scope));
							AddEnumElement(comcon, enumType, scope, datatypesSignsTable);
						}
                        else if ((typeNode.DirectVariable != null) && (typeNode.DirectVariable.Size == DirectVariableSize.Bit)) {
                            _xmlwriterExport.WriteAttributeString("bitoffset", typeNode.BitOffset.ToString());
                        }
                        break;
				    case TypeClass.Reference:
                        if(!(typeNode.LibVersion >= s_version35350))
                            break;
					    ICompiledType baseTypeAlias;
					    baseTypeAlias = typeNode.Type.BaseType;
					    _xmlwriterExport.WriteAttributeString("basetype", SymbolTypeNode.GetVariableName(baseTypeAlias, null, scope));
						break;
					default:
                        // Only types placed on a single bit of a direct address get a bitoffset.
                        if ((typeNode.DirectVariable != null) && (typeNode.DirectVariable.Size == DirectVariableSize.Bit)) {
                            _xmlwriterExport.WriteAttributeString("bitoffset", typeNode.BitOffset.ToString());
                        }
                        break;
                }
            }
            // Closes the type element itself, so callers need no CloseType after AddType.
            _xmlwriterExport.WriteEndElement();
            _typesExported++;
        }

        /// <summary>
        /// Ends the innermost open element, whatever its name.
        /// </summary>
        public void CloseType() {
            _xmlwriterExport.WriteEndElement(); //</TypeSimple>
        }

        public void OpenTypeList() {
            _xmlwriterExport.WriteStartElement("TypeList");
        }

        public void CloseTypeList() {
            _xmlwriterExport.WriteEndElement(); //</TypeList>
        }

        /// <summary>
        /// Opens a Node element for a path entry and returns true, leaving the element open for
        /// nested nodes until CloseNode. For properties, or when the property check throws, it
        /// returns false and writes nothing, so the caller has to skip the matching CloseNode.
        /// Entries that are not variable entries get only a name attribute.
        /// </summary>
        public bool AddNode(SymbolPathEntry pathEntry, IScope scope) {
            VariablePathEntry varNode = pathEntry as VariablePathEntry;
            IVariable2 var = null;
            if (varNode != null) {
                var = varNode.Content as IVariable2;
                // Exclude Properties from the .xml file
                try {
                    if (SymbolConfigObject.IsPropertyVariable(var))
                        return false;
                } catch {
                    return false;
                }
            }
            _xmlwriterExport.WriteStartElement("Node");
            _xmlwriterExport.WriteAttributeString("name", pathEntry.Name);
            if (varNode != null) {
                // Type, access and address attributes are written in one block, and an exception
                // anywhere in it lands in the catch below.
                try {
                    // always use the name of the datatype!
                    if (var.CompiledType.Class == TypeClass.Reference) {
                        _xmlwriterExport.WriteAttributeString("type", SymbolTypeNode.GetVariableName(var.CompiledType.BaseType, var, scope));
                    } else {
                        _xmlwriterExport.WriteAttributeString("type", SymbolTypeNode.GetVariableName(var.CompiledType, var, scope));
                    }

                    _xmlwriterExport.WriteAttributeString("access", varNode.Access.ToString());

                    // Area and offset appear only when the configuration asks for address info and
                    // the variable has a data location.
                    if (_symbolconfig.GenerateAddressInfo && var.DataLocation != null) {
                        _xmlwriterExport.WriteAttributeString("area", var.DataLocation.Area.ToString());
                        _xmlwriterExport.WriteAttributeString("offset", var.DataLocation.Offset.ToString());
                    }

                    // Builds an IEC direct address from the location prefix, a size letter and the
                    // components joined by dots. An input Bool at components 0 and 3 gives
                    // "%IX0.3", and a memory Word at 10 gives "%MW10". Unknown locations get no
                    // prefix, and types not listed below get B.
                    IDirectVariable address = var.Address;
                    if (address != null) {
                        string address1;
                        switch (address.Location) {
                            case DirectVariableLocation.Memory:
                                address1 = "%M";
                                break;
                            case DirectVariableLocation.Input:
                                address1 = "%I";
                                break;
                            case DirectVariableLocation.Output:
                                address1 = "%Q";
                                break;
                            default:
                                address1 = "";
                                break;
                        }

                        switch (var.CompiledType.Class) {
                            case TypeClass.Bool:
                            case TypeClass.Bit:
                                address1 += "X";
                                break;
                            case TypeClass.Byte:
                                address1 += "B";
                                break;
                            case TypeClass.Word:
                            case TypeClass.Int:
                            case TypeClass.UInt:
                                address1 += "W";
                                break;
                            case TypeClass.DWord:
                            case TypeClass.DInt:
                            case TypeClass.UDInt:
                                address1 += "D";
                                break;
                            default:
                                address1 += "B";
                                break;
                        }

                        for (int i = 0; i < address.Components.Length; i++) {
                            int element = address.Components[i];
                            if (i > 0)
                                address1 += ".";
                            address1 += element;
                        }
                        _xmlwriterExport.WriteAttributeString("directaddress", address1.ToString());
                    }
                } catch (Exception e) {
                    _xmlwriterExport.WriteAttributeString("access", varNode.Access.ToString());
                }

                // Add the comment from VariableDeclaration (POU or DUT or GVL)
                ISymbolConfigObject5 symbolconfig = _symbolconfig as ISymbolConfigObject5;
                // The Comment child is written only when the configuration object implements
                // ISymbolConfigObject5 and asks for comments.
                if (symbolconfig != null && symbolconfig.ExportCommentsInXML && var != null && var.Comment != null)
                        _xmlwriterExport.WriteElementString("Comment", var.Comment);

                ISymbolConfigObject6 symbolconfig2 = _symbolconfig as ISymbolConfigObject6;

                // Attributes are exported only when the configuration implements
                // ISymbolConfigObject6 and has OPC UA support enabled.
                if (symbolconfig2 != null) {
                    // Add attributes to Symbol
                    if (symbolconfig2.SupportOPCUA) {
                        // add all available attributes to node
                        foreach (string attribute in var.Attributes) {
                            // Only attributes with valid names are supported
                            if (!string.IsNullOrWhiteSpace(attribute) && attribute.All(char.IsLetterOrDigit)) {
                                _xmlwriterExport.WriteElementString("Attribute", attribute + ":=" + var.GetAttributeValue(attribute));
                            }
                        }
                    }
                }
            }
            // true tells the caller that a Node element is open and must be ended with CloseNode.
            return true;
        }

        public void CloseNode() {
            _xmlwriterExport.WriteEndElement(); //</Node>
        }

        public void OpenNodeList() {
            _xmlwriterExport.WriteStartElement("NodeList");
        }

        public void CloseNodeList() {
            _xmlwriterExport.WriteEndElement(); //</NodeList>
        }

        /// <summary>
        /// Fills the list depth-first through the base signature chain, so inherited members come
        /// before the signature's own; for B extending A the list holds A's variables, then B's.
        /// Recursion stops when scope holds no signature for BaseSignatureId. The list is appended
        /// to, never cleared.
        /// </summary>
        public void GetAllVariables(LList<IVariable> variables, ISignature sign, IScope scope) {
            ISignature baseSign = scope[sign.BaseSignatureId];
            if (baseSign != null)
                GetAllVariables(variables, baseSign, scope);
            // Eigene Variablen hinzufuegen
            IVariable[] vars = sign.All;
            foreach (IVariable var in vars)
                variables.Add(var);
        }
    }
}
