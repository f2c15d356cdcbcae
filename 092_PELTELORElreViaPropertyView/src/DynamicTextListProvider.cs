/*
 * Gathers the names of text lists and image pools from the primary project and its referenced
 * library projects for the property view, and supplies font, color, cell value, user management
 * and compiler version helpers. Both list providers first scan every object of the project, then
 * every project reported by a referenced-libraries helper. They keep the stubs that pass a type
 * filter, then open each kept object to collect its name once. ExplicitFontDescription holds a
 * fixed font whose pixel size comes from the point-to-pixel conversion in Utilities.
 * UtilitiesVisuUserMgmt looks for the user management of a visual manager in another application
 * of the primary project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// This class enables using texts from TextListObject in PropertyView
	/// </summary>
	//--------------------------------------------------------------------------------------------------
	[TypeGuid("{C03AD1C4-A76B-4AAA-A378-9ECA302E3479}")]
	public class DynamicTextListProvider : ITextListProvider
	{
		//--------------------------------------------------------------------------------------------------
		//--------------------------------------------------------------------------------------------------
		private static readonly Guid TEXTLIST_PROPERTY_TYPEGUID = new Guid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}");
		/// <summary>
		/// Keys passed to GetProperty in prvIsRelevantTextList: the first fetches the text list
		/// property, this one the build property whose compiler defines can hide a list.
		/// </summary>
		private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
		//--------------------------------------------------------------------------------------------------
		//--------------------------------------------------------------------------------------------------
		//--------------------------------------------------------------------------------------------------
		#region ITextListProvider Members

		//--------------------------------------------------------------------------------------------------
		public IMetaObjectStub[] GetAllTextLists(int iProjectHandle, Guid gdApp) {
			// Forwards to the static helper so that the instance members and the static
			// GetDynamicTextLists share one scan.
			return prvGetAllTextLists(iProjectHandle, gdApp);
		}

		//--------------------------------------------------------------------------------------------------
		public bool IsRelevantTextList(IMetaObjectStub mos) {
			return prvIsRelevantTextList(mos);
		}

		#endregion

		//--------------------------------------------------------------------------------------------------
		//--------------------------------------------------------------------------------------------------
		#region ITextListProvider Members

		public ArrayList GetDynamicTextsLists() {
			// Instance entry point that forwards to the static method, which can also be called
			// without an instance.
			return GetDynamicTextLists();
		}

		//--------------------------------------------------------------------------------------------------
		public static  ArrayList GetDynamicTextLists()
		{
			ArrayList list = new ArrayList();
			// Always scans the primary project and passes Guid.Empty as the application, which
			// prvGetAllTextLists hands on to the library helper's Initialize.
			foreach (IMetaObjectStub mos in prvGetAllTextLists(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty))
			{
				IMetaObject metaData = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				// ArrayList.Contains compares the names with string equality, so a name found in
				// the project and again in a library is added only once. Project lists come first,
				// so their position wins.
				if (metaData.Object is ITextListObject && !list.Contains(metaData.Name))
				{
					list.Add(metaData.Name);
				}
			}
			return list;
		}

		#endregion

		//--------------------------------------------------------------------------------------------------
		//--------------------------------------------------------------------------------------------------
		private static IMetaObjectStub[] prvGetAllTextLists(int iProjectHandle, Guid gdApp) {
			List<IMetaObjectStub> result = new List<IMetaObjectStub>();
			foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle)) {
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObj);
				if (prvIsRelevantTextList(mos)) {
					result.Add(mos);
				}
			}

			// now search also in referenced libraries
			IReferencedLibrariesSearcher helper = APEnvironment.CreateReferencedLibrariesHelper();
			// Initialize has to run before AllLibraryProjects is read, because it receives the
			// project handle and application that the library search uses.
			helper.Initialize(iProjectHandle, gdApp);
			IProject[] aLibraryProjects = helper.AllLibraryProjects;
			foreach (IProject prjLibrary in aLibraryProjects) {
				foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(prjLibrary.Handle)) {
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(prjLibrary.Handle, gdObj);
					if (prvIsRelevantTextList(mos)) {
						result.Add(mos);
					}
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// The checks run in order: the type must be a text list, global text lists are rejected, a
		/// "hide" define rejects the list, and otherwise it is kept if it has no text list property
		/// or that property has DownloadForVisu set.
		/// </summary>
		private static bool prvIsRelevantTextList(IMetaObjectStub mos) {
			Debug.Assert(mos != null, "mos != null");

			if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType)) {
				// don't use globaltexts to not confuse it with static textlistobjects
				if (typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType)) {
					return false;
				}

				// Read here but tested only after the hide check, so a hidden list is rejected
				// whatever this property says.
				ITextListObjectProperty txtProp = mos.GetProperty(TEXTLIST_PROPERTY_TYPEGUID) as ITextListObjectProperty;

				// also check compiler define "hide"
				IBuildProperty buildProp = mos.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
				if (buildProp != null) {
					string defines = buildProp.CompilerDefines;
					if (!string.IsNullOrEmpty(defines)) {
						// Example: defines "Foo, HIDE " split on commas give "Foo" and " HIDE ",
						// and the second one lowers and trims to "hide", which rejects the list.
						string[] definesTokens = defines.Split(',');
						foreach (string stToken in definesTokens) {
							if (stToken.ToLowerInvariant().Trim().Equals("hide")) {
								return false;
							}
						}
					}
				}

				// A stub without the text list property counts as relevant. One whose property has
				// DownloadForVisu false is dropped.
				if (txtProp == null || txtProp.DownloadForVisu) {
					return true;
				}
			}
			return false;
		}
	}


	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
	public class DynamicImagePoolListProvider
	{
		/// <summary>
		/// Same two-stage scan as prvGetAllTextLists, over the primary project and then its library
		/// projects, but with the image pool filter.
		/// </summary>
		private static IMetaObjectStub[] GetAllImagePools(int iProjectHandle, Guid gdApp) {
			List<IMetaObjectStub> result = new List<IMetaObjectStub>();
			foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle)) {
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObj);
				if (IsRelevantImagePool(mos)) {
					result.Add(mos);
				}
			}

			// now search also in referenced libraries
			IReferencedLibrariesSearcher helper = APEnvironment.CreateReferencedLibrariesHelper();
			helper.Initialize(iProjectHandle, gdApp);
			IProject[] aLibraryProjects = helper.AllLibraryProjects;
			foreach (IProject prjLibrary in aLibraryProjects) {
				foreach (Guid gdObj in APEnvironment.ObjectMgr.GetAllObjects(prjLibrary.Handle)) {
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(prjLibrary.Handle, gdObj);
					if (IsRelevantImagePool(mos)) {
						result.Add(mos);
					}
				}
			}

			return result.ToArray();
		}

		private static bool IsRelevantImagePool(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null, "mos != null");

			// Requires both the image pool interface and a runtime type named exactly
			// "ImagePoolObject", so other implementers of the interface with a different class
			// name are left out.
			if (typeof(PELTELOR.ElreVia.ImagePool.IImagePoolObject).IsAssignableFrom(mos.ObjectType) && mos.ObjectType.Name.Equals("ImagePoolObject"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Mirrors GetDynamicTextLists: primary project, Guid.Empty as the application, and names
		/// that are added only once, in scan order.
		/// </summary>
		public static ArrayList GetDynamicImagePools()
		{
			ArrayList list = new ArrayList();
			foreach (IMetaObjectStub mos in GetAllImagePools(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty))
			{
				IMetaObject metaData = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
				if (metaData.Object is PELTELOR.ElreVia.ImagePool.IImagePoolObject && !list.Contains(metaData.Name))
				{
					list.Add(metaData.Name);
				}
			}
			return list;
		}
	}

	// since we can not use a real IFontDescription after adapting it under runtime, fulfil this task by an explicit class
	class ExplicitFontDescription : IFontDescription3, IFontDescription2, IFontDescription, IAdditionalFontStyle
	{
		private string _stFontName;
		private FontStyle _style;
		private int _sizeInPx;
		/// <summary>
		/// Kept apart from _sizeInPx and set by neither constructor, so DoubleFontSize reads 0
		/// until a caller assigns it.
		/// </summary>
		protected double _dFontSizeInPx;
		private Color _color;
		private FontStyleFlags _additionalFontStyle;
		// -------------------------------------------------------------------------------
		public ExplicitFontDescription(Font font, Color color, FontStyleFlags additionalFontStyle) {
			if (font == null) {
				throw new ArgumentNullException("font");
			}
			_stFontName = font.Name;
			_style = font.Style;
			// Converts points to pixels and truncates. Example: 8.25pt gives 11.0, so 11px, and
			// 10pt gives 13.33, so 13px.
			_sizeInPx = (int)Utilities.FontSizePt2Px(font.SizeInPoints);
			_color = color;
			_additionalFontStyle = additionalFontStyle;
		}

		// -------------------------------------------------------------------------------
		public ExplicitFontDescription(string stFontName, FontStyle style, float fSizeInPoints, Color color, FontStyleFlags additionalFontStyle) {
			// Unlike the Font constructor, this one does not check the name for null.
			_stFontName = stFontName;
			_style = style;
			_sizeInPx = (int)Utilities.FontSizePt2Px(fSizeInPoints);
			_color = color;
			_additionalFontStyle = additionalFontStyle;
		}

		#region IFontDescription3
		public string Name {
			get {
				return _stFontName;
			}
		}
		public FontStyle Style {
			get {
				return _style;
			}
		}
		/// <summary>
		/// Integer pixel size truncated at construction, not the point size of the source font.
		/// </summary>
		public int Size {
			get {
				return _sizeInPx;
			}
		}
		public double DoubleFontSize {
			get {
				return _dFontSizeInPx;
			}
			set {
				_dFontSizeInPx = value;
			}
		}
		/// <summary>
		/// Returns the stored Color boxed as object to fit the interface's untyped color.
		/// </summary>
		public object Color {
			get {
				return _color;
			}
		}

		public FontStyleFlags AdditionalFontStyle {
			get {
				return _additionalFontStyle;
			}
			set {
				_additionalFontStyle = value;
			}
		}
		#endregion IFontDescription3

		#region IFontDescription
		// not needed
		public void SetColor(object objColor) {
			// Name, style, size and color are fixed at construction. Only AdditionalFontStyle and
			// DoubleFontSize can change later.
			throw new NotSupportedException();
		}
		public void SetFontProperties(string stFontName, FontStyle fontstyle, int iFontSize) {
			throw new NotSupportedException();
		}
		#endregion

	}

	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
	static class Utilities
	{
		// -------------------------------------------------------------------------------
		/// <summary>
		/// Used for Testmode in IDE (use values instead of expressions in special case where values are declared as DWORD)
		/// </summary>
		/// <param name="node"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		internal static List<object> GetReplacementValues(TreeTableViewNode node, ConstantWithOptionalExpressionType type)
		{
			// Builds one value per cell in cell order. A constant-with-expression cell gives its
			// Constant or its Expression as type selects, and any other type value drops that
			// cell, so the list can be shorter than CellValues.
			List<object> values = new List<object>();
			foreach (object oCell in node.CellValues)
			{
				if (oCell is IConstantWithOptionalExpression)
				{
					if (type == ConstantWithOptionalExpressionType.ConstantValue && oCell is IConstantWithOptionalExpression)
					{
						values.Add(((IConstantWithOptionalExpression)oCell).Constant);
					}
					else if (type == ConstantWithOptionalExpressionType.ExpressionText && oCell is IConstantWithOptionalExpression)
					{
						values.Add(((IConstantWithOptionalExpression)oCell).Expression);
					}
				}
				else
				{
					values.Add(oCell);
				}
			}
			return values;
		}

		// -------------------------------------------------------------------------------
		internal static Font LimitFontHeightToRectangle(string st, Font font, Graphics g, Rectangle rect) {
			if (st == null) {
				throw new ArgumentNullException("st");
			}
			if (font == null) {
				throw new ArgumentNullException("font");
			}
			if (g == null) {
				throw new ArgumentNullException("g");
			}

			// Keeps two pixels of margin. Example: with a rectangle 14 high, text measuring 13.5
			// exceeds 12, so a new 11-pixel font with the same name and style is returned.
			// Otherwise the caller gets the same instance back.
			if (g.MeasureString(st, font).Height > rect.Height - 2) {
				return new Font(font.Name, 11, font.Style, GraphicsUnit.Pixel);
			}
			return font;
		}

		// -------------------------------------------------------------------------------
		internal static string AdaptFontSize(string stFont) {
			// Example: "Tahoma; 8.25pt; Style=GdiPlusCleartype" splits into three parts. " 8.25"
			// parses to 8.25 and rounds to 8, which gives "Tahoma; 8; Style=GdiPlusCleartype".
			try {
				// stFont syntax: Tahoma; 8.25pt; Style=GdiPlusCleartype
				string[] ast = stFont.Split(';');
				if (ast.Length < 2) {
					// Falls back to comma-separated input. The result is still joined with
					// semicolons.
					ast = stFont.Split(',');
				}
				if (ast.Length >= 2) {
					string stSize = ast[1];
					stSize = stSize.Replace("pt", "");
					double fSizeInPt;
					// double.TryParse uses the current culture, so a size it cannot parse leaves
					// the string unchanged.
					if (!double.TryParse(stSize, out fSizeInPt)) {
						return stFont;
					}
					// round to int
					stSize = " " + Math.Round(fSizeInPt).ToString();
					string retVal = ast[0] + ";" + stSize;
					for (int i = 2; i < ast.Length; i++) {
						retVal += ";" + ast[i];
					}
					return retVal;
				}
				return stFont;
			} catch (Exception) {
				// Any failure, including a null input, hands back the input unchanged.
				return stFont;
			}
		}

		// -------------------------------------------------------------------------------
		internal static float FontSizePx2Pt(float fPxSize) {
			// Uses the fixed 3:4 ratio of 72 points to 96 pixels per inch. Example: 12px gives
			// 9pt.
			return fPxSize * 3.0f / 4.0f;
		}

		// -------------------------------------------------------------------------------
		internal static float FontSizePt2Px(float fPtSize) {
			return fPtSize * 4.0f / 3.0f;
		}

		// -------------------------------------------------------------------------------
		internal static Color GetColorOrNamedColor(ColorOrNamedColor ColValue) {
			// A named color takes precedence and is written into ColValue.Color. Otherwise the
			// stored color is used, and when none is stored the result is black, which is also
			// written back.
			if (NamedColorHelper.IsNamedColor(ColValue.NamedColor)) {
				ColValue.Color = NamedColorHelper.GetColor(ColValue.NamedColor);
				return (Color)ColValue.Color;
			}
			if (ColValue.Color != null) {
				return (Color)ColValue.Color;
			}
			ColValue.Color = Color.Black;
			return (Color)ColValue.Color;
		}
	}


	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
	/// <summary>
	/// Provides methodes for handling user/group dependent rights in visus for PropertyView
	/// </summary>
	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
	//--------------------------------------------------------------------------------------------------
    [TypeGuid("{977BA4BF-D4CE-4529-99A6-B5FFBF12BF18}")]
	[StorageVersion("3.5.3.0")]
	public class UtilitiesVisuUserMgmt : IVisuUserMgmtUtilities
	{
		#region IVisuUserMgmtUtilities Members

		/// <summary>
		/// Returns true only when the project has more than one application, the parent does not
		/// use local user management, the remote path has the form "Project.App" with a non-empty
		/// app part, and that application holds another visual manager.
		/// </summary>
		public bool CheckRemoteUserMgmtsSettings(IVisualManagerObject5 visManObjParent, out IVisuUserManagement visuUserMgmtToUse)
		{
			visuUserMgmtToUse = null;

			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IList<IMetaObjectStub> allAppsMOs = GetAllApplications();

			// With a single application there is no other application to take the user management
			// from.
			if (allAppsMOs.Count == 1)
			{
				return false;
			}

			if (visManObjParent.UseLocalUserMgmt)
			{
				return false;
			}

			string appName = visManObjParent.RemoteUserMgmtPath;
			if (appName == string.Empty)
			{
				return false;
			}
			//remove ProjectName as the POU name must be unique
			string[] appNameStr = appName.Split('.');
			if (appNameStr.Length != 2)
			{
				return false;
			}
			string realAppName = appNameStr[1];
			if (realAppName == string.Empty)
			{
				return false;
			}

			foreach (IMetaObjectStub appMO in allAppsMOs)
			{
				if ((APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, appMO.ObjectGuid).Object as IApplicationObject4).ApplicationName != realAppName)
				{
					continue;
				}
				//get the vis
				foreach (Guid child in appMO.SubObjectGuids)
				{
					IMetaObjectStub childMO = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, child);
					// Skips the parent's own visual manager so that it never resolves to itself.
					if (typeof(IVisualManagerObject).IsAssignableFrom(childMO.ObjectType) && visManObjParent.MetaObject.ObjectGuid != childMO.ObjectGuid)
					{
						IVisualManagerObject5 visManObj = (APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, childMO.ObjectGuid).Object as IVisualManagerObject5);
						if (visManObj != null)
						{
							// The first suitable visual manager of the first matching application
							// wins.
							visuUserMgmtToUse = visManObj.VisuUserMgmt;
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Collects application stubs from the primary project only. Library projects are not
		/// searched.
		/// </summary>
		public static IList<IMetaObjectStub> GetAllApplications()
		{
			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			Guid[] objectGuids = APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle);

			List<IMetaObjectStub> appMOs = new List<IMetaObjectStub>();
			foreach (Guid guid in objectGuids)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guid);

				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					appMOs.Add(mos);
				}
			}
			return appMOs;
		}

		#endregion
	}

	//--------------------------------------------------------------------------------------------------

	/// <summary>
    /// CompilerVersions
	/// </summary>
    public static class CompilerVersions
	{
        /// <summary>
        /// >= 3.5.6
        /// </summary>
		public static bool GE_V35_6
		{
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); }
		}
	}
	
	public delegate void GroupAndRightsEventHandler();
	enum POULibUserMgmtUsage { None, Automatic, Specify }
}
