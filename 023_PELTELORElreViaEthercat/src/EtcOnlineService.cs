/*
 * Carries what one online service request needs: the target module instance and slave address, the
 * service type and its payload object, a reference GUID and three callbacks, plus the IETCServices
 * object given at construction. Every property except EtcService is a plain get/set over its field
 * with no checks, so callers fill the object before use and nothing ties Service to ServiceType.
 * The command group, command and tag values are public constants with no use inside this class.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
   public class ETCOnlineService : IETCOnlineService
   {
      #region Master commands
      public enum CommandGroup : UInt16
      {
         ETC_SG = 0x0017,
      }
      public enum EtcCommands : UInt16
      {
         ETCCommand = 0x0001,
      }
      #endregion
      #region TagNumbers
      public const uint TAG_ETC_SERVICE = 129;
      public const uint TAG_ETC_SENDHEADER = 1;
      public const uint TAG_ETC_RECEIVEHEADER = 2;
      public const uint TAG_ETC_SENDDATA = 3;
      public const uint TAG_ETC_RECEIVEDATA = 4;
      #endregion

      #region Variables
      private uint _uiModuleInstance = 0;
      private ushort _uiSlaveAddress = 0;
      ETCOnlineServiceType _serviceType = 0;
      private Object _service = null;
      /// <summary>
      /// Assigned a fresh GUID in the constructor, so each instance starts unique, but the
      /// ReferenceNumber setter can replace it.
      /// </summary>
      private Guid _guidReferenceNumber;

      private EtcWriterCallback _WriterCallback = null;
      private EtcReaderCallback _ReaderCallback = null;
      /// <summary>
      /// Standard AsyncCallback delegate, null until set; this class never invokes it or the other
      /// two callbacks.
      /// </summary>
      private AsyncCallback _ServiceEndCallback = null;
      private IETCServices _etcService;
      #endregion
      public ETCOnlineService(IETCServices etcService)
      {
         _guidReferenceNumber = Guid.NewGuid();
         _etcService = etcService;
      }

      #region Properties
      /// <summary>
      /// Read-only: the services object can only be supplied through the constructor and is
      /// whatever was passed there, null included.
      /// </summary>
      public IETCServices EtcService
      {
	      get
	      {
		      return _etcService;
	      }
      }
      public UInt32 ModuleInstance
      {
         get
         {
            return _uiModuleInstance;
         }
         set
         {
            _uiModuleInstance = value;
         }
      }
      public UInt16 SlaveAddress
      {
         get
         {
            return _uiSlaveAddress;
         }
         set
         {
            _uiSlaveAddress = value;
         }
      }
      public ETCOnlineServiceType ServiceType
      {
         get
         {
            return _serviceType;
         }
         set
         {
            _serviceType = value;
         }
      }
      /// <summary>
      /// Typed as Object, so any value is accepted and consumers must cast it.
      /// </summary>
      public Object Service
      {
         get
         {
            return _service;
         }
         set
         {
            _service = value;
         }
      }
      public Guid ReferenceNumber
      {
         get
         {
            return _guidReferenceNumber;
         }
         set
         {
            _guidReferenceNumber = value;
         }
      }
      public EtcWriterCallback WriterCallback
      {
         get
         {
            return _WriterCallback;
         }
         set
         {
            _WriterCallback = value;
         }
      }
      public EtcReaderCallback ReaderCallback
      {
         get
         {
            return _ReaderCallback;
         }
         set
         {
            _ReaderCallback = value;
         }
      }
      public AsyncCallback ServiceEndCallback
      {
         get
         {
            return _ServiceEndCallback;
         }
         set
         {
            _ServiceEndCallback = value;
         }
      }
      #endregion
   }

}
