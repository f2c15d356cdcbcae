/*
 * Reads and writes the FMMU channels stored as connector parameters. The count parameter sets how
 * many channel parameters are read, and each sub-element value is turned into a number through the
 * IEC converter taken from the language model manager. EditFMMUInDevice writes a channel back as
 * decimal text into the same layout, so channel i maps to parameter ETC_FMMUPARAADR + i + 1 in
 * both directions.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The FMMU channels of a slave connector: parameter ETC_FMMUPARAADR holds their count, the
	/// parameters ETC_FMMUPARAADR + 1 .. + n hold one channel each as a structure.
	/// </summary>
	internal static class FMMU
	{
		internal static int GetNumberofFMMUs(IConnector connector)
		{
			// A null connector, a missing count parameter or a value that isn't an integer all
			// give 0.
			int iNumFMMU = 0;
			if (connector != null && connector.HostParameterSet.Contains(ETCConstants.ETC_FMMUPARAADR))
			{
				int.TryParse(connector.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR).Value, out iNumFMMU);
			}
			return iNumFMMU;
		}

		/// <summary>A missing channel parameter gives an empty channel at its place.</summary>
		internal static ETCStructMMUChannel[] GetFMMUsFromDevice(IConnector connector)
		{
			int iNumFMMU = GetNumberofFMMUs(connector);
			// With a count of 0 the array is empty and the loop never touches the connector, which
			// also covers a null connector. For a count of 2, parameters ETC_FMMUPARAADR + 1 and +
			// 2 fill channels[0] and channels[1].
			ETCStructMMUChannel[] channels = new ETCStructMMUChannel[iNumFMMU];
			IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
			for (int i = 0; i < iNumFMMU; i++)
			{
				IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR + i + 1);
				if (param == null)
					continue;
				ushort usValue;
				ConvertHelper.ConvertToUInt32(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR].Value, out channels[i].dwGlobStartAdr);
				// Length and physical start address are read as 16-bit values through usValue and
				// then stored in the channel.
				ConvertHelper.ConvertToUInt16(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value, out usValue);
				channels[i].uiLength = usValue;
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value, out channels[i].byStartBit);
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value, out channels[i].byEndBit);
				ConvertHelper.ConvertToUInt16(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value, out usValue);
				channels[i].uiPhysStartAdr = usValue;
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT].Value, out channels[i].byLogicalStartBit);
				ConvertHelper.ConvertToByte(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value, out channels[i].byAccess);
				ConvertHelper.ConvertToUInt32(converter, param.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value, out channels[i].dwFlags);
			}
			return channels;
		}

		/// <summary>Writes channel i (counted from 0) back into its parameter.</summary>
		internal static void EditFMMUInDevice(ETCStructMMUChannel channel, int i, IConnector connector)
		{
			// Only an existing channel parameter is changed; the count parameter is left as it is.
			IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR + i + 1);
			if (param == null)
				return;
			// Values are written as plain decimal text, so a global start address of 4096 becomes
			// "4096".
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR].Value = channel.dwGlobStartAdr.ToString();
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = channel.uiLength.ToString();
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value = channel.byStartBit.ToString();
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = channel.byEndBit.ToString();
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value = channel.uiPhysStartAdr.ToString();
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT].Value = channel.byLogicalStartBit.ToString();
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value = channel.byAccess.ToString();
			param.SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = channel.dwFlags.ToString();
		}
	}
}
