/*
 * Stores three boot application flags as a serializable object identified by a type Guid: create
 * on download, create on online change, and remind at project close. When the object is built from
 * a device object, the flags start from that device's target settings defaults. Otherwise they
 * stay false until set through the properties.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>
    /// The TypeGuid attribute and My_Guid hold the same Guid string. They must change together,
    /// since the static Guid property reports My_Guid.
    /// </summary>
    [TypeGuid("{2C29EA75-7CEA-4f41-BAB2-3128068C5387}")]
    [StorageVersion("3.3.0.20")]
    public class BootApplicationSettings : GenericObject2, IBootApplicationSettings
    {
        public static readonly Guid My_Guid = new Guid("{2C29EA75-7CEA-4f41-BAB2-3128068C5387}");

        /// <summary>
        /// Each field is serialized under the name given in DefaultSerialization, not its field
        /// name, and copied as a plain value on duplication.
        /// </summary>
        [DefaultSerialization("CreateAtDownload"), StorageVersion("3.3.0.20"), DefaultDuplication(DuplicationMethod.Simple)]
        private bool _bCreateAtDownload;
        [DefaultSerialization("CreateAtOnlineChange"), StorageVersion("3.3.0.20"), DefaultDuplication(DuplicationMethod.Simple)]
        private bool _bCreateAtOnlineChange;
        [DefaultSerialization("EnableSystemCall"), StorageVersion("3.3.0.20"), DefaultDuplication(DuplicationMethod.Simple)]
        private bool _bRemindAtProjectClose;

        public BootApplicationSettings()
        {
        }

        /// <summary>
        /// Looks up target settings by the device's identification and copies three defaults into
        /// the flags. If devobj is null, nothing is set. If any step throws, the exception is
        /// swallowed and flags not yet assigned stay false. For example, a failure reading the
        /// second default keeps the download flag but leaves the other two false.
        /// </summary>
        public BootApplicationSettings(IDeviceObject devobj)
        {
            try
            {
                if (devobj != null)
                {
                    ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devobj.DeviceIdentification);
                    this.CreateBootApplicationOnDownload = LocalTargetSettings.BootProjectOnDownloadDefault.GetBoolValue(settings);
                    this.CreateBootApplicationOnOnlineChange = LocalTargetSettings.BootProjectOnOnlineChangeDefault.GetBoolValue(settings);
                    this.RemindBootApplicationOnProjectClose = LocalTargetSettings.RemindBootProjectDefault.GetBoolValue(settings);
                }
            }
            catch
            {
            }
        }

        public static Guid Guid
        {
            get
            {
                return My_Guid;
            }
        }

        public bool CreateBootApplicationOnDownload
        {
            get
            {
                return this._bCreateAtDownload;
            }
            set
            {
                this._bCreateAtDownload = value;
            }
        }

        public bool CreateBootApplicationOnOnlineChange
        {
            get
            {
                return this._bCreateAtOnlineChange;
            }
            set
            {
                this._bCreateAtOnlineChange = value;
            }
        }

        public bool RemindBootApplicationOnProjectClose
        {
            get
            {
                return this._bRemindAtProjectClose;
            }
            set
            {
                this._bRemindAtProjectClose = value;
            }
        }
    }
}
