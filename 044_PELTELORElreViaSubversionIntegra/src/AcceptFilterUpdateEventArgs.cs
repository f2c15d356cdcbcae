using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Contains information about the current state of a projects SvnProjectType accept filter.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class AcceptFilterUpdateEventArgs : EventArgs
	{
		private readonly Uri _url;
		private readonly ISvnRevision _revision;
		private readonly bool _bInProgress;
		private readonly bool _bAccepted;
		private readonly string _stDescription;

		/// <summary>
		/// Url in question
		/// </summary>
		public Uri Url
		{
			get { return _url; }
		}

		/// <summary>
		/// Revision in question. If both null, URL is supposed to be the current URL.
		/// </summary>
		public ISvnRevision Revision
		{
			get { return _revision; }
		}

		/// <summary>
		/// Is a check in progress? <see cref="Accepted"/> and <see cref="InProgress"/> must not both be true.
		/// </summary>
		public bool InProgress
		{
			get { return _bInProgress; }
		}

		/// <summary>
		/// Is Url,Revision an acceptable parent(head revision) for the projects type?
		/// </summary>
		public bool Accepted
		{
			get { return _bAccepted; }
		}

		/// <summary>
		/// Description
		/// </summary>
		public string Description
		{
			get { return _stDescription; }
		}

		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="url">url</param>
		/// <param name="revision">revision</param>
		/// <param name="bInProgress">filter update in progress</param>
		/// <param name="bAccepted">was the URL accepted by the filter</param>
		/// <param name="stDescription">description</param>
		public AcceptFilterUpdateEventArgs(Uri url, ISvnRevision revision, bool bInProgress, bool bAccepted, string stDescription)
		{
			// Throws before any field is assigned, so an instance that claims both an accepted
			// result and a running check never exists. InProgress alone, or neither flag, is
			// allowed.
			if (bAccepted && bInProgress)
				throw new ArgumentException();

			_url = url;
			_revision = revision;
			_bAccepted = bAccepted;
			_bInProgress = bInProgress;
			// A null description is stored as an empty string, so Description never returns null.
			// Url and revision are kept as given and may be null.
			_stDescription = stDescription ?? string.Empty;
		}
	}
}
