/*
 * Rebuilds the active application, picks and orders the compiled signatures to export, and hands
 * them to a runtime-system component exporter set up to produce M4 and, if asked, C output.
 * Choices made in a dialog become "Key=Value" strings in CreateBatchArguments, and ExecuteBatch
 * reads them back through ParseBatchArguments. Signatures pass through FilterSignatures and then
 * SortByDependencies, which uses the recursive SortedInsert to place base types, interfaces and
 * member types ahead of the signatures that use them, with global constants first. The field
 * _bExportLibTypes is set while parsing and read during insertion, so parsing has to run before
 * sorting. A second small class supplies the command category's guid and texts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Resources;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CSourceCodeObject;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.BuildCommands
{
    [TypeGuid("{5EC8443B-9818-42dd-A488-C56CEAA16835}")] 
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_generate_runtime_system_files.htm")]
    [AssociatedOnlineHelpTopic("core.BuildCommands.Build.chm::/generate_runtime_system_files.htm")]
	public class GenerateExtLibM4 : IStandardCommand
	{
		/// <summary>
		/// Message category created lazily by the MessageCategory property; because it is static,
		/// all instances of the command share it.
		/// </summary>
		private static IMessageCategory _messageCategory;
		/// <summary>
		/// Filled from the ExportLibTypes argument. When it is false, SortedInsert marks signatures
		/// that have a library path as seen but adds neither them nor their dependencies. An empty
		/// argument array leaves whatever value an earlier call set.
		/// </summary>
		private bool _bExportLibTypes;

		/// <summary>
		/// The words under which the command is reached in batch mode, returned by BatchCommand.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "project", "generateextlibm4" };

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
		
		/// <summary>
		/// Returns null when the dialog is cancelled. Otherwise it returns five strings such as
		/// "M4=True", and bool.ToString yields exactly the "True" and "False" that the parser
		/// accepts. No CAA key is written; ExecuteBatch works that out from the project name.
		/// </summary>
		public string[] CreateBatchArguments()
		{		
			// Needs a primary project, and Enabled reports false when there is none.
			string stProjectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;			
			string stProjectDir = Path.GetDirectoryName(stProjectPath);
			string stProjectName = Path.GetFileNameWithoutExtension(stProjectPath);
			
			
			GenerateRtsFilesDialog dialog = new GenerateRtsFilesDialog();
			dialog.Initialize(stProjectDir, stProjectName, true, false); // we don't have the info if we should generate C, so we set it temporary to false.

			if (dialog.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
			{
				return null;
			}

			LList<string> lstTemp = new LList<string> {
				"Path=" + dialog.Directory,
				"Name=" + dialog.ProjectName,
				"M4=" + dialog.GenerateM4.ToString(),
				"C=" + dialog.GenerateC.ToString(),
				"ExportLibTypes=" + dialog.ExportLibTypes.ToString()
			};
			return lstTemp.ToArray();
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateExtLibM4_Description"); }
		}

		/// <summary>
		/// The command appears in menus but never in context menus.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			return !bContextMenu;
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GenerateExtLibM4_Name"); }
		}

		public bool Enabled
		{
			get { return APEnvironment.Engine.Projects.PrimaryProject != null? true: false; }
		}

		/// <summary>
		/// Starts from fixed defaults and applies arguments in order, so a repeated key is won by
		/// its last value. Path and Name are passed by ref so that keys left out keep the caller's
		/// values. Values are case-sensitive: "true" throws. An unknown key throws
		/// NotSupportedException.
		/// </summary>
		private void ParseBatchArguments(string[] arguments, 
				ref string stProjectDir, ref string stProjectName, 
				out bool bGenerateM4, out bool bGenerateC, 
				out bool bUseCAAGuidelines, 
				out bool bExportLibTypes)
		{
			bGenerateM4 = true; // nobody is using this param ever. m4 is always generated. 
								// but this param is still here for keeping backwards robustness.
			bGenerateC = false;
			bUseCAAGuidelines = false;
			bExportLibTypes = false;

			foreach (string stArgument in arguments)
			{
				// Each argument needs exactly one '='. For example "Path=a=b" splits into three
				// parts and is rejected.
				string[] args = stArgument.Split(new char[] { '=' });
				if (args.Length != 2)
				{
					throw new ArgumentException("incomplete argument: {0}", stArgument);
				}
				string stKey = args[0];
				switch (stKey)
				{
				case "Path":
					stProjectDir = args[1];
					break;
				case "Name":
					stProjectName = args[1];
					break;
				case "M4":
					switch (args[1])
					{
					case "False":
						bGenerateM4 = false;
						break;
					case "True":
						bGenerateM4 = true;
						break;
					default:
						throw new ArgumentException("invalid argument: {0}", stArgument);
					}
					break;
				case "C":
					switch (args[1])
					{
					case "False":
						bGenerateC = false;
						break;
					case "True":
						bGenerateC = true;
						break;
					default:
						throw new ArgumentException("invalid argument: {0}", stArgument);
					}
					break;
				case "CAA":
					switch (args[1])
					{
					case "False":
						bUseCAAGuidelines = false;
						break;
					case "True":
						bUseCAAGuidelines = true;
						break;
					default:
						throw new ArgumentException("invalid argument: {0}", stArgument);
					}
					break;
				case "ExportLibTypes":
					switch (args[1])
					{
					case "False":
						bExportLibTypes = false;
						break;
					case "True":
						bExportLibTypes = true;
						break;
					default:
						throw new ArgumentException("invalid argument: {0}", stArgument);
					}
					break;
				default:
					throw new NotSupportedException(string.Format("m4 export parameter not supported: {0}", stArgument));
				}
			}
		}

		/// <summary>
		/// Runs the whole export: parse arguments, force a clean full build, get the compile
		/// context, derive version and namespace, filter and sort signatures, then run the
		/// exporter.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments is null)
			{
				throw new ArgumentNullException("arguments");
			}

			string stProjectPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
			string stProjectDir = Path.GetDirectoryName(stProjectPath);
			string stProjectName = Path.GetFileNameWithoutExtension(stProjectPath);

			bool bGenerateM4 = true;
			bool bGenerateC = false;
			bool bUseCAAGuidelines = false;
			if (arguments.Length != 0)
			{
				// Parsing replaces the path and name taken from the primary project. If no Path or
				// Name argument is given, the values from the primary project are kept.
				ParseBatchArguments(arguments, ref stProjectDir, ref stProjectName,
					out bGenerateM4, out bGenerateC, out bUseCAAGuidelines, out _bExportLibTypes);
			}

			// is there a better way?
			if (stProjectName.StartsWith("CAA"))
			{
				// A project name starting with "CAA" turns the guidelines on even when the
				// arguments said False, and that in turn makes the namespace lookup below happen.
				bUseCAAGuidelines = true;
			}

			// Forcing a full rebuild after cleaning makes the compile context reflect a complete
			// fresh compile and not stale incremental results.
			BuildCommandHelper.ForceRebuildAll(BuildCommandHelper.ActiveApplicationGuid);
			BuildCommandHelper.Clean(BuildCommandHelper.ActiveApplicationGuid);

			// build the project
			if (!BuildCommandHelper.Build(BuildCommandHelper.ActiveApplicationGuid))
			{
				// After a failed build an error is reported and nothing is exported.
				APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Err_M4CompileErrors"), "Err_M4CompileErrors");

				return;
			}

			// get the compile context
			ICompileContext comcon = APEnvironment.LanguageModelMgr.GetCompileContext(Guid.Empty);
			// If there is no context for Guid.Empty yet, one build for that guid is tried before
			// giving up silently.
			if (comcon == null)
			{
				BuildCommandHelper.Build(Guid.Empty); // try compiling "virtual environment"
				comcon = APEnvironment.LanguageModelMgr.GetCompileContext(Guid.Empty);
			}
			if (comcon == null)
			{
				return;
			}

			// clean messenger
			APEnvironment.MessageStorage.ClearMessages(MessageCategory);

			uint iVersion = 0;
			// parse library version
			string stVersion = BuildCommandHelper.GetLibraryVersion(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			if (stVersion is object)
			{
				try
				{
					string[] stVersionNumbers = stVersion.Split(new char[] { '.' });
					byte v0 = 0;
					byte v1 = 0;
					byte v2 = 0;
					byte v3 = 0;
					for (int i = 0; i < stVersionNumbers.Length; i++)
					{
						switch (i)
						{
							case 0: v0 = byte.Parse(stVersionNumbers[0]); break;
							case 1: v1 = byte.Parse(stVersionNumbers[1]); break;
							case 2: v2 = byte.Parse(stVersionNumbers[2]); break;
							case 3: v3 = byte.Parse(stVersionNumbers[3]); break;
						}
						// Recomputed after every part, so when a later part fails to parse, the
						// earlier parts remain. For example "3.300" gives 0x03000000 before the
						// error is reported, and the export still continues.
						iVersion = ((uint)v0 << 24) | ((uint)v1 << 16) | ((uint)v2 << 8) | (uint)v3;
					}
				}
				catch
				{
					string stMsg = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Err_InvalidLibraryVersion"), stVersion);
					APEnvironment.MessageService.Error(stMsg, "Err_InvalidLibraryVersion");
				}
			}

			// parse namespace
			string stNamespace = "";
			// Without CAA guidelines the exporter receives an empty namespace.
			if (bUseCAAGuidelines)
			{
				stNamespace = BuildCommandHelper.GetLibraryNamespace(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			}

			// depending on m4 export settings, presort signatures for correct output
			LList<ISignature> alSigns = FilterSignatures(comcon.AllSignatures);
			LList<ISignature> alSignsSorted = SortByDependencies(alSigns, comcon);


			// create and run exporter engine
			IRTSComponentExporter exporter = APEnvironment.CreateRTSComponentExporter();
			exporter.ProjectDirectory = stProjectDir;
			exporter.ProjectName = stProjectName;
			exporter.Namespace = stNamespace;
			exporter.GenerateM4 = bGenerateM4;
			exporter.GenerateC = bGenerateC;
			exporter.UseCAAGuidelines = bUseCAAGuidelines;
			exporter.LibVersion = iVersion;
			exporter.MessageCategory = MessageCategory;
			exporter.Run(comcon, alSignsSorted.ToArray());
		}

		/// <summary>
		/// Walks signatures in Name order so the output is deterministic. Functions, function
		/// blocks and implicit instances are always kept. Structs, unions, enums, functions and
		/// aliases are kept only if they are const expressions or carry the export attribute. Any
		/// other kind is dropped here but can still enter as a dependency through SortedInsert.
		/// </summary>
		private LList<ISignature> SortByDependencies(IList<ISignature> alSigns, ICompileContext comcon)
		{
			SortedDictionary<string, ISignature> hsGlobalConstants = new SortedDictionary<string, ISignature>();
			ArrayList alSignNew = new ArrayList(alSigns.Count);
			Hashtable htAlreadyInserted = new Hashtable(alSigns.Count);
			// we sort by namespace path BEFORE sorting by dependency
			foreach (ISignature sign in alSigns.OrderBy(sign => sign.Name))
			{
				if (sign.HasAttribute(RTSExportAttributes.ATTRIBUTE_M4EXPORT_HIDE))
				{
					continue;
				}
				if (sign.GetFlag(SignatureFlag.GlobalConstant))
				{
					// Global constants are keyed by OrgName. SortedDictionary.Add throws on a
					// duplicate key, so two constants with the same OrgName stop the export.
					hsGlobalConstants.Add(sign.OrgName, sign);
				}
				else
				{
					bool bExport = sign.GetFlag(SignatureFlag.ConstExpression) || sign.HasAttribute(RTSExportAttributes.ATTRIBUTE_M4EXPORT);
					bool bExportAlways = sign.GetFlag(SignatureFlag.FunctionBlock) || sign.GetFlag(SignatureFlag.Function) || sign.POUType == Operator.FuncFBImplicitInst;
					bool bExportIfPragma = sign.POUType == Operator.Struct || sign.POUType == Operator.Union
												 || sign.POUType == Operator.Enum || sign.POUType == Operator.Function
												 || sign.POUType == Operator.Alias;
					if (bExportAlways || (bExportIfPragma && bExport))
					{
						// The scope resolves the ids of base signatures, interfaces and member
						// types while this signature's dependencies are walked.
						IScope2 scope = comcon.CreateIScope(sign.Id) as IScope2;
						SortedInsert(sign, alSignNew, htAlreadyInserted, scope);
					}
				}
			}

			// now add the global constants at the beginning of the list
			LList<ISignature> alSignsSorted = new LList<ISignature>(alSignNew.Count);

			// Global constants come first, in OrgName order, followed by the dependency-ordered
			// rest.
			foreach (KeyValuePair<string, ISignature> kv in hsGlobalConstants)
			{
				alSignsSorted.Add(kv.Value);
			}
			foreach (ISignature sign in alSignNew)
			{
				alSignsSorted.Add(sign);
			}

			return alSignsSorted;
		}
		
		/// <summary>
		/// Drops signatures that have a non-empty library path, whose OrgName contains "__", or
		/// that have the EXPIMP flag. Also drops Xcal signatures other than implicit instances and
		/// functions, and those marked hidden.
		/// </summary>
		public LList<ISignature> FilterSignatures(ISignature[] signatures)
		{
			LList<ISignature> alSigns = new LList<ISignature>();
			// build list of RTS components
			foreach (ISignature sign in signatures)
			{
				if (sign.LibraryPath != string.Empty || sign.OrgName.Contains("__") || sign.GetFlag(SignatureFlag.EXPIMP))
				{
					continue;
				}
				// don't export Implicit FBs + Functions
				if (sign.GetFlag(SignatureFlag.XcalSignature) && sign.POUType != Operator.FuncFBImplicitInst && sign.POUType != Operator.Function)
				{
					continue;
				}
				// 2477 Hide variables
				if (sign.HasAttribute(RTSExportAttributes.ATTRIBUTE_M4EXPORT_HIDE))
				{
					continue;
				}
				alSigns.Add(sign);				
			}
			return alSigns;
		}

		/// <summary>
		/// Depth-first post-order insertion. The id is recorded before recursing, so a cycle ends:
		/// a signature reached again while its own dependencies are being walked returns at once,
		/// and within a cycle one member lands after the other.
		/// </summary>
		internal bool SortedInsert(ISignature sign, ArrayList alSignNew, Hashtable htAlreadyInserted, IScope2 scope)
		{
			// inser signature only once
			if (htAlreadyInserted[sign.Id] is object)
			{
				return true;
			}

			// insert anyway - ensure non duplicates - but don't react to the return value
			htAlreadyInserted.Add(sign.Id, sign);

			// Library signatures arrive here only as dependencies, because FilterSignatures
			// removed them at the top level.
			if (!_bExportLibTypes && !string.IsNullOrEmpty(sign.LibraryPath))
			{
				return true;
			}

			// if a signature refers to a base definition, this description is very probable already with the m4, insert this description before
			ISignature Base = scope[sign.BaseSignatureId];
			if (Base is object && !SortedInsert(Base, alSignNew, htAlreadyInserted, scope))
			{
				return false;
			}
			// same for implemented interfaces
			foreach (int iImplementedId in sign.InterfaceIds)
			{
				ISignature IFace = scope[iImplementedId];
				if (IFace is object && !SortedInsert(IFace, alSignNew, htAlreadyInserted, scope))
				{
					return false;
				}
			}
			// iterate variables and members for their compiled types for dependencies
			foreach (IVariable2 variable in sign.All)
			{
				// Properties are skipped, so their types add no dependencies.
				if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					continue;
				}
				ICompiledType varCompiledType = variable.CompiledType;

				// The array is unwrapped first, and the general call then removes pointers. For
				// example, ARRAY OF POINTER TO POINTER TO T becomes a pointer after the first step
				// and T after the second.
				if (varCompiledType.Class == TypeClass.Array)
				{
					varCompiledType = GetRealBaseType(varCompiledType as IArrayType);
				}

				varCompiledType = GetRealBaseType(varCompiledType);

				if (varCompiledType.Class == TypeClass.Userdef)
				{
					IUserdefType userType = varCompiledType as IUserdefType;
					ISignature userDescription = scope[userType.SignatureId];
					if (userDescription is object && !SortedInsert(userDescription, alSignNew, htAlreadyInserted, scope))
					{
						return false;
					}
				}
			}
			// A hidden signature still brings in its dependencies but is not added itself.
			if (sign.HasAttribute(RTSExportAttributes.ATTRIBUTE_M4EXPORT_HIDE))
			{
				return true;
			}

			// okay, this signature can be inserted at end of queue
			alSignNew.Add(sign);
			return true;

		}

		/// <summary>
		/// Sends pointers and arrays to the matching overload; any other type is returned
		/// unchanged.
		/// </summary>
		private static ICompiledType GetRealBaseType(ICompiledType type)
		{
			if (type.Class == TypeClass.Pointer)
			{
				return GetRealBaseType(type as IPointerType);
			}
			if (type.Class == TypeClass.Array)
			{
				return GetRealBaseType(type as IArrayType);
			}
			return type;
		}

		/// <summary>
		/// Follows a chain of pointers down to the first base that is not a pointer.
		/// </summary>
		private static ICompiledType GetRealBaseType(IPointerType ptrtype)
		{
			ICompiledType baseType = ptrtype.Base as ICompiledType;
			if (baseType.Class != TypeClass.Pointer)
			{
				return baseType;
			}
			return GetRealBaseType(baseType as IPointerType);
		}

		/// <summary>
		/// Follows nested arrays down to the first element type that is not an array.
		/// </summary>
		private static ICompiledType GetRealBaseType(IArrayType arrtype)
		{
			ICompiledType baseType = arrtype.Base as ICompiledType;
			if (baseType.Class != TypeClass.Array)
			{
				return baseType;
			}
			return GetRealBaseType(baseType as IArrayType);
		}

		private static IMessageCategory MessageCategory
		{
			get
			{
				if (_messageCategory is null)
				{
					_messageCategory = new GenerateFilesMessageCategory();
				}
				return _messageCategory;
			}
			set
			{
				_messageCategory = value;
			}
        }

		/// <summary>
		/// Because this is null, LargeIcon is null too.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return null;
			}
        }

		public Guid Category
		{
			get
			{
				return BuildCommandCategory.Guid;
			}
		}

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}
    }

	/// <summary>
	/// Category used by this command; its guid comes from its own TypeGuid attribute.
	/// </summary>
	[TypeGuid("{414200CE-C35B-4217-93A1-2D86F73732B0}")]
	public class BuildCommandCategory : ICommandCategory
	{
		public static Guid Guid
		{
			get
			{
				// The guid is read by reflection on each call, and taking element [0] relies on
				// the TypeGuid attribute above.
				return ((TypeGuidAttribute)typeof(BuildCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BuildCategory_Description");
			}
		}
		
		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BuildCategory_Text");
			}
		}
	}
}
