/*
 * Turns a data source selection into LanguageModel XML for one init function block and two
 * methods, Initialize and InitializeDataSource, all written to a shared XmlWriter.
 * GenerateSelectionCode collects variable declarations from the sentinel and the generated types
 * into several builders and concatenates them in a fixed order. It also builds a version-guarded
 * Initialize body and then emits the block and both methods through CreateFunctionBlock and
 * CreateMethod. The nested LanguageModelHelper produces IEC text through one scratch buffer that
 * GetReturnValue drains after each use. Its tree walkers number branches and leaves in two
 * hashtables, which the node and item initializers later read back, so declaration has to run
 * before initialization.
 */
namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
    using System;
	using System.Text;
	using System.Xml;
	using System.Collections;
	using System.Diagnostics;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;

	///<summary>Text-LM-based code generator for a given DataSourceSelection</summary>
	internal class DataSourceSelectionCodeGeneration_Textual : DataSourceSelectionCodeGeneration_Base
	{
		/// <summary>
		/// Receives every pou and method element and the raw DUT text; it is assigned once in the
		/// constructor and is never checked for null.
		/// </summary>
		private readonly XmlWriter _xmlwriter;

		///<summary>Initialize the generator instance with the DataSource-Selection and output location</summary>
		///<param name="selection">The DataSource-Selection to generate code for. This must be a valid reference.</param>
		///<param name="xmlWriter">A writer for the LanguageModel-Xml style description of all the code. (Targeted for the IChildLanguageModel.Disassemble() method)</param>
		internal DataSourceSelectionCodeGeneration_Textual(DataSourceSelection selection, XmlWriter xmlWriter) : base(selection)
		{
			_xmlwriter = xmlWriter;
		}

		protected override void GenerateNothingConfiguredFunctionblock()
		{
			string st_FbName = Common.GetFunctionBlockName(MetaObject.Name, "InitSelection", true);
			string warning = string.Format(Strings.NoItemsSelected_Warning, MetaObject.Name);
			string fbInterface = string.Format(
				"{{implicit on}}\r\nFUNCTION_BLOCK {0}\r\nVAR\r\n{{warning '{1}' show_compile}}\r\nEND_VAR\r\n{{implicit off}}", 
				st_FbName, warning
			);
			CreateFunctionBlock(st_FbName, fbInterface, ";", MetaObject.ObjectGuid, SignatureFlag.ImplicitPOU);
			// This is the same key that CreateFunctionBlock uses for the pou id, so both methods
			// point at that block through their pou-id attribute.
			Guid gdMethoPou = LMGuid(DataSourceSelection.Names.InitFbGuidKey);
			CreateMethod(gdMethoPou, "Initialize", LanguageModelHelper.InitFbMyInitInterface, ";", MetaObject.ObjectGuid, SignatureFlag.ImplicitPOU);
			CreateMethod(gdMethoPou, "InitializeDataSource", LanguageModelHelper.InitFbMyInitDataSourceInterface, ";", MetaObject.ObjectGuid, SignatureFlag.ImplicitPOU);
		}

		protected override void GenerateDUTs(ChildTypesDutCollection duts)
		{
			Debug.Assert(duts != null, "duts != null");
			_xmlwriter.WriteRaw(duts.AllDutDeclarationsLmm(GetMessageGuidPragma(MetaObject.ObjectGuid)));
		}

		protected override void GenerateSelectionCode(GeneratedTypeList gtl, SymbolTypeRootDataSourceItem typesEntry)
		{
			Debug.Assert(gtl != null, "gtl != null");

			// sbVarsStructure and sbVarsAlone are filled from the sentinel with the "__" prefix,
			// and sbVarsStructInit from the generated types. They are appended to sbVars in that
			// order.
			StringBuilder sbVars = new StringBuilder();
			StringBuilder sbVarsStructure = new StringBuilder();
			StringBuilder sbVarsAlone = new StringBuilder();
			StringBuilder sbVarsStructInit = new StringBuilder();

			// generate the attribute-protected (HideCode) variable-infrastructure
			StringBuilder sbVarsStructureInitJustPointersCode = new StringBuilder();
			sbVarsStructureInitJustPointersCode.Append("{implicit on}{nobp}\r\n");
			if(CompilerVersions.GE_V34_1)
			{
				sbVarsStructureInitJustPointersCode.AppendLine("{IF NOT defined(variable:__DATASERVER_VERSION_3_4_1_0)}");
				sbVarsStructureInitJustPointersCode.AppendLine(string.Format("{{error '{0}' show_compile}}", Strings.NewerDataserverVersionLib_341_Error));
				sbVarsStructureInitJustPointersCode.AppendLine("{ELSE}");
			}
			
			((NamespacePathItem)Sentinel).AddDeclarations(sbVarsStructure, sbVarsAlone, "__");

			foreach (SymbolTypeItem st in gtl)
			{
				// Type references and types marked DataSourceIgnore add neither declarations nor
				// init code.
				if (st.TypeClass != TypeClass.DataTypeRef && !st.HasAttribute("DataSourceIgnore")) 
				{
					st.AddDeclarations(sbVarsStructInit, null);
					// Type init code lands inside the version guard and ahead of the sentinel's
					// own init code, which is appended after the loop.
					st.AddInitcode(sbVarsStructureInitJustPointersCode, null, _selection.MetaObject.Name);
				}
			}

			sbVars.Append(sbVarsStructure);
			sbVars.Append(sbVarsAlone);
			sbVars.Append(sbVarsStructInit);

			sbVars.Append("\t");
			((NamespacePathItem)Sentinel).AddInitcode(sbVarsStructureInitJustPointersCode);

			if(CompilerVersions.GE_V34_1)
			{
				sbVarsStructureInitJustPointersCode.AppendLine("{END_IF}");
			}
			// The braces are doubled because AppendFormat treats single braces as format
			// placeholders. The output is "{implicit off}" followed by a bare line feed.
			sbVarsStructureInitJustPointersCode.AppendFormat("{{implicit off}}\n");
			
			// The types entry joins the sentinel only after the declaration and init text above is
			// built, so it contributes to none of it.
			if(typesEntry != null)
			{
				Sentinel.AddItem(typesEntry);
			}

			LanguageModelHelper helper = new LanguageModelHelper(_selection, MetaObject.Name);

			// Generate standard updateByDefault items
			IList<VolatileVariablePathItem> updateByDefaultItems = CollectUpdateByDefaultItems();
			// Each path gets its own STRING variable sized to the path length, plus one pointer
			// array sized to the count. For example, three paths give STR0 to STR2 and
			// ARRAY[0..2]. With no paths nothing is declared, which avoids a 0..-1 bound.
			if (updateByDefaultItems.Count > 0)
			{
				// Declare String variables for UpdateByDefault Paths
				for (int i = 0; i < updateByDefaultItems.Count; i++ )
				{
					string path = updateByDefaultItems[i].Path;
					// For the path a.b this yields DATASOURCE_UPDATEBYDEFAULT_STR0 : STRING(3) :=
					// 'a.b'; and the index i must match the one InitializeDataSource uses when it
					// fills the array.
					sbVars.AppendLine(string.Format("DATASOURCE_UPDATEBYDEFAULT_STR{0} : STRING({1}) := '{2}';", i, path.Length, path));
				}
				sbVars.AppendLine(string.Format("DATASOURCE_UPDATEBYDEFAULT_ARRAY : ARRAY[0..{0}] OF POINTER TO STRING;", updateByDefaultItems.Count - 1));
			}


			string st_FbName = Common.GetFunctionBlockName(MetaObject.Name, "InitSelection", true);
			CreateFunctionBlock(st_FbName, helper.InitFbInterface(sbVars.ToString()), helper.InitFbBody, MetaObject.ObjectGuid, SignatureFlag.ImplicitPOU);

			// Initialize gets the guarded pointer init code. InitializeDataSource gets the
			// helper's body, which refers to the STR variables and the array declared in sbVars
			// above.
			CreateMethod(LMGuid(DataSourceSelection.Names.InitFbGuidKey), "Initialize", LanguageModelHelper.InitFbMyInitInterface, sbVarsStructureInitJustPointersCode.ToString(), MetaObject.ObjectGuid, SignatureFlag.ImplicitPOU);
			CreateMethod(LMGuid(DataSourceSelection.Names.InitFbGuidKey), "InitializeDataSource", LanguageModelHelper.InitFbMyInitDataSourceInterface, helper.InitFbMyInitDataSourceBody(updateByDefaultItems), MetaObject.ObjectGuid, SignatureFlag.ImplicitPOU);
        }

		private void CreateMethod(Guid gdPou, String stName, String stInterface, String stBody, Guid objectGuid, SignatureFlag sf)
		{
			_xmlwriter.WriteStartElement("method");
			_xmlwriter.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
			_xmlwriter.WriteAttributeString("id", XmlConvert.ToString(LMGuid(stName)));
			_xmlwriter.WriteAttributeString("pou-id", XmlConvert.ToString(gdPou));
			_xmlwriter.WriteAttributeString("name", stName);
			_xmlwriter.WriteElementString("interface", GetMessageGuidPragma(objectGuid) + Utilities.GetSignatureFlagAttribute(sf) + stInterface);
			_xmlwriter.WriteElementString("body", GetMessageGuidPragma(objectGuid) + stBody);
			_xmlwriter.WriteEndElement();
		}

		/// <summary>
		/// The pou id is always LMGuid(InitFbGuidKey), whatever stName is, and this matches the
		/// pou-id that both method calls pass.
		/// </summary>
		private void CreateFunctionBlock(String stName, String stInterface, String stBody, Guid objectGuid, SignatureFlag sf)
		{
			_xmlwriter.WriteStartElement("pou");
			_xmlwriter.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
			_xmlwriter.WriteAttributeString("id", XmlConvert.ToString(LMGuid(DataSourceSelection.Names.InitFbGuidKey)));
			_xmlwriter.WriteAttributeString("name", stName);
			_xmlwriter.WriteElementString("interface", GetMessageGuidPragma(objectGuid) + Utilities.GetSignatureFlagAttribute(sf) + stInterface);
			_xmlwriter.WriteElementString("body", GetMessageGuidPragma(objectGuid) + stBody);
			_xmlwriter.WriteEndElement();
		}
		
		/// <summary>
		/// Encapsulates all code necessary for calculation and initialisation of data item infrastructure
		/// </summary>
		private class LanguageModelHelper
		{
			#region Initializations
			/// <summary>
			/// Prefix for the per-type write-copy arrays, so that instance index 2 gives the array
			/// name __writeCopy_2.
			/// </summary>
			private const string WriteCopiesBaseName = "__writeCopy";

			/// <summary>
			/// Scratch buffer shared by every text producer in the helper. Each producer appends to
			/// it and then drains it via GetReturnValue, so leftover text would leak into the next
			/// result.
			/// </summary>
			private StringBuilder _sbTemp = new StringBuilder();
			private DataSourceSelection _obj;
			private string _stObjectName;
			private IDataSourceItem _sentinel;
			/// <summary>
			/// Maps a leaf item's path to its leaf number, while _htItems maps a branch path to its
			/// branch number. DeclareDataItems fills both, and the initializers look the numbers up
			/// again.
			/// </summary>
			private Hashtable _htVariableItems;
			private Hashtable _htItems;
			private Hashtable _htAddressInfo;
            #endregion

            #region InitialiseMethods
            /// <summary>
            /// Expects GetItems(true) to return exactly one item, which becomes the root of every
            /// tree walk. The length is asserted only in debug builds, so an empty result would
            /// throw at items[0].
            /// </summary>
            public LanguageModelHelper(DataSourceSelection obj, string stObjectName)
			{
				Debug.Assert(obj != null);
				
				_obj = obj;
				IDataSourceItem[] items = _obj.GetItems(true);
				Debug.Assert(items.Length == 1);
				_sentinel = items[0];
				_stObjectName = stObjectName;

				_htVariableItems = new Hashtable();
				_htItems = new Hashtable();
				_htAddressInfo = new Hashtable();
            }

            public string InitFbInterface(string stBody)
			{
				string stFbName = Common.GetFunctionBlockName(_stObjectName, "InitSelection", true);
				_sbTemp.Append("{implicit on}\r\n");
				_sbTemp.AppendFormat("FUNCTION_BLOCK {0}\r\n", stFbName);
				_sbTemp.Append("VAR\r\n");
				_sbTemp.AppendFormat("{0}\r\n", stBody);
				_sbTemp.Append("END_VAR\r\n");
				_sbTemp.Append("{implicit off}\r\n");
				return GetReturnValue();
			}

			public string InitFbBody
			{
				get {return string.Empty;}
			}

			public static string InitFbMyInitInterface
			{
					get {return string.Format("METHOD {0}: BOOL\r\n", "Initialize");}
			}

			/// <summary>
			/// Returns whatever is pending in the scratch buffer and clears it. Any exception
			/// yields an empty string.
			/// </summary>
			public string InitFbMyInitBody
			{
				get
				{
					try
					{
						return GetReturnValue();
					}
					catch(Exception)
					{
						return String.Empty;
					}
				}
			}

			public static string InitFbMyInitDataSourceInterface
			{
					get {return string.Format("METHOD {0}: BOOL\r\nVAR_INPUT\r\n\tpDataSource: POINTER TO DataSource;\r\nEND_VAR\r\n", "InitializeDataSource");}
			}

			/// <summary>
			/// With a non-empty sentinel, the top-level pointer targets __&lt;sentinel&gt;ITF__
			/// with a count of 1, and the name joins the sentinel name with the first child's name.
			/// For example, sentinel DS with child Root gives 'DS.Root'. Without children all three
			/// fields are zeroed or empty. Any exception returns an empty body.
			/// </summary>
			public string InitFbMyInitDataSourceBody(IList<VolatileVariablePathItem> updateByDefaultItems)
			{
				try
				{
					_sbTemp.Append("{implicit on}\r\n");
					if (_sentinel != null && _sentinel.ChildCount > 0)
					{
						IDataSourceItem child = _sentinel.GetChild(0);
						_sbTemp.AppendFormat("pDataSource^._allTopLevelItems := ADR(__{0}ITF__);\r\n", _sentinel.Name);
						_sbTemp.AppendFormat("pDataSource^._allTopLevelCount := 1;\r\n", child.Name);
						_sbTemp.AppendFormat("pDataSource^._stName := '{0}.{1}';\r\n", _sentinel.Name, child.Name);
					}
					else
					{
						_sbTemp.AppendFormat("pDataSource^._allTopLevelItems := 0;\r\n");
						_sbTemp.AppendFormat("pDataSource^._allTopLevelCount := 0;\r\n");
						_sbTemp.AppendFormat("pDataSource^._stName := '{0}';\r\n", String.Empty);
					}

					if(updateByDefaultItems.Count > 0)
					{
						_sbTemp.Append(@"{IF defined(variable:__DATASERVER_VERSION_3_1_2_0)}");
						// Fill some pointers in dataSource structure from within configuration POU, because these configured variable strings are only available here
						for (int i = 0; i < updateByDefaultItems.Count; i++ )
						{
							_sbTemp.AppendFormat("DATASOURCE_UPDATEBYDEFAULT_ARRAY[{0}] := ADR(DATASOURCE_UPDATEBYDEFAULT_STR{0});\r\n", i);
						}
						_sbTemp.AppendFormat("pDataSource^._defaultUpdateItems.diUpdateItems := {0};\r\n", updateByDefaultItems.Count);
						_sbTemp.AppendFormat("pDataSource^._defaultUpdateItems.ppItemStrings := ADR(DATASOURCE_UPDATEBYDEFAULT_ARRAY);\r\n", updateByDefaultItems.Count);
						_sbTemp.Append(@"{END_IF}");
					}

					_sbTemp.Append("{implicit off}\r\n");
					return GetReturnValue();
				}
				catch(Exception)
				{
					return String.Empty;
				}
			}
			#endregion

			#region Collect the declarations

			/// <summary>
			/// Drains the buffer so each public call returns only the text it appended itself.
			/// </summary>
			private string GetReturnValue()
			{
				string stReturn = _sbTemp.ToString();
				_sbTemp.Remove(0, _sbTemp.Length);
				return stReturn;
			}

			private void DeclareDataItems(StringBuilder sbTemp, ref int nBranchPos, ref int nLeafPos)
			{
				DeclareDataItems(_sentinel, sbTemp, ref nBranchPos, ref nLeafPos);
			}

			/// <summary>
			/// A pre-order walk where an Invalid item returns before recursing, so its whole
			/// subtree gets no numbers. Variable items take the next leaf number and a name string
			/// sized to the name length. Every other item takes a branch number, a name string and
			/// a children array sized to its valid children. For example, a branch with children A,
			/// B (Invalid) and C declares ARRAY[0..1].
			/// </summary>
			private void DeclareDataItems(IDataSourceItem item, StringBuilder sbTemp, ref int nBranchPos, ref int nLeafPos)
			{
				if (item.HasAttribute(DataSourceItemAttributes.Invalid))
					return;
				int nName = item.Name.Length;
				// Leaf
				if (item is IVariableDataSourceItem)
				{
					_htVariableItems[item.Path] = nLeafPos;
					sbTemp.AppendFormat("__DataItemLeafName{0} : STRING({1}) := '{2}';\r\n", 
								nLeafPos, nName, item.Name);
					nLeafPos++;
				}
					// Branch
				else
				{
					_htItems[item.Path] = nBranchPos;

					int nConnChildren = 0;
					foreach(IDataSourceItem child in item.GetItems())
					{
						if (child.HasAttribute(DataSourceItemAttributes.Invalid))
							continue;
						nConnChildren++;
					}
					sbTemp.AppendFormat("__DataItemBranchName{0} : STRING({1}) := '{2}';\r\n", 
						nBranchPos, nName, item.Name);
					sbTemp.AppendFormat("__DataItemChildrenArray{0} : ARRAY[0..{1}] OF Data_Server.SymbolicVarsBase.Collections.IBaseTreeNode;\r\n",
						nBranchPos, (nConnChildren - 1));
					nBranchPos++;
				}
				// The walk recurses even under variable items. Invalid children return at once, so
				// the numbering matches the valid-child counts used for the array bounds.
				foreach(IDataSourceItem child in item.GetItems())
				{
					DeclareDataItems(child, sbTemp, ref nBranchPos, ref nLeafPos);
				}
			}

			/// <summary>
			/// Rejects non-base type classes with ArgumentException. Base classes without a case
			/// fall to Iec_None, and the result is used as a PlcDataItemType member name.
			/// </summary>
			private static string GetPlcDataItemType(IVariableDataSourceItem item)
			{
				string ret = null;
				TypeClass tc = item.TypeClass;
				if (!Common.IsBaseType(tc))
				{
					throw new ArgumentException("No basic type class for a variable data source item");
				}

				switch (tc)
				{
                    case TypeClass.Bool:
                        ret = "Iec_Bool";
                        break;
				    case TypeClass.Bit:
                        ret = "Iec_Bit";
                        break;
				    case TypeClass.Byte:
                        ret = "Iec_Byte";
                        break;
				    case TypeClass.Word:
                        ret = "Iec_Word";
                        break;
				    case TypeClass.Dword:
                        ret = "Iec_Dword";
                        break;
				    case TypeClass.Lword:
                        ret = "Iec_Lword";
                        break;
				    case TypeClass.Sint:
                    	ret = "Iec_Sint";
                        break;
				    case TypeClass.Int:
                        ret = "Iec_Int";
                        break;
				    case TypeClass.Dint:
                        ret = "Iec_Dint";
                        break;
				    case TypeClass.Lint:
                        ret = "Iec_Lint";
                        break;
				    case TypeClass.Usint:
                        ret = "Iec_Usint";
                        break;
				    case TypeClass.Uint:
                        ret = "Iec_Uint";
                        break;
				    case TypeClass.Udint:
                        ret = "Iec_Udint";
                        break;
				    case TypeClass.Ulint:
                        ret = "Iec_Ulint";
                        break;
				    case TypeClass.Real:
                        ret = "Iec_Real";
                        break;
				    case TypeClass.Lreal:
                        ret = "Iec_Lreal";
                        break;
				    case TypeClass.String:
                    	ret = "Iec_String";
                        break;
				    case TypeClass.Wstring:
                        ret = "Iec_Wstring";
                        break;
				    case TypeClass.Time:
                    	ret = "Iec_Time";
                        break;
				    case TypeClass.Ltime:
                        ret = "Iec_Ltime";
                        break;
				    case TypeClass.Date:
                        ret = "Iec_Date";
                        break;
				    case TypeClass.DateAndTime:
                        ret = "Iec_DataAndTime";
                        break;
				    case TypeClass.TimeOfDay:
                        ret = "Iec_TimeOfDay";
                        break;
				    case TypeClass.Enum:
                        ret = "Iec_Enum";
                        break;
				    default:
                        ret = "Iec_None";
                        break;
				}
				return ret;
			}

			/// <summary>
			/// WriteAppExecuted maps to ReadWrite and ReadAppExecuted to Read; every other right
			/// maps to None.
			/// </summary>
			private static string GetAccessRight(IVariableDataSourceItem item)
			{
				string result = null;
				DataSourceAccessRights ar = item.AccessRight;
				if (ar == DataSourceAccessRights.WriteAppExecuted)
				{
					result = "ReadWrite";
				}
				else if (ar == DataSourceAccessRights.ReadAppExecuted)
				{
					result = "Read";
				}
				else
				{
					result = "None";
				}
				return result;
			}

			/// <summary>
			/// Absolute info fills area, offset, bit offset and size in the absolute array. Any
			/// other info fills only the size, in the second array. nPos is read but not changed.
			/// </summary>
			private void InitializeAddressInfo(IVariableDataSourceItem item, StringBuilder sbTemp, ref int nPos)
			{
				Debug.Assert(item.AddressInfo != null);
				if (item.AddressInfo is IAbsoluteAddressInfo)
				{
					IAbsoluteAddressInfo ai = (IAbsoluteAddressInfo)item.AddressInfo;
					sbTemp.AppendFormat("__DataItemsAbsoluteAdressInfo[{0}].Area := {1};\r\n",
						nPos, ai.Area);
					sbTemp.AppendFormat("__DataItemsAbsoluteAdressInfo[{0}].Offset := {1};\r\n",
						nPos, ai.Offset);
					sbTemp.AppendFormat("__DataItemsAbsoluteAdressInfo[{0}].BitOffset := {1};\r\n",
						nPos, ai.BitOffset);
					sbTemp.AppendFormat("__DataItemsAbsoluteAdressInfo[{0}].InfoType := PlcAddressInfoType.Absolute;\r\n",
						nPos);
					sbTemp.AppendFormat("__DataItemsAbsoluteAdressInfo[{0}].Size := SIZEOF({1});\r\n",
						nPos, item.QualifiedName);
				}
				else
				{
					sbTemp.AppendFormat("__DataItemsAdressInfo[{0}].Size := SIZEOF({1});\r\n",
						nPos, item.QualifiedName);
					sbTemp.AppendFormat("__DataItemsAdressInfo[{0}].InfoType := PlcAddressInfoType.OnlySize;\r\n",
						nPos);
				}
			}

			/// <summary>
			/// Needs a variable item, else it throws. The leaf number must already be in
			/// _htVariableItems from DeclareDataItems, because unboxing a missing entry to int
			/// throws. Id is a separate running counter in visit order.
			/// </summary>
			private void InitializeDataItem(IDataSourceItem itemInto, StringBuilder sbTemp, ref int nId,
				ref int nPosAbsoluteAddressInfo, ref int nPosAddressInfo, WriteCopyCollectionHelper writeCopiesHelper)
			{
				if (!(itemInto is IVariableDataSourceItem))
				{
					throw new ArgumentException("No variable data source item");
				}
				IVariableDataSourceItem item = (IVariableDataSourceItem)itemInto;

				int nVariablePos = (int)_htVariableItems[item.Path];
				sbTemp.AppendFormat("__DataItems[{0}].SymbolicName := ADR(__DataItemLeafName{0});\r\n", nVariablePos);

				sbTemp.AppendFormat("__DataItems[{0}].Id := {1};\r\n", nVariablePos, nId++);
				sbTemp.AppendFormat("__DataItems[{0}].DataType := PlcDataItemType.{1};\r\n", nVariablePos, GetPlcDataItemType(item));
				sbTemp.AppendFormat("__DataItems[{0}].Access := PlcDataItemAccess.{1};\r\n", nVariablePos, GetAccessRight(item));
				// Monitor by default. This will monitor the variables even if they are not used (not called) in the program
				if (item.HasAttribute("MonitorByDefault") && (string.Compare(item.GetAttributeValue("MonitorByDefault"), "true", StringComparison.OrdinalIgnoreCase) == 0))
					sbTemp.AppendFormat("__DataItems[{0}].ReferenceCount := 1;\r\n", nVariablePos);
				// Switching over type of address info
				if (item.AddressInfo is IAbsoluteAddressInfo)
				{// Absolute Addressing is preferrable, way faster
					// Absolute and non-absolute items use separate slot counters. Leaves visited
					// as absolute, symbolic, absolute therefore take absolute slots 0 and 1 and
					// symbolic slot 0.
					int nCurrent = nPosAbsoluteAddressInfo++;
					InitializeAddressInfo(item, sbTemp, ref nCurrent);
					sbTemp.AppendFormat("__DataItems[{0}].AddressInfo := ADR(__DataItemsAbsoluteAdressInfo[{1}]);\r\n", nVariablePos, nCurrent);
				}
				else
				{// Not applicable, use symbolic
					int nCurrent = nPosAddressInfo++;
					InitializeAddressInfo(item, sbTemp, ref nCurrent);
					sbTemp.AppendFormat("__DataItems[{0}].AddressInfo := ADR(__DataItemsAdressInfo[{1}]);\r\n", nVariablePos, nCurrent);
				}
				sbTemp.AppendFormat("__DataItems[{0}].ValueAddress := ADR({1});\r\n", nVariablePos, item.QualifiedName);

				// The type index picks the write-copy array and the second index the element, so
				// indexes 2 and 5 give ADR(__writeCopy_2[5]).
				int nTypeInstanceIndex = writeCopiesHelper.GetTypeInstanceIndex(item.Type);
				int nNextInstanceIndex = writeCopiesHelper.GetNextTypeInstanceIndex(item.Type);
				sbTemp.AppendFormat("__DataItems[{0}].WriteCopyAddress := ADR({1});\r\n", nVariablePos,
					GetWriteCopyInstance(nTypeInstanceIndex, nNextInstanceIndex));
			}

			private void InitializeDataItemNode(IDataSourceItem item, StringBuilder sbTemp)
			{
				if (item is IVariableDataSourceItem)
				{
					object objPos = _htVariableItems[item.Path];
					Debug.Assert(objPos != null);
					sbTemp.AppendFormat(
						"__DataItemLeafNodes[{0}]._pstName := ADR(__DataItemLeafName{0});\r\n" +
						"__DataItemLeafNodes[{0}]._DataItem := __DataItems[{0}];\r\n" +
						"{{IF defined(variable:__DATASERVER_VERSION_3_0_2_0)}}\t\r\n" +
						"\t__DataItems[{0}]._pNode := ADR(__DataItemLeafNodes[{0}]);\r\n" +
						"{{END_IF}}\r\n"
						, objPos);

					if (item.Parent != null)
					{
						object objPosParent = _htItems[item.Parent.Path];
						Debug.Assert(objPosParent != null);
						sbTemp.AppendFormat("__DataItemLeafNodes[{0}]._Father := __DataItemBranchNodes[{1}];\r\n",
							objPos, objPosParent);
					}
				}
				else
				{
					object objPos = _htItems[item.Path];
					if(item is IArrayDataSourceItem)
					{
						sbTemp.AppendFormat("__DataItemBranchNodes[{0}]._type := Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.ArrayNode;\r\n"
						, objPos);
					}
					else
					{
						sbTemp.AppendFormat("__DataItemBranchNodes[{0}]._type := Data_Server.SymbolicVarsBase.Collections.InstancePathBuildingNodeType.StructuredNode;\r\n"
						, objPos);
					}
					sbTemp.AppendFormat("__DataItemBranchNodes[{0}]._pstName := ADR(__DataItemBranchName{0});\r\n",
						objPos);

					// Setup Children List
					IDataSourceItem[] allchildren = item.GetItems();
					// The count must match the one DeclareDataItems used for this branch's array
					// bound, because both skip Invalid children the same way.
					int nConnChildren = 0;
					foreach(IDataSourceItem child in allchildren)
					{
						if (child.HasAttribute(DataSourceItemAttributes.Invalid))
							continue;
						nConnChildren++;
					}
					sbTemp.AppendFormat("__DataItemBranchNodes[{0}]._pChildren := ADR(__DataItemChildrenArray{0});\r\n",
						objPos);
					sbTemp.AppendFormat("__DataItemBranchNodes[{0}]._iChildCount := {1};\r\n",
						objPos, nConnChildren);
					int nConnPos = 0;
					foreach(IDataSourceItem child in allchildren)
					{
						if (child.HasAttribute(DataSourceItemAttributes.Invalid))
							continue;
						if (child is IVariableDataSourceItem)
						{
							object objPosChild = _htVariableItems[child.Path];
							sbTemp.AppendFormat("__DataItemChildrenArray{0}[{1}] := __DataItemLeafNodes[{2}];\r\n",
								objPos, nConnPos, objPosChild);
						}
						else
						{
							object objPosChild = _htItems[child.Path];
							sbTemp.AppendFormat("__DataItemChildrenArray{0}[{1}] := __DataItemBranchNodes[{2}];\r\n",
								objPos, nConnPos, objPosChild);
						}
						nConnPos++;
					}

					// Setup Father
					if (item.Parent != null)
					{
						object objPosParent = _htItems[item.Parent.Path];
						sbTemp.AppendFormat("__DataItemBranchNodes[{0}]._Father := __DataItemBranchNodes[{1}];\r\n",
							objPos, objPosParent);
					}
					else
					{
						sbTemp.AppendFormat("__DataItemBranchNodes[{0}]._Father := 0;\r\n",
							objPos);
					}
				}
			}

			/// <summary>
			/// Counters restart at zero for each call. The recursive walk is post-order, so
			/// children are finished before their parent's node is written.
			/// </summary>
			private void InitializeDataItems(StringBuilder sbTemp, WriteCopyCollectionHelper writeCopiesHelper)
			{
				int nId = 0;
				int nPosAbsoluteAddressInfo = 0;
				int nPosAddressInfo = 0;
				InitializeDataItems(_sentinel, sbTemp, ref nId, ref nPosAbsoluteAddressInfo, ref nPosAddressInfo, writeCopiesHelper);
			}

			private void InitializeDataItems(IDataSourceItem item, StringBuilder sbTemp, ref int nId,
				ref int nPosAbsoluteAddressInfo, ref int nPosAddressInfo, WriteCopyCollectionHelper writeCopiesHelper)
			{
				if (item.HasAttribute(DataSourceItemAttributes.Invalid))
					return;
				// Recurse inside
				if (item.ChildCount > 0)
				{
					foreach(IDataSourceItem child in item.GetItems())
					{
						InitializeDataItems(child, sbTemp, ref nId, ref nPosAbsoluteAddressInfo,
							ref nPosAddressInfo, writeCopiesHelper);
					}
				}

				// Only childless items go to InitializeDataItem, so a childless item that is not a
				// variable item makes it throw.
				if (item.ChildCount == 0)
					InitializeDataItem(item, sbTemp, ref nId, ref nPosAbsoluteAddressInfo,
						ref nPosAddressInfo, writeCopiesHelper);

				InitializeDataItemNode(item, sbTemp);
			}

			/// <summary>
			/// Creates a fresh write-copy helper and counts from the root. Here a leaf means any
			/// childless item, and each one registers its type through AddInstance.
			/// </summary>
			private void GetDataItemCount(ref int nBranches, ref int nLeafs,
				ref int nLeafsWithNoAbsoluteAddressInfo, out WriteCopyCollectionHelper writeCopiesHelper)
			{
				writeCopiesHelper = new WriteCopyCollectionHelper();
				GetDataItemCount(_sentinel, ref nBranches, ref nLeafs, ref nLeafsWithNoAbsoluteAddressInfo, writeCopiesHelper);
			}

			private void GetDataItemCount(IDataSourceItem item, ref int nBranches, ref int nLeafs,
				ref int nLeafsWithNoAbsoluteAddressInfo, WriteCopyCollectionHelper writeCopiesHelper)
			{
				// The check is by the literal attribute name, and an item that has it is skipped
				// together with its whole subtree.
				if (item.HasAttribute("Invalid"))
					return;

				if (item.ChildCount == 0)
				{
					writeCopiesHelper.AddInstance(item.Type);
					if ((item is IVariableDataSourceItem) && !(((IVariableDataSourceItem)item).AddressInfo is IAbsoluteAddressInfo))
					{
						nLeafsWithNoAbsoluteAddressInfo++;
					}
					nLeafs++;
				}
				else
				{
					nBranches++;
				}

				// Recurse inside
				if (item.ChildCount > 0)
				{
					foreach(IDataSourceItem child in item.GetItems())
					{
						GetDataItemCount(child, ref nBranches, ref nLeafs,
							ref nLeafsWithNoAbsoluteAddressInfo, writeCopiesHelper);
					}
				}
			}

			private string GetWriteCopyArray(int iInstanceIndex)
			{
				return String.Format("{0}_{1}", WriteCopiesBaseName, iInstanceIndex);
			}

			/// <summary>
			/// Combines the array name and the element index; for example, 1 and 3 give
			/// __writeCopy_1[3].
			/// </summary>
			private string GetWriteCopyInstance(int iInstanceIndex, int iArrayIndex)
			{
				return String.Format("{0}[{1}]", GetWriteCopyArray(iInstanceIndex), iArrayIndex);
			}
            #endregion
        }
    }
}
