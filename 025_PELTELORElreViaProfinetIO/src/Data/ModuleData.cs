/*
 * Reads a Profinet module's ident number, slot number and submodule count from the module struct
 * on its connector's host parameter set, reads its subslot list, and writes a new slot number
 * back.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceEditor;
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
  /// <summary>
  /// Modul unabhängige Daten (Slot-Nr., Modul-ID)
  /// </summary>
  class  ModuleData
  {
    internal static Module LoadModule(IConnector con)
    {
      ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
      StructParameter moduleParameter = ps.ReadStruct(Parameters.ModuleParameters.Id);
      Module result = ReadModuleStruct(moduleParameter);
      return result;
    }

    /// <summary>
    /// Takes the struct itself, so a module struct obtained some other way is decoded exactly as in
    /// LoadModule.
    /// </summary>
    internal static Module ReadModuleStruct(StructParameter moduleParameter)
    {
      return new Module { identNr = (uint)moduleParameter.ReadNumber<uint>("ModuleIdentNumber"),
                          slotNumber = (ushort)moduleParameter.ReadNumber<ushort>("SlotNumber"),
                          subModuleCount = (ushort)moduleParameter.ReadNumber<ushort>("NumberOfSubModules")};
    }
    internal static void UpdateSlotNumber(IConnector moduleCon, int slotNumber)
    {
      // The slot number is written as its decimal string directly onto the SlotNumber sub-element,
      // not through ParameterSetAdapter.
      IParameter modulParameter = moduleCon.HostParameterSet.GetParameter(Parameters.ModuleParameters.Id);
      ((IDataElement)modulParameter).SubElements["SlotNumber"].Value = slotNumber.ToString();

    }
    internal static ushort[] LoadSubslots(IConnector moduleCon)
    {
      ParameterSetAdapter moduleParamter = new ParameterSetAdapter(moduleCon.HostParameterSet as IParameterSet2);
      ushort[] result = (ushort[])moduleParamter.ReadArray<ushort>(ConfigParamID.subslotsID);
      // A missing subslot array becomes an empty one, so callers can iterate without a null check.
      if (result == null)
        result = new ushort[] { };
      return result;
    }
  }
}
