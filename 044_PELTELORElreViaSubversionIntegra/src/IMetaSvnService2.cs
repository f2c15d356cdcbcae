using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Service to integration SVN version control into the IDE
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnCommonServices
	{
		/// <summary>
		/// Create a revision.
		/// </summary>
		/// <param name="type"><see cref="SvnRevisionType"/></param>
		ISvnRevision CreateRevision(SvnRevisionType type);

		/// <summary>
		/// Create a revision.
		/// </summary>
		/// <param name="nRevision">revision number or 0 to create an "unset" revision</param>
		ISvnRevision CreateRevision(long nRevision);

		/// <summary>
		/// Create a time revision.
		/// </summary>
		ISvnRevision CreateRevision(DateTime time);


		/// <summary>
		/// Create a ISvnRevisionRange
		/// </summary>
		/// <param name="startRevision">first revision of the range.</param>
		/// <param name="endRevision">second revision of the range.</param>
		ISvnRevisionRange CreateRevisionRange(ISvnRevision startRevision, ISvnRevision endRevision);

		/// <summary>
		/// Create a new %ISvnObjectId from an existing object.
		/// </summary>
		/// <param name="nProjectHandle">ProjectHandle of the source project</param>
		/// <param name="objectGuid">guid of the object or none to create a ISvnObjectId that references the projects root node.</param>
		ISvnObjectId CreateObjectId(int nProjectHandle, Guid objectGuid = default(Guid));
		
		/// <summary>
		/// Create a new %ISvnObjectId from an existing object.
		/// </summary>
		/// <param name="node"></param>
		ISvnObjectId CreateObjectId(PELTELOR.ElreVia.Core.Objects.IPSNode node);


		/// <summary>
		/// Create an intergratio object for an ISvnObjectId.
		/// </summary>
		/// <param name="id"></param>
		ISvnObjectInfo GetObjectInfo(ISvnObjectId id);

		/// <summary>
		/// Create a new property value from a string.
		/// </summary>
		/// <param name="stValue">string value</param>
		ISvnPropertyValue CreatePropertyValue(string stValue);

		/// <summary>
		/// Create a new property value from a byte array.
		/// </summary>
		ISvnPropertyValue CreatePropertyValue(byte[] value);


		/// <summary>
		/// Check if authentication data for SVN exists.
		/// </summary>
		bool IsAuthenticationDataExisting
		{
			get;
		}

		/// <summary>
		/// Clear all authentication data on disk for SVN
		/// </summary>
		void ClearAuthenticationData();

		/// <summary>
		/// Consolidate the status information objects for persistable use.
		/// </summary>
		/// <param name="infos">Input array, will be sorted(!)</param>
		/// <returns></returns>
		System.Collections.Generic.IList<ISvnStatusInfo> ConsolidateStatusInfos(System.Collections.Generic.IEnumerable<ISvnStatusInfo> infos);

		/// <summary>
		/// Are we offline?
		/// </summary>
		bool OfflineMode
		{
			get;
		}

		/// <summary>
		/// Go into or leave offline mode.
		/// </summary>
		/// <param name="bOffline"></param>
		void SetOfflineMode(bool bOffline);

		/// <summary>
		/// returns sibling of ISvnObjectIdRelative in the order pof the tree view, the object itself is NOT contained
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		System.Collections.Generic.IList<ISvnObjectInfo> GetSiblings(ISvnObjectId id);

		/// <summary>
		/// returns children of ISvnObjectIdRelative in the order pof the tree view
		/// </summary>
		/// <param name="parentId"></param>
		/// <returns></returns>
		System.Collections.Generic.IList<ISvnObjectInfo> GetChildren(ISvnObjectId parentId);

		/// <summary>
		/// Get the parent URL of an URL within the same project but without peg revision
		/// </summary>
		/// <param name="url">a URL withoit peg revision</param>
		/// <returns></returns>
		Uri GetParentUrl(Uri url);

		/// <summary>
		/// Clean objects added with ElreVia.SubversionIntegration.ISvnArchiver.ObjectAtRevision returned retrival ressources.
		/// </summary>
		void CleanObjectAtRevisionContext(Guid objectRevisionContext);
	}

	/// <summary>
	/// Service to integration SVN version control into the IDE, extends ISvnCommonServices
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnCommonServices2 : ISvnCommonServices
	{
		/// <summary>
		/// The type of the associated IObject in active project.
		/// Note that this may be different from the type as of branchNameOrRevision.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		SvnItemType GetObjectIdType(ISvnObjectId id);

		/// <summary>
		/// Get the anchor type .
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		SvnObjectIdAnchorType GetAnchorType(ISvnObjectId id);

		/// <summary>
		/// Get the const Guid value for this %ISvnObjectId in the active archive 
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		Guid? GetObjectGuid(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// Const PSNode for this %ISvnObjectIdId in the active project
		/// </summary>
		/// <param name="id"></param>
		/// <param name="bResolve">Resolve %ISvnObjectId of STR_CopyOf_STR_ItemType by returning the source.</param>
		/// <returns></returns>
		PELTELOR.ElreVia.Core.Objects.IPSNode GetPsNode(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// Const PSNode for this %ISvnObjectIdId in the active archive 
		/// </summary>
		/// <param name="id"></param>
		/// <param name="bResolve">Resolve %ISvnObjectId of STR_CopyOf_STR_ItemType by returning the source.</param>
		/// <returns></returns>
		string GetObjectPath(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// on disk pathes of the working project of SubversionServices to be used for the given ObjectId
		/// </summary>
		/// <param name="id"></param>
		/// <param name="bResolve">Resolve %ISvnObjectId of STR_CopyOf_STR_ItemType by returning the source.</param>
		/// <returns></returns>
		System.Collections.Generic.IEnumerable<string> GetOnDiskPathes(ISvnObjectId id, bool bResolve = false);

		/// <summary>
		/// Create a new %ISvnObjectId.
		/// </summary>
		/// <param name="stRelPath">path relative to project repository root</param>
		/// <param name="type">type of the item</param>
		ISvnObjectId CreateObjectId(int nProjectHandle, string stRelPath, SvnItemType type);

		/// <summary>
		/// Returns true if the ObjectId is part of the activer archive and used to compile it.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		bool IsLocal(ISvnObjectId id);

		/// <summary>
		/// The id's parent - on disk parent that is
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		ISvnObjectId GetParent(ISvnObjectId id);

		/// <summary>
		/// %SvnItemType of Id in activer archive.
		/// </summary>
		/// <remarks>
		/// for anchors dervied from a project %IDocument
		/// this is deterimedn by the %IDocument type alone. When the anchor is provided by use or by a supported file format
		/// the item type cannot be determined and SvnItemType.Folder is returned in that case.
		/// </remarks>
		SvnItemType GetItemType(ISvnObjectId id);


		/// <summary>
		/// Anchor type of Id
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		SvnObjectIdAnchorType GetAnchorTypes(ISvnObjectId id);

		/// <summary>
		/// Consolidate the status information objects for persistable use.
		/// </summary>
		/// <typeparam name="TStatusInfo"></typeparam>
		/// <param name="infos"></param>
		/// <param name="bKeepOriginalInfos">Calls ISvnStatusInfo3.SetStatusInfo</param>
		/// <returns></returns>
		IList<ISvnStatusInfo3> ConsolidateStatusInfos<TStatusInfo>(System.Collections.Generic.IEnumerable<TStatusInfo> infos, bool bKeepOriginalInfos = false) where TStatusInfo : ISvnStatusInfo;

		/// <summary>
		/// Synthesized %ISvnObjectId for id
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		ISvnObjectId CreateSynthesized(ISvnObjectId id);

		/// <summary>
		/// Created a ISvnUrlTarget from an URL of the project repository or work tree.
		/// null if URL out of project scope,
		/// </summary>
		/// <param name="urlWithoutPeg"></param>
		/// <param name="revision"></param>
		/// <returns></returns>
		ISvnUrlTarget CreateSvnTarget(Uri urlWithoutPeg, ISvnRevision revision = null);

		/// <summary>
		/// Try to parse urlAndPegRevision as UrlAndPegRevision
		/// Only URLs with the same repo as theProject and placed within theProject's scope are accepted, and urlOperationalRevision must be unset
		/// Call StructuredUrlAndPegRevision.TryParse for more information
		/// </summary>
		/// <param name="urlWithPeg"></param>
		/// <returns></returns>
		ISvnUrlTarget ParseUrlWithPegRevision(Uri urlWithPeg);

		/// <summary>
		/// Try to parse urlAndPegRevision as UrlAndPegRevision
		/// Only URLs with the same repo as theProject and placed within theProject's scope are accepted, and urlOperationalRevision must be unset
		/// Call StructuredUrlAndPegRevision.TryParse for more information
		/// </summary>
		/// <param name="stUrlWithPeg"></param>
		/// <returns></returns>
		ISvnUrlTarget ParseUrlWithPegRevision(string stUrlWithPeg);

	}
}
