/*
 * Static helpers that read and edit objects in the primary project's device tree: global variable
 * lists, ST functions, folders and text lists. Edits to an existing GVL follow one pattern. The
 * object is checked out with ObjectMgr.GetObjectToModify, and its declaration text is rewritten as
 * split lines, regex matches or scanner tokens. It is then handed back with SetObject, with false
 * on the catch path while it is still checked out. New objects come from
 * ComponentManager.CreateInstance and are attached with AddObject to a node of the devices
 * structured view. Lookups either walk the hierarchy through metaobject stubs (parent chains,
 * depth-first child search) or query an application's precompile context for GVL signatures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EvreZo.Common.PouTreeBrowser;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VarDeclObject;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    // 039's EvreZo.Common.IToken would be found first here; the declarations read the language model's tokens.
    using IToken = PELTELOR.ElreVia.Core.LanguageModel.IToken;

	/// <summary>
	/// All members are static; the only shared state is the regex patterns, the regex options and
	/// the unique-id generator, so callers never need an instance.
	/// </summary>
	public class ElreviaObjectHelper
	{
		/// <summary>
		/// Fixed identifiers passed to ComponentManager.CreateInstance to create GVL, POU, ST
		/// implementation, folder and text-list factory objects, and to ObjectMgr.GetStructuredView
		/// to get the devices tree that every tree lookup and insertion in this class works on.
		/// </summary>
		public static readonly Guid GUID_DUTOBJECT = new Guid("{2db5746d-d284-4425-9f7f-2663a34b0ebc}");
		public static readonly Guid GUID_GVLOBJECT = new Guid("{ffbfa93a-b94d-45fc-a329-229860183b1d}");
		public static readonly Guid GUID_POUOBJECT = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
		public static readonly Guid GUID_STIMPLEMENTATIONOBJECT = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
		public static readonly Guid GUID_ST_IMPLEMENTATION_OBJFACTORY = new Guid("{cc393387-a21c-4f68-a3e3-84c36951965d}");
		public static readonly Guid GUID_DEVICES_STRUCTUREDVIEW = new Guid("d9b2b2cc-ea99-4c3b-aa42-1e5c49e65b84");
		public static readonly Guid GUID_FOLDEROBJECT = new Guid("{738bea1e-99bb-4f04-90bb-a7a567e74e3a}");
		public static readonly Guid GUID_TEXTLISTOBJECTFACTORY = new Guid("7A60005B-E690-45b3-8ACA-CD15950A3E73");

		/// <summary>
		/// Static, so every ST implementation document created by CreateSTFunction shares this one
		/// generator.
		/// </summary>
		private static LocalUniqueIdGenerator localUniqueIdGenerator = new LocalUniqueIdGenerator();

		/// <summary>
		/// The patterns are unanchored with optional spaces, so any line containing the keyword
		/// matches; the plain pattern also matches RETAIN and CONSTANT headers, which is why
		/// AddVariableToGvl tests it last.
		/// </summary>
		private static string VAR_GLOBAL_RETAIN_PATTERN = " *VAR_GLOBAL *RETAIN";
		private static string VAR_GLOBAL_CONSTANT_PATTERN = " *VAR_GLOBAL *CONSTANT";
		private static string VAR_GLOBAL_PATTERN = " *VAR_GLOBAL *";

		/// <summary>
		/// Applied to every regex in this class, so VAR_GLOBAL headers and identifiers match
		/// regardless of case.
		/// </summary>
		private static RegexOptions options = RegexOptions.IgnoreCase;

		//Update the global declarations to include our new variable
		public static bool AddVariableToGvl(GVLWrapper parentGvl, string variableName, 
			string variableType, bool isRetain, bool isConstant, string initialValue, string comment)
		{
			// Returns false without doing anything for a null wrapper or an empty GvlGuid; false
			// also comes back when the name already exists or an exception was reported to the
			// message service.
			if (parentGvl != null && parentGvl.GvlGuid != Guid.Empty)
			{
				IMetaObject metaObject = null;
				try
				{
					int projectHandle = Engine.Projects.PrimaryProject.Handle;
					// The checked-out metaobject is handed back on each path: SetObject with true
					// after the edit or after finding a duplicate, and with false in the catch
					// block.
					metaObject = ObjectMgr.GetObjectToModify(projectHandle, parentGvl.GvlGuid);
					IGVLObject gvlObject = metaObject.Object as IGVLObject;
					// The duplicate check compares case-insensitively against the application's
					// compiled GVL signature, not against the text being edited here.
					if (!GvlVariableExists(gvlObject, variableName))
					{
						VarDeclaration declaration = new VarDeclaration(variableName, variableType, initialValue, comment); ;
						IVarDeclObject2 varDeclaration = gvlObject.Interface as IVarDeclObject2;
						ITextVarDeclObject textVarDeclaration = gvlObject.Interface as ITextVarDeclObject;
						ITextDocument textDocument = textVarDeclaration.TextDocument;
						// The text is split on '\n' and later rejoined with '\n', so every line
						// other than the inserted ones keeps its content and order.
						List<string> lines = textDocument.Text.Split('\n').ToList();
						int lineNumber = 0;
						// The first header that fits wins. Example: with isRetain false and
						// isConstant false, a "VAR_GLOBAL RETAIN" line hits the first branch and
						// is skipped, and a "VAR_GLOBAL CONSTANT" line hits the second and is
						// skipped. A later plain "VAR_GLOBAL" line then takes the declaration.
						for (int i = 0; i < lines.Count; i++)
						{
							if (Regex.Matches(lines[i], VAR_GLOBAL_RETAIN_PATTERN, options).Count == 1)
							{
								if (isRetain)
								{
									lineNumber = i + 1;
									break;
								}
							}
							else if (Regex.Matches(lines[i], VAR_GLOBAL_CONSTANT_PATTERN, options).Count == 1)
							{
								if (isConstant)
								{
									lineNumber = i + 1;
									break;
								}
							}
							else if (Regex.Matches(lines[i], VAR_GLOBAL_PATTERN, options).Count == 1)
							{
								if (!isRetain && !isConstant)
								{
									lineNumber = i + 1;
									break;
								}
							}
						}

						// No fitting section exists, so a new block is put at the top; the block
						// is labelled according to isRetain and isConstant.
						if (lineNumber == 0)
						{
							// The three inserts at index 0 run in reverse, so the text then starts
							// with the header, then the declaration, then END_VAR; isRetain
							// outranks isConstant when both are set.
							lines.Insert(0, "END_VAR");
							lines.Insert(0, declaration.ToString());
							lines.Insert(0, isRetain ? "VAR_GLOBAL RETAIN" : (isConstant ? "VAR_GLOBAL CONSTANT" : "VAR_GLOBAL"));
						}
						else
						{
							lines.Insert(lineNumber, declaration.ToString());
						}

						textVarDeclaration.TextDocument.Text = String.Join("\n", lines);

						ObjectMgr.SetObject(metaObject, true, null);

						return true;
					}

					ObjectMgr.SetObject(metaObject, true, null);
					return false;
				}
				catch (Exception exc)
				{
					// Only an object still checked out is handed back, with false; the exception
					// text is reported and the method falls through to return false.
					if (metaObject != null && metaObject.IsToModify)
						ObjectMgr.SetObject(metaObject, false, null);
					Engine.MessageService.Error(exc.Message);
				}
			}

			return false;
		}

		/// <summary>
		/// Adds one variable in a new VAR_GLOBAL block to the GVL named gvlName, creating that GVL
		/// if the lookup finds none. parentObjectGuid serves both as the application searched by
		/// name and as the tree node that receives a new GVL. Exceptions are swallowed and give
		/// false, as does an existing variable.
		/// </summary>
		public static bool AddVariableToGVL(string gvlName, TypeClass type, string variableName, bool isRetain, 
			Guid parentObjectGuid, int projectHandle)
		{
			IGVLObject gvlObject = GetGvlObject(gvlName, parentObjectGuid, projectHandle);
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("VAR_GLOBAL");
				if (isRetain)
				{
					sb.Append(" RETAIN");
				}
				sb.AppendLine();
				// Enum names are written as they are, except two struct classes mapped to IEC
				// names; e.g. TimeStruct with variableName Stamp yields the line
				// "\tStamp:DATE_AND_TIME;".
				string typeName = type.ToString();
				if (type==TypeClass.TimeStruct)
				{
					typeName = "DATE_AND_TIME";
				}
				if (type == TypeClass.TimeOfDayStruct)
				{
					typeName = "TIME_OF_DAY";
				}
				sb.AppendLine("\t" + variableName + ":" + typeName + ";");
				sb.AppendLine("END_VAR");

				// A new GVL gets exactly the built block as its text and is attached under a fresh
				// Guid, so no duplicate check is needed on this path.
				if (gvlObject == null)
				{
					gvlObject = ComponentManager.Singleton.CreateInstance<IGVLObject>(GUID_GVLOBJECT);
					((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = sb.ToString();

					IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
					ISVNode2 parentNode = (ISVNode2)strucView.GetNode(parentObjectGuid);

					parentNode.AddObject(Guid.NewGuid(), gvlObject, gvlName, -1);
					return true;
				}

				if (!GvlVariableExists(gvlObject, variableName))
				{
					// GetGvlObject returns an object opened for reading, so it is checked out
					// again for modification before its text is changed.
					gvlObject = ObjectMgr.GetObjectToModify(gvlObject.MetaObject).Object as IGVLObject;
					string origText = ((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text;
					// An empty VAR_GLOBAL/END_VAR pair written with '\n' line ends is stripped
					// first, so a GVL holding only that placeholder ends up with just the new
					// block.
					origText = origText.Replace("VAR_GLOBAL\nEND_VAR\n", string.Empty);

					// Non-empty text gets the new block appended after a "\n" separator; e.g.
					// "VAR_GLOBAL\n\tA:INT;\nEND_VAR\n" becomes that text, "\n", then the new
					// block.
					if (origText.Length > 0)
					{
						origText = origText + "\n" + sb.ToString();
					}
					else
					{
						origText += sb.ToString();
					}

					((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = origText;

					ObjectMgr.SetObject(gvlObject.MetaObject, true, null);
					return true;
				}
			}
			catch
			{
			}

			return false;
		}


		/// <summary>
		/// Removes the first declaration whose line begins, after optional tabs and spaces, with
		/// instanceName, optional spaces and a colon. The lines that follow, up to the first line
		/// holding a semicolon, go with it. instanceName is put into the regex as given. Errors are
		/// reported through the message service and the object is handed back with false.
		/// </summary>
		internal static void DeleteVariable(string instanceName, Guid parentGvlObjectGuid)
		{
			if (parentGvlObjectGuid != Guid.Empty)
			{
				IMetaObject metaObject = null;
				try
				{
					int projectHandle = Engine.Projects.PrimaryProject.Handle;
					metaObject = ObjectMgr.GetObjectToModify(projectHandle, parentGvlObjectGuid);
					IGVLObject gvlObject = metaObject.Object as IGVLObject;
					IVarDeclObject2 varDeclaration = gvlObject.Interface as IVarDeclObject2;
					ITextVarDeclObject textVarDeclaration = gvlObject.Interface as ITextVarDeclObject;
					ITextDocument textDocument = textVarDeclaration.TextDocument;
					List<string> lines = textDocument.Text.Split('\n').ToList();

					int idNum = 0;
					int semiColonNum = 0;

					for (int i = 0; i < lines.Count; i++)
					{
						string pattern = @"^(\t* *\t* *)(" + instanceName + @") *:";
						if (Regex.Matches(lines[i], pattern, options).Count >= 1)
						{
							idNum = i;
							break;
						}
					}
					for (int j = idNum; j < lines.Count; j++)
					{
						string pattern = @";";
						if (Regex.Matches(lines[j], pattern, options).Count >= 1)
						{
							semiColonNum = j;
							break;
						}
					}

					// idNum keeps its start value 0 when no line matched, and 0 is treated as no
					// match.
					if (idNum > 0)
					{
						// Each RemoveAt(idNum) shifts the next line into position idNum, so the
						// loop removes semiColonNum - idNum + 1 lines at the same index.
						for (int i = idNum; i <= semiColonNum; i++)
							lines.RemoveAt(idNum);

					}

					// The text is written back and committed whether or not anything was removed.
					textVarDeclaration.TextDocument.Text = String.Join("\n", lines);
					ObjectMgr.SetObject(metaObject, true, null);
				}
				catch(Exception exc)
				{
					if (metaObject != null && metaObject.IsToModify)
						ObjectMgr.SetObject(metaObject, false, null);
					Engine.MessageService.Error(exc.Message);
				}
			}
		}

		/// <summary>
		/// Resolves the GVL by name through the application's precompile context, then removes its
		/// own node from the devices tree.
		/// </summary>
		internal static void DeleteGVL(string instanceName, Guid applicationGuid, int projectHandle)
		{
			IGVLObject gvlObject = GetGvlObject(instanceName, applicationGuid, projectHandle);
			IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);

			ISVNode2 parentNode = (ISVNode2)strucView.GetNode(gvlObject.MetaObject.ObjectGuid);
			parentNode.Remove();
		}
		

		/// <summary>
		/// Creates a GVL holding only an empty VAR_GLOBAL/END_VAR block below parentObjectGuid; no
		/// duplicate-name check is made and every exception is swallowed.
		/// </summary>
		public static Guid CreateGVL(string gvlName, Guid parentObjectGuid, int projectHandle)
		{
			Guid gvlGuid = Guid.Empty;

			try
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("VAR_GLOBAL");
				sb.AppendLine("END_VAR");

				IGVLObject gvlObject = ComponentManager.Singleton.CreateInstance<IGVLObject>(GUID_GVLOBJECT);
				((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = sb.ToString();

				IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
				ISVNode2 parentNode = (ISVNode2)strucView.GetNode(parentObjectGuid);
				// The Guid is returned only after AddObject succeeds.
				Guid newGuid = Guid.NewGuid();
				parentNode.AddObject(newGuid, gvlObject, gvlName, -1);
				gvlGuid = newGuid;
			}
			catch
			{

			}

			return gvlGuid;
		}

		/// <summary>
		/// Creates a GVL whose whole declaration text is content and attaches it below
		/// parentObjectGuid; any exception is swallowed, so the caller gets no failure signal.
		/// </summary>
		public static void CreateGVLWithContent(string gvlName, Guid parentObjectGuid, int projectHandle, string content)
		{
			try
			{
				IGVLObject gvlObject = ComponentManager.Singleton.CreateInstance<IGVLObject>(GUID_GVLOBJECT);
				((ITextVarDeclObject)gvlObject.Interface).TextDocument.Text = content;

				IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
				ISVNode2 parentNode = (ISVNode2)strucView.GetNode(parentObjectGuid);

				// The name comparison is exact and case-sensitive, unlike NodeNamePresent;
				// same-named children are removed before the add so the new GVL takes over the
				// name.
				foreach (ISVNode child in parentNode.Children)
				{
					if (child.Name == gvlName)
					{
						child.Remove();
					}
				}

				parentNode.AddObject(Guid.NewGuid(), gvlObject, gvlName, -1);
			}
			catch
			{
				
			}
		}

		/// <summary>
		/// Builds and attaches a sample ST function returning UDINT from a BOOL local tied to a
		/// device parameter by attribute. It returns the chosen unique name even if attaching fails
		/// afterwards, and an empty string if the failure comes before the name is chosen.
		/// </summary>
		internal static string CreateSoftValidityFunction(string baseName, IMetaObject applicationMetaObject, Guid parentObjectGuid, int projectHandle)
		{
			string functionName = string.Empty;
			try
			{		
				List<string> comments = new List<string>();
				comments.Add("Soft Validity Rule Example");
				comments.Add("This function uses the value of the Drive Parameter Digin_01 (Tag 6) to set the return value of the Function.");
				comments.Add("The parameter value is read into the local VAR Local_Digin_01, using an attribute:  {attribute 'device_parameter' := '6'}. ");

				// The base name passes through ParameterNameGenerator.GetName and is then made
				// unique under the application metaobject, so repeated calls give distinct
				// function names.
				baseName = ParameterNameGenerator.GetName(baseName);
				functionName = GetUniqueName(applicationMetaObject, baseName);

				string inputArg = "Local_Digin_01";

				List<PouIOWrapper> localVars = new List<PouIOWrapper>();
				List<string> attributes1 = new List<string>();
				attributes1.Add("{attribute 'device_parameter' := '6'}");
				localVars.Add(new PouIOWrapper()
				{
					Name = inputArg,
					Type = TypeClass.Bool,
					Attributes = attributes1
				});

				// An empty, non-null input list makes CreateSTFunction write an empty
				// VAR_INPUT/END_VAR pair; the body becomes "<functionName> :=
				// BOOL_TO_UDINT(Local_Digin_01);".
				IPOUObject function = CreateSTFunction(functionName, TypeClass.Udint, new List<PouIOWrapper>(), localVars, "BOOL_TO_UDINT(" + inputArg + ")", comments);								
				
				IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
				ISVNode2 parentNode = (ISVNode2)strucView.GetNode(parentObjectGuid);
				parentNode.AddObject(Guid.NewGuid(), function, functionName, -1);
			}
			catch
			{

			}

			return functionName;
		}

		/// <summary>
		/// Creates a POU whose declaration text holds comment lines, the FUNCTION header, then
		/// optional VAR_INPUT and VAR blocks. It then attaches a new ST implementation whose body
		/// assigns functionExpression to the function name. The object is created before the try,
		/// so a failure while filling it still returns it, with only the parts set so far.
		/// </summary>
		public static IPOUObject CreateSTFunction(string functionName, TypeClass returnType, List<PouIOWrapper> inputs,
					List<PouIOWrapper> localVars, string functionExpression, List<string> comments)
		{
			IPOUObject function = ComponentManager.Singleton.CreateInstance<IPOUObject>(GUID_POUOBJECT);

			try
			{
				StringBuilder sb = new StringBuilder();
				if (comments != null)
				{
					foreach (string comment in comments)
					{
						// Each entry becomes its own line; "Soft Validity Rule Example" yields "(*
						// Soft Validity Rule Example  *)".
						sb.AppendLine("(* " + comment + "  *)");
					}
				}				

				string typeName = returnType.ToString();
				if (returnType == TypeClass.TimeStruct)
				{
					typeName = "DATE_AND_TIME";
				}
				if (returnType == TypeClass.TimeOfDayStruct)
				{
					typeName = "TIME_OF_DAY";
				}

				sb.AppendLine("FUNCTION " + functionName + " : " + typeName);
				// A null list omits the block, while an empty list still writes header and
				// END_VAR; each parameter's attribute lines go above its declaration, and a null
				// Attributes throws into the empty catch.
				if (inputs != null)
				{
					sb.AppendLine("VAR_INPUT");
					foreach (PouIOWrapper param in inputs)
					{
						foreach (string attrib in param.Attributes)
						{
							sb.AppendLine("\t" + attrib);

						}
						sb.AppendLine("\t" + param.Name + " : " + param.TypeName + ";");
					}
					sb.AppendLine("END_VAR");
				}

				if (localVars != null)
				{
					sb.AppendLine("VAR");
					foreach (PouIOWrapper param in localVars)
					{
						foreach (string attrib in param.Attributes)
						{
							sb.AppendLine("\t" + attrib);

						}
						sb.AppendLine("\t" + param.Name + " : " + param.TypeName + ";");
					}
					sb.AppendLine("END_VAR");
				}

				((ITextVarDeclObject)function.Interface).TextDocument.Text = sb.ToString();

				// The builder is reused for the body only after the declaration text has been
				// stored.
				sb.Clear();
				sb.AppendLine(functionName + " := " + functionExpression + ";");

				ISTImplementationObject implement = ComponentManager.Singleton.CreateInstance<ISTImplementationObject>(GUID_STIMPLEMENTATIONOBJECT);
				implement.TextDocument.SetUniqueIdGenerator(localUniqueIdGenerator);
				implement.TextDocument.Text = sb.ToString();
				function.Implementation = implement;
			}
			catch
			{

			}

			return function;
		}


		/// <summary>
		/// Returns the folder of that name (case-insensitive) directly under parentObjectGuid, or
		/// creates one; a same-named child that is not a folder is not returned by GetFolder, so a
		/// folder is created then.
		/// </summary>
		public static ISVNode2 CreateChildFolder(Guid parentObjectGuid, string folderName, int projectHandle)
		{
			ISVNode2 node = GetFolder(parentObjectGuid, folderName, projectHandle);
			if(node == null)
			{
				node = CreateFolderImpl(parentObjectGuid, folderName, projectHandle);
			}

			return node;
		}

		/// <summary>
		/// Works on the parent of the peer's node, so the folder becomes the peer's sibling. With
		/// deleteExisting an existing folder of that name is removed and a new empty one is made;
		/// otherwise the existing one is returned.
		/// </summary>
		public static ISVNode2 CreatePeerFolder(Guid peerObjectGuid, string folderName, int projectHandle, bool deleteExisting)
		{
			IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
			ISVNode2 node = (ISVNode2)strucView.GetNode(peerObjectGuid);
			ISVNode2 newNode = GetFolder(node.Parent.ObjectGuid, folderName, projectHandle);
			if (deleteExisting && newNode != null )
			{

				newNode.Remove();
				newNode = null;
			}

			if (newNode == null && node != null)
			{ 
				newNode = CreateFolderImpl(node.Parent.ObjectGuid, folderName, projectHandle);
			}
			
			return newNode;
		}

		/// <summary>
		/// Creates a text list and attaches it as a sibling of the drive customization node under
		/// the DRIVECUSTOMIZATION_LANGUAGES name; returns null when the factory cannot be created.
		/// </summary>
		public static ITextListObject2 CreateLanguagesTextList(Guid driveCustomizationObjectGuid)
		{
			ITextListObject2 textListObject = null;
			IObjectFactory factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(GUID_TEXTLISTOBJECTFACTORY);
			int nProjectHandle = Engine.Projects.PrimaryProject.Handle;

			if (factory != null)
			{
				textListObject = factory.Create() as ITextListObject2;
				
				IStructuredView structuredView = ObjectMgr.GetStructuredView(nProjectHandle, GUID_DEVICES_STRUCTUREDVIEW);
				ISVNode2 driveCustomization = (ISVNode2)structuredView.GetNode(driveCustomizationObjectGuid);

				ISVNode2 parentNode = driveCustomization.Parent as ISVNode2;

				Guid textListGuid = Guid.NewGuid();
				parentNode.AddObject(textListGuid, textListObject, DriveCustomizationFactory.DRIVECUSTOMIZATION_LANGUAGES, -1);

				// The list is read back through ObjectMgr by its new Guid, so the caller gets the
				// object as stored in the project for that Guid.
				textListObject = ObjectMgr.GetObjectToRead(nProjectHandle, textListGuid).Object as ITextListObject2;
			}

			return textListObject;
		}

		/// <summary>
		/// AddObject returns nothing used here; the new node is found afterwards by a
		/// case-insensitive name search of the parent's children, which returns the first match.
		/// </summary>
		public static ISVNode2 CreateFolderImpl(Guid parentObjectGuid, string folderName, int projectHandle)
		{
			IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
			ISVNode2 parentNode = (ISVNode2)strucView.GetNode(parentObjectGuid);

			IFolderObject folder = ComponentManager.Singleton.CreateInstance<IFolderObject>(GUID_FOLDEROBJECT);
			parentNode.AddObject(Guid.NewGuid(), folder, folderName, -1);

			ISVNode2 returnNode = null;
			NodeNamePresent(folderName, parentNode, out returnNode);
			return returnNode;
		}

		/// <summary>
		/// True when any object in the project has functionName as its name, ignoring case, and has
		/// the same nearest IApplicationObject5 ancestor as metaObject. A FOO under application A
		/// does not count for a metaObject under application B.
		/// </summary>
		public static bool FunctionExists(IMetaObject metaObject, string functionName)
		{
			Guid parentGuid = GetParentObjectGuid(metaObject, typeof(IApplicationObject5), null);
			bool exists = false;

			if (metaObject != null)
			{
				int projectHandle = Engine.Projects.PrimaryProject.Handle;
				// Every object Guid in the project is visited and its stub read, so the cost grows
				// with project size.
				Guid[] objectGuids = ObjectMgr.GetAllObjects(metaObject.ProjectHandle);

				foreach (Guid objectGuid in objectGuids)
				{
					IMetaObjectStub obj = ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
					if (obj.Name.ToUpperInvariant() == functionName.ToUpperInvariant())
					{
						Guid objParentGuid = GetParentObjectGuid(obj, typeof(IApplicationObject5), null);
						if (parentGuid.Equals(objParentGuid))
						{
							exists = true;
							break;
						}
					}
				}
			}

			return exists;
		}		

		/// <summary>
		/// Case-insensitive match against the GVL signatures of the application's precompile
		/// context; null when there is no context, no match, or an exception is thrown.
		/// </summary>
		public static IGVLObject GetGvlObject(string gvlName, Guid applicationGuid, int projectHandle)
		{
			try
			{
				IPreCompileContext ctxt = LanguageModelMgr.GetPrecompileContext(applicationGuid);
				if (ctxt != null)
				{
					foreach (ISignature signature in ctxt.GVLSignatures)
					{
						if (signature.Name.ToLowerInvariant() == gvlName.ToLowerInvariant())
						{
							IGVLObject gvlObject = ObjectMgr.GetObjectToRead(projectHandle, signature.ObjectGuid).Object as IGVLObject;
							return gvlObject;
						}
					}
				}
			}
			catch 
			{

			}

			return null;
		}

		/// <summary>
		/// Searches depth-first below the drive customization object's parent for a text list named
		/// textListName, ignoring case; when none is found one is created. A created list takes its
		/// name from DriveCustomizationFactory.DRIVECUSTOMIZATION_LANGUAGES.
		/// </summary>
		public static ITextListObject2 GetTextListObjectForDevice(Guid driveCustomizationObjectGuid, string textListName)
		{
			ITextListObject2 textListObject = null;

			int nProjectHandle = Engine.Projects.PrimaryProject.Handle;

			//Variables
			IMetaObjectStub driveCustomizationMo = ObjectMgr.GetMetaObjectStub(nProjectHandle, driveCustomizationObjectGuid);
			IMetaObjectStub parentMo = ObjectMgr.GetMetaObjectStub(nProjectHandle, driveCustomizationMo.ParentObjectGuid);
			Guid textListGuid = GetChildObjectGuid(parentMo, typeof(ITextListObject2), textListName);

			if (textListGuid != Guid.Empty)
			{
				textListObject = ObjectMgr.GetObjectToRead(nProjectHandle, textListGuid).Object as ITextListObject2;
			}

			if (textListObject == null)
			{
				textListObject = CreateLanguagesTextList(driveCustomizationObjectGuid);
			}

			return textListObject;
		}

		/// <summary>
		/// Linear search of the application's GVL signatures by object Guid; null when none
		/// matches.
		/// </summary>
		public static ISignature GetGvlSignature(Guid applicationGuid, Guid gvlGuid)
		{
			IPreCompileContext ctxt = LanguageModelMgr.GetPrecompileContext(applicationGuid);

			foreach (ISignature signature in ctxt.GVLSignatures)
			{
				if (signature.ObjectGuid == gvlGuid)
				{
					return signature;
				}
			}

			return null;
		}

		/// <summary>
		/// Collects the visible variables of every GVL in the application, skipping whole
		/// signatures marked 'hide' or 'signature_flag'.
		/// </summary>
		public static List<IVariable> GetAllGvlVariables(Guid applicationGuid)
		{
			List<IVariable> retVal = new List<IVariable>();
			IPreCompileContext ctxt = LanguageModelMgr.GetPrecompileContext(applicationGuid);
			
			foreach (ISignature signature in ctxt.GVLSignatures)
			{
				if(signature.Attributes.Length > 0 && 
					(signature.Attributes.Contains("hide") || (signature.Attributes.Contains("signature_flag"))))
				{
					continue;
				}

				// Within a GVL, temporaries, names holding a double underscore, constant and alias
				// type classes, and variables with a 'hide' attribute are all left out.
				foreach (IVariable3 variable in signature.All)
				{
					if(variable.Name.Contains("__"))
					{
						continue;
					}
					if (signature.Temps.Contains(variable))
					{
						continue;
					}
					if (variable.Type.Class == TypeClass.Constant || variable.Type.Class == TypeClass.Alias)
					{
						continue;
					}
					if (variable.Attributes.Length > 0 && variable.Attributes.Contains("hide"))
					{
						continue;
					}

					retVal.Add(variable);
				}
			}

			return retVal;
		}

		public static ISignature GetSignatureForType(Guid applicationGuid, string typeName)
		{
			IPreCompileContext ctxt = LanguageModelMgr.GetPrecompileContext(applicationGuid);

			ISignature signature = ctxt.FindSignature(typeName).FirstOrDefault();
			return signature;
		}

		/// <summary>
		/// True when the first signature found for parentTypeName has a member whose OrgName equals
		/// childInstanceName exactly (case-sensitive); false when no signature is found.
		/// </summary>
		public static bool CheckParentTypeForInstance(Guid applicationGuid, string childInstanceName, string parentTypeName)
		{
			bool exists = false;
			ISignature fbSignature = GetSignatureForType(applicationGuid, parentTypeName);

			if (fbSignature != null)
			{
				exists = fbSignature.All.Where(s => s.OrgName == childInstanceName).Count() > 0;
			}

			return exists;
		}

		public static bool CreateGV(TypeClass variableType, IMetaObject applicationMetaObject, ref string variableFullName)
		{
			bool retVal = false;

			return retVal;
		}

		/// <summary>
		/// Builds tree items for the application's GVLs, one GVLWrapper per list holding
		/// VariableWrapper children. Lists are skipped when invisible, hidden, flagged, named with
		/// a double underscore, named like a DSE entry, or named DriveCustomization when
		/// excludeDriveCustomization is set.
		/// </summary>
		public static List<IPouTreeItem> GetGlobalVarSignatures(Guid applicationGuid, bool excludeDriveCustomization = true)
		{
			IStructuredView structuredView = ObjectMgr.GetStructuredView(Engine.Projects.PrimaryProject.Handle, GUID_DEVICES_STRUCTUREDVIEW);
			ISVNode2 applicationNode = (ISVNode2)structuredView.GetNode(applicationGuid);
			// When the application has no DSE folder, no names are excluded.
			ISVNode2 driveCustomizationNode = GetFolder(applicationGuid, "DSE", Engine.Projects.PrimaryProject.Handle);

			//Find List of already defined parameter FBs
			List<string> dseFolders = new List<string>();
			// The names collected are those of nodes two levels below DSE, the children of its
			// subfolders; a GVL whose OrgName equals one of them is skipped.
			if (driveCustomizationNode != null)
			foreach (ISVNode2 dseFolder in driveCustomizationNode.Children)
			{
				foreach (ISVNode2 childNode in dseFolder.Children)
				{
					dseFolders.Add(childNode.Name);
				}
			}

			List<IPouTreeItem> pouList = new List<IPouTreeItem>();

			IPreCompileContext ctxt = LanguageModelMgr.GetPrecompileContext(applicationGuid);
			foreach (ISignature signature in ctxt.GVLSignatures)
			{
				if (signature.GetFlag(SignatureFlag.INVISIBLE))
					continue;

				if (dseFolders.Contains(signature.OrgName))
				{
					continue;
				}

				if (signature.Attributes.Length > 0 &&
					(signature.Attributes.Contains("hide") || (signature.Attributes.Contains("signature_flag"))))
				{
					continue;
				}

				if (excludeDriveCustomization && signature.OrgName.Equals("DriveCustomization"))
				{
					continue;
				}

				if (signature.Name.Contains("__"))
				{
					continue;
				}

				GVLWrapper pou = new GVLWrapper(signature.ObjectGuid);
				pou.KindOfCall = "GVL";
				pou.InstanceName = signature.OrgName;
				// A GVL with no variables at all is kept, while one whose variables were all
				// filtered out is dropped. An empty list gives true from the start; three
				// variables that are all temporaries leave it false.
				bool populateData = signature.All.Length == 0;
				foreach (IVariable3 variable in signature.All)
				{
					if (signature.Temps.Contains(variable)) continue;
					if (variable.Name.Contains("__")) continue; //skip __SYSTEM* variables
					if (variable.Attributes.Length > 0 && variable.Attributes.Contains("hide")) continue;

					VariableWrapper var = new VariableWrapper(variable, applicationGuid, signature.POUType.ToString());
					var.KindOfCall = "Variable";
					var.TreeParentItem = pou;
					var.PouParentItem = pou;
					var.GvlObjectGuid = signature.ObjectGuid;

					pou.Items.Add(var);
					populateData = true;
				}

				if (populateData)
				{
					// Children are sorted by InstanceName with string.CompareTo, a
					// culture-sensitive comparison.
					pou.Items.Sort((s1, s2) => s1.InstanceName.CompareTo(s2.InstanceName));
					pouList.Add(pou);
				}
			}

			return pouList;
		}

		/// <summary>
		/// Rewrites one variable's declaration in place with a new default value; errors are
		/// reported and the object is handed back with false.
		/// </summary>
		internal static void SetDefaultValue(IVariable selectedVariable, Guid parentGvlObjectGuid, string defaultValue)
		{
			if (parentGvlObjectGuid != Guid.Empty)
			{
				IMetaObject metaObject = null;
				try
				{
					int projectHandle = Engine.Projects.PrimaryProject.Handle;
					metaObject = ObjectMgr.GetObjectToModify(projectHandle, parentGvlObjectGuid);
					IGVLObject gvlObject = metaObject.Object as IGVLObject;
					IVarDeclObject2 varDeclaration = gvlObject.Interface as IVarDeclObject2;
					ITextVarDeclObject textVarDeclaration = gvlObject.Interface as ITextVarDeclObject;

					if (varDeclaration != null && selectedVariable != null)
					{
						string originalLine = string.Empty;

						// The old declaration is cut out and its text kept in originalLine; the
						// returned start offset is where the rebuilt declaration goes back in. A
						// declaration that is not found gives -1 and an empty originalLine.
						int offset = RemoveDeclarationInternal(selectedVariable.OrgName, textVarDeclaration.TextDocument, out originalLine);

						VarDeclaration declaration = new VarDeclaration(selectedVariable, originalLine, defaultValue);
						textVarDeclaration.TextDocument.Insert(offset, declaration.ToString());
				
					}

					// Committed even when the variable or the IVarDeclObject2 cast is null, in
					// which case the text is unchanged.
					ObjectMgr.SetObject(metaObject, true, null);
				}
				catch (Exception exc)
				{
					if (metaObject != null && metaObject.IsToModify)
						ObjectMgr.SetObject(metaObject, false, null);
					Engine.MessageService.Error(exc.Message);
				}
			}
		}
		
		/// <summary>
		/// Returns the first child of the node whose name matches case-insensitively, but only if
		/// that child is a folder; null otherwise or when the parent node is missing.
		/// </summary>
		public static ISVNode2 GetFolder(Guid parentObjectGuid, string folderName, int projectHandle)
		{
			IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
			ISVNode2 node = (ISVNode2)strucView.GetNode(parentObjectGuid);
			if (node != null)
			{
				ISVNode2 folderNode = null;
				bool nameExists = NodeNamePresent(folderName, node, out folderNode);
				if (folderNode != null && folderNode.IsFolder)
				{
					return folderNode;
				}
			}
			return null;
		}

		/// <summary>
		/// Looks for the folder among the siblings of the peer's node; null when the peer node or
		/// the folder is missing.
		/// </summary>
		public static ISVNode2 GetPeerFolder(Guid peerObjectGuid, string folderName, int projectHandle)
		{
			IStructuredView strucView = ObjectMgr.GetStructuredView(projectHandle, GUID_DEVICES_STRUCTUREDVIEW);
			ISVNode2 node = (ISVNode2)strucView.GetNode(peerObjectGuid);
			if (node != null)
			{
				ISVNode2 folderNode = GetFolder(node.Parent.ObjectGuid, folderName, projectHandle); ;
				if (folderNode != null && folderNode.IsFolder)
				{
					return folderNode;
				}
			}

			return null;
		}

		

		public static bool NodeNamePresent(string name, ISVNode2 parentNode)
		{
			ISVNode2 notUsed = null;
			return NodeNamePresent(name, parentNode, out notUsed);
		}

		/// <summary>
		/// Compares names case-insensitively and stops at the first match; returnNode is null
		/// whenever the result is false, including a null parent or name.
		/// </summary>
		public static bool NodeNamePresent(string name, ISVNode2 parentNode, out ISVNode2 returnNode)
		{
			if (parentNode != null && name != null)
			{
				foreach (ISVNode2 node in parentNode.Children)
				{
					if (node.Name.ToLowerInvariant() == name.ToLowerInvariant())
					{
						returnNode = node;
						return true;
					}
				}
			}

			returnNode = null;
			return false;
		}

		/// <summary>
		/// Depth-first search below the device for the first IApplicationObject5; null when none is
		/// found.
		/// </summary>
		public static IApplicationObject5 GetApplicationObjectForDevice(int nProjectHandle, IDeviceObject deviceObject)
		{
			IApplicationObject5 nodes = null;
			IMetaObjectStub moDevice = ObjectMgr.GetMetaObjectStub(nProjectHandle, deviceObject.MetaObject.ObjectGuid);
			Guid childGuid = GetChildObjectGuid(moDevice, typeof(IApplicationObject5), null);
			if(childGuid != Guid.Empty)
			{
				nodes = ObjectMgr.GetObjectToRead(nProjectHandle, childGuid).Object as IApplicationObject5;
			}

			return nodes;
		}

		/// <summary>
		/// Climbs parent Guids to the root of the object's hierarchy and returns that root only if
		/// it is a device. An object inside an application inside a root device gives that device,
		/// and with nested devices the topmost one.
		/// </summary>
		public static IDeviceObject GetDeviceObject(int projectHandle, Guid objectGuid)
		{
			IMetaObjectStub mo = ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			while (mo.ParentObjectGuid != Guid.Empty)
			{
				mo = ObjectMgr.GetMetaObjectStub(projectHandle, mo.ParentObjectGuid);
			}
			IMetaObject metaObject = ObjectMgr.GetObjectToRead(projectHandle, mo.ObjectGuid);
			if (metaObject != null)
			{
				if (typeof(IDeviceObject).IsAssignableFrom(mo.ObjectType))
				{
					return metaObject.Object as IDeviceObject;
				}
			}

			return null;
		}

		public static IDeviceObject GetDeviceObject(IMetaObject metaObject)
		{
			if (metaObject != null)
			{
				int nProjectHandle = Engine.Projects.PrimaryProject.Handle;
				return GetDeviceObject(nProjectHandle, metaObject.ObjectGuid);
			}

			return null;
		}


		//Get the application MetaObject for the object passed in
		public static IApplicationObject5 GetParentApplicationObject(int nProjectHandle, Guid childGuid)
		{
			// Null when no ancestor is an IApplicationObject5, because GetParentObjectGuid then
			// returns Guid.Empty.
			IApplicationObject5 parentMetaObject = null;
			IMetaObjectStub child = ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
			Guid parentGuid = GetParentObjectGuid(child, typeof(IApplicationObject5), null);
			if (parentGuid != Guid.Empty)
			{
				parentMetaObject = ObjectMgr.GetObjectToRead(nProjectHandle, parentGuid).Object as IApplicationObject5;
			}

			return parentMetaObject;
		}

		public static IApplicationObject5 GetParentApplicationObject(IMetaObject metaObject)
		{
			if (metaObject != null)
			{
				int nProjectHandle = Engine.Projects.PrimaryProject.Handle;
				return GetParentApplicationObject(nProjectHandle, metaObject.ObjectGuid);
			}

			return null;
		}

		/// <summary>
		/// Starts at the child's parent and, when that is not of objectType, continues through the
		/// stub overload; objectName filters the nearest ancestor of that type by name, ignoring
		/// case.
		/// </summary>
		private static Guid GetParentObjectGuid(IMetaObject childMo, Type objectType, string objectName)
		{
			Guid returnObject = Guid.Empty;
			int projectHandle = Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub parentMo = ObjectMgr.GetMetaObjectStub(projectHandle, childMo.ParentObjectGuid);

			if (objectType.IsAssignableFrom(parentMo.ObjectType))
			{
				if(objectName == null)
				{
					returnObject = parentMo.ObjectGuid;
				}
				else
				{
					if(parentMo.Name.ToLowerInvariant() == objectName.ToLowerInvariant())
					{
						returnObject = parentMo.ObjectGuid;
					}
				}
			}
			else
			{
				returnObject = GetParentObjectGuid(parentMo, objectType, objectName);
			}

			return returnObject;
		}

		/// <summary>
		/// The search stops at the nearest ancestor of objectType. If its name differs from
		/// objectName, Guid.Empty comes back without looking higher; an application named B above
		/// one named A gives Empty when asked for B. A root with an empty parent Guid also ends the
		/// recursion with Empty.
		/// </summary>
		private static Guid GetParentObjectGuid(IMetaObjectStub childMo, Type objectType, string objectName)
		{
			Guid returnObject = Guid.Empty;
			if (childMo.ParentObjectGuid == Guid.Empty)
			{
				return returnObject;
			}

			int projectHandle = Engine.Projects.PrimaryProject.Handle;
			IMetaObjectStub parentMo = ObjectMgr.GetMetaObjectStub(projectHandle, childMo.ParentObjectGuid);

			if (objectType.IsAssignableFrom(parentMo.ObjectType))
			{
				if (objectName == null)
				{
					returnObject = parentMo.ObjectGuid;
				}
				else
				{
					if (parentMo.Name.ToLowerInvariant() == objectName.ToLowerInvariant())
					{
						returnObject = parentMo.ObjectGuid;
					}
				}
			}
			else
			{
				returnObject = GetParentObjectGuid(parentMo, objectType, objectName);
			}

			return returnObject;
		}

		

		/// <summary>
		/// Depth-first search: children of objectType are candidates, and other children are
		/// searched recursively. A child of the type whose name does not match is neither returned
		/// nor descended into. Once a Guid is found, the guard at the loop's top skips the
		/// remaining children.
		/// </summary>
		private static Guid GetChildObjectGuid(IMetaObjectStub parentMo, Type objectType, string objectName)
		{
			Guid returnObject = Guid.Empty;
			foreach (Guid childGuid in parentMo.SubObjectGuids)
			{
				if (returnObject == Guid.Empty)
				{
					int projectHandle = Engine.Projects.PrimaryProject.Handle;
					IMetaObjectStub childMo = ObjectMgr.GetMetaObjectStub(projectHandle, childGuid);

					if (objectType.IsAssignableFrom(childMo.ObjectType))
					{
						if(objectName == null)
						{
							returnObject = childMo.ObjectGuid;
						}
						else
						{
							if(childMo.Name.ToLowerInvariant() == objectName.ToLowerInvariant())
							{
								returnObject = childMo.ObjectGuid;
								break;
							}
						}
					}
					else
					{
						returnObject = GetChildObjectGuid(childMo, objectType, objectName);
					}
				}
			}

			return returnObject;
		}

		/// <summary>
		/// Asks ObjectMgr for a name unique under the parent's Guid and namespace; the Guid output
		/// of that call is discarded.
		/// </summary>
		internal static string GetUniqueName(IMetaObject parentMetaObject, string baseName)
		{
			Guid dummyGuid = Guid.Empty;


			var strName = ObjectMgr.GetUniqueName(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle,
				parentMetaObject.ObjectGuid, parentMetaObject.Namespace, baseName, out dummyGuid);

			return strName;
		}

		/// <summary>
		/// Looks the variable up case-insensitively in the compiled signature of the GVL's parent
		/// application; false when no signature exists for the GVL.
		/// </summary>
		private static bool GvlVariableExists(IGVLObject gvlObject, string variableName)
		{
			int projectHandle = Engine.Projects.PrimaryProject.Handle;
			IApplicationObject parentApp = GetParentApplicationObject(projectHandle, gvlObject.MetaObject.ObjectGuid);
			ISignature gvlSignature = GetGvlSignature(parentApp.ApplicationGuid, gvlObject.MetaObject.ObjectGuid);
			if(gvlSignature != null)
			{
				foreach (IVariable variable in gvlSignature.All)
				{
					if (variable.Name.ToLowerInvariant() == variableName.ToLowerInvariant())
					{
						return true;
					}
				}
			}
			return false;
		}



		/// <summary>
		/// Removes one declaration from the text using scanner tokens rather than lines and returns
		/// the removed text's start offset, or -1 when the identifier, start or end cannot be
		/// found. The text is scanned once and the token list reused for every search. Offsets come
		/// from the scanned text, so they address the same document text that is removed.
		/// </summary>
		private static int RemoveDeclarationInternal(string stIdentifier, ITextDocument textDocument, out string originalLine)
		{
			IToken hToken;
			originalLine = string.Empty;
			IScanner objScanner = LanguageModelMgr.CreateScanner(textDocument.Text, true);

			List<IToken> tokenlist = new List<IToken>();

			while (objScanner.GetNext(out hToken) != TokenType.EOF)
			{
				tokenlist.Add(hToken);
			}

			int nIndexOfToken = -1;
			// Finds the first identifier, case-insensitive, directly followed by a colon, range or
			// times-range operator; the bound Count - 1 keeps tokenlist[i + 1] in range.
			for (int i = 0; i < tokenlist.Count - 1; i++)
			{
				if (tokenlist[i].Type == TokenType.Identifier
					&& string.Equals(objScanner.GetIdentifier(tokenlist[i]), stIdentifier, StringComparison.OrdinalIgnoreCase)
					&& tokenlist[i + 1].Type == TokenType.Operator &&
						(objScanner.GetOperator(tokenlist[i + 1]) == Operator.Range || objScanner.GetOperator(tokenlist[i + 1]) == Operator.Colon || objScanner.GetOperator(tokenlist[i + 1]) == Operator.TimesRange))
					{
					nIndexOfToken = i;
					break;
				}
			}
			if (nIndexOfToken < 0)
			{
				return -1;
			}

			bool bLeadingSpaceFlag = false;
			int nStartOffset = -1;
			// Walks back from the identifier. Semicolons only set bLeadingSpaceFlag; the first
			// other operator ends the walk. The start is placed just after that operator, skipping
			// one whitespace token when it is on the operator's line.
			for (int i = nIndexOfToken; i >= 0; i--)
			{
				if (tokenlist[i].Type == TokenType.Operator)
				{
					if (objScanner.GetOperator(tokenlist[i]) == Operator.Semicolon)
					{
						bLeadingSpaceFlag = true;
					}
					else
					{
						if (((i + 2 < tokenlist.Count) && (tokenlist[i + 1].Type == TokenType.WhiteSpace) && (tokenlist[i].SourceLine == tokenlist[i + 1].SourceLine)))
						{
							nStartOffset = tokenlist[i + 2].SourceOffset;
						}
						else if (i + 1 < tokenlist.Count)
						{
							nStartOffset = tokenlist[i + 1].SourceOffset;
						}
						break;
					}
				}
			}
			if (nStartOffset < 0)
			{
				return -1;
			}

			int nEndOffset = -1;
			bool bTrailingSpaceFlag = false;
			// Walks forward to the first semicolon and ends the span there. If the next token is
			// on the same line, such as a trailing comment, its end is used instead. A comma or
			// left bracket met earlier sets bTrailingSpaceFlag only when no semicolon was seen
			// going back.
			for (int i = nIndexOfToken; i < tokenlist.Count; i++)
			{
				if (tokenlist[i].Type == TokenType.Operator)
				{
					if (objScanner.GetOperator(tokenlist[i]) == Operator.Comma || objScanner.GetOperator(tokenlist[i]) == Operator.LeftRoundBracket)
					{
						if (!(bLeadingSpaceFlag))
							bTrailingSpaceFlag = true;

					}
					else if (objScanner.GetOperator(tokenlist[i]) == Operator.Semicolon)
					{
						if ((i + 1 < tokenlist.Count) && (tokenlist[i].SourceLine == tokenlist[i + 1].SourceLine))
						{
							//':= 10';
							nEndOffset = tokenlist[i + 1].SourceOffset + tokenlist[i + 1].Length;
						}
						else
						{
							//';'
							nEndOffset = tokenlist[i].SourceOffset + tokenlist[i].Length;
						}
					}
					if (nEndOffset >= 0)
					{
						break;
					}
				}
			}
			if (nEndOffset < 0)
			{
				return -1;
			}


			// With the trailing flag only the identifier is cut, not the whole declaration; a
			// directly following left bracket is included, and a directly preceding one moves the
			// start back onto it.
			if (bTrailingSpaceFlag) //remove comma after index
			{
				nStartOffset = tokenlist[nIndexOfToken].SourceOffset;
				if ((nIndexOfToken + 1 < tokenlist.Count)
						&& (tokenlist[nIndexOfToken + 1].Type == TokenType.Operator)
						&& (objScanner.GetOperator(tokenlist[nIndexOfToken + 1]) == Operator.LeftRoundBracket))
				{
					nEndOffset = tokenlist[nIndexOfToken + 1].SourceOffset + tokenlist[nIndexOfToken + 1].Length; // + ) 
				}
				else if ((nIndexOfToken > 0) && (tokenlist[nIndexOfToken - 1].Type == TokenType.Operator)
					&& (objScanner.GetOperator(tokenlist[nIndexOfToken - 1]) == Operator.LeftRoundBracket))
				{
					nEndOffset = nStartOffset + tokenlist[nIndexOfToken].Length;
					nStartOffset = tokenlist[nIndexOfToken - 1].SourceOffset; // + ((
				}
				else
				{
					nEndOffset = nStartOffset + tokenlist[nIndexOfToken].Length;
				}
			}

			// originalLine is read before Remove, because the removal shifts the text and the
			// offsets would no longer address it.
			originalLine = textDocument.GetText(nStartOffset, nEndOffset - nStartOffset);
			textDocument.Remove(nStartOffset, nEndOffset - nStartOffset);

			return nStartOffset;

		}

	}
}
