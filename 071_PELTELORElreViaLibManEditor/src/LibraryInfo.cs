using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Class holds all information of a library entry.
    /// </summary>
    public class LibraryInfo
    {
        /// <summary>
        /// Gets the displayed node text (right column).
        /// </summary>
        public string NodeText { get; private set; }
        /// <summary>
        /// Gets the library usage state.
        /// </summary>
        public LibraryState State { get; private set; }

        /// <summary>
        /// Gets or sets the error state of the library.
        /// </summary>
        public LibraryErrorState ErrorState { get; set; }

        /// <summary>
        /// Gets the library version actually used by the project.
        /// </summary>
        public string EffectiveVersion { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the library has been explicitly redirected in the application that owns this library.
        /// Since redirections made in one application are not visible within other applications, this flag may always be <see langword="false"/>
        /// when this object is queried for redirections of other applications.
        /// </summary>
        public bool ExplicitlyRedirected { get; private set; }

        /// <summary>
        /// Gets the display name (the name as it appears after all variable replacements have been applied).
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets a dictionary of actually resolved library versions per device referring to this library.
        /// The keys in the dictionary represent a device guid. The strings hold the actual version that was resolved for this device
        /// (using redirections). In case no version could be resolved <see langword="null"/> is selected for the respective version string.
        /// If this dictionary does not specify a resolution for one of the devices a resolution does not actually exist (e.g. due to errors).
        /// </summary>
        public System.Collections.Generic.IDictionary<Guid, string> ResolutionByDevice { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this node contains children that need to be displayed.
        /// Note: This property is only used for the tree view mechanism.
        /// </summary>
        public bool HasChildren { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryInfo"/> class.
        /// </summary>
        /// <param name="displayName">The display text of the collapsible node (left column)</param>
        /// <param name="state">The library <see cref="State"/>.</param>
        /// <param name="nodeText">The text shown in edit fields.</param>
        /// <param name="effectiveVersion">The actually used version of the referenced library.</param>
        /// <param name="resolutionByDevice">A dictionary of actually resolved library versions per device referring to this library.</param>
        /// <param name="explicitlyRedirected">Specifies a value indicating <see cref="ExplicitlyRedirected"/>.</param>
        public LibraryInfo(string displayName, LibraryState state, string nodeText, string effectiveVersion, System.Collections.Generic.IDictionary<Guid, string> resolutionByDevice, bool explicitlyRedirected)
        {
            DisplayName = displayName;
            State = state;
            NodeText = nodeText;
            EffectiveVersion = effectiveVersion;
            // A null dictionary is replaced with an empty one, so ResolutionByDevice is never
            // null.
            ResolutionByDevice = resolutionByDevice ?? new System.Collections.Generic.Dictionary<Guid, string>();
            ExplicitlyRedirected = explicitlyRedirected;
        }
    }

    /// <summary>
    /// Holds all information of a library entry for download purposes.
    /// </summary>
    /// <remarks>
    /// This class is based on LibraryInfo but we decided to create a seperate class to not bind both parts together.
    /// Further, downloadables which are not added into the project are not in LibraryInfo but need to be held anyway.
    /// </remarks>
    public class LibraryDownloadItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryDownloadItem"/> class.
        /// </summary>
        public LibraryDownloadItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryDownloadItem"/> class.
        /// </summary>
        /// <param name="title">The title of the library.</param>
        /// <param name="version">The version of the library.</param>
        /// <param name="company">The advertised provider company of the library.</param>
        public LibraryDownloadItem(string title, string version, string company)
        {
            Title = title;
            Version = version;
            Company = company;
        }

        /// <summary>
        /// Gets the default URL for the download tasks.
        /// </summary>
        public ILibraryDownloadInfo[] DownloadInfo
        {
            get
            {
                // Evaluated on every get and never cached. Each read calls the URL provider again.
                return LibraryDownloadUrlProvider.Singleton.GetDownloadUrls(Title, Version, Company);
            }
        }

        /// <summary>
        /// Gets the title of the library. 
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the version of the library.
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// Gets the company advertising the library.
        /// </summary>
        public string Company { get; private set; }

        private LibraryDownloadState _downloadState;
        /// <summary>
        /// Gets the current download state.
        /// </summary>
        public LibraryDownloadState DownloadState
        {
            get { return _downloadState; }
            set
            {
                // Setting the same state again raises no event; only real changes notify
                // listeners.
                if (value != _downloadState)
                {
                    _downloadState = value;
                    OnDownloadStateChanged(System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the <see cref="DownloadState"/> changed.
        /// </summary>
        public event EventHandler DownloadStateChanged;

        /// <summary>
        /// Raises the <see cref="DownloadStateChanged"/> event.
        /// </summary>
        protected virtual void OnDownloadStateChanged(EventArgs e)
        {
            // The invocation list is read twice, so a handler removed between the check and the
            // call on another thread can leave it null.
            if (DownloadStateChanged != null)
                DownloadStateChanged.Invoke(this, e);
        }

        /// <summary>
        /// Implemented to enable this class to be used as key in comparing dictionaries.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns><see langword="true"/> is the object is equivalent to this instance.</returns>
        public override bool Equals(object obj)
        {
            var other = obj as LibraryDownloadItem;
            if (other == null)
            {
                return false;
            }

            // Comparison ignores case, and GetHashCode hashes ToString ignoring case as well. So two
            // items that differ only in case are equal and hash alike.
            return String.Equals(Title, other.Title, StringComparison.OrdinalIgnoreCase) &&
                String.Equals(Version, other.Version, StringComparison.OrdinalIgnoreCase) &&
                String.Equals(Company, other.Company, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Implemented to enable this class to be used as key in comparing dictionaries.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());
        }

        /// <summary>
        /// Returns a <see cref="String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Also used as the hash source. Null fields format as empty text, for example ", 1.0
            // (x)".
            return String.Format("{0}, {1} ({2})", Title, Version, Company);
        }
    }
}
