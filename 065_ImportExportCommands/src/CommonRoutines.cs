/*
 * Moves device configuration and structured-text program objects between a project and
 * semicolon-separated text. Export reads the exportable properties of each device binding into one
 * DataTable per table name and writes every table as a '#'-prefixed header line followed by sorted
 * data lines; for the main-menu command it also appends POU and GVL text produced by
 * SignatureRoutines. Import parses that text back into DataTables with a leading LineNumber
 * column, creates or locates devices and their parents, applies column values to bindings, adds
 * indexed bindings, and finally recreates folders, POUs and GVLs. The instance fields carry
 * tables, bindings and mapping counters across these steps and between calls. Import runs inside
 * one undo compound action, which is ended and undone when a later step throws.
 */
namespace ImportExport.Commands
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Text;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;

	using CodeBase;
	using CodeBase.DeviceBinding;
	using CodeBase.DeviceBinding.ParameterBinding;
	using CodeBase.Grid;
	using CodeBase.Guids;
	using CodeBase.Helper;
	using CodeBase.Messages;
	using CodeBase.Extensions;
	using CodeBase.Mappings;

	using ImportExport.Attributes;

	using Protocols.PreventModification;

	using Utility;

	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.GVLObject;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.STObject;

	/// <summary>
	/// Holds static helpers for menu enabling, CSV parsing and folder handling, plus instance
	/// methods whose fields accumulate tables, bindings and mapping counters. Nothing in this class
	/// clears those collections, so they grow for the life of the instance.
	/// </summary>
	public class CommonRoutines
	{
		/// <summary>
		/// Field separator for both writing and parsing; the parsers take its first character
		/// through Delimiter[0].
		/// </summary>
		public const string Delimiter = ";";
		/// <summary>
		/// Marks a header line: its first cell is '#' followed by the table name, so
		/// '#Modbus;Parent;Speed' starts a table named Modbus.
		/// </summary>
		public const string ColumnRowIdentifier = "#";
		public const string OneDoubleQuote = "\"";
		/// <summary>
		/// Embedded quotes are written doubled, so the value He said "hi" is stored as "He said
		/// ""hi""", and the reader turns each pair back into one quote.
		/// </summary>
		public const string TwoDoubleQuote = "\"\"";
		public const string PouColumn = "PROGRAM";

		public const int SlaveEthercatDeviceType = 40065;

		private const string ParentColumnName = "Parent";
		private const string ConnectorColumnName = "Connector";
		private const string LineNumberColumnName = "LineNumber";
		/// <summary>
		/// Index of the device-name column in imported tables. Import inserts LineNumber at index
		/// 0, so the first CSV cell, whose header names the table, lands at 1; '#Modbus;Parent'
		/// gives the columns LineNumber, Modbus, Parent.
		/// </summary>
		private const int DeviceNameColumnIndex = 1;
		/// <summary>
		/// Description given to the import compound action; OnActionPerformed and the rollback in
		/// Import recognise that action by this exact text.
		/// </summary>
		private const string ActionDescription = "Import...";
		/// <summary>
		/// These table names belong to POU and GVL blocks, which ImportPOUandGVL handles; the
		/// indexed-binding loop in Import skips them.
		/// </summary>
		private const string GvlColumn = "GVL";
		private const string FunctionColumn = "FUNCTION";
		private const string FunctionBlockColumn = "FUNCTION_BLOCK";
		private const string GvlVariablesColumn = "GVL_Variables";
		private const string FunctionBlockVariablesColumn = "FUNCTION_BLOCK_Variables";
		private const string FunctionVariablesColumn = "FUNCTION_Variables";
		private const string PouVariablesColumn = "PROGRAM_Variables";

		/// <summary>
		/// Next mapping index per key 'objectName_BindingTypeFullName'. The first row for a key
		/// gets index 0 and clears the device's parameter list; each later row takes the stored
		/// value plus one.
		/// </summary>
		private IDictionary<string, int> _objectMappingCount;
		/// <summary>
		/// Project targeted by the current import; set at the start of Import and read by the
		/// lookup helpers.
		/// </summary>
		private int _projectHandle;
		/// <summary>
		/// Undo manager of the import project, kept so the catch block in Import can end and
		/// discard the compound action.
		/// </summary>
		private IUndoManager3 _undoManager;
		/// <summary>
		/// Tables built by Export or parsed by Import. Entries are only ever added, so GetSubObject
		/// and CreateDevice search every table this instance has collected.
		/// </summary>
		private List<DataTable> _dataTableList;
		/// <summary>
		/// Bindings changed during import; DeviceAdapter.SaveDevices saves them together once every
		/// row has been applied.
		/// </summary>
		private List<IDeviceBinding> _deviceBindings;
		/// <summary>
		/// Set by Import's catch block just before EndCompoundAction, so that OnActionPerformed
		/// undoes the closing import action once.
		/// </summary>
		private bool _isAborting;

		public CommonRoutines()
		{
			this._objectMappingCount = new Dictionary<string, int>();
			this._dataTableList = new List<DataTable>();
			this._deviceBindings = new List<IDeviceBinding>();
		}

		/// <summary>
		/// Returns true only for a single selected node that meets one of three tests. It has a
		/// binding type with DeviceExportableAttribute; or it is an explicit connector whose parent
		/// device has exportable bindings and whose own subtree contains one; or SignatureRoutines
		/// reports a valid signature for it.
		/// </summary>
		public static bool IsExportMenuEnable(IProject project)
		{
			if (project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length == 1 && project.SelectedSVNodes[0] != null)
			{
				ISVNode node = project.SelectedSVNodes[0];
				if (HasDeviceExportableAttribute(node.ProjectHandle, node.ObjectGuid))
				{
					return true;
				}

				IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid);
				bool isExplicitConnector = metaObject.Object is IExplicitConnector;
				if (isExplicitConnector)
				{
					bool hasDevicesToExport = false;
					// Bindings are loaded for the connector's parent device, because the selected
					// node is the connector itself.
					IEnumerable<IDeviceBinding> connectorChilds = ExportableDeviceAdapter.Instance.LoadDevices(node.ProjectHandle, node.Parent.ObjectGuid, false);
					foreach (IDeviceBinding connectorChild in connectorChilds)
					{
						Type deviceBindingType = connectorChild.GetType();
						bool isDeviceExportable = GetDeviceExportableAttribute(deviceBindingType) != null;
						if (isDeviceExportable)
						{
							hasDevicesToExport = true;
							break;
						}
					}

					// Once the parent qualifies, every descendant of the connector, found
					// depth-first by GetSubObjectGuids, is checked, and the first exportable
					// binding enables the command.
					if (hasDevicesToExport)
					{
						IMetaObjectStub moStub = SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
						foreach (Guid subObjectGuid in GetSubObjectGuids(node.ProjectHandle, moStub.SubObjectGuids))
						{
							IEnumerable<IDeviceBinding> subConnectorChilds = ExportableDeviceAdapter.Instance.LoadDevices(node.ProjectHandle, subObjectGuid, false);
							foreach (IDeviceBinding subConnectorChild in subConnectorChilds)
							{
								Type deviceBindingType = subConnectorChild.GetType();
								bool isDeviceExportable = GetDeviceExportableAttribute(deviceBindingType) != null;
								if (isDeviceExportable)
								{
									return true;
								}
							}
						}
					}
				}

				// Reached when none of the device tests returned true; the signature check alone
				// then decides.
				if (SignatureRoutines.IsValidSignature(project.Handle, SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, node.ObjectGuid)))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Same single-selection rule as export, but an explicit connector is judged by the binding
		/// types of its parent device, and the signature check is the fallback.
		/// </summary>
		public static bool IsImportMenuEnable(IProject project)
		{
			if (project != null && project.SelectedSVNodes != null && project.SelectedSVNodes.Length == 1 && project.SelectedSVNodes[0] != null)
			{
				ISVNode node = project.SelectedSVNodes[0];

				IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid);
				bool isExplicitConnector = metaObject.Object is IExplicitConnector;

				Guid deviceObjectGuid = isExplicitConnector ? node.Parent.ObjectGuid : node.ObjectGuid;
				if (HasDeviceExportableAttribute(node.ProjectHandle, deviceObjectGuid))
				{
					return true;
				}

				if (SignatureRoutines.IsValidSignature(project.Handle, SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, node.ObjectGuid)))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Exact, case-sensitive match on the name PidRetainGVL for objects of a GVL type; Export
		/// and ImportPOUandGVL leave such objects out.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", Justification = "Identifier is in correct casing")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		public static bool IsPidRetainGVL(IMetaObjectStub mos)
		{
			return typeof(IGVLObject).IsAssignableFrom(mos.ObjectType) && mos.Name.Equals("PidRetainGVL");
		}

		/// <summary>
		/// Lazily yields each GUID followed by all its descendants, depth-first in pre-order: for A
		/// with child B and grandchild C the sequence is A, B, C. Each node costs one metadata-stub
		/// lookup in the object manager.
		/// </summary>
		public static IEnumerable<Guid> GetSubObjectGuids(int projectHandle, IEnumerable<Guid> objectGuids)
		{
			foreach (Guid guid in objectGuids)
			{
				IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
				yield return guid;
				foreach (Guid subObjectGuid in CommonRoutines.GetSubObjectGuids(projectHandle, metaObjectStub.SubObjectGuids))
				{
					yield return subObjectGuid;
				}
			}
		}

		/// <summary>
		/// Builds the folder path above a node by recursing through folder ancestors and appending
		/// a backslash and the string form of each parent folder node. For an object in folder F2
		/// inside folder F1 under a non-folder parent, the F1 call returns the empty seed, the F2
		/// call returns '\F1', and the object call returns '\F1\F2'. A node without a parent gives
		/// an empty string; a node whose parent is not a folder returns folderList unchanged.
		/// </summary>
		public static string GetFolderOfPOUandGvl(IPSNode folder, int projectHandle, string folderList)
		{
			if (folder.ParentNode == null)
			{
				return string.Empty;
			}

			if (folder.ParentNode.IsFolder)
			{
				// The parent is looked up again in the project structure, so the recursion works
				// on the structure's own node for that parent.
				IProjectStructure structure = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(projectHandle);

				IPSNode parentNode = structure.FindNode(folder.ParentNode.ObjectGuid, true);

				string parentFolders = GetFolderOfPOUandGvl(parentNode, projectHandle, folderList);
				if (parentFolders != null)
				{
					folderList = folderList + parentFolders + "\\" + folder.ParentNode;
				}
			}

			return folderList;
		}

		/// <summary>
		/// Returns the export text: one block per table in table-name order, each a '#'-prefixed
		/// header line followed by data lines sorted by Parent, Connector and device name, then POU
		/// and GVL blocks when isMainMenuCommand is true. Tables are added to _dataTableList, so
		/// tables an instance already holds are written again.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "TODO: Fix and remove this when possible.")]
		public string Export(IEnumerable<IDeviceBinding> deviceBindings, bool isMainMenuCommand = false)
		{
			IProgressCallback progress = SystemInstances.Engine.StartLengthyOperation();
			// The progress dialog cannot be aborted, so an export that has started runs to the
			// end.
			progress.Abortable = false;
			progress.NextTask(Strings.ProgressBar_ReadingDevice, deviceBindings.Count(), string.Empty);

			foreach (IDeviceBinding deviceBinding in deviceBindings)
			{
				progress.TaskProgress(deviceBinding.MetaObject.Name);
				Type bindingType = deviceBinding.GetType();
				DeviceExportableAttribute deviceExportableAttribute = GetDeviceExportableAttribute(bindingType);
				if (deviceExportableAttribute != null)
				{
					string tableName;
					IMetaObject objectMetaObject = deviceBinding.MetaObject;
					// Only bindings on a primary CPU produce a row; all other devices are passed
					// over.
					if (RedundancyHelper.IsPrimaryCpu(objectMetaObject.ProjectHandle, objectMetaObject.ObjectGuid))
					{
						IMetaObject parentMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(objectMetaObject.ProjectHandle, objectMetaObject.ParentObjectGuid);

						string parentName = string.Empty;
						string connectorName = string.Empty;
						// Indexed bindings get no Parent or Connector columns unless the object
						// itself is an explicit connector.
						bool isIndexed = deviceBinding is IDeviceIndexed;

						// When the direct parent is an explicit connector, Connector gets its name
						// and Parent gets the device above it. Otherwise Parent is the direct
						// parent, and Connector is filled only when the exported object is itself
						// an explicit connector. These names are wrapped in quotes without
						// escaping.
						if (parentMetaObject.Object is IExplicitConnector)
						{
							connectorName = GetTextWithDoubleQuote(parentMetaObject.Name);
							IMetaObjectStub metaObjectParentObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(parentMetaObject.ProjectHandle, parentMetaObject.ParentObjectGuid);
							parentName = GetTextWithDoubleQuote(metaObjectParentObjectStub.Name);
						}
						else
						{
							parentName = GetTextWithDoubleQuote(parentMetaObject.Name);
							if (objectMetaObject.Object is IExplicitConnector)
							{
								connectorName = GetTextWithDoubleQuote(objectMetaObject.Name);
							}
						}

						tableName = deviceExportableAttribute.TableName;

						// Tables are shared by TableName, and columns are created only from the
						// first binding that makes a new table. A later binding of that table
						// whose exportable property has no column makes the row assignment below
						// throw.
						bool hasToCreateNewTable = !this._dataTableList.Exists(table => table.TableName == tableName);
						DataTable dataTable = hasToCreateNewTable ? new DataTable() : this._dataTableList.Where(table => table.TableName == tableName).First();

						if (hasToCreateNewTable)
						{
							dataTable.TableName = tableName;
							// The first column is named after the table and holds device names,
							// which is why Import finds the device name at DeviceNameColumnIndex
							// after inserting LineNumber.
							dataTable.Columns.Add(tableName);
							dataTable.Locale = CultureInfo.InvariantCulture;
							if (!isIndexed || objectMetaObject.Object is IExplicitConnector)
							{
								dataTable.Columns.Add(ParentColumnName);
								dataTable.Columns.Add(ConnectorColumnName);
							}
						}

						Dictionary<string, object> dataRowValues = new Dictionary<string, object>();

						PropertyInfo[] propertyInfos = bindingType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
						foreach (PropertyInfo propertyInfo in propertyInfos)
						{
							// A property is written when it carries ExportableAttribute and no
							// IIgnoreProperty attribute reports it as ignored; the EnableEvents
							// property of the Iec104ServerClient table is always left out.
							bool isIndividuallyExportable = propertyInfo.GetCustomAttributes(typeof(ExportableAttribute), true).Length > 0;
							IIgnoreProperty ignoreAttributeExists = propertyInfo.GetCustomAttributes(typeof(IIgnoreProperty), true).FirstOrDefault() as IIgnoreProperty;
							bool isIgnored = ignoreAttributeExists != null ? ignoreAttributeExists.IsIgnoreProperty : false;
							bool isExportable = isIndividuallyExportable && !isIgnored;
							bool isEtherCatIO = tableName == "Iec104ServerClient" && propertyInfo.Name == "EnableEvents";

							if (isExportable && isEtherCatIO == false)
							{
								if (hasToCreateNewTable)
								{
									dataTable.Columns.Add(propertyInfo.Name);
								}

								object valuePropertyBinding = propertyInfo.GetValue(deviceBinding, null);

								// String lists are joined with ', ' inside one pair of quotes: the
								// items a and b become "a, b", and an empty list becomes two quote
								// characters. Items are not escaped, and Import splits them again
								// on commas.
								if (propertyInfo.PropertyType == typeof(IEnumerable<string>))
								{
									string stringArrayValues = "\"";
									IEnumerable<string> valueArray = valuePropertyBinding as IEnumerable<string>;
									if (valueArray.Any())
									{
										foreach (string values in valueArray)
										{
											stringArrayValues = stringArrayValues + values + ", ";
										}

										// Remove last two characters ", "
										stringArrayValues = stringArrayValues.Substring(0, stringArrayValues.Length - 2);
									}

									stringArrayValues += "\"";

									dataRowValues.Add(propertyInfo.Name, stringArrayValues);
								}
								else
								{
									object value = null;
									// Plain strings get every quote doubled and are then wrapped
									// in quotes, so the reader restores the original text. Other
									// types are stored as objects and turned into text with
									// ToString when the row is filled.
									if (propertyInfo.PropertyType == typeof(string))
									{
										value = GetTextWithDoubleQuote(valuePropertyBinding.ToString().Replace(OneDoubleQuote, TwoDoubleQuote));
									}
									else
									{
										value = valuePropertyBinding;
									}

									dataRowValues.Add(propertyInfo.Name, value);
								}
							}
						}

						// Extra-data columns are added even to an existing table, because their
						// names come from an instance bound to this object rather than from the
						// binding type.
						IDeviceExportableExtraData extraData = CreateExtraData(deviceExportableAttribute, objectMetaObject);
						foreach (string propertyName in extraData.Names)
						{
							if (!dataTable.Columns.Contains(propertyName))
							{
								dataTable.Columns.Add(propertyName);
							}
						}

						// A row is written only when the binding gave property values or extra
						// data, except that Iec61850Server always gets a row so its device name is
						// kept.
						if (dataRowValues.Count > 0 || extraData.Names.Length != 0 || tableName == "Iec61850Server")
						{
							DataRow dataRow = dataTable.NewRow();

							dataRow[tableName] = GetTextWithDoubleQuote(objectMetaObject.Name);
							if (dataRow.Table.Columns.Contains(ParentColumnName))
							{
								dataRow[ParentColumnName] = parentName;
							}

							if (dataRow.Table.Columns.Contains(ConnectorColumnName))
							{
								dataRow[ConnectorColumnName] = connectorName;
							}

							foreach (KeyValuePair<string, object> property in dataRowValues)
							{
								dataRow[property.Key] = property.Value.ToString();
							}

							foreach (string extraProperty in extraData.Names)
							{
								dataRow[extraProperty] = extraData[extraProperty];
							}

							dataTable.Rows.Add(dataRow);

							// A new table joins the list only once it has a row. A table created
							// for a binding that produced no row is dropped, and the next binding
							// with that table name starts a fresh one.
							if (hasToCreateNewTable)
							{
								this._dataTableList.Add(dataTable);
							}
						}
					}
				}
			}

			// POUs and GVLs
			// Generates two lists, one for objects at the root and one for objects inside folders
			List<Guid> pouList = new List<Guid>();
			// Each entry here is 'folderPath\;guid' for an object whose parent is a folder,
			// whatever its type; pouList holds the GUIDs of objects whose parent is not a folder.
			List<string> gvlList = new List<string>();
			foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(SystemInstances.Engine.Projects.PrimaryProject.Handle))
			{
				IProject project = SystemInstances.Engine.Projects.PrimaryProject;
				if (project != null)
				{
					int projectHandle = project.Handle;
					IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid);
					IPreventObjectModification preventObjectModification = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
					ModificationOption preventOption = preventObjectModification.GetModificationOption(projectHandle, metaObjectStub.ObjectGuid);

					// Only POUs and GVLs are considered, and a POU only when its implementation is
					// structured text.
					if (metaObjectStub.ObjectType.Name == "POUObject" || metaObjectStub.ObjectType.Name == "GVLObject")
					{
						bool addList = true;
						if (metaObjectStub.ObjectType.Name == "POUObject")
						{
							IMetaObject metaPOU = metaObjectStub.ToMetaObject(false);
							if (!((metaPOU.Object as IPOUObject).Implementation is ISTImplementationObject))
							{
								addList = false;
							}
						}

						// Objects are listed when their modification option lacks the
						// ModificationAllowed flag and they are not PidRetainGVL; objects with no
						// parent node are skipped.
						if (!preventOption.HasFlag(ModificationOption.ModificationAllowed) && addList && !IsPidRetainGVL(metaObjectStub))
						{
							IProjectStructure structure = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(projectHandle);
							IPSNode parentNode = structure.FindNode(objectGuid, true);
							if (parentNode.ParentNode != null)
							{
								if (parentNode.ParentNode.IsFolder)
								{
									// For an object in folder F2 inside F1 this yields '\F1\F2',
									// so the list entry becomes '\F1\F2\;' followed by the
									// object's GUID.
									string folders = GetFolderOfPOUandGvl(parentNode, projectHandle, string.Empty);
									if (!string.IsNullOrEmpty(folders))
									{
										gvlList.Add(folders + "\\;" + metaObjectStub.ObjectGuid);
									}
								}
								else
								{
									pouList.Add(metaObjectStub.ObjectGuid);
								}
							}
						}
					}
				}
			}

			// Exports the objects inside folders first, then the objects at the root
			string[] pouAndGvlList = new string[pouList.Count + gvlList.Count];
			// c indexes the combined array: folder entries fill the first slots, and root-level
			// entries follow them.
			int c = 0;
			foreach (string gvlName in gvlList)
			{
				// ParseCsvRow splits the entry at its first semicolon into the folder path and the
				// GUID text.
				string[] ingv = CommonRoutines.ParseCsvRow(Delimiter[0], gvlName);
				Guid guid = new Guid(ingv[1]);

				pouAndGvlList[c] = SignatureRoutines.Export(SystemInstances.Engine.Projects.PrimaryProject.Handle, guid, ingv[0], true) + Environment.NewLine;
				c++;
			}

			for (int j = 0; j < pouList.Count; j++)
			{
				pouAndGvlList[c] = SignatureRoutines.Export(SystemInstances.Engine.Projects.PrimaryProject.Handle, pouList[j], string.Empty, true) + Environment.NewLine;
				c++;
			}

			StringBuilder csvText = new StringBuilder();
			progress.NextTask(Strings.ProgressBar_ExportingDevice, this._dataTableList.Count, string.Empty);
			// Tables are written in table-name order, whatever order the bindings arrived in.
			foreach (DataTable dataTable in this._dataTableList.OrderBy(table => table.TableName))
			{
				bool hasConnectorColumn = true;
				// DataTable.Compute counts the rows whose Connector is not empty; when there are
				// none the column is removed, so neither the header nor the rows contain it.
				if (dataTable.Columns.Contains(ConnectorColumnName))
				{
					string computeCount = string.Format(CultureInfo.InvariantCulture, "COUNT({0})", ConnectorColumnName);
					string where = string.Format(CultureInfo.InvariantCulture, "{0} <> ''", ConnectorColumnName);
					int countColumn = int.Parse(dataTable.Compute(computeCount, where).ToString(), CultureInfo.InvariantCulture);

					if (countColumn == 0)
					{
						dataTable.Columns.Remove(ConnectorColumnName);
						hasConnectorColumn = false;
					}
				}
				else
				{
					hasConnectorColumn = false;
				}

				// The header is '#' plus every column name, each followed by a semicolon, and the
				// trailing semicolon is then removed. A table Modbus with columns Modbus, Parent
				// and Speed writes '#Modbus;Parent;Speed'.
				csvText = csvText.Append(ColumnRowIdentifier);
				foreach (DataColumn dataColumn in dataTable.Columns)
				{
					csvText = csvText.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}", dataColumn.ColumnName, Delimiter);
				}

				csvText = csvText.Remove(csvText.Length - 1, 1);
				csvText = csvText.Append(Environment.NewLine);

				if (dataTable.Columns.Contains(ParentColumnName))
				{
					// Rows are sorted on their stored text, which includes the surrounding quotes:
					// by Parent, then Connector when that column remains, then device name. Tables
					// without Parent sort by device name only.
					dataTable.DefaultView.Sort = hasConnectorColumn ?
						string.Format(CultureInfo.InvariantCulture, "{0} ASC, {1} ASC, {2} ASC", ParentColumnName, ConnectorColumnName, dataTable.TableName) :
						string.Format(CultureInfo.InvariantCulture, "{0} ASC, {1} ASC", ParentColumnName, dataTable.TableName);
				}
				else
				{
					dataTable.DefaultView.Sort = string.Format(CultureInfo.InvariantCulture, "{0} ASC", dataTable.TableName);
				}

				// Each row is written in the same column order as the header, with the values from
				// ItemArray separated by semicolons.
				foreach (DataRowView dataRow in dataTable.DefaultView)
				{
					foreach (object value in dataRow.Row.ItemArray)
					{
						csvText = csvText.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}", value.ToString(), Delimiter);
					}

					csvText = csvText.Remove(csvText.Length - 1, 1);
					csvText = csvText.Append(Environment.NewLine);
				}
			}

			// add GVLs and POUs
			foreach (string value in pouAndGvlList)
			{
				// The POU and GVL text collected above is appended only for the main-menu command.
				if (isMainMenuCommand)
				{
					csvText.Insert(csvText.Length, value);
				}
			}

			progress.Finish();
			// Every line of the result ends with Environment.NewLine.
			return csvText.ToString();
		}

		/// <summary>
		/// Convenience overload that shows message boxes to the user.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
		public string Import(string csvFileName, string csvContent, int projectHandle, IEnumerable<Type> deviceBindingTypes, Guid selectedObject)
		{
			return Import(csvFileName, csvContent, projectHandle, deviceBindingTypes, selectedObject, true);
		}

		/// <summary>
		/// Imports in a fixed order. POU and GVL blocks are cut out, the rest is parsed into
		/// DataTables, non-indexed devices are created or updated, indexed bindings are added, all
		/// bindings are saved, then POUs and GVLs are imported. Returns an empty string on success,
		/// otherwise the message describing the problem. Errors raised while cutting out the blocks
		/// propagate as exceptions instead of being returned.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exception catching is appropriate here")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "TODO: Fix and remove this when possible.")]
		public string Import(string csvFileName, string csvContent, int projectHandle, IEnumerable<Type> deviceBindingTypes, Guid selectedObject, bool showUserMessages)
		{
			string messageDialog = string.Empty;
			this._projectHandle = projectHandle;
			this._isAborting = false;
			// The unmodified text is kept because ImportPOUandGVL needs the POU and GVL blocks
			// that are removed from csvContent below.
			string originalCsvContent = csvContent;

			// Removes the POU and GVL lines from the CSV
			List<string> listPouAndGvl = RemovePousAndGvl(csvContent);
			// Each block is a header line followed by its data lines, every line ending in CRLF.
			foreach (string result in listPouAndGvl)
			{
				string c = string.Empty;
				try
				{
					// Both texts lose a final CRLF before the block is searched for, so a block at
					// the very end of the file still matches.
					if (csvContent.Substring(csvContent.Length - 2, 2).Equals("\r\n"))
					{
						csvContent = csvContent.Remove(csvContent.Length - 2, 2);
					}

					if (result.Substring(result.Length - 2, 2).Equals("\r\n"))
					{
						c = result.Remove(result.Length - 2, 2);
					}

					// Removes the first ordinal occurrence of the block. When it cannot be found,
					// IndexOf returns -1, Remove throws ArgumentOutOfRangeException, and that is
					// reported as an editing error in the file.
					csvContent = csvContent.Remove(csvContent.IndexOf(c, StringComparison.Ordinal), c.Length);
				}
				catch (ArgumentOutOfRangeException e)
				{
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_IncorrectEditing), e);
				}
			}

			// Regroups the blocks so each object's header and line are followed by a generated
			// variables header and its variable lines, the form ImportPOUandGVL reads.
			listPouAndGvl = SortPOUsAndGVLs(listPouAndGvl);

			CsvFileReader reader = new CsvFileReader(ToStream(csvContent));
			CsvRow rowData = new CsvRow();

			DataTable dataTable = null;
			// This count only sets the progress total; the reader numbers lines itself.
			int totalLines = csvContent.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length;

			IMetaObjectStub objectSelected = null;

			// Import all
			string connectorSelected = string.Empty;
			string deviceSelected = string.Empty;
			bool isImportAllProject = true;
			// A selected object limits the import. For an explicit connector, the device is the
			// connector's parent and the connector name is kept; otherwise the object itself is
			// the device. Guid.Empty imports the whole file.
			if (selectedObject != Guid.Empty)
			{
				isImportAllProject = false;
				IMetaObject objectToRead = SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, selectedObject);
				var isExplicitConnector = objectToRead.Object is IExplicitConnector;
				objectSelected = SystemInstances.ObjectMgr.GetMetaObjectStub(this._projectHandle, selectedObject);
				deviceSelected = isExplicitConnector ? SystemInstances.ObjectMgr.GetMetaObjectStub(this._projectHandle, objectSelected.ParentObjectGuid).Name : objectSelected.Name;
				connectorSelected = isExplicitConnector ? objectSelected.Name : string.Empty;
			}

			IProgressCallback progress = SystemInstances.Engine.StartLengthyOperation();
			progress.Abortable = false;
			try
			{
				progress.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ReadingFile, csvFileName), totalLines, string.Empty);
				// Header lines start a new table, and the lines that follow fill it until the next
				// header.
				while (reader.ReadRow(rowData))
				{
					progress.TaskProgress(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ReadingLine, csvFileName, reader.CurrentLineNumber));

					// Lines whose cells are all empty, including blank lines, are skipped.
					bool isEmptyRowData = rowData.All(item => string.IsNullOrEmpty(item));
					if (!isEmptyRowData)
					{
						DataRow dataRow = null;
						if (rowData.Count > 0)
						{
							if (rowData.First().StartsWith(ColumnRowIdentifier, StringComparison.Ordinal))
							{
								// The table name is the first cell without its '#':
								// '#Modbus;Parent;Speed' gives a table named Modbus.
								dataTable = new DataTable(rowData.First().Substring(1, rowData.First().Length - 1));
								dataTable.Locale = CultureInfo.InvariantCulture;
								this._dataTableList.Add(dataTable);
							}
							else
							{
								if (dataTable == null)
								{
									// A data line that comes before any header cannot be assigned
									// to a table.
									throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ColumnsNotFound, reader.CurrentLineNumber, csvFileName));
								}

								dataRow = dataTable.NewRow();
								dataTable.Rows.Add(dataRow);
							}

							// The header test is repeated because the first branch only created
							// the table; the cell loop below also needs to know which kind of line
							// this is.
							bool rowIsColumn = rowData.First().StartsWith(ColumnRowIdentifier, StringComparison.Ordinal);
							if (!rowIsColumn)
							{
								if (rowData.Count > 0 && string.IsNullOrEmpty(rowData[0]))
								{
									// The first cell must name the device, and the error reports
									// DeviceNameColumnIndex as its column.
									throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_DeviceNotSpecified, reader.CurrentLineNumber, DeviceNameColumnIndex, csvFileName));
								}

								// ItemArray includes LineNumber, so a table of LineNumber plus 4
								// columns needs at least 4 cells: 3 cells gives 5 - 1 > 3 and
								// throws. Extra cells are allowed.
								if (dataRow.ItemArray.Length - 1 > rowData.Count)
								{
									throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, reader.CurrentLineNumber, csvFileName));
								}
							}

							for (int i = 0; i < rowData.Count; i++)
							{
								if (rowIsColumn)
								{
									// LineNumber is added first, which shifts every header cell
									// one column to the right.
									if (i == 0)
									{
										dataTable.Columns.Add(LineNumberColumnName, typeof(string));
									}

									// A leading '#' is removed from any header cell, and the first
									// blank header cell ends the column list.
									string columnName = rowData[i].StartsWith(ColumnRowIdentifier, StringComparison.Ordinal) ? rowData[i].Substring(1, rowData[i].Length - 1) : rowData[i];

									if (string.IsNullOrEmpty(columnName.Trim()))
									{
										break;
									}

									// All imported columns are strings; conversion to property
									// types happens later in UpdateDeviceBindingProperties.
									dataTable.Columns.Add(columnName, typeof(string));
								}
								else
								{
									if (i == 0)
									{
										// Column 0 stores the file line number that error messages
										// quote.
										dataRow[i] = reader.CurrentLineNumber;
									}

									// Cell i goes to column i + 1; cells beyond the header's
									// columns are dropped.
									if (dataRow.ItemArray.Length > i + 1)
									{
										dataRow[i + 1] = rowData[i];
									}
								}
							}
						}
					}
				}

				// The adapter knows only the binding types passed in, and tables whose name
				// matches none of them are skipped without an error.
				DeviceAdapter deviceAdapter = new DeviceAdapter();
				foreach (Type deviceType in deviceBindingTypes)
				{
					deviceAdapter.AddDeviceBindType(deviceType);
				}

				// Device names in scope for this import, duplicates removed. The sequence is lazy
				// and reads _dataTableList again each time it is enumerated.
				IEnumerable<string> objectNames = this.GetSubObject(deviceSelected, connectorSelected, isImportAllProject).Distinct();

				// The handler is attached before the compound action begins, so an abort can undo
				// that action when it is closed.
				this._undoManager = SystemInstances.ObjectMgr.GetUndoManager(this._projectHandle) as IUndoManager3;
				this._undoManager.ActionPerformed += this.OnActionPerformed;
				this._undoManager.BeginCompoundAction(ActionDescription);

				// Each table is paired with the binding type whose DeviceExportableAttribute
				// TableName equals the name of column 1, the first header cell.
				var listExportableDeviceData = this._dataTableList.Select(t => new { deviceName = t.Columns[DeviceNameColumnIndex].ColumnName, table = t }).
					Select(e => new { e.table, e.deviceName, bindingType = GetDeviceBindingType(e.deviceName, deviceAdapter.GetDeviceTypes()) }).
					Where(e => e.bindingType != null).Select(e => new { e.table, e.bindingType });

				// Non-indexed tables are imported first because they create the devices that
				// indexed bindings attach to.
				var notDevicedIndexedDataTables = listExportableDeviceData.Where(tableByBinding => !typeof(IDeviceIndexed).IsAssignableFrom(tableByBinding.bindingType)).Select(tableByBinding => tableByBinding.table);
				int notDeviceIndexedSumTableRows = notDevicedIndexedDataTables.Sum(tbl => tbl.Rows.Count);
				progress.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ImportingDevice, csvFileName), notDeviceIndexedSumTableRows, string.Empty);
				foreach (DataTable dataTblNotDevicedIndexed in notDevicedIndexedDataTables)
				{
					foreach (DataRow dataRwNotDevicedIndexed in dataTblNotDevicedIndexed.Rows)
					{
						// CreateDevice can create a row's parent first from the parent's own row
						// in any table, so the order of rows in the file does not matter for
						// parents.
						this.CreateDevice(deviceAdapter, dataRwNotDevicedIndexed, objectNames, progress, csvFileName);
					}
				}

				var deviceIndexedDataTables = listExportableDeviceData.Where(tableByBinding => typeof(IDeviceIndexed).IsAssignableFrom(tableByBinding.bindingType)).Select(tableByBinding => tableByBinding.table);
				int deviceIndexedSumTableRows = deviceIndexedDataTables.Sum(tbl => tbl.Rows.Count);
				progress.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_ImportingMapping, csvFileName), deviceIndexedSumTableRows, string.Empty);
				foreach (DataTable dataTblDeviceIndexed in deviceIndexedDataTables)
				{
					foreach (DataRow dataRwDeviceIndexed in dataTblDeviceIndexed.Rows)
					{
						// POU and GVL tables are skipped here; ImportPOUandGVL handles their
						// content.
						if (dataRwDeviceIndexed.Table.TableName != PouColumn && dataRwDeviceIndexed.Table.TableName != GvlColumn &&
							dataRwDeviceIndexed.Table.TableName != FunctionBlockColumn && dataRwDeviceIndexed.Table.TableName != FunctionColumn &&
							dataRwDeviceIndexed.Table.TableName != PouVariablesColumn && dataRwDeviceIndexed.Table.TableName != GvlVariablesColumn &&
							dataRwDeviceIndexed.Table.TableName != FunctionBlockVariablesColumn && dataRwDeviceIndexed.Table.TableName != FunctionVariablesColumn)
						{
							// objectNames.ToList() enumerates the lazy sequence again for every
							// row, so a name added inside CreateDeviceIndexed lasts only for that
							// row.
							this.CreateDeviceIndexed(deviceAdapter, dataRwDeviceIndexed, objectNames.ToList(), progress, isImportAllProject, csvFileName);
						}
					}
				}

				progress.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_FinishingImportProcess, csvFileName), 1, string.Empty);
				// All bindings collected by both loops are saved in one call.
				deviceAdapter.SaveDevices(this._deviceBindings, SaveMode.FullSave, false);

				string csvSignatureRoutines = ImportPOUandGVL(csvFileName, originalCsvContent, projectHandle, listPouAndGvl);
				if (!string.IsNullOrEmpty(csvSignatureRoutines))
				{
					// ImportPOUandGVL has already shown its error, so the message box in the catch
					// block is turned off before the error is rethrown.
					showUserMessages = false;
					throw new InvalidDataException(csvSignatureRoutines);
				}

				// When no binding was imported, the notice chosen depends on whether a device or a
				// connector was selected.
				if (this._deviceBindings != null && this._deviceBindings.Count == 0)
				{
					if (objectSelected != null && !string.IsNullOrEmpty(csvContent) && !string.IsNullOrEmpty(listPouAndGvl.ToString()))
					{
						if (string.IsNullOrEmpty(connectorSelected))
						{
							messageDialog = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImportByDevice, deviceSelected, csvFileName);
						}
						else
						{
							messageDialog = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImportByConnector, connectorSelected, deviceSelected, csvFileName);
						}
					}
					else if (string.IsNullOrEmpty(listPouAndGvl.ToString()))
					{
						messageDialog = string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImport, csvFileName);
					}
					else
					{
						showUserMessages = false;
					}

					if (showUserMessages)
					{
						VeltebexMessageBox.ShowMessage(messageDialog);
					}
				}

				// Closing the compound action without error keeps all the changes as one undo
				// step.
				this._undoManager.EndCompoundAction();
			}
			catch (Exception ex)
			{
				// _isAborting makes OnActionPerformed undo the compound action when
				// EndCompoundAction below raises the event.
				this._isAborting = true;
				messageDialog = ex.Message;
				if (showUserMessages)
				{
					VeltebexMessageBox.ShowError(messageDialog);
				}

				progress.NextTask(string.Format(CultureInfo.InvariantCulture, Strings.ProgressBar_Reverting, csvFileName), 0, string.Empty);
				if (this._undoManager != null)
				{
					// If ending the action added an undo entry with the import description, that
					// entry is removed, so the failed import leaves nothing in the undo history.
					int currentAction = this._undoManager.UndoActions.Length;
					this._undoManager.EndCompoundAction();
					if (this._undoManager.UndoActions.Length > currentAction && this._undoManager.CanUndo && this._undoManager.NextUndoAction == ActionDescription)
					{
						this._undoManager.RemoveLastAction();
					}
				}
			}
			finally
			{
				// The progress dialog is closed on every path.
				progress.Finish();
			}

			return messageDialog;
		}

		/// <summary>
		/// Removes line feeds from the first element in place and reports whether it is one of the
		/// eight POU and GVL header tags. The first element must be non-empty; callers pass arrays
		/// cleaned by RemoveEmptyPositions.
		/// </summary>
		private static bool VerifyTextLineGVLandPou(string[] line)
		{
			line[0] = line[0].Replace("\n", string.Empty);

			if (line[0][0] == '#')
			{
				if (line[0] == ("#GVL"))
				{
					return true;
				}

				if (line[0] == "#GVL_Variables")
				{
					return true;
				}

				if (line[0] == "#PROGRAM")
				{
					return true;
				}

				if (line[0] == "#PROGRAM_Variables")
				{
					return true;
				}

				if (line[0] == ("#FUNCTION_BLOCK_Variables"))
				{
					return true;
				}

				if (line[0] == ("#FUNCTION_BLOCK"))
				{
					return true;
				}

				if (line[0] == ("#FUNCTION_Variables"))
				{
					return true;
				}

				if (line[0] == ("#FUNCTION"))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Splits one line on the delimiter while honouring quotes: a;"b;c";d gives a, b;c and d,
		/// and a doubled quote inside a quoted field yields one quote. A quote opens a field only
		/// when nothing has been collected yet. After a closing quote the next character is
		/// consumed, and only a delimiter there ends the field. Empty input gives one empty
		/// element, a trailing delimiter adds a final empty element, and line breaks stay in the
		/// content.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static string[] ParseCsvRow(char delimiter, string input)
		{
			List<string> resultsArray = new List<string>();
			string urgh = string.Empty;
			bool hasQuote = false;
			StringBuilder sb = new StringBuilder();
			int input_index = -1;
			while (true)
			{
				input_index++;
				if (input_index < input.Length)
				{
					urgh = input.Substring(input_index, 1);

					// if we're starting to deal with escaping stuff...
					if (urgh == "\"")
					{
						// first char is a quote
						if (sb.Length == 0 && hasQuote == false)
						{
							hasQuote = true;
						}
						else
						{
							// nothing left, or next char is not quote
							if (input_index + 1 < input.Length)
							{
								urgh = input.Substring(++input_index, 1);
							}
							else
							{
								// set up for break
								urgh = string.Empty;
							}

							if (urgh == "\"")
							{
								sb.Append("\"");
							}
							else if (urgh.Equals(delimiter.ToString()) && hasQuote == true)
							{
								resultsArray.Add(sb.ToString());
								sb.Clear();
								hasQuote = false;
							}
						}
					}
					else if (urgh.Equals(delimiter.ToString()) && hasQuote == false)
					{
						resultsArray.Add(sb.ToString());
						sb.Clear();
					}
					else
					{
						// Actual content
						sb.Append(urgh);
					}
				}
				else
				{
					resultsArray.Add(sb.ToString());
					sb = null;
					break;
				}
			}

			return resultsArray.ToArray();
		}

		/// <summary>
		/// Creates the attribute's ExtraDataType by full name from that type's assembly. When there
		/// is no such type, or the instance does not implement IDeviceExportableExtraData,
		/// ExportableExtraParameters is used instead. The result is bound to the given object
		/// before it is returned.
		/// </summary>
		private static IDeviceExportableExtraData CreateExtraData(DeviceExportableAttribute deviceExportableAttribute, IMetaObject metaObject)
		{
			IDeviceExportableExtraData extraData = deviceExportableAttribute != null && deviceExportableAttribute.ExtraDataType != null ?
				deviceExportableAttribute.ExtraDataType.Assembly.CreateInstance(deviceExportableAttribute.ExtraDataType.FullName) as IDeviceExportableExtraData : null;

			if (extraData == null)
			{
				extraData = new ExportableExtraParameters();
			}

			extraData.SetDeviceBinding(metaObject);
			return extraData;
		}

		/// <summary>
		/// Writes the text into a memory stream and rewinds it for CsvFileReader. The writer is not
		/// disposed because that would also close the stream; StreamWriter writes UTF-8 without a
		/// byte order mark by default.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "TODO: Fix and remove this when possible.")]
		private static Stream ToStream(string input)
		{
			MemoryStream stream = new MemoryStream();
			StreamWriter writer = new StreamWriter(stream);
			writer.Write(input);
			writer.Flush();
			stream.Position = 0;
			return stream;
		}

		/// <summary>
		/// A connection fits when the parent connector has the Parent role and the child device has
		/// a Child-role connector with the same Interface.
		/// </summary>
		private static bool IsValidConnection(IConnector parentConnector, IDeviceObject childDeviceObject)
		{
			if (parentConnector.ConnectorRole == ConnectorRole.Parent)
			{
				// Look for the compatible interface
				foreach (IConnector deviceObjectConnector in childDeviceObject.Connectors)
				{
					if (deviceObjectConnector.ConnectorRole == ConnectorRole.Child && deviceObjectConnector.Interface == parentConnector.Interface)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// True when any connector of the parent device accepts the child.
		/// </summary>
		private static bool IsValidConnection(IDeviceObject parentDeviceObject, IDeviceObject childDeviceObject)
		{
			foreach (IConnector parentConnector in parentDeviceObject.Connectors)
			{
				if (IsValidConnection(parentConnector, childDeviceObject))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the first type whose DeviceExportableAttribute TableName equals tableName, or
		/// null. Every type passed must carry that attribute, because its TableName is read without
		/// a null check.
		/// </summary>
		private static Type GetDeviceBindingType(string tableName, IEnumerable<Type> deviceBindingTypes)
		{
			foreach (Type deviceBindingType in deviceBindingTypes)
			{
				DeviceExportableAttribute deviceExportableAttribute = GetDeviceExportableAttribute(deviceBindingType);
				if (deviceExportableAttribute.TableName == tableName)
				{
					return deviceBindingType;
				}
			}

			return null;
		}

		/// <summary>
		/// Asks the TypeDescriptor converter of the target type whether the value converts: '12'
		/// passes for an int property and 'abc' does not. String lists are tested as string, and
		/// null always fails.
		/// </summary>
		private static bool IsType(object input, Type targetType)
		{
			if (input != null)
			{
				if (targetType == typeof(IEnumerable<string>))
				{
					targetType = typeof(string);
				}

				return TypeDescriptor.GetConverter(targetType).IsValid(input);
			}

			return false;
		}

		/// <summary>
		/// Applies one CSV row to a binding in three passes: defaults for every property, then the
		/// row's column values, then a verifier check per column. A value that fails conversion,
		/// exceeds a list limit or is denied by the verifier throws InvalidDataException naming the
		/// file, line and column.
		/// </summary>
		private static void UpdateDeviceBindingProperties(DeviceAdapter deviceAdapter, IDeviceBinding deviceBinding, DataRow dataRow, string csvFileName)
		{
			Type deviceBindingType = deviceBinding.GetType();

			Dictionary<PropertyInfo, object> changedPropertyInfo = new Dictionary<PropertyInfo, object>();

			#region Default Values

			/* To avoid to set a property before a dependency, we use this approach
				* 1. we pause the property reload in the mapping variables to prevent the automatic set properties
				* (because the implementation considers every set of one property enough to make a change
				* in that object, but in reality we need to set two properties)
				* 2. The default behavior of the process that creates an object is missing.
				* In this case, we get all the properties, determines the correct value of this properties based on
				* the metadata attributes, and then set that values in the property. To avoid the determination of
				* the correct value of the property, before taking the values of the columns (that was already taken),
				* we set the default values.
				*/
			PropertyInfo[] properties = deviceBindingType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (PropertyInfo itemProperty in properties)
			{
				if (typeof(MappingVariable).IsAssignableFrom(itemProperty.PropertyType))
				{
					MappingVariable mappingVariable = (MappingVariable)itemProperty.GetValue(deviceBinding, null);
					mappingVariable.SuspendPropertyReload();
				}

				// Default value
				PropertyDescription property = deviceAdapter.GetPropertyDescription(deviceBindingType, itemProperty.Name);

				if (property != null)
				{
					// Defaults pass the same converter test as CSV values; a default that does not
					// convert is left unset and unrecorded. Recorded defaults are used again after
					// the column values are applied.
					bool isTypedValue = IsType(property.DefaultValue, itemProperty.PropertyType);
					if (isTypedValue)
					{
						object typedValue = TypeDescriptor.GetConverter(itemProperty.PropertyType).ConvertFrom(property.DefaultValue);
						itemProperty.SetValue(deviceBinding, typedValue, null);
						changedPropertyInfo.Add(itemProperty, typedValue);
					}
				}
			}
			#endregion

			// Columns are matched to public writable properties by exact name, so LineNumber,
			// Parent, Connector and the name column are ignored unless the binding has a public
			// property with that name.
			for (int i = 0; i < dataRow.Table.Columns.Count; i++)
			{
				DataColumn dataColumn = dataRow.Table.Columns[i];
				string propertyName = dataColumn.ColumnName;

				PropertyInfo propertyInfo = deviceBindingType.GetProperty(propertyName);
				if (propertyInfo != null && propertyInfo.CanWrite)
				{
					// If the class ignore the property to import/export
					IIgnoreProperty ignoreAttributeExists = propertyInfo.GetCustomAttributes(typeof(IIgnoreProperty), true).FirstOrDefault() as IIgnoreProperty;
					bool isIgnored = ignoreAttributeExists != null ? ignoreAttributeExists.IsIgnoreProperty : false;
					if (isIgnored == false)
					{
						object dataRowValue = dataRow[propertyName];
						Type type = propertyInfo.PropertyType;
						bool isTypedPropertyValue = IsType(dataRowValue, type);
						if (isTypedPropertyValue)
						{
							// Lists are split on commas with empty entries dropped, then each item
							// is trimmed, so 'a, b,,c' becomes a, b and c.
							if (type == typeof(IEnumerable<string>))
							{
								string[] stringSeparatorByPunctuation = (dataRowValue as string).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

								// The count is checked against MaximumElementsAttribute. A
								// property without that attribute gives 0, so it accepts only an
								// empty list; with a limit of 2, 'a, b, c' throws.
								int maximumElements = GetMaximumElements(deviceBinding.GetType(), propertyInfo.Name);
								if (stringSeparatorByPunctuation.Length > maximumElements)
								{
									string maximumElementsSet = string.Format(CultureInfo.InvariantCulture, CodeBase.Strings.MultilineTextBoxCell_MaximumElementsWarning, maximumElements);
									throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueCannotAssigned, dataRowValue.ToString(), dataRow[LineNumberColumnName], i, csvFileName, propertyName, maximumElementsSet));
								}

								for (int j = 0; j < stringSeparatorByPunctuation.Length; j++)
								{
									stringSeparatorByPunctuation[j] = stringSeparatorByPunctuation[j].Trim();
								}

								propertyInfo.SetValue(deviceBinding, stringSeparatorByPunctuation, null);
							}
							else
							{
								propertyInfo.SetValue(deviceBinding, TypeDescriptor.GetConverter(type).ConvertFrom(dataRowValue), null);
							}
						}
						else
						{
							// Because LineNumber occupies column 0, the column number i in these
							// messages equals the cell's one-based position in the file line.
							throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueNotMatch, dataRowValue.ToString(), dataRow[LineNumberColumnName], i, csvFileName, propertyName));
						}
					}
				}
			}

			// The next pass can reset attributed properties to their recorded defaults; it runs
			// after the column values because the attribute checks read the binding's current
			// state.
			ResolveObfuscatedProperties(deviceBinding, changedPropertyInfo);

			for (int i = 0; i < dataRow.Table.Columns.Count; i++)
			{
				DataColumn dataColumn = dataRow.Table.Columns[i];
				string propertyName = dataColumn.ColumnName;

				PropertyInfo propertyInfo = deviceBindingType.GetProperty(propertyName);
				if (propertyInfo != null)
				{
					object dataRowValue = dataRow[propertyName];

					// The verifier runs only after every value from the row is set, so each check
					// sees the whole row; a message with IsDeniedSave stops the import.
					Message message = deviceAdapter.Verifier(deviceBinding, propertyName);
					if (message != null && message.IsDeniedSave)
					{
						throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueCannotAssigned, dataRowValue.ToString(), dataRow[LineNumberColumnName], i, csvFileName, propertyName, message.Text));
					}
				}
			}
		}

		/// <summary>
		/// Runs at most one pass per recorded default. In each pass, every recorded property whose
		/// attribute check returns true for the binding and whose current value differs from its
		/// default is set back to that default. Setting values can change the checks, so passes
		/// stop only when one changes nothing or the limit is reached.
		/// </summary>
		private static void ResolveObfuscatedProperties(IDeviceBinding deviceBinding, Dictionary<PropertyInfo, object> defaultValues)
		{
			int count = defaultValues.Count;
			// Keeps only the recorded properties that carry the attribute, each paired with its
			// default value and its attribute instance.
			IEnumerable<Tuple<PropertyInfo, object, IObfuscatedPropertyAttribute>> filteredProperties = defaultValues.Select(pair => new { pair, pair.Key })
														.Select(e => new { e, defaultValue = e.pair.Value })
														.Select(e => new { e, obfuscate = e.e.pair.Key.GetCustomAttributes(typeof(IObfuscatedPropertyAttribute), true).Cast<IObfuscatedPropertyAttribute>().FirstOrDefault() })
														.Where(e => e.obfuscate != null)
														.Select(e => new Tuple<PropertyInfo, object, IObfuscatedPropertyAttribute>(e.e.e.pair.Key, e.e.defaultValue, e.obfuscate));
			Tuple<PropertyInfo, object, IObfuscatedPropertyAttribute>[] prioritizedProperties = filteredProperties.ToArray();

			for (int i = 0; i < count; i++)
			{
				bool changed = false;

				// Determina si ha algún ofuscado que se esté encargando de que coincida con lo indicado en el plugin csv (no por valor por defecto).
				IEnumerable<Tuple<PropertyInfo, object, IObfuscatedPropertyAttribute>> preserveProperties = prioritizedProperties
																													.Where(property => property.Item3.IsObfuscated(deviceBinding))
																													.Where(property => property.Item1.GetValue(deviceBinding, null).Equals(property.Item2) == false);

				foreach (Tuple<PropertyInfo, object, IObfuscatedPropertyAttribute> preserveProperty in preserveProperties)
				{
					changed = true;
					preserveProperty.Item1.SetValue(deviceBinding, preserveProperty.Item2, null);
				}

				if (!changed)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Reads MaximumElementsAttribute through TypeDescriptor, returning 0 when the property or
		/// the attribute is absent.
		/// </summary>
		private static int GetMaximumElements(Type deviceBindingType, string propertyName)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(deviceBindingType)[propertyName];

			if (property != null)
			{
				Attribute att = property.Attributes[typeof(MaximumElementsAttribute)];

				if (att != null)
				{
					MaximumElementsAttribute maximumElement = att as MaximumElementsAttribute;
					return maximumElement.MaximumElements;
				}
			}

			return 0;
		}

		/// <summary>
		/// Wraps text in quotes without escaping, so abc becomes "abc".
		/// </summary>
		private static string GetTextWithDoubleQuote(string text)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}{1}{0}", OneDoubleQuote, text);
		}

		/// <summary>
		/// RestrictedImport tables only update existing devices; CreateDevice neither creates a
		/// device nor checks its placement for them.
		/// </summary>
		private static bool HasImportRestrictions(Type deviceBindType)
		{
			DeviceExportableAttribute attribute = GetDeviceExportableAttribute(deviceBindType);
			return attribute != null && attribute.RestrictedImport;
		}

		/// <summary>
		/// True when any binding type the exportable adapter offers for this object carries
		/// DeviceExportableAttribute.
		/// </summary>
		private static bool HasDeviceExportableAttribute(int projectHandle, Guid objectGuid)
		{
			IEnumerable<Type> types = ExportableDeviceAdapter.Instance.GetDeviceTypes(projectHandle, objectGuid);
			foreach (Type type in types)
			{
				bool isDeviceExportable = GetDeviceExportableAttribute(type) != null;
				if (isDeviceExportable)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Inherited attributes are included; a null type, or a type without the attribute, gives
		/// null.
		/// </summary>
		private static DeviceExportableAttribute GetDeviceExportableAttribute(Type deviceBindType)
		{
			if (deviceBindType != null)
			{
				object deviceExportableAttributeObject = deviceBindType.GetCustomAttributes(typeof(DeviceExportableAttribute), true).FirstOrDefault();
				DeviceExportableAttribute attribute = deviceExportableAttributeObject as DeviceExportableAttribute;

				return attribute;
			}

			return null;
		}

		/// <summary>
		/// Checks every adapter that is an IVarAdapter: adding one device must not exceed
		/// MaxDevices, so 4 modules with a maximum of 4 fails because 5 &gt; 4. maxNumberDevices
		/// reports the limit of the last adapter examined, or 0 when there is none, and a connector
		/// without such adapters accepts the device.
		/// </summary>
		private static bool CanAddDevice(IConnector connector, out int maxNumberDevices)
		{
			maxNumberDevices = 0;

			foreach (object adapter in connector.Adapters)
			{
				IVarAdapter varAdapter = adapter as IVarAdapter;
				if (varAdapter != null)
				{
					int childrenCount = varAdapter.ModulesCount;
					maxNumberDevices = varAdapter.MaxDevices;

					if (childrenCount + 1 > maxNumberDevices)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Rebuilds the blocks so each POU or GVL forms one group: object header, object line, a
		/// generated variables header, then the variable lines whose first field equals the
		/// object's name after its last backslash. The generated header is the object tag plus
		/// sortParams, so #GVL gives
		/// '#GVL_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;'. Groups
		/// are separated by the literal marker /r/n in the assembled text and split apart at the
		/// end.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static List<string> SortPOUsAndGVLs(List<string> listText)
		{
			// em = endMark
			string sortParams = "_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;";

			List<string> listDelayVariable = new List<string>();
			List<string> listOfPousAndGvls = new List<string>();
			List<string> listOfVariables = new List<string>();

			string referenceVariable = string.Empty;
			string status = string.Empty;

			foreach (string textInfo in listText)
			{
				// SignatureRoutines normalises the text before it is split into single lines.
				string codeText = SignatureRoutines.GetCorrectCodeAndAttributes(textInfo);
				string[] multiTexts = codeText.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

				foreach (string item in multiTexts)
				{
					listDelayVariable.Add(item);
				}
			}

			foreach (string text in listDelayVariable)
			{
				string[] line = CommonRoutines.ParseCsvRow(Delimiter[0], text);
				line = RemoveEmptyPositions(line);

				// A header line ends the current section. Every line must have a non-empty first
				// field, or the [0][0] index throws.
				if (line[0][0] == '#')
				{
					status = string.Empty;
				}

				// Object lines are stored right after a copy of their header, so every object
				// later starts its own group.
				if (status.Equals("Object"))
				{
					listOfPousAndGvls.Add(referenceVariable);
					listOfPousAndGvls.Add(text);
				}
				else if (status.Equals("Variable"))
				{
					listOfVariables.Add(text);
				}

				if (line[0][0] == '#')
				{
					string textLine = line[0];

					// Object headers open an object section. Variable headers are stored and open
					// a variable section that collects the lines that follow.
					if (textLine == ("#GVL") || textLine == ("#PROGRAM")
						|| textLine == ("#FUNCTION") || textLine == ("#FUNCTION_BLOCK"))
					{
						referenceVariable = text;
						status = "Object";
					}
					else if (textLine == ("#GVL_Variables") || textLine == ("#PROGRAM_Variables") || textLine == ("#FUNCTION_BLOCK_Variables") || textLine == ("#FUNCTION_Variables"))
					{
						referenceVariable = text;
						listOfVariables.Add(referenceVariable);
						status = "Variable";
					}
				}
			}

			string pousAndGvlSorted = string.Empty;
			bool isEnableEm = false;
			string referencePouOrGvl = string.Empty;
			string referenceLastPouOrGvl = string.Empty;

			foreach (string pouOrGvl in listOfPousAndGvls)
			{
				// Data line: its name is the last backslash segment of the first field, so
				// '\F1\Gvl1' matches variable lines listed under Gvl1.
				if (pouOrGvl[0] != '#')
				{
					string[] line = CommonRoutines.ParseCsvRow(Delimiter[0], pouOrGvl);
					string namePouOrGvl = line[0];
					string[] count = namePouOrGvl.Split('\\');
					string namePouOrGvlTest = count[count.Length - 1];

					pousAndGvlSorted += pouOrGvl + "\r\n";
					isEnableEm = false;

					for (int i = 0; i < listOfVariables.Count; i++)
					{
						if (listOfVariables[i][0] != '#')
						{
							string[] lineTest = CommonRoutines.ParseCsvRow(Delimiter[0], listOfVariables[i]);
							string namePouOrGvlTestVariable = lineTest[0];
							if (namePouOrGvlTest == namePouOrGvlTestVariable)
							{
								// The generated variables header is written before the first
								// matching variable, and again only when this object's name
								// differs from the previous one's.
								if ((namePouOrGvlTest != referenceLastPouOrGvl) || string.IsNullOrEmpty(referenceLastPouOrGvl))
								{
									pousAndGvlSorted = pousAndGvlSorted + referencePouOrGvl + sortParams + "\r\n";
								}

								pousAndGvlSorted = pousAndGvlSorted + listOfVariables[i] + "\r\n";
								isEnableEm = true;
								referenceLastPouOrGvl = namePouOrGvlTest;
							}
						}
					}

					// Objects without variables still get the variables header.
					if (isEnableEm == false)
					{
						pousAndGvlSorted = pousAndGvlSorted + referencePouOrGvl + sortParams + "\r\n";
					}
				}
				else
				{
					// A header starts a new group: the marker is written before it, and its tag is
					// kept for the variables header of the object that follows.
					referencePouOrGvl = CommonRoutines.ParseCsvRow(Delimiter[0], pouOrGvl)[0];
					pousAndGvlSorted = pousAndGvlSorted + "/r/n" + pouOrGvl + "\r\n";
				}
			}

			// Splitting on the marker discards the empty text before the first group.
			string[] sortedPousAndGvl = pousAndGvlSorted.Split(new string[] { "/r/n" }, StringSplitOptions.RemoveEmptyEntries);
			return sortedPousAndGvl.ToList();
		}

		/// <summary>
		/// Splits the file into blocks: each header line starts a block, the data lines after it
		/// are appended, and every line ends in CRLF. Lines whose first field is empty are skipped,
		/// and a data line before any header throws ArgumentOutOfRangeException. Only blocks whose
		/// first non-empty field is a POU or GVL tag are returned.
		/// </summary>
		private static List<string> RemovePousAndGvl(string csvContent)
		{
			List<string> splitedText = new List<string>(csvContent.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
			List<string> getLineText = new List<string>(splitedText.Count);

			foreach (string line in splitedText)
			{
				string[] t1 = CommonRoutines.ParseCsvRow(Delimiter[0], line);

				if (t1 != null && t1[0].Length > 0)
				{
					// Every header starts a new block whatever its tag; the filter below keeps
					// only the POU and GVL ones.
					if (t1[0][0] == '#')
					{
						string t2 = t1[0];
						if (t2 == ("#GVL"))
						{
							getLineText.Add(line + "\r\n");
						}
						else if (t2 == "#GVL_Variables")
						{
							getLineText.Add(line + "\r\n");
						}
						else if (t2 == "#PROGRAM")
						{
							getLineText.Add(line + "\r\n");
						}
						else if (t2 == "#PROGRAM_Variables")
						{
							getLineText.Add(line + "\r\n");
						}
						else if (t2 == ("#FUNCTION_BLOCK_Variables"))
						{
							getLineText.Add(line + "\r\n");
						}
						else if (t2 == ("#FUNCTION_BLOCK"))
						{
							getLineText.Add(line + "\r\n");
						}
						else if (t2 == ("#FUNCTION_Variables"))
						{
							getLineText.Add(line + "\r\n");
						}
						else if (t2 == ("#FUNCTION"))
						{
							getLineText.Add(line + "\r\n");
						}
						else
						{
							getLineText.Add(line + "\r\n");
						}
					}
					else
					{
						getLineText[getLineText.Count - 1] += line + "\r\n";
					}
				}
			}

			List<string> getPouAndGlvText = new List<string>();

			foreach (string text in getLineText.ToList())
			{
				// The whole block is parsed across its line breaks, so its first non-empty field
				// is the header tag.
				string[] pouOrGvlText = CommonRoutines.ParseCsvRow(Delimiter[0], text);
				pouOrGvlText = RemoveEmptyPositions(pouOrGvlText);

				if (VerifyTextLineGVLandPou(pouOrGvlText))
				{
					getPouAndGlvText.Add(text);
				}
			}

			return getPouAndGlvText;
		}

		/// <summary>
		/// Returns the folder part of an object path: every segment before the last, each followed
		/// by a backslash. The path is the non-empty field at index 2 for #GVL, 4 for #FUNCTION and
		/// 3 otherwise. '\F1\F2\Obj' gives '\F1\F2\', and a bare name gives an empty string. Line
		/// breaks are removed from the caller's array in place.
		/// </summary>
		private static string GetFolderInCSV(string type, string[] line)
		{
			string text = string.Empty;
			string[] directory;

			for (int i = 0; i < line.Length; i++)
			{
				line[i] = line[i].Replace("\n", string.Empty);
				line[i] = line[i].Replace("\r", string.Empty);
			}

			if (type == "#GVL")
			{
				string[] ingv = line[2].Split('\\');
				directory = ingv;
			}
			else if (type == "#FUNCTION")
			{
				string[] inpou = line[4].Split('\\');
				directory = inpou;
			}
			else
			{
				string[] inpou = line[3].Split('\\');
				directory = inpou;
			}

			for (int j = 0; j < directory.Length - 1; j++)
			{
				text += directory[j] + "\\";
			}

			return text;
		}

		/// <summary>
		/// Returns the object path field from the same positions as GetFolderInCSV; for POU types
		/// it takes the first non-empty field from that position onward. Callers remove the folder
		/// part with Replace to get the bare name.
		/// </summary>
		private static string GetPouAndGvlName(string type, string[] line)
		{
			string text = string.Empty;

			for (int i = 0; i < line.Length; i++)
			{
				line[i] = line[i].Replace("\n", string.Empty);
				line[i] = line[i].Replace("\r", string.Empty);
			}

			if (type == "#GVL")
			{
				text = line[2];
			}
			else if (type == "#FUNCTION")
			{
				for (int k = 4; k < line.Length; k++)
				{
					if (!string.IsNullOrEmpty(line[k]))
					{
						text = line[k];
						break;
					}
				}
			}
			else
			{
				for (int j = 3; j < line.Length; j++)
				{
					if (!string.IsNullOrEmpty(line[j]))
					{
						text = line[j];
						break;
					}
				}
			}

			return text;
		}

		/// <summary>
		/// Puts a leading backslash on CSV folder paths, drops empty entries and duplicates, then
		/// keeps only paths that are not a prefix of another. 'F1\', 'F1\F2\', 'F1\' become '\F1\'
		/// and '\F1\F2\', and then only '\F1\F2\' remains, since creating the deepest path also
		/// creates its parents.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static List<string> OrganizeFoldersOfCSV(List<string> csvPouAndGvl)
		{
			List<string> orgFolderResult = new List<string>();
			foreach (string foldersCsv in csvPouAndGvl)
			{
				if (!string.IsNullOrEmpty(foldersCsv))
				{
					if (orgFolderResult.Count == 0)
					{
						if (!foldersCsv.Substring(0, 1).Equals("\\"))
						{
							orgFolderResult.Add("\\" + foldersCsv);
						}
						else
						{
							orgFolderResult.Add(foldersCsv);
						}
					}
					else
					{
						for (int j = 0; j < orgFolderResult.Count; j++)
						{
							if (!string.IsNullOrEmpty(foldersCsv))
							{
								if (orgFolderResult[j].Equals(foldersCsv) || (!foldersCsv.Substring(0, 1).Equals("\\") && orgFolderResult[j].Equals("\\" + foldersCsv)))
								{
									break;
								}
								else if (j == (orgFolderResult.Count - 1))
								{
									if (!foldersCsv.Substring(0, 1).Equals("\\"))
									{
										orgFolderResult.Add("\\" + foldersCsv);
									}
									else
									{
										orgFolderResult.Add(foldersCsv);
									}
								}
							}
						}
					}
				}
			}

			// A path counts as a conflict when another path begins with it.
			List<string> conflictFolder = new List<string>();
			foreach (string folder in orgFolderResult)
			{
				foreach (string folder2 in orgFolderResult)
				{
					if (!folder.Equals(folder2))
					{
						if (folder2.IndexOf(folder, StringComparison.Ordinal) == 0)
						{
							conflictFolder.Add(folder);
							break;
						}
					}
				}
			}

			// isAddFolder is reset after each non-matching conflict path, so only an exact match
			// with a conflict path excludes the folder.
			List<string> separeFolder = new List<string>();
			bool isAddFolder = false;
			foreach (string main in orgFolderResult)
			{
				foreach (string conf in conflictFolder)
				{
					if (main.Equals(conf))
					{
						isAddFolder = true;
						break;
					}

					isAddFolder = false;
				}

				if (!isAddFolder)
				{
					separeFolder.Add(main);
				}
			}

			return separeFolder;
		}

		/// <summary>
		/// Compares each CSV folder path with the project's leaf-folder paths, case-insensitively,
		/// and returns entries 'pathToCreate;existingPath' for CreateFolders, whose second part
		/// names an existing folder to start from. With no project folders, the first path gets an
		/// entry whose existing part is a single space, and each later path is compared recursively
		/// against the entries built so far.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static List<string> GetNecessaryFolders(List<string> foldersOfCsv, List<string> foldersOfProject)
		{
			List<string> fullFolders = new List<string>();

			if (foldersOfProject.Count == 0)
			{
				foreach (string folders in foldersOfCsv)
				{
					if (fullFolders.Count == 0)
					{
						fullFolders.Add(folders + "\\; ");
					}
					else
					{
						List<string> list = new List<string>();
						list.Add(folders);
						fullFolders.AddRange(GetNecessaryFolders(list, fullFolders));
					}
				}

				return fullFolders;
			}

			foreach (string item in foldersOfCsv)
			{
				// A CSV path such as '\F1\F2\' becomes the segments '\F1' and '\F2'.
				string[] subFolders = item.Split('\\');
				List<string> listSubFolders = new List<string>();

				foreach (string text in subFolders.ToList())
				{
					if (!string.IsNullOrEmpty(text))
					{
						listSubFolders.Add("\\" + text);
					}
				}

				bool setBreak = false;
				for (int j = 0; j < foldersOfProject.Count; j++)
				{
					if (setBreak)
					{
						break;
					}

					string addList = string.Empty;

					// Segments are matched from the front against the project path. addList
					// collects the matched prefix, and the first unmatched segment after a match
					// produces an entry for that segment under the prefix.
					foreach (string text in listSubFolders)
					{
						if (foldersOfProject[j].ToUpper(CultureInfo.InvariantCulture).Equals(text.ToUpper(CultureInfo.InvariantCulture) + "\\"))
						{
							addList = addList + text + string.Empty;
						}
						else if (foldersOfProject[j].ToUpper(CultureInfo.InvariantCulture).IndexOf(text.ToUpper(CultureInfo.InvariantCulture), StringComparison.Ordinal) == 0 && string.IsNullOrEmpty(addList))
						{
							addList = addList + text + string.Empty;
						}
						else if (!string.IsNullOrEmpty(addList) && (foldersOfProject[j].ToUpper(CultureInfo.InvariantCulture).IndexOf(addList.ToUpper(CultureInfo.InvariantCulture) + text.ToUpper(CultureInfo.InvariantCulture) + "\\", StringComparison.Ordinal) == 0))
						{
							addList = addList + text + string.Empty;
							if (!listSubFolders[listSubFolders.Count - 1].ToUpper(CultureInfo.InvariantCulture).Equals(text.ToUpper(CultureInfo.InvariantCulture)) || foldersOfProject[j].ToUpper(CultureInfo.InvariantCulture).IndexOf(addList.ToUpper(CultureInfo.InvariantCulture) + "\\", StringComparison.Ordinal) == -1)
							{
								continue;
							}

							setBreak = true;
							break;
						}
						else if (!string.IsNullOrEmpty(addList))
						{
							fullFolders.Add(text + "\\;" + addList);
							addList = text;
							setBreak = true;
						}
						else if (j == foldersOfProject.Count - 1)
						{
							for (int maxLength = 0; maxLength < foldersOfProject.Count; maxLength++)
							{
								if (item.ToUpper(CultureInfo.InvariantCulture).Equals(foldersOfProject[maxLength].ToUpper(CultureInfo.InvariantCulture)))
								{
									setBreak = false;
									break;
								}

								setBreak = true;
							}

							if (setBreak)
							{
								if (fullFolders.Count == 0)
								{
									fullFolders.Add(item + ";" + addList);
								}
								else
								{
									List<string> list = new List<string>();
									list.Add(item);
									fullFolders.AddRange(GetNecessaryFolders(list, fullFolders));
									break;
								}
							}
						}
					}
				}
			}

			return fullFolders;
		}

		/// <summary>
		/// Creates the folders described by each 'path;existingPath' entry. The starting parent is
		/// the active application, or the existing folder found for existingPath. Each segment of
		/// path is then reused when an object of that name, compared case-insensitively, already
		/// sits at the folder path built so far; otherwise FolderHelper creates it under the
		/// current parent. folderProject holds the path built so far and is reset unless this
		/// entry's existing part continues the previous entry's path.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static void CreateFolders(List<string> createFoldersList, int projectHandle)
		{
			string folderProject = string.Empty;
			string referenceFolder = string.Empty;

			foreach (string folder in createFoldersList)
			{
				IProjectStructure structurev = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(projectHandle);
				// New folders default to the active application of the primary project as their
				// parent.
				Guid applicationGuid = SystemInstances.OnlineMgr.GetApplication(SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication).ApplicationGuid;
				string subFolders = folder.Split(new[] { ';' })[1];

				if (!(referenceFolder.ToUpper(CultureInfo.InvariantCulture).Equals((subFolders + "\\").ToUpper(CultureInfo.InvariantCulture))))
				{
					folderProject = string.Empty;
				}

				string[] listFolderParents = folder.Split(new[] { ';' })[0].Split(new[] { '\\' });
				listFolderParents = RemoveEmptyPositions(listFolderParents);
				referenceFolder = folder.Split(new[] { ';' })[0];

				if (!string.IsNullOrEmpty(subFolders))
				{
					string[] getSubFoldersName = subFolders.Split(new[] { '\\' });
					int subName = getSubFoldersName.Length - 1;

					foreach (Guid guid2 in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
					{
						IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guid2);
						// Looks for an object named like the last segment of existingPath whose
						// own folder path equals the path so far plus existingPath; it becomes the
						// parent and the path is extended.
						if (metaObjectStub.Name.ToUpper(CultureInfo.InvariantCulture) == getSubFoldersName[subName].ToUpper(CultureInfo.InvariantCulture))
						{
							IPSNode subNode = structurev.FindNode(metaObjectStub.ObjectGuid, true);
							string getNodeFolders = CommonRoutines.GetFolderOfPOUandGvl(subNode, projectHandle, string.Empty) + "\\" + subNode + "\\";
							if ((folderProject + subFolders + "\\").ToUpper(CultureInfo.InvariantCulture).Equals(getNodeFolders.ToUpper(CultureInfo.InvariantCulture)))
							{
								applicationGuid = metaObjectStub.ObjectGuid;
								folderProject += subFolders;
								break;
							}
						}
					}
				}

				int countTemp = 0;

				while (listFolderParents.Length > countTemp)
				{
					bool objectExist = false;
					foreach (Guid guid3 in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
					{
						IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guid3);
						if (metaObjectStub.Name.ToUpper(CultureInfo.InvariantCulture) == listFolderParents[countTemp].ToUpper(CultureInfo.InvariantCulture))
						{
							IPSNode structureNode = structurev.FindNode(metaObjectStub.ObjectGuid, true);
							string getNodeFolders = CommonRoutines.GetFolderOfPOUandGvl(structureNode, projectHandle, string.Empty);
							if (getNodeFolders.ToUpper(CultureInfo.InvariantCulture) == folderProject.ToUpper(CultureInfo.InvariantCulture))
							{
								objectExist = true;
								applicationGuid = metaObjectStub.ObjectGuid;
								folderProject += "\\" + listFolderParents[countTemp];
								break;
							}
						}
					}

					// The created folder becomes the parent for the next segment.
					if (!objectExist)
					{
						IPSNode folderCreated = FolderHelper.CreateFolder(projectHandle, applicationGuid, listFolderParents[countTemp]);
						applicationGuid = folderCreated.ObjectGuid;
						countTemp++;
					}
					else
					{
						countTemp++;
					}
				}
			}
		}

		/// <summary>
		/// Returns the paths, in '\F1\F2\' form, of folders that contain no subfolder, empty
		/// folders included.
		/// </summary>
		private static List<string> GetFoldersInProject(List<IMetaObjectStub> selectedFolders, int projectHandle)
		{
			List<string> folders = new List<string>();

			foreach (IMetaObjectStub folder in selectedFolders)
			{
				IProjectStructure structure = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(projectHandle);
				IPSNode nodeFolder = structure.FindNode(folder.ObjectGuid, true);
				string newFolder = string.Empty;
				string subFolder = GetFolderOfPOUandGvl(nodeFolder, projectHandle, newFolder) + "\\" + nodeFolder + "\\";

				bool flagTryFix = true;
				// Any child of type FolderObject excludes the folder; other children do not.
				if (nodeFolder.GetNodes().Length != 0)
				{
					for (int i = 0; i < nodeFolder.GetNodes().Length; i++)
					{
						if (nodeFolder.GetNodes()[i].ObjectType.Name == "FolderObject")
						{
							flagTryFix = true;
							break;
						}
						flagTryFix = false;
					}
				}
				else
				{
					flagTryFix = false;
				}

				if (!flagTryFix)
				{
					folders.Add(subFolder);
				}
			}

			return folders;
		}

		/// <summary>
		/// Imports POU and GVL blocks in five steps: collect project objects and folders, create
		/// the folders named in the CSV, match blocks to objects by name and create absent ones,
		/// move objects into their CSV folders, and load each object's code with
		/// SignatureRoutines.Import. An InvalidDataException from any step is shown to the user and
		/// its message returned; an empty string means success.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static string ImportPOUandGVL(string csvFileName, string csvContent, int projectHandle, List<string> csvPouAndGvl)
		{
			string csvSignatureRoutines = string.Empty;
			string msgToThrow = string.Empty;

			// The full text is normalised the same way as the blocks, so the line comparisons
			// below use the same form.
			csvContent = SignatureRoutines.GetCorrectCodeAndAttributes(csvContent);

			try // Catch the exception type (invalid data)
			{
				/// 1. recuperar lista de todos os POUs e GVLs do projeto
				List<IMetaObjectStub> objectList = new List<IMetaObjectStub>();

				IProjectStructure structureProject = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(projectHandle);

				List<IMetaObjectStub> selectFolders = new List<IMetaObjectStub>();
				foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
				{
					IMetaObjectStub foundmetaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
					if (foundmetaObjectStub.ObjectType.Name == "POUObject" || foundmetaObjectStub.ObjectType.Name == "GVLObject")
					{
						objectList.Add(foundmetaObjectStub);
					}
					else if (foundmetaObjectStub.ObjectType.Name == "FolderObject")
					{
						selectFolders.Add(foundmetaObjectStub);
					}
				}

				/// 2.Try to create folders that have in the CSV and don't have for import
				/// Create a list of these folder. The order is important.
				List<string> parentFoldersInCsv = new List<string>();
				List<string> folderOfCsv = new List<string>();
				foreach (string lineCsv in csvPouAndGvl)
				{
					string[] allLineCSV = CommonRoutines.ParseCsvRow(Delimiter[0], lineCsv);
					allLineCSV = RemoveEmptyPositions(allLineCSV);

					string type = allLineCSV[0];
					string folderInCSV = GetFolderInCSV(type, allLineCSV);
					parentFoldersInCsv.Add(folderInCSV);
				}

				// Project leaf folders and the deepest CSV paths are compared to decide which
				// folders still need to be created.
				List<string> folderInProject = GetFoldersInProject(selectFolders, projectHandle);
				List<string> foldersSeparated = OrganizeFoldersOfCSV(parentFoldersInCsv);

				folderOfCsv = GetNecessaryFolders(foldersSeparated, folderInProject);

				CreateFolders(folderOfCsv, projectHandle);

				/// 3.Carregar o código dos programas no CSV
				List<IMetaObjectStub> allObjects = new List<IMetaObjectStub>();
				List<string> objNotContains = new List<string>();

				// Search for the POU or GVL that are on the CSV.
				foreach (string lineCsv in csvPouAndGvl)
				{
					string[] allLineCSV = CommonRoutines.ParseCsvRow(Delimiter[0], lineCsv);
					allLineCSV = RemoveEmptyPositions(allLineCSV);

					string type = allLineCSV[0];
					string folderInCSV = GetFolderInCSV(type, allLineCSV);

					string objectName = string.Empty;
					if (!string.IsNullOrEmpty(folderInCSV))
					{
						objectName = GetPouAndGvlName(type, allLineCSV).Replace(folderInCSV, string.Empty);
					}
					else
					{
						objectName = GetPouAndGvlName(type, allLineCSV);
					}

					foreach (IMetaObjectStub item in objectList)
					{
						// Objects match by name, case-insensitively, and each is counted once.
						// Only objects whose option lacks ModificationAllowed and that are not
						// PidRetainGVL are imported; for others the block goes into
						// objNotContains, so it is neither created nor imported.
						if (item.Name.ToUpper(CultureInfo.InvariantCulture) == objectName.ToUpper(CultureInfo.InvariantCulture) && allObjects.IndexOf(item) < 0)
						{
							IPreventObjectModification prevent = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
							ModificationOption prevObjectModification = prevent.GetModificationOption(projectHandle, item.ObjectGuid);
							if (!prevObjectModification.HasFlag(ModificationOption.ModificationAllowed) && !CommonRoutines.IsPidRetainGVL(item))
							{
								allObjects.Add(item);
							}
							else
							{
								objNotContains.Add(lineCsv);
							}
						}
					}
				}

				/// Search for the objects that don't exist in the project
				/// Create these objects
				List<string> objNotCreates = new List<string>();
				// Creation is considered only when there are more blocks than matched objects.
				if (csvPouAndGvl.Count > allObjects.Count)
				{
					foreach (string lineCsv in csvPouAndGvl)
					{
						if (!objNotContains.Contains(lineCsv))
						{
							string[] allLineCSV = CommonRoutines.ParseCsvRow(Delimiter[0], lineCsv);
							allLineCSV = RemoveEmptyPositions(allLineCSV);

							string type = allLineCSV[0];
							string folderInCSV = GetFolderInCSV(type, allLineCSV);

							string objectName = string.Empty;

							int line = 0;
							string[] allTextCsv = csvContent.Split('\r');
							string[] splitLineCsv = lineCsv.Split('\r');

							// Finds the file line equal to the block's first data line and keeps
							// its one-based number for messages; when the line appears more than
							// once, the last match wins.
							for (int count = 0; count < allTextCsv.Length; count++)
							{
								allTextCsv[count] = allTextCsv[count].Replace("\n", string.Empty);
								splitLineCsv[1] = splitLineCsv[1].Replace("\n", string.Empty);
								if (allTextCsv[count] == splitLineCsv[1])
								{
									line = count + 1;
								}
							}

							Guid parentGuid = Guid.Empty;
							if (!string.IsNullOrEmpty(folderInCSV))
							{
								objectName = GetPouAndGvlName(type, allLineCSV).Replace(folderInCSV, string.Empty);
							}
							else
							{
								objectName = GetPouAndGvlName(type, allLineCSV);
							}

							if (!string.IsNullOrEmpty(folderInCSV) && !folderInCSV.Substring(0, 1).Equals("\\"))
							{
								folderInCSV = "\\" + folderInCSV;
							}

							string newName = string.Empty;
							// With no matched objects at all, each block that is not excluded is
							// queued for creation once.
							if (allObjects.Count == 0)
							{
								foreach (string lines in csvPouAndGvl)
								{
									objNotCreates.Add(objectName + ";" + type + ";" + folderInCSV + ";" + line);
									break;
								}

								continue;
							}

							// Otherwise a block is queued only when no matched object has its
							// name.
							foreach (IMetaObjectStub name in allObjects)
							{
								if (name.Name.ToUpper(CultureInfo.InvariantCulture) == objectName.ToUpper(CultureInfo.InvariantCulture))
								{
									newName = string.Empty;
									break;
								}

								newName = objectName;
							}

							if (!string.IsNullOrEmpty(newName))
							{
								objNotCreates.Add(newName + ";" + type + ";" + folderInCSV + ";" + line);
							}
						}
					}
				}

				foreach (string objNotCreate in objNotCreates)
				{
					// Entries are 'name;type;folder;line'. An empty folder is dropped by
					// RemoveEmptyPositions, leaving three fields with the line number at index 2.
					string[] allLineCSV = CommonRoutines.ParseCsvRow(Delimiter[0], objNotCreate);
					allLineCSV = RemoveEmptyPositions(allLineCSV);

					string objectName = allLineCSV[0];
					string type = allLineCSV[1];
					string folder = allLineCSV.Length == 3 ? string.Empty : allLineCSV[2];
					string intCsv = allLineCSV.Length == 3 ? allLineCSV[2] : allLineCSV[3];

					IMetaObjectStub newObject = null;
					Guid applicationGuidSelect = SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle).ActiveApplication;

					string[] guidCreate = new string[1];
					guidCreate[0] = type;

					// An unknown tag stops creation of the remaining entries; its line is reported
					// after the code import unless that step returns an error first.
					if (!VerifyTextLineGVLandPou(guidCreate) && string.IsNullOrEmpty(msgToThrow))
					{
						msgToThrow = intCsv;
						break;
					}

					// Every tag except #GVL creates a POU. Both kinds go under the active
					// application and are moved to their folder in the next step.
					if (type != "#GVL")
					{
						IPOUObject newPou = AddPou(objectName, applicationGuidSelect, projectHandle, csvFileName, intCsv);
						newObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, ((IObject)newPou).MetaObject.ObjectGuid);
					}
					else
					{
						IGVLObject gvl = AddGVL(objectName, applicationGuidSelect, projectHandle, csvFileName, intCsv);
						newObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, ((IObject)gvl).MetaObject.ObjectGuid);
					}

					allObjects.Add(newObject);
				}

				/// 4.Coloca o objeto em uma determinada pasta caso este alterar de lugar.
				/// Move for the folder, in the right place, of the objects that are in the noerrata the folder
				/// Verifies each object of the CSV
				foreach (string line in csvPouAndGvl)
				{
					string[] allLineCSV = CommonRoutines.ParseCsvRow(Delimiter[0], line);
					allLineCSV = RemoveEmptyPositions(allLineCSV);

					string type = allLineCSV[0];
					string folderInCSV = GetFolderInCSV(type, allLineCSV);

					string objectName = string.Empty;
					Guid parentGuid = Guid.Empty;
					if (!string.IsNullOrEmpty(folderInCSV))
					{
						objectName = GetPouAndGvlName(type, allLineCSV).Replace(folderInCSV, string.Empty);
						if (!string.IsNullOrEmpty(folderInCSV) && !folderInCSV.Substring(0, 1).Equals("\\"))
						{
							folderInCSV = "\\" + folderInCSV;
						}

						parentGuid = CommonRoutines.GetFolderOfObject(folderInCSV, projectHandle);
					}
					else
					{
						parentGuid = SystemInstances.OnlineMgr.GetApplication(SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication).ApplicationGuid;
						objectName = GetPouAndGvlName(type, allLineCSV);
					}

					if (!string.IsNullOrEmpty(folderInCSV) && !folderInCSV.Substring(0, 1).Equals("\\"))
					{
						folderInCSV = "\\" + folderInCSV;
					}

					// An object named NonSkippedPrg is never moved.
					if (objectName != "NonSkippedPrg")
					{
						foreach (IMetaObjectStub stub in allObjects)
						{
							IPSNode nodeMetaObjectStub = structureProject.FindNode(stub.ObjectGuid, true);
							Guid parentList = nodeMetaObjectStub.ParentNode != null ? nodeMetaObjectStub.ParentNode.ObjectGuid : Guid.Empty;
							// The name match here is case-sensitive. An object whose parent
							// differs from the CSV folder, or from the application for root
							// entries, is moved to the end of the target.
							if (stub.Name.Equals(objectName) && parentGuid != parentList)
							{
								IPSNode folderDestination = structureProject.FindNode(parentGuid, true);
								nodeMetaObjectStub.Move(folderDestination, -1);
							}
						}
					}
				}

				/// 5. Importa o código dos objetos
				/// Import each POU and GVL
				foreach (IMetaObjectStub objectStub in allObjects)
				{
					if (!string.IsNullOrEmpty(csvSignatureRoutines))
					{
						break;
					}

					foreach (string line in csvPouAndGvl)
					{
						if (!string.IsNullOrEmpty(csvSignatureRoutines))
						{
							break;
						}

						string[] allLineCSV = CommonRoutines.ParseCsvRow(Delimiter[0], line);
						allLineCSV = RemoveEmptyPositions(allLineCSV);

						string type = allLineCSV[0];
						string folderInCSV = GetFolderInCSV(type, allLineCSV);

						string objectName = string.Empty;
						if (!string.IsNullOrEmpty(folderInCSV))
						{
							objectName = GetPouAndGvlName(type, allLineCSV).Replace(folderInCSV, string.Empty);
						}
						else
						{
							objectName = GetPouAndGvlName(type, allLineCSV);
						}

						// Each object uses the block whose name matches case-insensitively, and
						// the first such block ends the search for that object.
						if (objectStub.Name.ToUpper(CultureInfo.InvariantCulture) == objectName.ToUpper(CultureInfo.InvariantCulture))
						{
							IPreventObjectModification preventObjectModification = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IPreventObjectModification>();
							ModificationOption objectModificationOption = preventObjectModification.GetModificationOption(projectHandle, objectStub.ObjectGuid);

							string numberErrorLine = string.Empty;
							if (!objectModificationOption.HasFlag(ModificationOption.ModificationAllowed))
							{
								// A non-empty result from SignatureRoutines.Import is treated as
								// an error below.
								numberErrorLine = SignatureRoutines.Import(csvFileName, line, projectHandle, objectStub.ObjectGuid, folderInCSV, true);
							}

							if (string.IsNullOrEmpty(numberErrorLine))
							{
								break;
							}

							// When the returned text equals a whole line of the file, the error
							// reports that line's one-based number; any other text becomes the
							// result and stops both loops.
							string[] description = csvContent.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
							for (int countdescription = 0; countdescription < description.Length; countdescription++)
							{
								if (description[countdescription] == numberErrorLine)
								{
									throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, countdescription + 1, csvFileName));
								}
							}

							csvSignatureRoutines = numberErrorLine;
							break;
						}
					}
				}

				if (!string.IsNullOrEmpty(msgToThrow) && string.IsNullOrEmpty(csvSignatureRoutines))
				{
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, msgToThrow, csvFileName));
				}
			}
			catch (InvalidDataException e)
			{
				// The error is shown here, which is why Import turns off its own message box when
				// this method returns a message.
				VeltebexMessageBox.ShowError(e.Message);
				csvSignatureRoutines = e.Message;
			}

			return csvSignatureRoutines;
		}

		/// <summary>
		/// Drops null and empty strings but keeps whitespace: '#GVL', '', 'x' gives '#GVL', 'x',
		/// which shifts the field positions later code relies on.
		/// </summary>
		private static string[] RemoveEmptyPositions(string[] lines)
		{
			List<string> value = new List<string>();

			foreach (string text in lines)
			{
				if (!string.IsNullOrEmpty(text))
				{
					value.Add(text);
				}
			}

			return value.ToArray();
		}

		/// <summary>
		/// Returns the folder whose path in '\F1\F2\' form equals folderName case-insensitively
		/// (the last such folder if several match), or Guid.Empty when none does.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		private static Guid GetFolderOfObject(string folderName, int projectHandle)
		{
			Guid guidFolder = Guid.Empty;
			List<IMetaObjectStub> metaObjectStubList = new List<IMetaObjectStub>();
			foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
			{
				IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				if (metaObjectStub.ObjectType.Name == "FolderObject")
				{
					metaObjectStubList.Add(metaObjectStub);
				}
			}

			foreach (IMetaObjectStub folder in metaObjectStubList)
			{
				IProjectStructure structurev = ((IObjectManager8)SystemInstances.ObjectMgr).GetProjectStructure(projectHandle);
				IPSNode nodeFolder = structurev.FindNode(folder.ObjectGuid, true);
				string nodeFolderInProject = CommonRoutines.GetFolderOfPOUandGvl(nodeFolder, projectHandle, string.Empty) + "\\" + nodeFolder + "\\";

				if (nodeFolderInProject.ToUpper(CultureInfo.InvariantCulture).Equals(folderName.ToUpper(CultureInfo.InvariantCulture)))
				{
					guidFolder = nodeFolder.ObjectGuid;
				}
			}

			return guidFolder;
		}

		/// <summary>
		/// Creates a GVL through its factory under parentGuid at the end position, then fetches it
		/// for modification and stores it with SetObject. A duplicate name is reported as a broken
		/// object at the given CSV line.
		/// </summary>
		private static IGVLObject AddGVL(string gvlName, Guid parentGuid, int projectHandle, string csvFileName, string lineInCsv)
		{
			try
			{
				IObjectFactory factory = SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.GVLObjectFactoryGuid);
				IObject gvlObject = factory.Create();
				Guid gvlGuid = Guid.NewGuid();

				SystemInstances.ObjectMgr.AddObject(projectHandle, parentGuid, gvlGuid, gvlObject, gvlName, -1);
				IGVLObject newGvl = SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, gvlGuid).Object as IGVLObject;
				SystemInstances.ObjectMgr.SetObject(newGvl.MetaObject, true, null);

				return newGvl;
			}
			catch (ObjectNameNotUniqueException e)
			{
				throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_BrokenObject, gvlName, csvFileName, lineInCsv), e);
			}
		}

		/// <summary>
		/// Rejects an existing POU name, then creates the POU through PouHelper with empty extra
		/// arguments and returns its object.
		/// </summary>
		private static IPOUObject AddPou(string pouName, Guid parentGuid, int projectHandle, string csvFileName, string lineInCsv)
		{
			if (PouHelper.PouExists(projectHandle, pouName))
			{
				throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_BrokenObject, pouName, csvFileName, lineInCsv));
			}

			IPSNode pou = PouHelper.CreatePou(projectHandle, parentGuid, Guid.NewGuid(), pouName, string.Empty, string.Empty);
			IPOUObject pouObject = (IPOUObject)pou.GetObject(false);

			return pouObject;
		}

		/// <summary>
		/// Lists the device names in scope. For a selected device without a connector: the device
		/// and every descendant named in tables with a Parent column. With a connector: each device
		/// whose row names that device as Parent and that connector, with its descendants. For a
		/// whole-project import, where both names are empty: every device name from tables with a
		/// Parent column.
		/// </summary>
		private IEnumerable<string> GetSubObject(string name, string connectorName, bool isImportAllDevices)
		{
			if (!isImportAllDevices && string.IsNullOrEmpty(connectorName))
			{
				yield return name;
			}

			if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(connectorName))
			{
				foreach (DataTable dataTable in this._dataTableList.Where(table => table.Columns.Contains(ParentColumnName) && table.Columns.Contains(ConnectorColumnName)))
				{
					foreach (DataRow dataRow in dataTable.Rows)
					{
						string objectName = dataRow[DeviceNameColumnIndex].ToString();
						string parentName = dataRow[ParentColumnName].ToString();
						string connector = dataRow[ConnectorColumnName].ToString();
						if (parentName == name && connector == connectorName)
						{
							foreach (string subObjectName in this.GetSubObject(objectName, isImportAllDevices))
							{
								yield return subObjectName;
							}
						}
					}
				}
			}
			else
			{
				foreach (string subObjectName in this.GetSubObject(name, isImportAllDevices))
				{
					yield return subObjectName;
				}
			}
		}

		/// <summary>
		/// Yields name itself unless importing everything, then recurses into each row whose Parent
		/// is name and yields name again for its own rows. With B under A and C under B,
		/// GetSubObject("A", false) yields A, B and C, with repeats that the caller removes with
		/// Distinct.
		/// </summary>
		private IEnumerable<string> GetSubObject(string name, bool isImportAllDevices)
		{
			if (!isImportAllDevices)
			{
				yield return name;
			}

			foreach (DataTable dataTable in this._dataTableList.Where(table => table.Columns.Contains(ParentColumnName)))
			{
				foreach (DataRow dataRow in dataTable.Rows)
				{
					string objectName = dataRow[DeviceNameColumnIndex].ToString();
					string parentName = dataRow[ParentColumnName].ToString();
					if (parentName == name || objectName == name || string.IsNullOrEmpty(name))
					{
						if (parentName == name)
						{
							foreach (string subObjectName in this.GetSubObject(objectName, isImportAllDevices))
							{
								yield return subObjectName;
							}
						}
						else
						{
							yield return objectName;
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one indexed binding per row. In a whole-project import, a name outside the scope
		/// list must exist in the project or the import fails; in a selective import such rows are
		/// skipped. A new binding instance is bound to the object, filled from the row and queued
		/// for saving, then given the next index for its object and binding type.
		/// </summary>
		private void CreateDeviceIndexed(DeviceAdapter deviceAdapter, DataRow dataRow, List<string> objectNames, IProgressCallback progressCallback, bool isImportAllProject, string csvFileName)
		{
			string objectName = dataRow[DeviceNameColumnIndex].ToString();

			if (!objectNames.Contains(objectName) & isImportAllProject == true)
			{
				Guid[] objectGuidsInProject = SystemInstances.ObjectMgr.GetAllObjects(this._projectHandle, objectName);
				if (objectGuidsInProject.Any())
				{
					objectNames.Add(objectName);
				}
				else
				{
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ObjectNotFound, objectName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName));
				}
			}

			if (objectNames.Contains(objectName))
			{
				progressCallback.TaskProgress(objectName);

				string deviceName = dataRow.Table.Columns[DeviceNameColumnIndex].ColumnName;
				IMetaObject deviceObject = this.GetObjectByName(objectName);
				if (deviceObject != null)
				{
					Type deviceBindingType = GetDeviceBindingType(deviceName, deviceAdapter.GetDeviceTypes());
					if (deviceBindingType == null)
					{
						return;
					}

					IDeviceBinding newDeviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
					IDeviceIndexed newDeviceBindingDeviceIndexed = newDeviceBinding as IDeviceIndexed;

					if (newDeviceBinding != null)
					{
						newDeviceBinding.SetDeviceBinding(deviceObject);
						UpdateDeviceBindingProperties(deviceAdapter, newDeviceBinding, dataRow, csvFileName);

						this._deviceBindings.Add(newDeviceBinding);
					}

					if (newDeviceBindingDeviceIndexed != null)
					{
						int index = 0;
						string indexKey = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", objectName, deviceBindingType.ToString());

						// With MaxCount 3, rows for the same object and type get 0, 1 and 2, and a
						// fourth gets 3, which exceeds MaxCount - 1 and throws. The first row also
						// clears the existing parameter list, so imported mappings replace the
						// previous ones.
						if (this._objectMappingCount.ContainsKey(indexKey))
						{
							index = ++this._objectMappingCount[indexKey];
						}
						else
						{
							this._objectMappingCount.Add(indexKey, index);
							deviceAdapter.CleanParametersList(deviceBindingType, deviceObject);
						}

						ParametersListHeader header = deviceAdapter.GetParametersListHeader(deviceBindingType);

						if (index > header.MaxCount - 1)
						{
							throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberMappings, dataRow[LineNumberColumnName], csvFileName, objectName, header.MaxCount));
						}

						if (newDeviceBindingDeviceIndexed != null)
						{
							newDeviceBindingDeviceIndexed.Index = index;
							return;
						}
					}
				}
				else
				{
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ObjectNotFound, objectName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName));
				}
			}
		}

		/// <summary>
		/// Imports one non-indexed row and returns the device, or null when the device is outside
		/// the scope list or the table matches no binding type. The parent is resolved in the
		/// project or, when absent, first created from its own row, recursively. Unless the table
		/// has RestrictedImport, an absent device is created when the parent has room and a
		/// compatible interface; an existing device must already have the binding and the same
		/// parent. Every binding of the type is then updated from the row and its extra data filled
		/// from the columns present.
		/// </summary>
		private IMetaObject CreateDevice(DeviceAdapter deviceAdapter, DataRow dataRow, IEnumerable<string> deviceNameList, IProgressCallback progressCallback, string csvFileName)
		{
			string deviceName = dataRow[DeviceNameColumnIndex].ToString();
			// Non-indexed tables need a Parent column to place the device.
			if (!dataRow.Table.Columns.Contains(ParentColumnName))
			{
				throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MustHaveColumn, deviceName, dataRow[LineNumberColumnName], ParentColumnName, csvFileName));
			}

			bool hasConnector = dataRow.Table.Columns.Contains(ConnectorColumnName);
			string parentName = dataRow[ParentColumnName].ToString();
			string connectorName = hasConnector ? dataRow[ConnectorColumnName].ToString() : string.Empty;
			IMetaObject deviceObject = null;

			if (deviceNameList.Contains(deviceName))
			{
				progressCallback.TaskProgress(deviceName);

				string columnName = dataRow.Table.Columns[DeviceNameColumnIndex].ColumnName;
				Type deviceBindingType = GetDeviceBindingType(columnName, deviceAdapter.GetDeviceTypes());
				if (deviceBindingType != null)
				{
					IMetaObject parentObject = this.GetParent(parentName, connectorName, int.Parse(dataRow[LineNumberColumnName].ToString(), CultureInfo.InvariantCulture), csvFileName);
					if (parentObject == null)
					{
						DataRow parentDataRow = null;

						// Searches every table with a Parent column for the row naming the parent;
						// the inner break only ends the current table, so the row from the last
						// table that has one wins.
						foreach (DataTable table in this._dataTableList.Where(table => table.Columns.Contains(ParentColumnName)))
						{
							foreach (DataRow row in table.Rows)
							{
								if (parentName == row[DeviceNameColumnIndex].ToString())
								{
									parentDataRow = row;
									break;
								}
							}
						}

						if (parentDataRow == null)
						{
							if (hasConnector)
							{
								throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ConnectorNotFound, connectorName, dataRow[LineNumberColumnName], dataRow.Table.Columns[ConnectorColumnName].Ordinal, csvFileName, parentName));
							}
							else
							{
								throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ObjectNotFound, parentName, dataRow[LineNumberColumnName], dataRow.Table.Columns[ParentColumnName].Ordinal, csvFileName));
							}
						}

						// The parent row is imported first, so the parent exists before this
						// device is placed under it.
						parentObject = this.CreateDevice(deviceAdapter, parentDataRow, deviceNameList, progressCallback, csvFileName);
					}

					deviceObject = this.GetObjectByName(deviceName);
					if (!HasImportRestrictions(deviceBindingType))
					{
						if (deviceObject != null)
						{
							Guid parentGuid = parentObject.ObjectGuid;
							Guid deviceParentGuid = deviceObject.ParentObjectGuid;
							bool existDeviceBinding = deviceAdapter.LoadDevices(deviceObject).Any(binding => binding.GetType() == deviceBindingType);
							// An existing device with this name is accepted only if it already
							// carries the binding and sits under the resolved parent device or
							// connector.
							if (!existDeviceBinding || parentGuid != deviceParentGuid)
							{
								DeviceBindAttribute deviceBindAttribute = deviceBindingType.GetCustomAttributes(typeof(DeviceBindAttribute), true)[0] as DeviceBindAttribute;
								IDeviceDescription deviceDescription = DeviceHelper.GetNewestDeviceDescription(deviceBindAttribute.DeviceId, deviceBindAttribute.ModuleId);

								throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_DeviceSameNameConflict, deviceName, csvFileName));
							}
						}

						if (deviceObject == null)
						{
							DeviceBindAttribute deviceBindAttribute = deviceBindingType.GetCustomAttributes(typeof(DeviceBindAttribute), true)[0] as DeviceBindAttribute;
							IDeviceObject newDeviceObject = DeviceHelper.CreateDeviceObject(deviceBindAttribute.DeviceId, deviceBindAttribute.ModuleId);

							IConnector parentConnector = parentObject.Object as IConnector;
							bool isValidConnection = false;

							if (parentConnector != null)
							{
								// Get max number of devices
								int maxNumberDevices = 0;
								// CanAddDevice fails when one more module would exceed the
								// connector's limit.
								if (!CanAddDevice(parentConnector, out maxNumberDevices))
								{
									if (parentConnector is IExplicitConnector)
									{
										throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberDevicesExplicitConnector, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentName, parentConnector.VisibleInterfaceName, maxNumberDevices));
									}
									else
									{
										throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberDevices, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentName, maxNumberDevices));
									}
								}

								isValidConnection = IsValidConnection(parentConnector, newDeviceObject);
							}
							else
							{
								// For a parent device, every connector must have room, and a
								// device that has any explicit connector is rejected here, so rows
								// under such devices need the Connector column.
								IDeviceObject parentDeviceObject = parentObject.Object as IDeviceObject;
								foreach (IConnector connectorParent in parentDeviceObject.Connectors)
								{
									// Get max number of devices
									int maxNumberDevices = 0;
									if (!CanAddDevice(connectorParent, out maxNumberDevices))
									{
										if (connectorParent is IExplicitConnector)
										{
											throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The device \"{0}\", declared in the line {1} and column {2}, cannot be inserted in \"{3}\". The maximum number of child devices allowed by the \"{4}\" connector is {5}. The import process will be canceled.", deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, parentName, connectorParent.VisibleInterfaceName, maxNumberDevices));
										}
										else
										{
											throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_MaxNumberDevices, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentName, maxNumberDevices));
										}
									}

									if (connectorParent.IsExplicit)
									{
										throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ConnectionNotAllowed, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentObject.Name));
									}
								}

								isValidConnection = IsValidConnection(parentDeviceObject, newDeviceObject);
							}

							if (!isValidConnection)
							{
								throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ConnectionNotAllowed, deviceName, dataRow[LineNumberColumnName], DeviceNameColumnIndex, csvFileName, parentObject.Name));
							}

							// The new device is appended as the last child of the parent device or
							// connector.
							Guid guidDevice = SystemInstances.ObjectMgr.AddObject(this._projectHandle, parentObject.ObjectGuid, Guid.NewGuid(), newDeviceObject, deviceName, -1);
							deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, guidDevice);
						}
					}

					List<IDeviceBinding> parentBindings = deviceObject != null ? deviceAdapter.LoadDevices(deviceObject).ToList() : null;

					// The device must now carry the binding type; otherwise the error names the
					// newest device description for the attribute's device and module IDs.
					if (deviceObject == null || !parentBindings.Any(binding => binding.GetType() == deviceBindingType))
					{
						DeviceBindAttribute deviceBindAttribute = deviceBindingType.GetCustomAttributes(typeof(DeviceBindAttribute), true)[0] as DeviceBindAttribute;

						IDeviceDescription deviceDescription = DeviceHelper.GetNewestDeviceDescription(
							deviceBindAttribute.DeviceId,
							deviceBindAttribute.ModuleId);

						throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.CreateDevice_DeviceRequiredToImportProcessMessage, deviceDescription.DeviceInfo.Name, deviceName));
					}

					DeviceExportableAttribute deviceExportableAttribute = GetDeviceExportableAttribute(deviceBindingType);

					foreach (IDeviceBinding deviceBinding in parentBindings)
					{
						if (deviceBinding != null && deviceBinding.GetType().Equals(deviceBindingType))
						{
							UpdateDeviceBindingProperties(deviceAdapter, deviceBinding, dataRow, csvFileName);
							IDeviceExportableExtraData extraData = CreateExtraData(deviceExportableAttribute, deviceBinding.MetaObject);

							// Only the fields whose column is present in the CSV (dataRow) will be filled
							IEnumerable<string> existingColumns = extraData.Names.Where(name => dataRow.Table.Columns.Contains(name));

							// the index of the column is calculated
							// - dataRow.Table.Columns.Count: total number of columns in the row (including the columns that we will NOT use)
							// - existingColumns.Count(): the number of existing columns in the row (that we WILL use)
							int columnIndex = dataRow.Table.Columns.Count - existingColumns.Count();

							// With 8 columns in the table and 2 extra names present, the first
							// reported column is 6 and the next is 7.
							foreach (string name in existingColumns)
							{
								try
								{
									extraData[name] = dataRow[name].ToString();
								}
								catch (InvalidDataException)
								{
									// The extra data is saved with false before the error is
									// raised; after all its columns succeed it is saved with true.
									extraData.Save(false);
									throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_ValueNotMatch, dataRow[name].ToString(), dataRow[LineNumberColumnName], columnIndex, csvFileName, name));
								}

								columnIndex++;
							}

							extraData.Save(true);
							this._deviceBindings.Add(deviceBinding);
						}
					}
				}
			}

			return deviceObject;
		}

		/// <summary>
		/// Yields the object's name and then each ancestor's name, stopping when a parent GUID is
		/// Guid.Empty.
		/// </summary>
		private IEnumerable<string> GetParentObjectNames(Guid objectGuid)
		{
			if (objectGuid != Guid.Empty)
			{
				IMetaObjectStub objectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(this._projectHandle, objectGuid);

				Guid parentObjectGuid = objectStub.ParentObjectGuid;
				yield return objectStub.Name;

				foreach (string parentObject in this.GetParentObjectNames(parentObjectGuid))
				{
					yield return parentObject;
				}
			}
		}

		/// <summary>
		/// Returns the first object in the project with exactly that name, or null; objects sharing
		/// a name elsewhere in the tree are not told apart.
		/// </summary>
		private IMetaObject GetObjectByName(string name)
		{
			Guid guidName = SystemInstances.ObjectMgr.GetAllObjects(this._projectHandle, name).FirstOrDefault();
			if (guidName != Guid.Empty)
			{
				return SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, guidName);
			}

			return null;
		}

		/// <summary>
		/// Among objects named parentName, the first device wins. With a connector name it returns
		/// that device's explicit connector of that exact name, null when there is none, and throws
		/// if there are several; without one it returns the device. When only non-device objects
		/// have the name, the row fails with a wrong-object error; when none does, null lets
		/// CreateDevice look for the parent in the file.
		/// </summary>
		private IMetaObject GetParent(string parentName, string connectorName, int lineIndex, string csvFileName)
		{
			IEnumerable<IMetaObjectStub> parents = from objectGuid in SystemInstances.ObjectMgr.GetAllObjects(this._projectHandle, parentName)
												   let mos = SystemInstances.ObjectMgr.GetMetaObjectStub(this._projectHandle, objectGuid)
												   select mos;

			bool hasInvalidParent = false;
			foreach (IMetaObjectStub element in parents)
			{
				if (typeof(IDeviceObject).IsAssignableFrom(element.ObjectType))
				{
					if (!string.IsNullOrEmpty(connectorName))
					{
						IEnumerable<IMetaObject> objectWithConnectors =
							from objectGuid in element.SubObjectGuids
							let mos = SystemInstances.ObjectMgr.GetMetaObjectStub(this._projectHandle, objectGuid)
							where typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType)
							where mos.Name == connectorName
							select mos.ToMetaObject(false);

						return objectWithConnectors.SingleOrDefault();
					}
					else
					{
						return element.ToMetaObject(false);
					}
				}
				else
				{
					hasInvalidParent = true;
				}
			}

			if (hasInvalidParent)
			{
				throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_WrongObject, parentName, lineIndex, ParentColumnName, csvFileName));
			}

			return null;
		}

		/// <summary>
		/// Undoes the import action only while aborting; the flag is cleared first so the undo runs
		/// at most once.
		/// </summary>
		private void OnActionPerformed(object sender, UndoEventArgs e)
		{
			if (this._isAborting == true && e.Action.Description == ActionDescription)
			{
				this._isAborting = false;
				e.Action.Undo();
			}
		}

		/// <summary>
		/// Adapter over every type registered with IStoreExportableDeviceBinding, created when the
		/// class is first used; types registered afterwards are not seen.
		/// </summary>
		private static class ExportableDeviceAdapter
		{
			public static readonly DeviceAdapter Instance = CreateAdapter();

			private static DeviceAdapter CreateAdapter()
			{
				IStoreExportableDeviceBinding service = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
				DeviceAdapter adapter = new DeviceAdapter(service.GetTypes().ToArray());
				return adapter;
			}
		}

		/// <summary>
		/// Reusable list of the cells of one line, plus the raw line text.
		/// </summary>
		private class CsvRow : List<string>
		{
			public string LineText { get; set; }
		}

		/// <summary>
		/// StreamReader that splits each line into quoted or plain cells and counts the lines read.
		/// </summary>
		private class CsvFileReader : StreamReader
		{
			public CsvFileReader(Stream stream)
				: base(stream)
			{
			}

			/// <summary>
			/// One-based number of the last line read; it also increments on the final read that
			/// returns null.
			/// </summary>
			public int CurrentLineNumber { get; private set; }

			/// <summary>
			/// Fills row with the cells of the next line, reusing the list and trimming cells left
			/// over from a longer previous line. Returns false only at end of stream; a blank line
			/// returns true with no cells.
			/// </summary>
			[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
			public bool ReadRow(CsvRow row)
			{
				row.LineText = this.ReadLine();
				this.CurrentLineNumber++;

				if (row.LineText == null)
				{
					return false;
				}

				int pos = 0;
				int refPos = 0;
				string lineToLoop = row.LineText;

				// The last column of datatable is empty
				if (row.LineText.EndsWith(Delimiter, StringComparison.OrdinalIgnoreCase) == true)
				{
					// Appending an empty quoted field makes the loop emit the final empty cell, so
					// 'a;b;' yields a, b and an empty cell.
					lineToLoop += TwoDoubleQuote;
				}

				while (pos < lineToLoop.Length)
				{
					string value = string.Empty;
					// Quoted cell: doubled quotes are stepped over and collapsed afterwards, so
					// "x""y";z gives x"y and then z.
					if (lineToLoop[pos] == '"')
					{
						pos++;
						int start = pos;

						while (pos < lineToLoop.Length)
						{
							// Advance pos past all double-quote-pairs (escaped double-quotes), if any
							if (lineToLoop[pos] == '"')
							{
								pos++;

								if (pos >= lineToLoop.Length || lineToLoop[pos] != '"')
								{
									pos--;
									break;
								}
							}

							pos++;
						}

						// Substring the value from inside the double-quotes and trim up any double-quotes inside
						value = lineToLoop.Substring(start, pos - start);
						value = value.Replace(TwoDoubleQuote, "\"");
					}
					else
					{
						// Plain cell: everything up to the next delimiter, spaces included.
						int start = pos;
						while (pos < lineToLoop.Length && lineToLoop[pos].ToString() != Delimiter)
						{
							pos++;
						}

						value = lineToLoop.Substring(start, pos - start);
					}

					// Add the value we found to the list
					if (refPos < row.Count)
					{
						row[refPos] = value;
					}
					else
					{
						row.Add(value);
					}

					refPos++;

					// Advance pos to the next delimiter (past any unparsed 'garbage' at the end of the field)
					while (pos < lineToLoop.Length && lineToLoop[pos].ToString() != Delimiter)
					{
						pos++;
					}

					if (pos < lineToLoop.Length)
					{
						pos++;  // Skip the delimiter
					}
				}

				// Removes the values left over from a previous, longer row.
				while (row.Count > refPos)
				{
					row.RemoveAt(refPos);
				}

				// A non-empty line always yields at least one cell and an empty line satisfies the
				// second test, so once a line has been read the result is true.
				return row.Count > 0 || string.IsNullOrEmpty(lineToLoop);
			}
		}
	}
}
