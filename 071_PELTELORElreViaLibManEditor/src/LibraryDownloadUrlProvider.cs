/*
 * Gathers candidate download locations for a library by asking every provider listed in
 * APEnvironment.LibraryDownloadUrlProviders, through one shared LibraryDownloadUrlProvider.
 * OurDownloadUrlProvider is such a provider: it builds one URL per configured download server from
 * vendor, title and version. It always marks the URL as RemoteSource, so the download manager
 * resolves the real file through the server's index. LibraryDownloadInfo is the immutable URL and
 * type pair passed around, and LibraryDownloadInfoComparer defines equality on that pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManEditor
{
    // internal library download url provider class
    // this class executes all library download url providers and merges its results to the database
    internal class LibraryDownloadUrlProvider
    {
        /// <summary>
        /// Only reachable through Singleton, because the constructor is private; the instance is
        /// created on first access.
        /// </summary>
        private static LibraryDownloadUrlProvider _instance;
        private LibraryDownloadUrlProvider()
        {
        }

        public static LibraryDownloadUrlProvider Singleton
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LibraryDownloadUrlProvider();
                }

                return _instance;
            }
        }

        // method to return library information for a given title, version and vendor
        // at least one of the parameters must be specified not to be NULL or String.Empty
        // uses all download url providers
        public ILibraryDownloadInfo[] GetDownloadUrls(string stTitle, string stVersion, string stVendor)
        {
            // Results are collected in provider order, and providers that return null add nothing.
            LList<ILibraryDownloadInfo> libraryInfos = new LList<ILibraryDownloadInfo>();

            foreach (ILibraryDownloadUrlProvider downloadInfoProvider in APEnvironment.LibraryDownloadUrlProviders)
            {
                ILibraryDownloadInfo[] downloadInfos = downloadInfoProvider.GetDownloadUrls(stTitle, stVersion, stVendor);
                if (downloadInfos != null)
                {
                    libraryInfos.AddRange(downloadInfos);
                }
            }

            // remove empty entries
            libraryInfos.RemoveAll(x => x == null);
            // This runs after the null filter, so the DownloadUrl check never reads a null entry.
            libraryInfos.RemoveAll(x => x.DownloadUrl == null);

            // distinct not necessary, the paths should be distinct
            libraryInfos.Distinct(new LibraryDownloadInfoComparer());

            return libraryInfos.ToArray();
        }
    }

    /// <summary>
    /// Two infos are equal when both their URLs and their library types match. The hash XORs the
    /// same two parts, so equal infos get equal hashes.
    /// </summary>
    internal class LibraryDownloadInfoComparer : IEqualityComparer<ILibraryDownloadInfo>
    {
        #region IEqualityComparer<ILibraryDownloadInfo> Members

        public bool Equals(ILibraryDownloadInfo x, ILibraryDownloadInfo y)
        {
            return ((x.DownloadUrl.Equals(y.DownloadUrl)) && (x.LibraryType == y.LibraryType));
        }

        public int GetHashCode(ILibraryDownloadInfo obj)
        {
            return obj.DownloadUrl.GetHashCode() ^ obj.LibraryType.GetHashCode();
        }

        #endregion
    }

    // our download url provider for the libraries hosted at our download servers
    [TypeGuid("{FE95DA4A-04D3-4BB6-AF85-C944731A6836}")]
    public class OurDownloadUrlProvider : ILibraryDownloadUrlProvider
    {
        public ILibraryDownloadInfo[] GetDownloadUrls(string stTitle, string stVersion, string stVendor)
        {
            LList<ILibraryDownloadInfo> libraryInfos = new LList<ILibraryDownloadInfo>();

            var downloadServers = OptionsHelper.LibraryDownloadServers;
            for (int i = 0; i < downloadServers.Count; ++i)
            {
                string stDownloadServer = downloadServers[i] as string;

                if (!string.IsNullOrWhiteSpace(stDownloadServer))
                {
                    string stDownloadUrl;
                    if (stVersion == "*")
                    {
                        // we do not know the full library file name
                        stDownloadUrl = string.Format("{0}/{1}/{2}", stDownloadServer.TrimEnd('\\', '/'), stVendor, stTitle);
                    }
                    else
                    {
                        // the library name is unambiguous
                        stDownloadUrl = string.Format("{0}/{1}/{2}/{3}", stDownloadServer.TrimEnd('\\', '/'), stVendor, stTitle, stVersion);
                    }

                    // A string that Uri cannot parse throws, and that server is silently skipped.
                    try
                    {
                        Uri downloadUrl = new Uri(stDownloadUrl);
                        if (downloadUrl != null)
                        {
                            // RemoteSource means the URL names a folder containing an index file
                            // rather than the library file itself.
                            LibraryType libraryType = LibraryType.RemoteSource;

                            libraryInfos.Add(new LibraryDownloadInfo(downloadUrl, libraryType));
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // distinct not necessary, the paths should be distinct
            libraryInfos.Distinct(new LibraryDownloadInfoComparer());

            return libraryInfos.ToArray();
        }
    }

    /// <summary>
    /// Immutable URL and type pair; both values are fixed by the constructor and only exposed
    /// through getters.
    /// </summary>
    internal class LibraryDownloadInfo : ILibraryDownloadInfo
    {
        private Uri _downloadUrl;
        private LibraryType _libraryType;

        public LibraryDownloadInfo(Uri downloadUrl, LibraryType libraryType)
        {
            _downloadUrl = downloadUrl;
            _libraryType = libraryType;
        }

        public Uri DownloadUrl
        {
            get
            {
                return _downloadUrl;
            }
        }

        public LibraryType LibraryType
        {
            get
            {
                return _libraryType;
            }
        }
    }
}
