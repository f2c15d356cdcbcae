/*
 * Chooses the device description to use for a scanned CANopen device and ranks device descriptions
 * by their EDS files. Candidates are sorted into three groups: safe remote devices, standard
 * descriptions whose Id ends in "_SM" or "_SM_E", and all the rest. The groups are tried in that
 * order, and the first that yields a result wins. Both the safe remote group and the last group
 * prefer the newest file whose major product revision matches the scanned one. Ranking goes
 * through CompareDevdesc and CompareEDS, which compare product revision, then file version, then
 * file revision.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.EdsFiles;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	class DeviceDescriptionHelper
	{

		/// <summary>
		/// Returns null when no group yields a candidate. If an exception is thrown, it returns ret
		/// as it stood at that point.
		/// </summary>
		public static IDeviceDescription GetPreferredDeviceScanDevdesc(IScannedDevice device, IList<IDeviceDescription> Devdescs, bool bSafety)
		{
			IDeviceDescription ret = null;
			try
			{
				// A revision of 0 is treated as unknown. The major revision is the upper 16 bits,
				// so 0x00020005 gives 2.
				bool bScannedProductRevisionAvailable = device.Revision != 0;
				uint uiScannedMajorRevision = (uint)device.Revision >> 16;

				List<IDeviceDescription> StandardSMdevdescs = new List<IDeviceDescription>();
				List<IDeviceDescription> SafeRemoteDevdescs = new List<IDeviceDescription>();
				List<IDeviceDescription> OtherDevdescs = new List<IDeviceDescription>();

				foreach (IDeviceDescription devdesc in Devdescs)
				{
					// A safe remote type takes precedence over the Id suffix test. The suffix test
					// ignores case, so "abc_sm" also counts as standard.
					if (devdesc.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
						SafeRemoteDevdescs.Add(devdesc);
					else if (devdesc.DeviceIdentification.Id.ToUpperInvariant().EndsWith("_SM") ||
						devdesc.DeviceIdentification.Id.ToUpperInvariant().EndsWith("_SM_E"))
						StandardSMdevdescs.Add(devdesc);
					else
						OtherDevdescs.Add(devdesc);
				}

				if (bSafety)
				{
					if (bScannedProductRevisionAvailable)
					{
						ret = GetNewestDevdescByMajorRevision(uiScannedMajorRevision, SafeRemoteDevdescs);
					}
					if (ret == null)
					{
						ret = GetNewestDevdesc(SafeRemoteDevdescs);
					}
				}
				// The standard group is reached when bSafety is false, or when the safe remote
				// group gave nothing. It ignores the scanned revision.
				if (ret == null)
				{
					foreach (IDeviceDescription devdesc in StandardSMdevdescs)
					{
						if (ret != null)
						{
							Version versionScanned;
							Version versionNewest;
							if (Version.TryParse(devdesc.DeviceIdentification.Version, out versionScanned) && Version.TryParse(ret.DeviceIdentification.Version, out versionNewest))
							{
								if (versionScanned > versionNewest)
									ret = devdesc;
							}
						}
						else
						{
							ret = devdesc;
						}
					}
				}
				// Falls back to the last group: first by matching major revision, then the newest
				// of any revision.
				if (ret == null)
				{
					if (bScannedProductRevisionAvailable)
					{
						ret = GetNewestDevdescByMajorRevision(uiScannedMajorRevision, OtherDevdescs);
					}
					if (ret == null)
					{
						ret = GetNewestDevdesc(OtherDevdescs);
					}
				}
			}
			catch { }
			return ret;
		}

		/// <summary>
		/// Opens the EDS file behind each description and ranks them. A positive result means
		/// devdesc1 is newer.
		/// </summary>
		public static int CompareDevdesc(IDeviceDescription devdesc1, IDeviceDescription devdesc2)
		{
			ICanEdsFile4 file1 = EDSFileHelper.OpenEdsFile(devdesc1);
			ICanEdsFile file2 = EDSFileHelper.OpenEdsFile(devdesc2);
			return CompareEDS(file1, file2);
		}

		/// <summary>
		/// Gives 0 if either file does not implement ICanEdsFile6, so such files rank as equal. For
		/// example, equal product revisions with file versions 3 and 2 give a positive result.
		/// </summary>
		public static int CompareEDS(ICanEdsFile eds1, ICanEdsFile eds2)
		{
			ICanEdsFile6 file1 = eds1 as ICanEdsFile6;
			ICanEdsFile6 file2 = eds2 as ICanEdsFile6;
			if (file1 == null || file2 == null)
				return 0;
			uint uiFile1Revision = 0;
			uint uiFile2Revision = 0;
			file1.GetProductRevision(out uiFile1Revision);
			file2.GetProductRevision(out uiFile2Revision);
			if (uiFile1Revision != uiFile2Revision)
			{
				return uiFile1Revision.CompareTo(uiFile2Revision);
			}
			byte byFile1Version = 0;
			byte byFile2Version = 0;
			file1.GetFileVersion(out byFile1Version);
			file2.GetFileVersion(out byFile2Version);
			if (byFile1Version != byFile2Version)
			{
				return byFile1Version.CompareTo(byFile2Version);
			}
			else
			{
				byte byFile1Revision = 0;
				byte byFile2Revision = 0;
				file1.GetFileRevision(out byFile1Revision);
				file2.GetFileRevision(out byFile2Revision);
				return byFile1Revision.CompareTo(byFile2Revision);
			}
		}

		/// <summary>
		/// Only files that implement ICanEdsFile6 and report a product revision count here. Their
		/// upper 16 bits must equal uiMajorRevision, and on a tie the earlier entry is kept.
		/// </summary>
		private static IDeviceDescription GetNewestDevdescByMajorRevision(uint uiMajorRevision, IList<IDeviceDescription> Devdescs)
		{
			IDeviceDescription devdescNewest = null;
			foreach (IDeviceDescription devdesc in Devdescs)
			{
				ICanEdsFile6 file1 = EDSFileHelper.OpenEdsFile(devdesc) as ICanEdsFile6;
				uint uiEdsFileProductRev = 0;
				if (file1 != null && file1.GetProductRevision(out uiEdsFileProductRev))
				{
					if ((uiEdsFileProductRev >> 16) == uiMajorRevision)
					{
						if (devdescNewest == null)
							devdescNewest = devdesc;
						else if (CompareDevdesc(devdesc, devdescNewest) > 0)
							devdescNewest = devdesc;
					}
				}
			}
			return devdescNewest;
		}

		/// <summary>
		/// Works like the major revision search without the revision filter. Entries whose file
		/// does not implement ICanEdsFile6 are skipped.
		/// </summary>
		private static IDeviceDescription GetNewestDevdesc(IList<IDeviceDescription> Devdescs)
		{
			IDeviceDescription devdescNewest = null;
			foreach (IDeviceDescription devdesc in Devdescs)
			{
				ICanEdsFile6 file1 = EDSFileHelper.OpenEdsFile(devdesc) as ICanEdsFile6;
				if (file1 != null)
				{
					if (devdescNewest == null)
						devdescNewest = devdesc;
					else if (CompareDevdesc(devdesc, devdescNewest) > 0)
						devdescNewest = devdesc;
				}
			}
			return devdescNewest;
		}
	}
}
