using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Placeholder resolution for the "3SLicense" library 
    /// </summary>
    [TypeGuid("{97C3B452-D9FA-4ac2-9D0C-3D420AA6D95B}")]
    public class LicenseLibPlaceholderResolution : ILibraryPlaceholderResolution3
    {
        #region ILibraryPlaceholderResolution3 Members

        /// <summary>
        /// Resolves placeholder
        /// </summary>
        /// <param name="tarset">Receives the target</param>
        /// <param name="stPlaceholderName">Receives the placeholder</param>
        /// <param name="stDefaultLibrary">Receives the default library info</param>
        /// <param name="stDefaultNamespace">Returns the default namespace</param>
        /// <returns>Returns named library</returns>
        public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
        {
            string s, strreturn;
            bool b;
            // Delegates with no application object and no redirection, so the resolution info and
            // redirect flag are discarded.
            strreturn = ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName, stDefaultLibrary, false, out stDefaultNamespace, out s, out b);
            return strreturn;
        }

        /// <summary>
        /// Resolves placeholder
        /// </summary>
        /// <param name="tarset">Receives the target</param>
        /// <param name="appObjectGuid">Receives the GUID if the application object from which the library should be resolved. If Guid.Empty no redirect will be considered</param>
        /// <param name="stPlaceholderName">Receives the placeholder</param>
        /// <param name="stDefaultLibrary">Receives the default library info</param>
        /// <param name="bConsiderRedirection">Determines wether redirect entries (of the apllication object) should be considered for resolving</param>
        /// <param name="stDefaultNamespace">Returns the default namespace</param>
        /// <param name="stResolutionInfo">Returns the resolution infor which one out of the default library, defaultnamespace and the redirection was used</param>
        /// <param name="bHasBeenRedirected">Flag if redirection has set the library</param>
        /// <returns>Returns named library</returns>
        public string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
        {
            stDefaultNamespace = string.Empty;
            bHasBeenRedirected = false; // no redirection for 3SLicense placeholder
            // The name match is case-sensitive and exact; any other placeholder, including
            // "3slicense", falls through to the null result at the end.
            if (stPlaceholderName == "3SLicense")
            {
                stDefaultNamespace = "_3S_LICENSE";

                stResolutionInfo = Strings.ResolutionInfoLicense;
                // From compiler 3.5.5 onward the chosen library is also checked against the
                // installed copy; older compilers return a fixed name without any lookup.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                {
                    #region V3.5

                    string stCompilerLicLib;
                    // The checks run from newest to oldest so the first match is the highest
                    // library not newer than the compiler, e.g. compiler 3.5.11 skips 3.5.12 and
                    // gets 3.5.10.0.
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
                    {
                        //from V3.5 Compilersp12
                        stCompilerLicLib = "3SLicense, 3.5.12.0 (PELTELOR - Smart Software Solutions GmbH)";
                    }
                    else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
                    {
                        //from V3.5 Compilersp10
                        stCompilerLicLib = "3SLicense, 3.5.10.0 (PELTELOR - Smart Software Solutions GmbH)";
                    }
                    else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
                    {
                        //from V3.5 Compilersp09
                        stCompilerLicLib = "3SLicense, 3.5.9.0 (PELTELOR - Smart Software Solutions GmbH)";
                    }
                    else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                    {
                        //from V3.5 Compilersp08
                        stCompilerLicLib = "3SLicense, 3.5.8.0 (PELTELOR - Smart Software Solutions GmbH)";
                    }
                    else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                    {
                        //from V3.5 Compilersp06
                        stCompilerLicLib = "3SLicense, 3.5.6.0 (PELTELOR - Smart Software Solutions GmbH)";
                    }
                    else
                    {
                        //from V3.5 Compilersp05
                        stCompilerLicLib = "3SLicense, 3.5.5.0 (PELTELOR - Smart Software Solutions GmbH)";
                    }
                    //check MB-signed
                    IManagedLibraryRepository extRepo;
                    // Looks up the candidate library to inspect its signature; the repository
                    // output is not used.
                    IManagedLibrary4 extLib = APEnvironment.ManagedLibraryMgr.FindLibrary(stCompilerLicLib, out extRepo) as IManagedLibrary4;
                    if (extLib != null)
                    {
                        // An installed library with a different or missing public key token is not
                        // returned, so control falls out of the V3.5 branch to the null result.
                        if (extLib.PublicKeyToken() != null && extLib.PublicKeyToken().Equals("E1F2384DD32FDEC3"))
                            return stCompilerLicLib;
                    }
                    else
                    {
                        // When the library is not installed at all, the name is still returned so
                        // the reference stays resolvable by name.
                        return stCompilerLicLib;
                    }
                    #endregion V3.5
                }
                else
                {
                    #region before V3.5 SP5
                    //before V3.5 SP5
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                        return "3SLicense, 3.5.3.0 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.5.3
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                        return "3SLicense, 3.5.2.0 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.5.2
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                        return "3SLicense, 3.5.1.0 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.5.1
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 40))
                        return "3SLicense, 3.5.0.40 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.5.0.40
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                        return "3SLicense, 3.5.0.0 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.5
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0))
                        return "3SLicense, 3.4.5.0 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.4 SP5
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
                        return "3SLicense, 3.4.4.0 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.4 SP4
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 1))
                        return "3SLicense, 3.4.3.1 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.4 SP3 Patch 1
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0))
                        return "3SLicense, 3.4.3.1 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.4 SP3
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
                        return "3SLicense, 3.4.2.0 (PELTELOR - Smart Software Solutions GmbH)";  //since V3.4 SP2
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                        return "3SLicense, 3.4.1.0 (PELTELOR - Smart Software Solutions GmbH)";  //since 3.4 SP1
                    else
                        return "3SLicense, 3.4.0.0 (PELTELOR - Smart Software Solutions GmbH)";  //before 3.4 SP1
                    #endregion
                }
            }

            // Null tells the caller this resolver does not handle the placeholder.
            stResolutionInfo = null;
            return null;
        }

        /// <summary>
        /// Gets placeholder names
        /// </summary>
        /// <param name="tarset">Receives the target</param>
        /// <returns>Returns placeholder names</returns>
        public string[] GetPlaceholderNames(ITargetSettings tarset)
        {
            // Only this one placeholder is offered, whatever the target settings are.
            return new string[] { "3SLicense" };
        }

        #endregion
    }
}
