using System;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnUIServices
    {
        /// <summary>
        /// The object and url overloads return bool. The project overload below returns void, so
        /// its outcome does not reach the caller.
        /// </summary>
        bool Compare(IWin32Window owner, ISvnObjectId objectId, ISvnRevision leftRevision, ISvnRevision rightRevision);
        bool Compare(IWin32Window owner, Uri url, ISvnRevision leftRevision, ISvnRevision rightRevision);
        void Compare(IWin32Window owner, int nProjectHandle, ISvnRevision leftRevision, ISvnRevision rightRevision);

        void ShowLog(IWin32Window owner, ISvnObjectId objectId);

        long SelectRevision(IWin32Window owner, ISvnObjectId objectId);
        long SelectRevision(IWin32Window owner, Uri url);

        /// <summary>
        /// Because url and revision are passed by ref, the dialog can replace them. Check the
        /// returned DialogResult before using them.
        /// </summary>
        DialogResult BrowseRepository(IWin32Window owner, ref Uri url, ref ISvnRevision revision, Action<ISvnUrlAcceptFilterArgs> acceptedUrlFilter);
        /// <summary>
        /// Creates a new instance of an output line reporter.
        /// </summary>
        /// <param name="stName">The name to display in the report view. Must be unqiue</param>
        /// <returns>
        /// If a new reporter was successfully instantiated, an instance implementing ISvnReporter.
        /// Otherwise <c>null</c>
        /// </returns>
        /// <remarks>If the name is not unique, <c>null</c> will be returned</remarks>
        ISvnReporter CreateSvnMessageViewReporter(string stName);
        ISvnCheckReporter CreateSvnCheckMessageViewReporter(string stName);
    }

    [ReleasedInterface]
    public interface ISvnUIServices2 : ISvnUIServices
    {
        DialogResult BrowseRepository(IWin32Window owner, ref Uri url, ref ISvnRevision revision, ISvnAsynchroneousAcceptFilterCache filterCache);
    }
    
    [ReleasedInterface]
    public interface ISvnUIServices3 : ISvnUIServices2, ISvnUIServices
    {
        /// <summary>
        /// Here revision is not passed by ref, so the dialog can hand back only a changed url.
        /// </summary>
        DialogResult BrowseRepositoryFixedRevision(IWin32Window owner, ref Uri url, ISvnRevision revision, ISvnAsynchroneousAcceptFilterCache2 filterCache);
        DialogResult BrowseRepositoryFixedRevision(IWin32Window owner, ref Uri url, ISvnRevision revision, Action<ISvnUrlAcceptFilterArgs> acceptedUrlFilter);
    }
}
