using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// What the recipe manager and the recipe definitions share: where they may stand, the
	/// application and device above them, the recipe management library, small text helpers.
	/// </summary>
	internal static class Common
	{
		/// <summary>The name of a recipe definition's function block is its object name with this.</summary>
		internal const string RECIPEDEF_FB_EXTENSION = "_RecipeDefFB";

		/// <summary>The recipe management library, as the library manager of an application lists it.</summary>
		private const string RECIPE_LIBRARY_NAME = "Recipe Management";

		private const string RECIPE_LIBRARY_DISPLAY_NAME = "Recipe Management, * (System)";

		/// <summary>From compiler 3.5.5 the generated code exchanges recipes with the data server.</summary>
		internal static bool CompilerVersionIncludesDataServerAwareness
		{
			get { return CompilerVersions.GE_35_5; }
		}

		/// <summary>A recipe manager stands below an application, and an application holds only one.</summary>
		internal static bool AcceptsParentObjectRecipeMan(IObject parentObject, bool bCheckSiblings)
		{
			if (!(parentObject is IApplicationObject))
				return false;
			if (!bCheckSiblings || parentObject.MetaObject == null)
				return true;
			foreach (Guid guid in parentObject.MetaObject.SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guid);
				if (typeof(IRecipeManObject).IsAssignableFrom(mos.ObjectType))
					return false;
			}
			return true;
		}

		/// <summary>A recipe definition stands below a recipe manager.</summary>
		internal static bool AcceptsParentObjectRecipeDef(IObject parentObject, bool bCheckSiblings)
		{
			return parentObject is IRecipeManObject;
		}

		internal static int CheckRelationShipRecipeMan(IObject parentObject, IObject[] childObjects)
		{
			if (!(parentObject is IApplicationObject))
				return -1;
			foreach (IObject child in childObjects)
			{
				if (!(child is IRecipeDefinitionObject))
					return -1;
			}
			return 0;
		}

		internal static int CheckRelationShipRecipeDefinition(IObject parentObject, IObject[] childObjects)
		{
			if (!(parentObject is IRecipeManObject))
				return -1;
			return childObjects == null || childObjects.Length == 0 ? 0 : -1;
		}

		/// <summary>The nearest application above the object (the object itself when it is one), or Guid.Empty.</summary>
		internal static Guid GetApplicationGuid(int nProjectHandle, Guid guidObject)
		{
			for (Guid guid = guidObject; guid != Guid.Empty; )
			{
				if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guid))
					break;
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
					return mos.ObjectGuid;
				guid = mos.ParentObjectGuid;
			}
			return Guid.Empty;
		}

		/// <summary>The application above the object whose library manager holds the libraries, or Guid.Empty.</summary>
		internal static Guid GetApplicationLibMan(int nProjectHandle, Guid guidObject)
		{
			Guid guidApp = GetApplicationGuid(nProjectHandle, guidObject);
			return guidApp != Guid.Empty && GetLibMan(nProjectHandle, guidApp) != null ? guidApp : Guid.Empty;
		}

		private static ILibManObject GetLibMan(int nProjectHandle, Guid guidApp)
		{
			IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp);
			foreach (Guid guid in mosApp.SubObjectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
					return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object as ILibManObject;
			}
			return null;
		}

		/// <summary>The recipe management library in the library manager of the application, or null.</summary>
		internal static ILibManItem FindRecipeManagementLibraryInLibMan(int nProjectHandle, Guid guidApp)
		{
			ILibManObject libMan = GetLibMan(nProjectHandle, guidApp);
			if (libMan == null)
				return null;
			foreach (ILibManItem item in libMan.GetAllLibraries(false))
			{
				if (item.Name != null && item.Name.StartsWith(RECIPE_LIBRARY_NAME, StringComparison.OrdinalIgnoreCase))
					return item;
			}
			return null;
		}

		/// <summary>Puts the recipe management library into the library manager of the object's application.</summary>
		internal static void TryToInsertRecipeLibrary(int nProjectHandle, Guid guidObject)
		{
			Guid guidApp = GetApplicationLibMan(nProjectHandle, guidObject);
			if (guidApp == Guid.Empty || FindRecipeManagementLibraryInLibMan(nProjectHandle, guidApp) != null)
				return;
			APEnvironment.LibraryLoader.LoadSystemLibrary(RECIPE_LIBRARY_DISPLAY_NAME, nProjectHandle, guidApp);
		}

		/// <summary>The device the object stands below, or null.</summary>
		internal static IDeviceObject GetParentDevice(IObject obj)
		{
			for (IMetaObject mo = obj.MetaObject; mo != null; )
			{
				if (mo.Object is IDeviceObject)
					return (IDeviceObject)mo.Object;
				if (mo.ParentObjectGuid == Guid.Empty)
					break;
				mo = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
			}
			return null;
		}

		/// <summary>The device above the recipe manager lets it keep recipes in the controller.</summary>
		internal static bool SupportsRecipeManagerByDevice(IMetaObject metaObject)
		{
			IDeviceObject device = GetParentDevice(metaObject.Object);
			return device != null && new RecipeManagerTargetsettings(metaObject.Object).RecipesInPlc;
		}

		/// <summary>The text with nLength characters from nTextPosition on replaced.</summary>
		internal static string GetReplacement(string stValue, int nTextPosition, int nLength, string stReplacement)
		{
			return stValue.Substring(0, nTextPosition) + stReplacement + stValue.Substring(nTextPosition + nLength);
		}

		internal static bool IsValidIdentifier(string stName)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, false, false, false, false);
			IToken token;
			return scanner.Match(TokenType.Identifier, true, out token) == stName.Length;
		}

		/// <summary>Adds a message about the recipe variable (its position in the definition) to the recipe category.</summary>
		internal static void AddRecipeVariableMessage(Severity severity, int nProjectHandle, Guid guidRecipeDefinition, IRecipeVariable variable, string stMessage)
		{
			long nPosition = -1;
			IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidRecipeDefinition);
			IRecipeDefinitionObject definition = mo == null ? null : mo.Object as IRecipeDefinitionObject;
			if (definition != null && variable != null)
			{
				ISourcePositionInfo info = definition.SourcePositionHelper.CreateNewPositionInfo();
				info.Variable = variable;
				info.VariableDetails = VariablePositionInfo.VarName;
				nPosition = definition.SourcePositionHelper.GetSourcePosition(info);
			}
			APEnvironment.MessageStorage.AddMessage(APEnvironment.RecipeMessageCategory, new RecipeMessage(severity, stMessage, guidRecipeDefinition, nProjectHandle, nPosition));
		}
	}
}
