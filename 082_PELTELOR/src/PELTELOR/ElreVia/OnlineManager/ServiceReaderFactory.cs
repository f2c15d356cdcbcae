/*
 * Holds three small online-manager parts: a factory that opens a ServiceReader on a reply stream,
 * a writer that serializes a tagged service into a byte array and hands it to the X.509 info for
 * encryption, and a status-bar field showing whether monitoring runs in or out of cycle. The
 * status field caches its visibility setting on first query, and Visible must run before Text
 * because only Visible sets the online application that Text polls. The encrypted writer does all
 * its work in its constructor and afterwards only replays the stored bytes.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
	using System;
	using System.IO;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.Core.Views;
	using System.Drawing;

	[TypeGuid("{9b6d311b-a19a-4882-b618-c5cb0cf9cb8d}")]
	public class ServiceReaderFactory : IServiceReaderFactory
	{
		#region IServiceReaderFactory Members

		public IServiceReader Create(Stream data, TargetByteOrder byteOrder)
		{
			// Uses the constructor that closes the given stream when the reader is disposed.
			return new ServiceReader (data, byteOrder);
		}

		#endregion
	}

  /// <summary>
  /// Serializes and encrypts the wrapped service once, at construction; later changes to that
  /// service are not reflected.
  /// </summary>
  public class EncryptedServiceWriter : IServiceWriter
  {
    public EncryptedServiceWriter(ITaggedServiceWriter service, X509EncryptionInfo x509EncryptionInfo)
    {
      if (!(service is ISizeProvider))
        throw new InvalidOperationException(Strings.X509OpAborted_MissingFeatureSupport);

      // Write encrypted subtag of main tag, so that Header unencrypted and Content encrypted. 
      _bytesOnlineService = new byte[((IServiceNodeWriter)service).Size];
      using (Stream stream = new ChunkedMemoryStream(_bytesOnlineService))
        using (BinaryWriter writer = new BinaryWriter(stream))
          ((IServiceNodeWriter)service).WriteTo(writer);

      // Works in place on the buffer, using the header size reported by the service.
      x509EncryptionInfo.EncryptAndUpdateTags(_bytesOnlineService, ((ISizeProvider)service).ActualHeaderSize);
    }

    #region IServiceWriter Members

    public int AvailableBytes
    {
      // Reports no free space, so nothing can be added to the finished, encrypted block.
      get { return 0; }
    }

    public int MaxContentSize
    {
      get { return _bytesOnlineService.Length; }
    }

    #endregion

    #region IServiceNodeWriter Members

    public IComplexNodeWriter Parent
    {
      get { return null; }
    }

    public int Size
    {
      get { return _bytesOnlineService.Length; }
    }

    public void WriteTo(BinaryWriter writer)
    {
      writer.Write(_bytesOnlineService, 0, _bytesOnlineService.Length);
    }

    #endregion

    private byte[] _bytesOnlineService;
  }

  [TypeGuid("{CD9E6164-5D1F-4F74-8195-0FDC59F8818A}")]
  public class CycleIndependentMonitoringStatusFields : ITextStatusField
  {
      private bool _bOemCheckDone = false;
      private bool _bVisible = false;
      private bool _bCycleIndependent;
      private OnlineApplication _onlapp;

      public string Text
      {
          get
          {
              if (_onlapp != null)
              {
                  if (_onlapp.IsCycleIndependentMonitoringInProgress)
                  {
                      // Each poll during out-of-cycle monitoring restarts the hold-off timer.
                      _bCycleIndependent = true;
                      _lDelay = DateTime.Now.Ticks;
                  }
                  else if (DateTime.Now.Ticks - _lDelay > 1000 * 10000) // sonst flickert es herum
                  {
                      _lDelay = DateTime.Now.Ticks;
                      _bCycleIndependent = false;
                  }
              }
              if (_bCycleIndependent)
                  return Strings.Monitoring_OutOfCycle;
              return Strings.Monitoring_InCycle;
          }
      }

      public Color ForeColor
      {
          get
          {
              return Color.Black;
          }
      }

      public Color BackColor
      {
          get
          {
              return Color.Transparent;
          }
      }

      public int Width
      {
          get
          {
              return 120;
          }
      }

      public bool Visible
      {
          get
          {
              // The customization value is read once and used only if it is a bool; otherwise the
              // field stays hidden.
              if (!_bOemCheckDone)
              {
                  _bOemCheckDone = true;
                  if (APEnvironment.Engine.OEMCustomization.HasValue("OnlineManager", "ShowOutOfCycleMonitoringStatusField"))
                  {
                      object value = APEnvironment.Engine.OEMCustomization.GetValue("OnlineManager", "ShowOutOfCycleMonitoringStatusField");
                      if (value is bool)
                          _bVisible = (bool)value;
                  }
              }
              if (_bVisible && APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication != Guid.Empty)
              {
                  // Re-resolved on each call, so Text follows the currently active application.
                  _onlapp = APEnvironment.OnlineMgr.GetApplication(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication) as OnlineApplication;
                  if (_onlapp != null && _onlapp.IsCycleIndependentMonitoringSupported && _onlapp.IsLoggedIn)
                      return true;
              }
              return false;
          }
      }

      /// <summary>
      /// Shows an information message as a side effect of reading the property and returns no
      /// command.
      /// </summary>
      public Core.Commands.ICommand DoubleClickCommand
      {
          get
          {
              if (APEnvironment.Engine.Frame != null)
              {
                  if (_bCycleIndependent)
                      APEnvironment.MessageService.Information(Strings.Monitoring_OutOfCycle_Descr, "InfoMonitoringOutOfCycle");
                  else
                      APEnvironment.MessageService.Information(Strings.Monitoring_InCycle_Descr, "InfoMonitoringInCycle");
              }
              return null;
          }
      }

      /// <summary>
      /// Starts at construction time, so the first switch back to in-cycle waits one second from
      /// then.
      /// </summary>
      private long _lDelay = DateTime.Now.Ticks;
  }

}
