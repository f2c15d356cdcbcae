/*
 * Reads and writes per-project option values, namely address lists stored per device and the
 * source download settings. The values sit under two subkeys of the project option root.
 * StoreAddresses also serializes the whole project option root into the workspace object, so the
 * values are saved with the project.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.WorkspaceObject;

namespace CodeBase.Helper
{
    public class OptionStorageHelper
    {
        /// <summary>
        /// Both subkeys are created from the project option root when an OptionStorageHelper is
        /// constructed, because these are field initializers of its _optionsKeys instance.
        /// </summary>
        private class OptionsKeysHelper
        {
            private const string SourceAddressOptionKey = "SourceAddresses";
            private const string SourceDownloadOptionKey = "{FE9F63D4-9E34-43ce-9322-D46747A00F33}";

            public IOptionKey ProjectRoot => this.projectRoot;

            public IOptionKey SourceDownload => this.sourceDownload;

            // Project sources
            private readonly IOptionKey projectRoot = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SourceAddressOptionKey);

            // Source Download
            private readonly IOptionKey sourceDownload = SystemInstances.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SourceDownloadOptionKey);
        }

        private const string SourceDownloadTiming = "SourceDownloadTiming";
        private const string SourceDownloadTiming2 = "SourceDownloadTiming2";

        private const string SourceDownloadContent2 = "SourceDownloadContent2";

        private const int SourceDownloadTimingOnDownload = 2;
        private const int SourceDownloadTimingOnDemand = 4;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1310:FieldNamesMustNotContainUnderscore", Justification = "Rule not apply.")]
        private const string IGNORE_OUTDATED_DEVDESCS = "IgnoreOutdatedDevdescsInTheFuture";

        private readonly int _projectHandle;
        private readonly Guid _deviceId;

        private readonly OptionsKeysHelper _optionsKeys = new OptionsKeysHelper();

        public OptionStorageHelper(int projectHandle, Guid deviceId)
        {
            this._projectHandle = projectHandle;
            this._deviceId = deviceId;
        }

        /// <summary>
        /// Reads false unless a boolean value has been stored under this name.
        /// </summary>
        public bool IgnoreOutdatedDevdescsInTheFuture
        {
            get => this._optionsKeys.SourceDownload.HasValue(IGNORE_OUTDATED_DEVDESCS, typeof(bool)) && (bool)this._optionsKeys.SourceDownload[IGNORE_OUTDATED_DEVDESCS];

            set => this._optionsKeys.SourceDownload[IGNORE_OUTDATED_DEVDESCS] = value;
        }

        /// <summary>
        /// Sets both timing values to the on-download setting and the download content to four
        /// object guids.
        /// </summary>
        public void SetSourceDownloadDefaultValues()
        {
            this._optionsKeys.SourceDownload[SourceDownloadTiming] = SourceDownloadTimingOnDownload;
            this._optionsKeys.SourceDownload[SourceDownloadTiming2] = SourceDownloadTimingOnDownload;
            this._optionsKeys.SourceDownload[SourceDownloadContent2] =
                new[]
                {
                    Guids.ObjectGuids.LibraryProfilesGuid,
                    Guids.ObjectGuids.ReferencedLibrariesGuid,
                    Guids.ObjectGuids.ReferencedDevicesGuid,
                    Guids.ObjectGuids.DownloadInformationFiles
                };
        }

        /// <summary>
        /// Changes only the two timing values, so a content list set earlier stays as it is.
        /// </summary>
        public void SetSourceDownloadOnlyDemandValues()
        {
            this._optionsKeys.SourceDownload[SourceDownloadTiming] = SourceDownloadTimingOnDemand;
            this._optionsKeys.SourceDownload[SourceDownloadTiming2] = SourceDownloadTimingOnDemand;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public void LoadAddresses(out string[] addresses, out int selectedIndex)
        {
            if (this._optionsKeys.ProjectRoot.HasValue(this._deviceId.ToString(), typeof(string[])))
            {
                addresses = (string[])this._optionsKeys.ProjectRoot[this._deviceId.ToString()];
                selectedIndex = (int)this._optionsKeys.ProjectRoot[this._deviceId + "selectedIndex"];
            }
            else
            {
                addresses = new[] { "0.0.0.0" };
                selectedIndex = 0;
            }
        }

        /// <summary>
        /// Overload that discards the selected index.
        /// </summary>
        public string[] LoadAddresses()
        {
            this.LoadAddresses(out string[] addresses, out _);

            return addresses;
        }

        public void StoreAddresses(string[] addresses, int selectedIndex)
        {
            this._optionsKeys.ProjectRoot[this._deviceId.ToString()] = addresses;
            this._optionsKeys.ProjectRoot[this._deviceId + "selectedIndex"] = selectedIndex;

            // The option values are written first. Then the project root is serialized into a
            // memory stream, and its bytes become the workspace object's option data;
            // MemoryStream.ToArray still returns the bytes after the stream is closed.
            var workspace = SystemInstances.ObjectMgr.GetObjectToModify(this._projectHandle, Guids.ObjectGuids.WorkspaceObjectGuid);
            using (var stream = new MemoryStream())
            {
                SystemInstances.OptionStorage.Save(OptionRoot.Project, stream);
                stream.Close();
                ((IWorkspaceObject)workspace.Object).OptionData = stream.ToArray();
                SystemInstances.ObjectMgr.SetObject(workspace, true, null);
            }
        }
    }
}
