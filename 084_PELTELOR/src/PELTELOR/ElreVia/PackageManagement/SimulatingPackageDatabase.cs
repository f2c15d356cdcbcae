/*
 * Runs package operations without storing anything. Every override accepts its arguments, checks
 * nothing and has no effect, with two exceptions: AddInstallation returns a fixed key, and
 * DoesRequireElevation returns false.
 */
using System;


namespace PELTELOR.ElreVia.PackageManagement
{
    ////////////////////////////////////////////////////////////////////////
    // SimulatingPackageDatabase
    // This class manages a package database that is never stored to 
    // permanent storage, but used to simulate the package management
    // operations in the invironment.
    ////////////////////////////////////////////////////////////////////////
    class SimulatingPackageDatabase : AbstractPackageDatabase
    {
        ////////////////////////////////////////
        // Construction and finalization

        public SimulatingPackageDatabase()
        {
        }

        ////////////////////////////////////////
        // Operations

        internal override string AddInstallation(IPackageInstallationContext context)
        {
            // Every call returns the same key whatever the context, even a null one, so all
            // simulated installations share this key in the later calls.
            return "<SimulatedInstallation>";
        }

        /// <summary>
        /// Accepts any key, null included, without throwing.
        /// </summary>
        internal override void DeleteInstallation(string stKey)
        {
        }

        /// <summary>
        /// No counters are kept, so later increments and decrements have nothing to change and
        /// never fail on a missing row.
        /// </summary>
        internal override void InitializeReferenceCounter(string stItemKind, string stItemDataId, int nRefCount)
        {
        }

        internal override void DeleteReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
        }

        internal override void IncrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
        }

        internal override void DecrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
        }

        internal override void RememberItemChecksum(string stItemKind, string stItemDataId, string stChecksum)
        {
        }

        internal override void ForgetRememberedChecksum(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
        }

        internal override void AddLog(string stKey, string stAction, DateTime dtTimestamp, string stLogInformation)
        {
        }

        internal override void AddTargetProfile(string stKey, string stProfile)
        {
        }

        internal override void AddLibraryInfo(string stKey, string displayName)
        {
        }

        internal override void AddPluginInfo(string stKey, string guid, string version)
        {
        }

        internal override bool DoesRequireElevation()
        {
            // Nothing is written to disk, so no write access is ever needed.
            return false;
        }

        ////////////////////////////////////////
        // Successful installation steps

        internal override void SetRecordSuccessfulInstallationSteps(string key)
        {
            // no-op
        }

        internal override void AddSuccessfulInstallationStep(string key, string itemKind, string itemDataId, string targetProfile, string callDataValue)
        {
            // no-op
        }
    }
}
