using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class ExtendedObject
  {
    public List<ModuleMappingInfo> ModuleInfo = new List<ModuleMappingInfo>();

    /// <summary>
    /// Returns the currently calculated bit size of the process image (for all enabled inputs/outputs)
    /// </summary>
    public uint uiCurrentBitSize
    {
      get
      {
        uint uiReturn = 0;
        // Sums the inclusive lengths of all modules; the ModuleInfo list is public and may be set
        // to null.
        if( ModuleInfo != null )
        {
          foreach( ModuleMappingInfo info in ModuleInfo )
          {
            uiReturn += info.uiBitLength;
          }
        }
        return uiReturn;
      }
    }
  }

  /// <summary>
  /// Represents a module inside the global process image object
  /// </summary>
  public struct ModuleMappingInfo
  {
    public uint uiStartBit;
    public uint uiEndBit;
    public RemoteModules module;

    public uint uiBitLength
    {
      get 
      { 
        // Start and end bits are inclusive, e.g. 0..7 gives 8; an end bit below the start bit
        // wraps around.
        return uiEndBit - uiStartBit + 1; 
      }
    }
  }
}
