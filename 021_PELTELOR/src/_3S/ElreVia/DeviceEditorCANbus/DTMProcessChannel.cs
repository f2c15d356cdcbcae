/*
 * Describes one DTM process channel; ReadPDOSettings matches it by index, subindex and parameter
 * id and uses its bit offset and length to place single bits as sub-channels of a PDO mapping.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
   internal class DTMProcessChannel
   {
      internal int iBitLength = 0;
      internal bool bIsInput = false;
      internal bool bIsOutput = false;
      internal ushort uiIndex = 0;
      internal byte bySubIndex = 0;
      internal ushort uiCobId = 0;
      internal uint uiBitOffset = 0;
      internal string stDataType = string.Empty;
      internal string stUnit = string.Empty;
      internal string stIecDataType = string.Empty;
      internal string stParamName = string.Empty;
      internal string stParamId = string.Empty;
      internal string stDescription = string.Empty;
      internal string stFrameApplicationTag = string.Empty;
   }
}
