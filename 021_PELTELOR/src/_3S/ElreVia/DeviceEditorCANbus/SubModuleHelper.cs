/*
 * Loads the modules under a remote device into a list sorted by module number and exposes them by
 * index. Derived classes call LoadSubModules first. GetSubModuleCount then reports the count and
 * GetSubModule reads one entry, each a RemoteModules filled from the module's device info,
 * identification and meta object.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  public class SubModuleHelper
  {
    /// <summary>
    /// List of all Modules int slave
    /// </summary>
    ArrayList _subModules;

    protected ArrayList Modules { get { return _subModules; } }

    /// <summary>
    /// Number of submodules
    /// </summary>
    public int GetSubModuleCount
    {
      get { return _subModules == null ? 0 : _subModules.Count; }
    }

    /// <summary>
    /// Get a submodule
    /// </summary>
    /// <param name="iIndex"></param>
    /// <returns></returns>
    public RemoteModules GetSubModule( int iIndex )
    {
      // Needs LoadSubModules to have run first; an out-of-range index throws.
      return _subModules[ iIndex ] as RemoteModules;
    }

    /// <summary>
    /// creates a sorted list of remote modules from remote device object of type 1
    /// </summary>
    /// <param name="device"></param>
    protected void LoadSubModules( IDeviceObject device )
    {
      IModuleIdentification iDevice;


      IMetaObject metaToLoad = device.MetaObject;
      if( metaToLoad == null )
        return;

      // The list is kept when its size equals the number of sub objects, so a child without a
      // device object makes every call rebuild it.
      if( _subModules != null && _subModules.Count == metaToLoad.SubObjectGuids.Length )
        return;

      _subModules = new ArrayList();
      for( int j = 0; j < metaToLoad.SubObjectGuids.Length; j++ )
      {
        RemoteModules newModule = new RemoteModules();

        IMetaObject metaModule = APEnvironment.ObjectMgr.GetObjectToRead(metaToLoad.ProjectHandle, metaToLoad.SubObjectGuids[j]);

        IDeviceObject module = CANHelper.GetDeviceObject( metaModule );

        if( module != null )
        {
          iDevice = ( IModuleIdentification )module.DeviceIdentification;

          newModule.stModuleName = module.DeviceInfo.Name;
          newModule.stModuleVendor = module.DeviceInfo.Vendor;
          // An unparsable module ID leaves 0, which the increment turns into 1.
          uint.TryParse( iDevice.ModuleId, out newModule.uiModuleID );
          newModule.uiModuleID++;     //ID must be incremented to match device database
          newModule.uiModuleNumber = (uint)metaModule.Index;
          newModule.stConfigName = metaModule.Name;
          newModule.iProjectHandle = metaToLoad.ProjectHandle;
          newModule.guidObject = metaToLoad.SubObjectGuids[ j ];

          _subModules.Add( newModule );
        }
      }

      _subModules.Sort( new Comparer() );
    }

    /// <summary>
    /// Orders modules by uiModuleNumber ascending; equal numbers compare as 0.
    /// </summary>
    private class Comparer : IComparer
    {
      int IComparer.Compare( Object x, Object y )
      {
        RemoteModules module1 = ( RemoteModules )x;
        RemoteModules module2 = ( RemoteModules )y;

        if( module1.uiModuleNumber == module2.uiModuleNumber )
          return 0;
        else if( module1.uiModuleNumber < module2.uiModuleNumber )
          return -1;

        return 1;
      }
    }
  }
}
