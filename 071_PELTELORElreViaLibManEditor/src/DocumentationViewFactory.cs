using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;
using Microsoft.Win32;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Factors a documentation view
    /// </summary>
    [TypeGuid("{6D8A06A8-188F-49ad-BD1C-C29ACDE9F49D}")]
    public class DocumentationViewFactory : ILibManEditorViewFactory
    {
        #region ILibManEditorViewFactory Members
        /// <summary>
        /// The name of this view
        /// </summary>
        public string Name
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocumentationViewFactory_Name"); }
        }

        /// <summary>
        /// The description of this view
        /// </summary>
        public string Description
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocumentationViewFactory_Description"); }
        }

        /// <summary>
        /// The small icon
        /// </summary>
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.LibManEditor.Resources.HelpSmall.ico");}
        }

        /// <summary>
        /// The large icon
        /// </summary>
        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        /// <summary>
        /// Determine whether the specific object is support.
        /// </summary>
        /// <param name="item">
        /// The library item
        /// </param>
        /// <param name="nProjectHandle">
        /// The project handle
        /// </param>
        /// <param name="objectGuid">
        /// The guid of the current object
        /// </param>
        /// <returns>
        /// Return if the item object is supported
        /// </returns>
        public bool AcceptsObject(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // Precondition: The extended documentation is defined in the WrapperFactory of an interface.
            // Therefore you should always pass an ILibManItem rather than the specific wrapped object.
            string stProperty;
            bool bProperty;
            // Accepts objects with signature info, a documentation property, or a set property
            // flag. bProperty is assigned by the out call before it is read only because ||
            // evaluates left to right; if the first test is true it is never read.
            return (Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle,objectGuid)) != null)
                || Common.GetDocumentationProperty(nProjectHandle, objectGuid, out stProperty, out bProperty) != null
                || bProperty; // mind the operator precendence!
        }

        /// <summary>
        /// Create a new documentation view
        /// </summary>
        /// <param name="item">
        /// Point of the library
        /// </param>
        /// <param name="objectGuid">
        /// The guid of the current documentation
        /// </param> 
        /// <returns>
        /// Returns a new documentation view
        /// </returns>
        public System.Windows.Forms.Control CreateView(ILibManItem item, int nProjectHandle, Guid objectGuid)
        {
            // The managed library stays null for other item kinds, which forces the simple text
            // documentation path.
            IManagedLibrary managedLibrary = null;

            // Get the managedlibrary from the item
            if (item is IManagedLibManItem)
                managedLibrary = (item as IManagedLibManItem).ManagedLibrary;
            else if (item is IPlaceholderLibManItem)
                managedLibrary = (item as IPlaceholderLibManItem).EffectiveResolution;
            else if (item is SynthesizedLibManItem)
                managedLibrary = (item as SynthesizedLibManItem).ManagedLibrary;

            // Default is simple text mode, i.e. VisuInfo documentation.
            // Contemporary documentation is based on ReST rendering,
            // so use documentation property of library to test the format to use
            DocFormat format = DocFormat.Text;
            Uri originalDocFile = null;
            string stDisplayName = null;
            Version libVersion = null;

            // If this library comes directly from a library installed within the LibRepository or a CompiledLibrary like the standard/tools library
            bool bIsCompiledLibraryItem = Common.IsCompiledLibrary(item.FileReference.GetAbsolutePath(false));

            if (managedLibrary != null)
            {
                // returns the name of the library, e.g. "Standard", "SysLinkCan"
                stDisplayName = managedLibrary.DisplayName;
                libVersion = managedLibrary.Version;

                // Read property from library to determine the format.
                // If blank we keep the simple text format.
                IProjectInfoObject proInfoObj = managedLibrary.ProjectInfo;
                // A missing, empty or non-string DocFormat keeps the text format; the match
                // ignores case and accepts "REST" or "RESTRUCTUREDTEXT".
                if (proInfoObj != null && proInfoObj.ContainsValue("DocFormat"))
                {
                    object docProp = proInfoObj.GetValue("DocFormat");
                    string strDocProp = docProp as string;
                    if (strDocProp != null && strDocProp.Length > 0)
                    {
                        if (strDocProp.ToUpperInvariant() == "RESTRUCTUREDTEXT"
                            || strDocProp.ToUpperInvariant() == "REST")
                        {
                            format = DocFormat.Rest;
                        }
                    }
                }
            }

            // Even library is checked-in at the basis stDisplayName (i.e. or as an installed library form the repository).
            // We rely upon the ReST rendering exclusively now.
            bool bContemporaryDocExists = false;
            Version libVersion4ContemporaryDocFile = null;
            bool bSameVersion = false;

            DocumentationInfoMode docInfoMode = DocumentationInfoMode.Normal;
            // check for contemporary approach providing documentation
            if ((stDisplayName != null) && (format == DocFormat.Rest))
            {
                ILibraryDocumentationProvider libDocProvider = Common.LibraryDocumentationProvider;
                if (libDocProvider is ILibraryDocumentationProvider2)
                {
                    // This provider does not report a version, so the library's own version is
                    // assumed, which keeps the version-based recreation check below from firing.
                    originalDocFile = (libDocProvider as ILibraryDocumentationProvider2).TryGetLibraryDocumentationSpecificVersion(
                                                                                stDisplayName, objectGuid,
                                                                                ref bContemporaryDocExists);
                    // in this case documentation already exists, but we don't know its version, most probably it is the current version
                    libVersion4ContemporaryDocFile = libVersion;
                }
                else
                {
                    originalDocFile = libDocProvider.TryGetLibraryDocumentation(stDisplayName, objectGuid,
                                                                                out bContemporaryDocExists,
                                                                                out libVersion4ContemporaryDocFile);
                }

                // Test if more recent library version exists than current documentation, so that we need to recreate documentation
                bSameVersion = ((libVersion4ContemporaryDocFile != null) && (!bIsCompiledLibraryItem) && (libVersion4ContemporaryDocFile <= libVersion)) || (libVersion4ContemporaryDocFile == null);

                // Documentation with no version or an older version than the library is forcibly
                // rebuilt, except for compiled libraries.
                if (!bIsCompiledLibraryItem
                    && ((libVersion4ContemporaryDocFile == null) // doc attribute not set yet
                        || ((libVersion4ContemporaryDocFile != null) && (libVersion4ContemporaryDocFile < libVersion)))) // library version was updated since
                {
                    bContemporaryDocExists = false; // recreates documentation
                    originalDocFile = StartCreateDocumentation(libDocProvider, stDisplayName, objectGuid, true);
                    docInfoMode = DocumentationInfoMode.Recreating;
                }
                // the documentation behind docfile seems to exist
                else if (bContemporaryDocExists)
                {
                    if (originalDocFile == null)
                    {
                        docInfoMode = DocumentationInfoMode.NoDocumentation;
                    }
                    else if (originalDocFile.IsFile)
                    {
                        string docFile = originalDocFile.LocalPath;
                        // The URI may point at an anchor inside the page, "x.html#id"; the file
                        // part is needed for the existence and timestamp checks.
                        if (!docFile.EndsWith(".html"))
                        {
                            // in this case we need to cut off the target detailed reference
                            // to get to the html file.

                            int anchorSepPos = docFile.LastIndexOf(".html#");
                            if (anchorSepPos != -1)
                            {
                                // cut off the anchor for getting the file,
                                // since especially non-Windows operating systems
                                // require so for acquiring LastWriteTime.
                                docFile = docFile.Substring(0, anchorSepPos + ".html".Length);
                            }
                        }
                        // Stored doc file address seems to be incorrect (file does not exist than).
                        if (!AuthFile.Exists(docFile))
                        {
                            // If an old version browser is running or the libraries
                            // documentation was moved somewhere.

                            if (bSameVersion)
                            {
                                bContemporaryDocExists = false;  // recreates documentation
                                originalDocFile = StartCreateDocumentation(libDocProvider,
                                    stDisplayName, objectGuid, true);
                                docInfoMode = DocumentationInfoMode.Recreating;
                            }
                            else // !bSameVersion
                            {
                                docInfoMode = DocumentationInfoMode.UpdateImpossibleNewerLibrary;
                            }
                        }
                        else
                        {
                            // Test if a more recent library version is used than currently existing documentation.
                            DateTime docLastWriteTime = AuthFile.GetLastWriteTime(docFile);
                            DateTime libLastWriteTime = item.FileReference.LastModification;
                            // A doc file older than the library file is rebuilt, but only when the
                            // versions match; a newer library version leaves the old doc shown as
                            // it is.
                            if (DateTime.Compare(docLastWriteTime, libLastWriteTime) < 0)
                            {
                                if (bSameVersion)
                                {
                                    bContemporaryDocExists = false;  // recreates documentation
                                    originalDocFile = StartCreateDocumentation(libDocProvider,
                                        stDisplayName, objectGuid, true);
                                    docInfoMode = DocumentationInfoMode.Recreating;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Missing documentation for a compiled library is not created, so the mode
                    // stays Normal with a null file.
                    if (!bIsCompiledLibraryItem)
                    {
                        // if this doesn't exist, then new documentation is started to be created
                        originalDocFile = StartCreateDocumentation(libDocProvider, stDisplayName, objectGuid, false);
                        docInfoMode = DocumentationInfoMode.Creating;
                    }
                }
            }// end check for contemporary approach providing documentation

            DocumentationView docView;
            if ((stDisplayName != null) && (format == DocFormat.Rest))
                docView = new DocumentationView(docInfoMode, 
                                                libVersion4ContemporaryDocFile, 
                                                stDisplayName, 
                                                objectGuid, originalDocFile);
            else
            {
                // The text view is filled from signature info first; a documentation property only
                // serves objects without it.
                docView = new DocumentationView();
                //documentation of UserPIB
                SignatureOrPropertyInfo sigPropInfo = Common.GetSignatureOrPropertyInfo(item, objectGuid, Common.GetParentObjectGuid(nProjectHandle, objectGuid));
                if (sigPropInfo != null)
                {
                    docView.Initialize(sigPropInfo);
                }
                else
                {
                    //documentation of Device Task
                    string creator;
                    bool bProperty;
                    IDocumentationProperty docProp = Common.GetDocumentationProperty(nProjectHandle, objectGuid, out creator, out bProperty);
                    if (docProp != null || bProperty)
                        docView.Initialize(docProp, creator, bProperty);
                }
            }
            return docView;
        }
        #endregion

        #region private utility methods

        /// <summary>
        /// The build is not forced when documentation merely does not exist yet; callers pass true
        /// to replace existing documentation.
        /// </summary>
        internal Uri StartCreateDocumentation(ILibraryDocumentationProvider libDocProvider, 
            string stDisplayName, Guid objectGuid, bool bForceCreation)
        {
            // The progress callback is always null here, so the abort and finish steps never run.
            IProgressCallback progressCallback = null;
            if (progressCallback != null)
            {
                // Not cancellable to avoid broken seletion control in our caller
                progressCallback.Abortable = false;
            }
            Uri docFile = null;
            if (libDocProvider != null)
            {
                docFile = libDocProvider.GetLibraryDocumentation(stDisplayName, objectGuid, bForceCreation, progressCallback);
            }
            if (progressCallback != null)
            {
                // Finish will be called here after libDocProvider has finished,
                // since it doesn't make sense to finish this earlier
                // in an asynchronous background thread.
                progressCallback.Finish();
            }
            return docFile;
        }
        #endregion
    }
}
