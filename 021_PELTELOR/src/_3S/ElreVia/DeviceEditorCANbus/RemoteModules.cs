/*
 * Plain record of one module below a remote device, filled by SubModuleHelper; uiModuleID holds
 * the parsed module ID plus one.
 */
using System;
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class RemoteModules
  {
    #region Rack Device Module Declaring Stuff
    public string stModuleName = null;
    public string stModuleVendor =null;
    public uint uiModuleID = 0;
    public uint uiModuleNumber = 0;
    public string stConfigName = null;
    public int iProjectHandle = 0;
    public Guid guidObject = System.Guid.Empty;
    #endregion 
  }
}
