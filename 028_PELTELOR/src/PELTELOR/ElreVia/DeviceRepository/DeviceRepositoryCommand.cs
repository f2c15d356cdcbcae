/*
 * Opens the device repository dialog, or installs devices from one chosen file when a feature
 * setting turns that dialog off; Name and Description follow the same setting. For the install, it
 * merges the filters of all converter factories into one open-file dialog and maps the chosen
 * filter back to its factory. It imports the file, reads each device description into a memory
 * stream and passes it to DeviceRepository.ImportDevice, then reports the installed count and
 * saves the device cache. It runs as batch command "installation devicerepository" and needs an
 * interactive frame.
 */
#region Using directives
using System.Diagnostics;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Views;
using System.IO;
#endregion

namespace PELTELOR.ElreVia.DeviceRepository
{
	///<summary>
	///Represents the device repository command
	///</summary>
	[TypeGuid("{9790AD8B-5ECD-4840-8CCE-BE68AAF1D5E9}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_device_repository.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Device_Repository.htm")]
	[AssociatedOnlineHelpTopic("core.DeviceRepository.Devices.chm::/Device_Repository....htm")]
    public class DeviceRepositoryCommand: IStandardCommand
	{
        /// <summary>
        /// No arguments are produced, matching ExecuteBatch, which rejects any.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
		public void AddedToUI()
		{
		}
		public void RemovedFromUI()
		{
		}
        public Guid Category
        {
            get
            {
                return DeviceCommandCategory.TypeGuid;
            }
        }
		public string Name
		{
            get
            {
                if (EnableRepositoryDialog)
                {
                    return Strings.DeviceRepositoryCommandName;
                }
                else
                {
                    return Strings.InstallDeviceCommandName;
                }
            }
		}
		public string Description
		{
            get
            {
                if (EnableRepositoryDialog)
                {
                    return Strings.DeviceRepositoryCommandDescription;
                }
                else
                {
                    return Strings.InstallDeviceCommandDescription;
                }
            }
		}
		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}
		public Icon SmallIcon
		{
			get
			{
				IEngine engine = APEnvironment.Engine;
				return engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");
			}
		}
		public Icon LargeIcon
		{
			get
			{
				IEngine engine = APEnvironment.Engine;
				return engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico");
			}
		}
		public bool Enabled
		{
			get
			{
				return true;
			}
		}
		public bool IsVisible(bool bContextMenu)
		{
			// Shown in menus and toolbars but hidden in context menus.
			return !bContextMenu;
		}
        private static readonly string[] BATCH_COMMAND = new string[] { "installation", "devicerepository" };
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        /// <summary>
        /// Checks run in order: null arguments, then any argument at all, then the presence of a
        /// frame, because both paths show modal dialogs owned by the main window.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(this.BatchCommand);

            if(EnableRepositoryDialog)
            {
                DeviceRepositoryDialog dlg = new DeviceRepositoryDialog();
                dlg.ShowDialog(APEnvironment.FrameForm);
            }
            else
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.DefaultExt = "devdesc.xml";
                // Keys are "description|pattern" pairs, and the dialog's filters are appended in
                // list order, so the dialog's 1-based FilterIndex minus one is the matching
                // position in files.Values.
                LSortedList<string, IDeviceDescriptionConverterFactory> files = new LSortedList<string, IDeviceDescriptionConverterFactory>();
                foreach (IDeviceDescriptionConverterFactory item in APEnvironment.CreateDeviceDescriptionConverterFactories())
                {
                    try
                    {
                        string[] filters = item.FileFilter.Split('|');
                        // Filters are read as pairs; "A|*.a|B|*.b" adds two keys, and a trailing
                        // odd part is ignored.
                        for (int i=0; i<filters.Length/2; ++i)
                        {
                            files.Add(filters[i*2]+"|"+filters[i*2+1], item);
                        }
                    }
                    catch
                    {
                    }
                }
                // Defaults to the first filter; the last key containing "devdesc.xml" becomes the
                // preselected filter.
                int FilterIndex = 1;
                LStringBuilder sbFilter = new LStringBuilder();
                foreach (KeyValuePair<string, IDeviceDescriptionConverterFactory> item in files)
                {
                    if(item.Key.Contains("devdesc.xml")) // support devdesc.xml files first
                    {
                        FilterIndex = files.IndexOfKey(item.Key) + 1;
                    }
                    sbFilter.Append(item.Key);
                    sbFilter.Append("|");
                }
                dlg.FilterIndex = FilterIndex;
                // Trim removes the trailing separator left by the loop.
                dlg.Filter = sbFilter.ToString().Trim('|');
                dlg.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstallDeviceDescriptionTitle");
                dlg.Multiselect = false;
                Guid identifier = new Guid(@"{E841843B-387A-4658-9C67-D72235315AF8}");
                // The fixed identifier ties stored dialog state to this dialog; state is saved
                // again only when the user confirms.
                FileDialogHelper.RestoreState(dlg, identifier);
                if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    FileDialogHelper.StoreState(dlg, identifier);
                    // The factory comes from the filter the user chose, not from the selected
                    // file's extension.
                    IDeviceDescriptionConverterFactory factory = files.Values[dlg.FilterIndex - 1];
                    Debug.Assert(factory != null);
                    IDeviceDescriptionConverter converter = factory.Create();
                    IDeviceDescriptionConverter2 converter2 = converter as IDeviceDescriptionConverter2;

                    if (converter != null)
                    {
                        int InstalledCount = 0;
                        FileStream fs = null;
                        try
                        {
                            fs = FileSystemRepository.OpenRead(dlg.FileName);

                            // A file ending in devdesc.xml is handled by
                            // NativeDeviceDescriptionConverter whatever filter was chosen;
                            // otherwise a native converter is swapped for a new one from the
                            // factory.
                            if (dlg.FileName.ToLowerInvariant().EndsWith("devdesc.xml"))
                            {
                                if (converter is NativeDeviceDescriptionConverter == false)
                                {
                                    converter = new NativeDeviceDescriptionConverter();
                                    converter2 = converter as IDeviceDescriptionConverter2;
                                }
                            }
                            else if (converter is NativeDeviceDescriptionConverter == true)
                            {
                                converter = factory.Create();
                                converter2 = converter as IDeviceDescriptionConverter2;
                            }

                            if (converter2 != null)
                            {
                                // Only converters supporting IDeviceDescriptionConverter2 get
                                // NotificationHandler, so only they can raise warnings during
                                // import.
                                converter2.Import(fs, dlg.FileName, new DeviceConverterNotificationHandler(NotificationHandler));
                            }
                            else
                            {
                                converter.Import(fs, dlg.FileName);
                            }
                            for (int i = 0; i < converter.DeviceDescriptionCount; i++)
                            {
                                ChunkedMemoryStream memStream = new ChunkedMemoryStream();
                                converter.GetDeviceDescription(i, memStream);
                                // Only the bytes written so far (up to Position) are copied; a
                                // description that writes nothing gives an empty stream and is
                                // skipped.
                                ChunkedMemoryStream installStream = new ChunkedMemoryStream(memStream.ToArray(), 0, (int)memStream.Position);
                                if (installStream.Length != 0)
                                {

                                    // Set again before each import so the repository knows which
                                    // factory produced the stream.
                                    APEnvironment.DeviceRepository.ConverterFactoryGuid = (factory.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute).Guid; // store factory guid so that DevDescReader for given stream can be chosen

                                    // Every description goes to the first repository source;
                                    // results that are null do not count as installed.
                                    IDeviceIdentification deviceIdentification = APEnvironment.DeviceRepository.ImportDevice(installStream, APEnvironment.DeviceRepository.Sources[0], LongPath.GetDirectoryName(dlg.FileName), false);
                                    memStream.Close();
                                    if (deviceIdentification != null)
                                    {
                                        InstalledCount++;
                                    }
                                }
                            }
                            // One install gives the singular message, more give the count, and
                            // zero gives no message.
                            if (InstalledCount == 1)
                            {
                                APEnvironment.MessageService.Information(Strings.DeviceInstalledSuccessfully, "DeviceInstalledSuccessfully");
                            }
                            else if (InstalledCount > 1)
                            {
                                APEnvironment.MessageService.Information(String.Format(Strings.DevicesInstalledSuccessfully, InstalledCount), "DevicesInstalledSuccessfully");
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure reports the file name and exception text; devices
                            // installed before it stay installed but get no success message.
                            string stError = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotImportDeviceDescription"), dlg.FileName, e.Message);
                            APEnvironment.MessageService.Error(stError, "Exception");
                        }
                        finally
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }
                        }
                    }
                    // Cleanup and saving the device cache run after the dialog is confirmed, even
                    // when the import threw.
                    if (converter2 != null)
                    {
                        converter2.CleanUp();
                    }
                    APEnvironment.DeviceRepository.SaveDeviceCache();
                }
            }
        }

        /// <summary>
        /// Turns each converter notification into one warning that shows the file name and message.
        /// </summary>
        private void NotificationHandler(object sender, DeviceConverterNotificationEventArgs e)
        {
            string stMsg = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportDeviceDescriptionNotification"), e.FileName, e.Message);
            APEnvironment.MessageService.Warning(stMsg, "NotifcationMessage");
        }

        public static bool EnableRepositoryDialog
        {
            get
            {
                var featureSettingsMgr = APEnvironment.FeatureSettingsMgrOrNull;
                // The repository dialog is used when no feature settings manager exists or when
                // the setting, which defaults to true, is true.
                return featureSettingsMgr == null || featureSettingsMgr.GetFeatureSettingValue("device-management", "enable-repository-dialog", true);
            }
        }
	}
}
