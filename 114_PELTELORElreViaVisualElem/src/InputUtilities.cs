using System;
using System.Collections;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualElem
{
	internal abstract class InputUtilities
	{
		#region constants
		
		public const string SetVisuIndexMethod = "SETVISUINDEX";
		
		#endregion constants

		/// <summary>
		/// Returns the visualization element specified by its type
		/// </summary>
		/// <param name="stElemType"></param>
		/// <param name="stSubElem"></param>
		/// <param name="stIdentifier"></param>
		/// <param name="owningObjectGuid"></param>
		/// <param name="bInitByDefault"></param>
		/// <returns></returns>
		public static IVisualElem GetObjectByType(string stElemType, string stSubElem, 
			string stIdentifier, Guid owningObjectGuid, bool bInitByDefault)
		{
			// Throws ArgumentException with a localized message if the element type is not
			// installed.
			IVisualElementIdentification elem = APEnvironment.VisualElementRepository.FindInstalledElement(stElemType);
			if(elem == null)
			{
				throw new ArgumentException(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), 
                    "ElementNotInstalled_Pattern"), stElemType));
			}

			SubElementType subElementType = null;
			// A sub-element type is only made for elements that declare sub-element types;
			// otherwise it stays null.
			if (elem.SubElementTypes.Length!=0)
			{
				subElementType = new SubElementType(elem.SubElementMember, stSubElem);
			}	

			IVisualElem visuElem = APEnvironment.CreateGenericVisualElem();
			IVisualElemInitData data = new VisualElemInitDataWithRepository(elem.TypeName, stIdentifier, owningObjectGuid, bInitByDefault, subElementType);
			visuElem.Init(data);	

			return visuElem;		
		}

		public static bool IsVisuContainingAFrame(int iProjectHandle, Guid gdObject)
		{
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject);
			IVisualObject visuObject = (IVisualObject)mo.Object;
			// Returns true on the first frame found in the flattened list, so nested elements are
			// checked when flattening succeeds.
			foreach (IVisualElem elem in GetElementListFlatIfPossible(visuObject))
			{
				if (elem.IsFrame)
					return true;
			}
			return false;
		}

		public static IEnumerable GetElementListFlatIfPossible(IVisualObject vo)
		{
			if(vo == null) 
				throw new ArgumentNullException("vo");
			// If the flat wrapper cannot be created or initialized, the top-level list is
			// returned, and nested elements are not visited.
			try
			{
				IFlatVisualElementList flatElemWrapper = APEnvironment.CreateFlatVisualElementWrapper();
				flatElemWrapper.Initialize(vo.VisualElemList);
				return flatElemWrapper;
			}
			catch
			{
				return vo.VisualElemList;
			}
		}

		/// <summary>
		/// Returns the optional error message or null if parameter correct
		/// </summary>
		/// <param name="stExpression"></param>
		/// <param name="inputVars"></param>
		/// <returns></returns>
		public static string GetOptionalInputVariableErrorMsg(string stExpression, IVisualInterfaceVariable[] inputVars)
		{
			try
			{
				// Only the first token is examined. For "Value+1" that is VALUE, which is compared
				// case-insensitively to each input variable name.
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression.ToUpperInvariant(), false, false, false, false);
				IToken tok;
				if (scanner.GetNext(out tok)==TokenType.Identifier)
				{
					// check if parameter is a inputvariable name
					foreach (IVisualInterfaceVariable variable in inputVars)
					{
						if (string.Compare (variable.Name, scanner.GetTokenText(tok), StringComparison.OrdinalIgnoreCase)==0)
							return string.Format (Strings.ExpressionPartOfInputVar, variable.Name);
					}
				}
				return null;
			}
			catch(Exception e)
			{
				// Scanner failures, including a null expression or a null inputVars, count as no
				// error.
				Debug.WriteLine(e);
				return null;
			}
		}

		internal static void ConvertOldReferencesDuringLoad(string stDialogOld, ref string stDialog)
		{
			// Only fills stDialog when it is still null. A three-part dotted name such as "a.b.c"
			// becomes "c"; any other form is kept unchanged.
			if (stDialog == null && stDialogOld != null)
			{			
				// This is for backward compatability.
				// Old visu files contain overall IEC address of visu object.
				string[] stSplit = stDialogOld.Split(new char[]{'.'});
				if (stSplit.Length == 3)
					stDialog = stSplit[2];
				else
					stDialog = stDialogOld; 	
			}

		}

		#region visu libraries

		/// <summary>
		/// Adds the VisuDialogsLibrary to the provided project.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="gdObject"></param>
		public static void AddVisuDialogsLibrary(int nProjectHandle, Guid gdObject)
		{
			// resolve placeholder
			IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
			Guid parentAppObject = Guid.Empty;
			// Walks up from the object to the first application ancestor. If there is none, the
			// library is added with an empty parent guid.
			while(metaStub.ParentObjectGuid != System.Guid.Empty)
			{
				metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaStub.ParentObjectGuid);
				Type t = metaStub.ObjectType;
				if (typeof(IApplicationObject).IsAssignableFrom(t))
				{
					parentAppObject = metaStub.ObjectGuid;
					break;
				}
			}

			string name = "VisuDialogs, * (System)";
			// The last argument is false here and true for the user management library.
			APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuDialogs", name, nProjectHandle, parentAppObject, Guid.Empty, false);
		}

		/// <summary>
		/// Adds the library "VisuUserManagement" to the provided project.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="gdObject"></param>
		public static void AddVisuUserMgmtLibrary(int nProjectHandle, Guid gdObject)
		{
			// resolve placeholder
			IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
			Guid parentAppObject = Guid.Empty;
			while(metaStub.ParentObjectGuid != System.Guid.Empty)
			{
				metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaStub.ParentObjectGuid);
				Type t = metaStub.ObjectType;
				if (typeof(IApplicationObject).IsAssignableFrom(t))
				{
					parentAppObject = metaStub.ObjectGuid;
					break;
				}
			}

			string name = "VisuUserMgmt, * (System)";
			APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuUserManagement", name, nProjectHandle, parentAppObject, Guid.Empty, true);
		}

		#endregion

		private static IVisualInterfaceVariable[] GetNumpadKeypadParameters(IMetaObjectStub[] visus, string stDialog, int iProjectHandleApplication, Guid gdApplication, bool bCheckFullVisuName)
		{
			IVisualInterfaceVariable[] returnVariables = null;
			foreach (IMetaObjectStub visuStub in visus)
			{
				IVisualProperty prop = visuStub.GetProperty(Utilities.VisualPropertyGuid) as IVisualProperty;
				// Only look at diads, not at visualizations
				if (prop != null && VisualUsageType.Defined == prop.UsageType)
				{
					// Only Defined-usage objects are checked; the first name that matches wins.
					string stDialogFullName = null;
					if (bCheckFullVisuName)
					{
						// Get full name
						stDialogFullName = Utilities.GetFullVisuname(visuStub, iProjectHandleApplication, gdApplication);
					}
					else
					{
						stDialogFullName = visuStub.Name;
					}				
					// compare full name with full name from active dialog
					if (stDialog.Equals(stDialogFullName))
					{
						IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(visuStub.ProjectHandle, visuStub.ObjectGuid);
						IVisualInterfaceService service = APEnvironment.CreateVisualInterfaceService();
						service.Initialize((IVisualObject)metaObject.Object);

						returnVariables = service.GetVariables(GetVariablesRequest.Input);
						break;
					}
				}
			}

			return returnVariables;
		}

		/// <summary>
		/// Returns the passed parameters of the targetdialog
		/// </summary>
		/// <param name="stDialog">Targetdialog</param>
		/// <returns></returns>
		internal static IVisualInterfaceVariable[] GetNumpadKeypadParameters(string stDialog, int iProjectHandleApplication, Guid gdApplication)
		{
			IVisualInterfaceVariable[] returnVariables = null;

			IMetaObjectStub[] visus = Utilities.GetAllVisualizationStubs();

			// First look for visu with specific name: i.e. "VisuPac1.Main"
			returnVariables = GetNumpadKeypadParameters(visus, stDialog, iProjectHandleApplication, gdApplication, true);
			
			// If not found, check that the dialog did not have be explicitly selcted with the long name
			if (returnVariables == null)
			{
				// Look only for visu with last name matching last part: i.e. "Main"
				returnVariables = GetNumpadKeypadParameters(visus, stDialog, iProjectHandleApplication, gdApplication, false);
			}

			return returnVariables;
		}
	}
}
