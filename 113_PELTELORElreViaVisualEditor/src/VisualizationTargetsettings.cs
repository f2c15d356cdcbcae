/*
 * Reads the target display size from a device's target settings. The device is either given by its
 * identification or found by walking up the project tree from an object. Its settings are looked
 * up once, in the constructor. TargetDisplaySize resolves
 * visualization\TargetConstraints\TargetDisplaySize through nested sections and reads width and
 * height from the setting defaults. It returns Size.Empty when settings, section or parsing fail.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Access UI constraints of target file.
	/// Different from UI constraints of visu object!
	/// </summary>
	class VisualizationTargetsettings
	{
		private const string PATH_BASE = "visualization";
		private const string PATH_TARGETCONSTRAINTS = "TargetConstraints";
		private const string KEY_TARGETDISPLAYSIZE = "TargetDisplaySize";

		private const string KEY_SIZE_WIDTH = "width";
		private const string KEY_SIZE_HEIGHT = "height";

		ITargetSettings _ts;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="metaObject"></param>
		public VisualizationTargetsettings(IMetaObject metaObject)
		{
			if (metaObject == null)
				throw new ArgumentNullException("metaObject");

			// With no device ancestor, _ts stays null, which TargetDisplaySize turns into
			// Size.Empty.
			IDeviceObject dev = GetParentDevice(metaObject.Object);

			if (dev != null)
			{
				IDeviceObject5 dev5 = dev as IDeviceObject5;
				// Devices offering IDeviceObject5 are looked up by their non-simulation
				// identification.
				if(dev5 != null)
					_ts = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(dev5.DeviceIdentificationNoSimulation);
				else
					_ts = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
			}
		}

		private static IDeviceObject GetParentDevice(IObject parent)
		{
			Debug.Assert(parent != null && parent.MetaObject != null && parent.MetaObject.ParentObjectGuid != Guid.Empty);

			// The search starts at the parent, so the given object itself is never taken as the
			// device.
			IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(parent.MetaObject.ProjectHandle, parent.MetaObject.ParentObjectGuid);
			while (!typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
			{

				// Reaching an object with no parent ends the walk without a device.
				if (mos.ParentObjectGuid == Guid.Empty)
					return null;

				mos = SystemInstances.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
			}
			IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			return (IDeviceObject)mo.Object;
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="deviceId"></param>
		public VisualizationTargetsettings(IDeviceIdentification deviceId)
		{
			if (deviceId != null)
			{
				_ts = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId); ;
			}
		}

		/// <summary>
		/// Get/Set target display size from settings
		/// </summary>
		public System.Drawing.Size TargetDisplaySize
		{
			get
			{
				if (_ts == null)
					return System.Drawing.Size.Empty;

				string stKey = GetTargetConstaintsKey(KEY_TARGETDISPLAYSIZE);
				ITargetSection sect = GetSectionByPath(stKey);
				if (sect != null)
				{
					try
					{
						System.Drawing.Size ret = new System.Drawing.Size();
						
						ITargetSettingList settings = sect.Settings;
						foreach (ITargetSetting ts in settings)
						{
							// Names match case-insensitively; a missing width or height stays 0,
							// and a value that does not parse as an integer drops into the catch
							// and gives Size.Empty.
							if (string.Equals(ts.Name, KEY_SIZE_WIDTH, StringComparison.OrdinalIgnoreCase))
								ret.Width = int.Parse(ts.DefaultValue.ToString());
							if (string.Equals(ts.Name, KEY_SIZE_HEIGHT, StringComparison.OrdinalIgnoreCase))
								ret.Height = int.Parse(ts.DefaultValue.ToString());;
						}
						return ret;
					}
					catch (Exception)
					{
					}
				}
				return System.Drawing.Size.Empty;
			}
		}

		private static string GetTargetConstaintsKey(string stKey)
		{
			return PATH_BASE + "\\" + PATH_TARGETCONSTRAINTS + "\\" + stKey;
		}

		private ITargetSection GetSectionByPath(string stPath)
		{
			string[] sections = stPath.Split('\\');
			ITargetSection tsec = null;

			ITargetSectionList tsecList = _ts.Sections;
			int i = 0;
			// Every segment but the last walks down a section list; for the three-part key, i ends
			// at 2 with tsec at TargetConstraints, and the last name is looked up in its
			// subsections. A one-segment path yields null because tsec is never set.
			for (; i < sections.Length - 1; ++i)
			{
				tsec = tsecList[sections[i]];
				if (tsec == null)
					break;
				tsecList = tsec.SubSections;
			}
			if (tsec == null)
			{
				return null;
			}
			else
			{
				return tsec.SubSections[sections[i]];
			}
		}
	}
}
