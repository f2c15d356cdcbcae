using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Documents;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Filters URLs based on the %IArchiverDefinition of a project type
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnAsynchroneousAcceptFilterCache
	{
		/// <summary>
		/// to be called before TriggerCheck
		/// </summary>
		Action<ISvnUrlAcceptFilterArgs> UrlAcceptFilter
		{
			// Set this before any TriggerCheck call, as the interface summary requires.
			get;
			set;
		}

		/// <summary>
		/// Update our state for a new work URL. Checks also the children of the node.
		/// </summary>
		void TriggerCheck(Uri url, ISvnRevision revision);

		/// <summary>
		/// Update our state for a new work URL using Revision ewquals HEAD. Checks also the children of the node.
		/// </summary>

		void TriggerCheck(Uri url);

		/// <summary>
		/// Update our state for a new revision of the current work URL. Checks also the children of the node.
		/// </summary>
		void TriggerCheck(ISvnRevision revision);
		
		/// <summary>
		/// The current URL, null if result is unkown and will be available later.
		/// </summary>
		Uri CurrentUrl
		{
			// Null means the check result is still pending. It does not mean no URL.
			get;
		}

		/// <summary>
		/// Revision of current URL.
		/// </summary>
		ISvnRevision CurrentRevision
		{
			get;
		}

		/// <summary>
		/// Is a check in progress? <see cref="Accepted"/> and <see cref="InProgress"/> must not both be true.
		/// </summary>
		bool InProgress
		{
			// This and Accepted mirror the state carried by AcceptFilterUpdateEventArgs, which
			// refuses both being true.
			get;
		}

		/// <summary>
		/// Is Url,Revision an acceptable parent(head revision) for the projects type?
		/// </summary>
		bool Accepted
		{
			get;
		}

		/// <summary>
		/// Description
		/// </summary>
		string Description
		{
			get;
		}

		/// <summary>
		/// Event is raised for any progress in checking the status
		/// </summary>
		event EventHandler<AcceptFilterUpdateEventArgs> StatusUpdated;
	}

	/// <summary>
	/// Extends %ISvnAsynchroneousAcceptFilterCache
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface ISvnAsynchroneousAcceptFilterCache2 : ISvnAsynchroneousAcceptFilterCache
	{
		/// <summary>
		/// The accepted target
		/// </summary>
		ISvnUrlTarget AcceptedTarget
		{
			// Added in a second interface, so the first one stays unchanged for existing
			// implementers.
			get;
		}
	}
}
