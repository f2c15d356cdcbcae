/*
 * Holds one PDO's communication settings: its COB-ID, the optional inhibit time and event timer,
 * and a transmission type that starts at 0xFF.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class PDOData
  {
    public uint uiCobID;

    public bool bPDOInhibitTimeAvailable;
    public bool bPDOEventTimerAvailable;

    public uint uiInhibitTime;
    public uint uiEventTimer;

    public uint uiTransmissionMinValue;
    public ushort usTransmissionType = 0xFF; //synchron
    public uint uiTransmissionMaxValue = 0xFF;

  }
}
