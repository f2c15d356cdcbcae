/*
 * Runs a live oscilloscope view for one drive in WPF. A drive-scope object comes from the wizard
 * manager's factory, and each DataCaptured event appends its samples to per-channel SciChart
 * series held in ChannelDataVM objects, whose Y axes sit in a shared axis collection beside a
 * single TimeSpan X axis. Start, pause and stop decide whether old data is cleared or a break is
 * marked, and the time-window setting either pins the X range to the last TimeWindowSecs seconds
 * or widens it to all data. Trigger, sampling and channel settings go straight to the drive scope,
 * and a one-second timer delays re-querying the parameter menu while search text is typed. Files,
 * channel setups, printing and spreadsheet export are handed to the drive scope or a print
 * service, and Dispose detaches every handler before releasing the scope.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Threading;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Online;
using EvreZo.Common.ProjectArchiveSvc;
using EvreZo.Common.Scope;
using Seldelio.Common.Command;
using Seldelio.Common.Localisation;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.View.UserControls;
using EvreZo.Inverter.BrilaVia.View.Windows;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Events;
using SciChart.Charting.Visuals;
using SciChart.Charting.Model.ChartSeries;
using EvreZo.Inverter.BrilaVia.Model.Scope;
using SciChart.Charting;
using SciChart.Charting.ViewportManagers;
using static SciChart.Charting.ViewportManagers.DefaultViewportManager;


namespace EvreZo.Inverter.BrilaVia.ViewModel
{
  public class DriveScopeVM : ViewModelBaseWizardManagerEvents
  {


    /// <summary>
    /// Channel view models by position: DataCaptured and InsertNullAfterPause map list i of
    /// DriveScope.ChartDataCollection to entry i here, so entries and their Y axes are added
    /// together by InstantiateChannelDataSeries.
    /// </summary>
    private ObservableCollection<ChannelDataVM> channelDataVMCollection = new ObservableCollection<ChannelDataVM>();
    /// <summary>
    /// One Y axis per channel, added and removed together with that channel's entry in the
    /// collection above.
    /// </summary>
    private ThreadSafeAxisCollection yAxes = new ThreadSafeAxisCollection();
    SciChart.Charting.Visuals.Axes.TimeSpanAxis xAxis = new TimeSpanAxis();
    /// <summary>
    /// ZoomExtents and ZoomExtents("All") cast this to ISciChartController to animate the X
    /// extents.
    /// </summary>
    private readonly IViewportManager _viewportManager = new CustomViewPortManager();

    private bool showCrossHairs = false;

    /// <summary>
    /// When true, the X axis shows only the most recent TimeWindowSecs seconds; when false it spans
    /// all captured data.
    /// </summary>
    private bool showTimeWindow = true;
    private double timeWindowSecs = 30.0;

    private string chartTitle = "AC30 Scope";
    /// <summary>
    /// Milliseconds between the last charted point and the first point of a new block above which
    /// DataCaptured passes addNullData = true for that point.
    /// </summary>
    readonly double gapToleranceForAddingNull = 50;

    RelayCommand startCaptureCommand;
    RelayCommand stopCaptureCommand;
    RelayCommand pauseCaptureCommand;
    RelayCommand editScopeTriggerCommand;
    RelayCommand readScopeDataCommand;
    RelayCommand saveScopeDataCommand;
    RelayCommand readChannelSetupCommand;
    RelayCommand saveChannelSetupCommand;
    RelayCommand editScopeChannelsCommand;
    RelayCommand setScopeChannelParameterTagCommand;
    RelayCommand<string> zoomExtendsCommand;
    RelayCommand<object> printChartCommand;
    RelayCommand<object> exportChartToBitmapCommand;
    RelayCommand exportChartToExcelCommand;
    RelayCommand createSpecialScopeVariablesFileCommand;

    List<uint> samplingNumberList;
    /// <summary>
    /// True until the first block after a fresh, non-paused start has been handled; while true no
    /// gap check runs, since there is no earlier block to compare with.
    /// </summary>
    bool startOfCapture = true;
    ChannelDataVM selectedChannel;
    IWpfPrintAndExportService printService;
    /// <summary>
    /// Set by PauseCapture and cleared by StartScope and StopCapture; decides whether the next
    /// start keeps the old data or clears it.
    /// </summary>
    bool isPaused = false;

    bool isRubberBandZoom = false;
    string newParameterTag;

    /// <summary>
    /// Menu XML fetched from the drive on the first read of DriveMenus; reset to null after login
    /// to the matching application so the next read fetches it again.
    /// </summary>
    XmlDocument driveMenuXmlDocument = null;

    /// <summary>
    /// Application id taken at construction; login and logout events for any other application are
    /// ignored by comparing against it.
    /// </summary>
    Guid appGuid;

    public event EventHandler OnDisposed;

    string parameterSearchString = "";            // holds the parameter search string text
    string selectedParameterTag;
    DispatcherTimer parameterSearchDelay;  // holds timer used to add delay to when search is triggered

    /// <summary>
    /// DriveScope is created first because every subscription below and InitializeChannels
    /// dereference it.
    /// </summary>
    public DriveScopeVM(IWizardManager wizard) : base(wizard, false)
    {
      Name = Strings.Scope;
      printService = new PrintAndExportService();

      // The drive's IPAddress text must parse, or IPAddress.Parse throws FormatException, and the
      // factory result must implement IDriveScope4, since otherwise `as` yields null and the
      // subscriptions below throw.
      DriveScope = wizardManager.ProjectArchiveSvcFactory.CreateDriveScopeElrevia(0, wizardManager.SelectedDrive.Name, wizardManager.ParameterSetProvider, wizardManager.UploadDownloadManager, IPAddress.Parse(wizardManager.SelectedDrive.IPAddress)) as IDriveScope4;

      appGuid = PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
      SetupOnlineDeviceEventHandlers();

      DriveScope.ScopeChannelsChanged += DriveScope_ScopeChannelsChanged;
      DriveScope.ScopeCaptureStarted += DriveScope_ScopeCaptureStarted;
      DriveScope.DataCaptured += DriveScope_DataCaptured;

      // Builds one channel view model, series and Y axis for each channel the scope currently has.
      InitializeChannels();
      // Labels and cursor text both show hours, minutes, seconds and milliseconds, e.g. 65.25 s
      // reads 00h:01m:05s.250ms.
      XAxis.TextFormatting = "hh'h:'mm'm:'ss's.'fff'ms'";
      XAxis.CursorTextFormatting = "hh'h:'mm'm:'ss's.'fff'ms'";
      XAxis.VisibleRangeChanged += XAxis_VisibleRangeChanged;

      parameterSearchDelay = new DispatcherTimer();
      // ParameterSearchString restarts this timer on every change, so DriveMenus is refreshed only
      // after a full second without typing.
      parameterSearchDelay.Interval = new TimeSpan(0, 0, 1);
      parameterSearchDelay.Tick += ParameterSearchDelay_Tick;
    }

    void SetupOnlineDeviceEventHandlers()
    {
      wizardManager.OnBeforeApplicationlogout += WizardManager_OnBeforeApplicationlogout;
      wizardManager.OnAfterApplicationLogin += WizardManager_OnAfterApplicationLogin;
    }

    /// <summary>
    /// Only a logout of the application held in appGuid stops capture; the requery makes WPF
    /// re-evaluate command availability so buttons match the stopped state.
    /// </summary>
    void WizardManager_OnBeforeApplicationlogout(object sender, OnlineCancelEventArgs e)
    {
      if (appGuid == e.ObjectGuid)
      {
        StopCapture();
        CommandManager.InvalidateRequerySuggested();
      }
    }

    /// <summary>
    /// After login to the same application the cached menu is dropped so DriveMenus reloads it from
    /// the drive.
    /// </summary>
    void WizardManager_OnAfterApplicationLogin(object sender, OnlineEventArgs e)
    {
      if (appGuid == e.GuidObject)
      {
        driveMenuXmlDocument = null;
        CommandManager.InvalidateRequerySuggested();
      }
    }

    /// <summary>
    /// While the window is on, a zoom or pan sets the window length to the new visible span, e.g. a
    /// range of 40 s to 52.5 s sets TimeWindowSecs to 12.5.
    /// </summary>
    private void XAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e)
    {
      if (ShowTimeWindow)
      {
        TimeWindowSecs = ((TimeSpan)e.NewVisibleRange.Diff).TotalSeconds;
      }
    }

    /// <summary>
    /// Appends the newest block from the drive scope, list i to channel i; only the first point of
    /// each list can be flagged for a preceding null point, and the flag is reset after every
    /// point.
    /// </summary>
    private void DriveScope_DataCaptured(object sender, EventArgs e)
    {
      if (DriveScope != null)
      {
        try
        {

          Int32 i = 0;
          foreach (var list in DriveScope.ChartDataCollection)
          {
            bool isFirstOfList = true;
            bool addNullData = false;
            foreach (var data in list)
            {
              // Example: last charted time 1000 ms and first new point 1080 ms give a gap of 80,
              // over 50, so the flag is set; at 1030 ms the gap is 30 and nothing is added. A
              // MinValue last timestamp or a non-increasing time skips the check.
              if (isFirstOfList && !startOfCapture)
              {
                // need check when new block of data is captured that there is time gap between the last captured data in first block
                TimeSpan lastTimeStamp = channelDataVMCollection[i].LastTimeStampChart;
                if ((lastTimeStamp != TimeSpan.MinValue) && (data.TimeStamp.TotalMilliseconds > lastTimeStamp.TotalMilliseconds))
                {
                  double dataGap = data.TimeStamp.TotalMilliseconds - lastTimeStamp.TotalMilliseconds;
                  if (dataGap > gapToleranceForAddingNull)
                  {
                    addNullData = true;
                  }
                }
              }
              // isFirstOfList is passed too, telling the channel which point opens this block.
              channelDataVMCollection[i].AddSeriesData(data, addNullData, isFirstOfList);
              addNullData = false;
              isFirstOfList = false;
            }
            i++;
          }
          // Re-applies the X range after every block so a shown time window follows the newest
          // data.
          SetTimeBaseExtent(ShowTimeWindow);
          // From here on every new block is gap-checked against the previous one.
          startOfCapture = false;
          
        }
        catch { }
      }
    }

    /// <summary>
    /// Refreshes capturing-state bindings; in any trigger mode other than Manual the chart is
    /// zoomed to all data when capture starts.
    /// </summary>
    private void DriveScope_ScopeCaptureStarted(object sender, EventArgs e)
    {
      OnPropertyChanged("ScopeCapturing");
      OnPropertyChanged("ScopeNotCapturing");
      OnPropertyChanged("PTPEnabled");

      if (DriveScope.TriggerMode != TriggerModeEnum.Manual)
        ZoomExtents(false);

      CommandManager.InvalidateRequerySuggested();
    }

    private void DriveScope_ScopeChannelsChanged(object sender, EventArgs e)
    {
      UpdateChannels();
    }

    /// <summary>
    /// Syncs the view models with DriveScope.CurrentScopeChannels, matched by channel number as
    /// text. Removed channels lose their axis and are disposed, new ones get a series, and kept
    /// ones only get their series name refreshed.
    /// </summary>
    void UpdateChannels()
    {
      // Detached while rebuilding so a ScopeChannelsChanged raised during the update cannot
      // re-enter this method; it is reattached at the end.
      DriveScope.ScopeChannelsChanged -= DriveScope_ScopeChannelsChanged;
      var channelCount = ChannelDataVMCollection.Count;
      // Walking backwards lets entries be removed from the collection without skipping the one
      // after.
      for (int i = channelCount - 1; i >= 0; i--)
      {
        var channelDataVM = ChannelDataVMCollection[i];
        if (channelDataVM != null)
        {
          var existingChannel = DriveScope.CurrentScopeChannels.Where(ch => ch.ChannelNo.ToString() == channelDataVM.ChannelNo).FirstOrDefault();
          if (existingChannel == null)
          {
            YAxes.Remove(channelDataVM.YAxis);
            channelDataVM.Dispose();

            ChannelDataVMCollection.Remove(channelDataVM);
          }
        }
      }

      foreach (IScopeChannel3 scopeChannel in DriveScope.CurrentScopeChannels)
      {
        var channel = ChannelDataVMCollection.Where(ch => ch.ChannelNo == scopeChannel.ChannelNo.ToString()).FirstOrDefault();
        if (channel == null)
        {
          channel = new ChannelDataVM(DriveScope.ScopeId, scopeChannel);
          InstantiateChannelDataSeries(scopeChannel, channel);
        }
        else
        {
          // Same naming rule as InstantiateChannelDataSeries, e.g. "Drive1:Speed (rpm)", or
          // "Drive1:Speed" when Units is empty.
          channel.DataSeries.SeriesName = scopeChannel.ParentDriveName + ":" + scopeChannel.Name + (string.IsNullOrEmpty(scopeChannel.Units) ? string.Empty : " (" + scopeChannel.Units + ")");
          
        }
      }
      DriveScope.ScopeChannelsChanged += DriveScope_ScopeChannelsChanged;
    }

    internal void InitializeChannels()
    {
      // Gives each scope channel a zero-based Index in enumeration order, so three channels get 0,
      // 1 and 2.
      uint chNo = 0;
      foreach (IScopeChannel3 scopeChannel in DriveScope.CurrentScopeChannels)
      {
        scopeChannel.Index = chNo;
        ChannelDataVM channelDataVM = new ChannelDataVM(DriveScope.ScopeId, scopeChannel);
        InstantiateChannelDataSeries(scopeChannel, channelDataVM);
        chNo++;
      }
    }

    /// <summary>
    /// Gives the channel an empty TimeSpan/double series, names it, bounds its size and registers
    /// the channel and its Y axis, so the collection and YAxes stay in step.
    /// </summary>
    internal void InstantiateChannelDataSeries(IScopeChannel3 scopeChannel, ChannelDataVM channelDataVM)
    {
      channelDataVM.DataSeries = new XyDataSeries<TimeSpan, double>(0);

      channelDataVM.DataSeries.SeriesName = scopeChannel.ParentDriveName + ":" + scopeChannel.Name + (string.IsNullOrEmpty(scopeChannel.Units) ? string.Empty : " (" + scopeChannel.Units + ")");
      // A FIFO series drops its oldest points once full. 64-bit systems get twice the capacity: at
      // one point per millisecond, 1,800,000 points hold 30 minutes and 900,000 hold 15.
      if(System.Environment.Is64BitOperatingSystem)
      {
        channelDataVM.DataSeries.FifoCapacity = 1800000;
      }
      else
      {
        channelDataVM.DataSeries.FifoCapacity = 900000;
      }
      
      // Auto resampling lets SciChart reduce the points drawn for large series.
      channelDataVM.ResamplingMode = SciChart.Data.Numerics.ResamplingMode.Auto;

      ChannelDataVMCollection.Add(channelDataVM);
      
      YAxes.Add(channelDataVM.YAxis);
    }

    /// <summary>
    /// Channel 0's series is the time reference for the X range; with no channels or no values
    /// nothing changes.
    /// </summary>
    void SetTimeBaseExtent(bool useTimeWindows)
    {
      if (ChannelDataVMCollection.Count > 0)
      {
        IXyDataSeries<TimeSpan, double> dataSeries = ChannelDataVMCollection[0].DataSeries as IXyDataSeries<TimeSpan, double>;
        
        if (useTimeWindows)
        {
          if (dataSeries.HasValues)
          {
            TimeSpan end = dataSeries.XValues.Last();
            // Example: last point at 75 s with TimeWindowSecs 30 gives 45 s to 75 s. If the data
            // is shorter than the window, the start falls below zero, e.g. an end of 10 s gives
            // -20 s.
            TimeSpan start = new TimeSpan(end.Ticks - TimeSpan.FromSeconds(TimeWindowSecs).Ticks);
            XAxis.VisibleRange = new SciChart.Data.Model.TimeSpanRange(start, end);
          }
        }
        else
        {
          //show all data if not triggered early
          if (dataSeries.HasValues)
          {
            TimeSpan end = dataSeries.XValues.Last();
            TimeSpan start = dataSeries.XValues.First();
            // Integer tick division truncates to whole seconds, e.g. a span of 12.7 s stores 12;
            // with ShowTimeWindow off, the setter only stores it.
            TimeWindowSecs = (uint)((end.Ticks - start.Ticks) / TimeSpan.TicksPerSecond);//convert to seconds
            XAxis.VisibleRange = new SciChart.Data.Model.TimeSpanRange(start, end);
          }
        }
      }
    }

    /// <summary>
    /// Used on capture start and file load. Setting ShowTimeWindow to false always runs
    /// ZoomExtents("All") through its setter, so the X extent and channel Y ranges are applied
    /// there and again by the steps here.
    /// </summary>
    void ZoomExtents(bool toggleChannelAutoZoom = true)
    {
      ShowTimeWindow = false;
      SetTimeBaseExtent(false);
      ((ISciChartController)ViewportManager).AnimateZoomExtentsX(TimeSpan.FromMilliseconds(500));
      foreach (var channelDataVM in ChannelDataVMCollection)
      {
        // Auto-zoom channels take their data range; the others are pinned to the channel's own Max
        // and Min.
        SciChart.Data.Model.IRange range = channelDataVM.YAxis.DataRange;
        if (channelDataVM.AutoZoom)
        {
          channelDataVM.YAxis.VisibleRange = range;
        }
        else
        {
          channelDataVM.YAxis.VisibleRange.Max = channelDataVM.Max;
          channelDataVM.YAxis.VisibleRange.Min = channelDataVM.Min;
        }
      }
    }

    /// <summary>
    /// Each command property builds its RelayCommand on the first read and returns that same
    /// instance afterwards.
    /// </summary>
    public ICommand EditScopeTriggerCommand
    {
      get
      {
        if (editScopeTriggerCommand == null)
        {
          editScopeTriggerCommand = new RelayCommand(() => EditScopeTrigger(), () => CanEditScopeTrigger);
        }
        return editScopeTriggerCommand;
      }
    }

    /// <summary>
    /// Opens the trigger dialog modally with this view model as its context, then refreshes the
    /// bindings that depend on the trigger mode the dialog may have changed.
    /// </summary>
    public void EditScopeTrigger()
    {
      EditTriggerCW editTriggerCW = new EditTriggerCW();
      editTriggerCW.DataContext = this;
      editTriggerCW.ShowDialog();
      OnPropertyChanged("TriggerMode");
      OnPropertyChanged("ShowTriggerSettings");
      OnPropertyChanged("ShowOffset");
      OnPropertyChanged("AutoModeNotSupportedMessage");
    }

    /// <summary>
    /// Trigger settings can be edited only while no capture runs.
    /// </summary>
    public bool CanEditScopeTrigger
    {
      get
      {
        return !DriveScope.ScopeCapturing;
      }
    }

    public ICommand EditScopeChannelsCommand
    {
      get
      {
        if (editScopeChannelsCommand == null)
        {
          editScopeChannelsCommand = new RelayCommand(() => EditScopeChannels(), () => CanEditScopeChannels);
        }
        return editScopeChannelsCommand;
      }
    }

    /// <summary>
    /// Preselects the first channel, so at least one channel must exist, then opens the channel
    /// dialog modally; does nothing while capturing.
    /// </summary>
    public void EditScopeChannels()
    {
      if (ScopeCapturing == false)
      {
        EditChannelsCW editChannelsCW = new EditChannelsCW();
        SelectedChannel = ChannelDataVMCollection[0];
        editChannelsCW.DataContext = this;
        editChannelsCW.ShowDialog();
      }
    }

    public bool CanEditScopeChannels
    {
      get
      {
        return true;
      }
    }

    public ICommand ReadScopeDataCommand
    {
      get
      {
        if (readScopeDataCommand == null)
        {
          readScopeDataCommand = new RelayCommand(() => ReadScopeData(), () => CanReadScopeData);
        }
        return readScopeDataCommand;
      }
    }

    /// <summary>
    /// An empty name from the file read means nothing was loaded and the chart stays as it is.
    /// Otherwise every series is cleared and list n of the file fills channel n, with lists beyond
    /// the channel count skipped.
    /// </summary>
    public void ReadScopeData()
    {
      string name = "";
      IEnumerable<IEnumerable<IChartDataObject>> chartDataCollection = DriveScope.ReadScopeDataFromFile(out name);
      if (!string.IsNullOrEmpty(name))
      {
        foreach (var channelDataVM in channelDataVMCollection)
        {
          channelDataVM.DataSeries.Clear();
          channelDataVM.Reset();
        }
        int channelNumber = 0;

        foreach (var scopeData in chartDataCollection)
        {
          if (ChannelDataVMCollection.Count > channelNumber)
          {
            // Each stored point needs a non-null Value, since Value.Value is read directly.
            foreach (var data in scopeData)
            {
              ((XyDataSeries<TimeSpan, double>)ChannelDataVMCollection[channelNumber].DataSeries).Append(data.TimeStamp, data.Value.Value);
            }
              
          }
          channelNumber++;
        }
        OnPropertyChanged("ChannelDataVMCollection");
        // After loading, zooms so the whole file is shown.
        ZoomExtents();
      }

    }

    private bool CanReadScopeData
    {
      get
      {
        return !ScopeCapturing;
      }
    }

    public ICommand SaveScopeDataCommand
    {
      get
      {
        if (saveScopeDataCommand == null)
        {
          saveScopeDataCommand = new RelayCommand(() => SaveScopeData(), () => CanSaveScopeData);
        }
        return saveScopeDataCommand;
      }
    }

    /// <summary>
    /// Passes one X list and one Y list per channel, in collection order, for the drive scope to
    /// write.
    /// </summary>
    public void SaveScopeData()
    {
      var xValuesList = new List<System.Collections.IList>();
      var yValuesList = new List<System.Collections.IList>();
      foreach (var channelDataVM in channelDataVMCollection)
      {
        xValuesList.Add(channelDataVM.DataSeries.XValues);
        yValuesList.Add(channelDataVM.DataSeries.YValues);
      }
      
      DriveScope.SaveScopeDataToFile(xValuesList,yValuesList);
    }

    private bool CanSaveScopeData
    {
      get
      {
        return true;
      }
    }

    public ICommand CreateSpecialScopeVariablesFileCommand
    {
      get
      {
        if (createSpecialScopeVariablesFileCommand == null)
        {
          createSpecialScopeVariablesFileCommand = new RelayCommand(() => CreateSpecialScopeVariablesFile(), () => CanCreateSpecialScopeVariablesFile);
        }
        return createSpecialScopeVariablesFileCommand;
      }
    }

    public void CreateSpecialScopeVariablesFile()
    {
      // Only scopes implementing ISpecialScopeVariables can write this file; for any other scope
      // the command does nothing.
      if (DriveScope is ISpecialScopeVariables)
      {
        ((ISpecialScopeVariables)DriveScope).CreateSpecialScopeVariablesFile();
      }
    }

    private bool CanCreateSpecialScopeVariablesFile
    {
      get
      {
        return true;
      }
    }

    public ICommand ReadChannelSetupCommand
    {
      get
      {
        if (readChannelSetupCommand == null)
        {
          readChannelSetupCommand = new RelayCommand(() => ReadChannelSetup(), () => CanReadChannelSetup);
        }
        return readChannelSetupCommand;
      }
    }

    /// <summary>
    /// The dialog works on the drive scope's saved-setup manager. The chosen setup is read only
    /// when the dialog returns true, and the channel binding is refreshed either way.
    /// </summary>
    public void ReadChannelSetup()
    {
      SavedChannelSetupVM channelSetupVM = new SavedChannelSetupVM(DriveScope.SaveScopeDataManager);
      SavedChannelSetupCW savedChannelSetupCW = new SavedChannelSetupCW();
      savedChannelSetupCW.DataContext = channelSetupVM;

      var result = savedChannelSetupCW.ShowDialog();

      if (result.HasValue && result.Value)
      {
        DriveScope.ReadChannelSetupFromFile();
      }
      OnPropertyChanged("ChannelDataVMCollection");
    }

    private bool CanReadChannelSetup
    {
      get
      {
        return !ScopeCapturing;
      }
    }

    public ICommand SaveChannelSetupCommand
    {
      get
      {
        if (saveChannelSetupCommand == null)
        {
          saveChannelSetupCommand = new RelayCommand(() => SaveChannelSetup(), () => CanSaveChannelSetup);
        }
        return saveChannelSetupCommand;
      }
    }

    public void SaveChannelSetup()
    {
      // Suggests a name from the channel count and drive, e.g. "4 Ch. Drive1" for four channels.
      SavedChannelSetupNameCW savedChannelSetupNameCW = new SavedChannelSetupNameCW(ChannelCount + " Ch. " + DriveName);

      var result = savedChannelSetupNameCW.ShowDialog();

      if (result.HasValue && result.Value)
      {
        var setupName = savedChannelSetupNameCW.ChannelSetupName;
        DriveScope.SaveChannelSetupToFile(setupName);
      }
    }

    private bool CanSaveChannelSetup
    {
      get
      {
        return !ScopeCapturing
        ;
      }
    }

    public ICommand SetScopeChannelParameterTagCommand
    {
      get
      {
        if (setScopeChannelParameterTagCommand == null)
        {
          setScopeChannelParameterTagCommand = new RelayCommand(() => SetParameterTag(), () => CanSetParameterTag);
        }
        return setScopeChannelParameterTagCommand;
      }
    }

    /// <summary>
    /// Both texts must parse: channel "3" with tag "1205" calls SetChannel(3, 1205, null), while
    /// any text that fails either parse, such as an empty tag, changes nothing. SelectedChannel
    /// must be non-null, which CanSetParameterTag requires for the command.
    /// </summary>
    public void SetParameterTag()
    {
      UInt32 channelNumber;
      if (UInt32.TryParse(SelectedChannel.ChannelNo, out channelNumber))
      {
        Int64 parameterTag;
        if (Int64.TryParse(NewParameterTag, out parameterTag))
        {
          DriveScope.SetChannel(channelNumber, parameterTag, null);
        }
      }
    }

    public bool CanSetParameterTag
    {
      get
      {
        return (SelectedChannel != null);
      }
    }

    public ICommand StartCaptureCommand
    {
      get
      {
        if (startCaptureCommand == null)
        {
          startCaptureCommand = new RelayCommand(() => StartScope(), () => CanStartScope);
        }
        return startCaptureCommand;
      }
    }

    /// <summary>
    /// After a pause, data is kept and null points mark the break. A fresh start clears all series
    /// and sets startOfCapture so its first block is not gap-checked.
    /// </summary>
    public void StartScope()
    {
      if (isPaused)
      {
        InsertNullAfterPause();
      }
      else
      {
        startOfCapture = true;
        ClearChannelData();
      }

      DriveScope.StartCapture();
      isPaused = false;

      OnPropertyChanged("ScopeCapturing");
      OnPropertyChanged("ScopeNotCapturing");
      OnPropertyChanged("PTPEnabled");

      CommandManager.InvalidateRequerySuggested();
    }

    void ClearChannelData()
    {
      foreach (var channelDataVM in channelDataVMCollection)
      {
        channelDataVM.DataSeries.Clear();
        channelDataVM.Reset();
      }
      OnPropertyChanged("ChannelDataVMCollection");
    }

    private bool CanStartScope
    {
      get
      {
        // Starting requires an idle scope, a connected wizard manager and a trigger mode other
        // than Auto.
        return (ScopeCapturing == false) && wizardManager != null && wizardManager.Connected && (TriggerMode != TriggerModeEnum.Auto);
      }
    }

    public ICommand PauseCaptureCommand
    {
      get
      {
        if (pauseCaptureCommand == null)
        {
          pauseCaptureCommand = new RelayCommand(() => PauseCapture(), () => CanPauseCapture);
        }
        return pauseCaptureCommand;
      }
    }

    /// <summary>
    /// Stops the drive scope like StopCapture but records the pause, so the next StartScope appends
    /// instead of clearing.
    /// </summary>
    public void PauseCapture()
    {
      DriveScope.StopCapture();
      
      isPaused = true;

      OnPropertyChanged("ScopeCapturing");
      OnPropertyChanged("ScopeNotCapturing");
      
    }

    /// <summary>
    /// Calls AddNullData once for each item in each list of ChartDataCollection, with list i mapped
    /// to channel i as in DataCaptured.
    /// </summary>
    private void InsertNullAfterPause()
    {
      Int32 i = 0;
      foreach (var list in DriveScope.ChartDataCollection)
      {
        foreach (var data in list)
        {
          channelDataVMCollection[i].AddNullData();
        }
        i++;
      }
    }

    private bool CanPauseCapture
    {
      get
      {
        return ScopeCapturing;
      }
    }

    public ICommand StopCaptureCommand
    {
      get
      {
        if (stopCaptureCommand == null)
        {
          stopCaptureCommand = new RelayCommand(() => StopCapture(), () => CanStopCapture);
        }
        return stopCaptureCommand;
      }
    }

    /// <summary>
    /// A stop while not capturing only refreshes bindings; otherwise isPaused is cleared so a later
    /// start clears old data.
    /// </summary>
    public void StopCapture()
    {
      if (ScopeCapturing)
      {
        DriveScope.StopCapture();
        isPaused = false;
      }

      OnPropertyChanged("ScopeCapturing");
      OnPropertyChanged("ScopeNotCapturing");
     
    }

    private bool CanStopCapture
    {
      get
      {
        return ScopeCapturing;
      }
    }

    public ICommand ZoomExtentsCommand
    {
      get
      {
        if (zoomExtendsCommand == null)
        {
          zoomExtendsCommand = new RelayCommand<string>(direction => ZoomExtents(direction));
        }
        return zoomExtendsCommand;
      }
    }

    /// <summary>
    /// Direction "All" fits the X axis to all data and each Y axis to its data range or fixed
    /// Max/Min. Any other value only applies SetTimeBaseExtent(false), unless the window was on;
    /// turning it off then runs the "All" path through the setter.
    /// </summary>
    public void ZoomExtents(string direction)
    {
      SetTimeBaseExtent(false);
      if (ShowTimeWindow)
      {
        ShowTimeWindow = false;
      }

      if (direction == "All")
      {
        ((ISciChartController)ViewportManager).AnimateZoomExtentsX(TimeSpan.FromMilliseconds(500));
        foreach (var channelDataVM in ChannelDataVMCollection)
        {
          SciChart.Data.Model.IRange range = channelDataVM.YAxis.DataRange;
          if (channelDataVM.AutoZoom)
          {
            channelDataVM.YAxis.VisibleRange = range;
          }
          else
          {
            channelDataVM.YAxis.VisibleRange.Max = channelDataVM.Max;
            channelDataVM.YAxis.VisibleRange.Min = channelDataVM.Min;
          }
        }
      }

    }

    public ICommand PrintChartCommand
    {
      get
      {
        if (printChartCommand == null)
        {
          printChartCommand = new RelayCommand<object>(chart => PrintChart(chart));
        }
        return printChartCommand;
      }
    }

    /// <summary>
    /// Printing and bitmap export pass the chart element given as the command parameter to the
    /// print service.
    /// </summary>
    public void PrintChart(object visual)
    {
      printService.Print(visual);
    }

    public ICommand ExportChartToBitmapCommand
    {
      get
      {
        if (exportChartToBitmapCommand == null)
        {
          exportChartToBitmapCommand = new RelayCommand<object>(chart => ExportChartToBitmap(chart));
        }
        return exportChartToBitmapCommand;
      }
    }

    public void ExportChartToBitmap(object visual)
    {
      printService.ExportElementToBitmap(visual);
    }

    public ICommand ExportChartToExcelCommand
    {
      get
      {
        if (exportChartToExcelCommand == null)
        {
          exportChartToExcelCommand = new RelayCommand(() => ExportChartToExcel(), () => CanExportChartToExcel);
        }
        return exportChartToExcelCommand;
      }
    }

    /// <summary>
    /// Forces "." as the decimal separator on the current thread while exporting, then restores the
    /// saved clone of the previous culture.
    /// </summary>
    public void ExportChartToExcel()
    {
      var currentCulture = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
      var tmpCulture = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
      tmpCulture.NumberFormat.NumberDecimalSeparator = ".";
      System.Threading.Thread.CurrentThread.CurrentCulture = tmpCulture;
      Dictionary<string, List<IChartDataObject>> dataDictionary = new Dictionary<string, List<IChartDataObject>>();
      
      foreach (var channelDataVM in ChannelDataVMCollection)
      {
        // Points are built from X values with null values, then filled by position from Y values,
        // so both lists must be the same length.
        List<IChartDataObject> data = new List<IChartDataObject>();
        foreach (var timestamp in ((IXyDataSeries<TimeSpan,double>)channelDataVM.DataSeries).XValues)
        {
          data.Add(new TmpCharData(timestamp, null));
        }
        var i = 0;
        foreach (var value in ((IXyDataSeries<TimeSpan,double>)channelDataVM.DataSeries).YValues)
        {
          data[i].Value = (float)value;
          i++;
        }

        // A duplicate name gets the channel number appended, e.g. a second "Drive1:Speed (rpm)" on
        // channel 3 becomes "Drive1:Speed (rpm)3".
        var signalName = DriveName + ":" + channelDataVM.Name + (!string.IsNullOrEmpty(channelDataVM.Units) ? " (" + channelDataVM.Units + ")" : string.Empty);
        if (dataDictionary.ContainsKey(signalName))
        {
          signalName += channelDataVM.ChannelNo;
        }
        dataDictionary.Add(signalName, data);
      }

      printService.ExportToExcel(dataDictionary);
      System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
    }

    private bool CanExportChartToExcel
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Carries time and value pairs to the spreadsheet export.
    /// </summary>
    internal class TmpCharData : IChartDataObject
    {
      public TimeSpan TimeStamp { get; set; }
      public float? Value { get; set; }

      public TmpCharData(TimeSpan timeStamp, float? value)
      {
        TimeStamp = timeStamp;
        Value = value;
      }
    }

    /// <summary>
    /// Raises OnDisposed first, then detaches from the wizard manager, disposes the channels,
    /// detaches scope and axis handlers and disposes the scope, which must implement IDisposable
    /// for the cast.
    /// </summary>
    public override void Dispose()
    {
      if (OnDisposed != null)
      {
        OnDisposed(this, new System.EventArgs());
      }
      wizardManager.OnBeforeApplicationlogout -= WizardManager_OnBeforeApplicationlogout;
      wizardManager.OnAfterApplicationLogin -= WizardManager_OnAfterApplicationLogin;
      foreach (var channelDataVM in ChannelDataVMCollection)
      {
        channelDataVM.Dispose();
      }

      DriveScope.ScopeChannelsChanged -= DriveScope_ScopeChannelsChanged;
      DriveScope.ScopeCaptureStarted -= DriveScope_ScopeCaptureStarted;
      DriveScope.DataCaptured -= DriveScope_DataCaptured;
      XAxis.VisibleRangeChanged -= XAxis_VisibleRangeChanged;
      ((IDisposable)DriveScope).Dispose();
      
      base.Dispose();
    }

    /// <summary>
    /// returns true if the IpAddress matches
    /// </summary>
    public bool Equals(DriveScopeVM x, DriveScopeVM y)
    {
      // Both arguments are dereferenced, so neither may be null.
      return x.DriveScope.ParentDriveIpAddress == y.DriveScope.ParentDriveIpAddress;
    }

    public int GetHashCode(DriveScopeVM obj)
    {
      return obj.GetHashCode();
    }

    /// <summary>
    /// Builds an XPath string literal for any text. "abc" gives 'abc', text with only single quotes
    /// is wrapped in double quotes, and text with both kinds is split with concat, e.g. a'b"c gives
    /// concat('a',"'",'b"c').
    /// </summary>
    private static string ToXPathLiteral(string value)
    {
      if (!value.Contains("'"))
        return "'" + value + "'";
      if (!value.Contains("\""))
        return "\"" + value + "\"";
      return "concat('" + value.Replace("'", "',\"'\",'") + "')";
    }



    #region Public Properties

    /// <summary>
    /// True in Auto mode, which CanStartScope rejects.
    /// </summary>
    public bool AutoModeNotSupportedMessage { get { return TriggerMode == TriggerModeEnum.Auto; } }

    public uint ChannelCount
    {
      get
      {
        return DriveScope.ChannelCount;
      }
      set
      {
        DriveScope.ChannelCount = value;
        OnPropertyChanged("SampleRateInMilliSeconds");
        OnPropertyChanged("ChannelDataVMCollection");
        OnPropertyChanged("ChannelCount");
      }
    }

    public ObservableCollection<ChannelDataVM> ChannelDataVMCollection
    {
      get
      {
        return channelDataVMCollection;
      }
    }

    /// <summary>
    /// Returns a new list of 1 to 7 on every read.
    /// </summary>
    public List<uint> ChannelNumbers
    {
      get
      {
        return new List<UInt32>() { 1, 2, 3, 4, 5, 6, 7 };
      }
    }


    public string ChartTitle
    {
      get { return chartTitle; }
      set { chartTitle = value; OnPropertyChanged("ChartTitle"); }
    }

    public string DriveName
    {
      get
      {
        return DriveScope.ParentDriveName;
      }
    }

    public IDriveScope4 DriveScope { get; set; }

    /// <summary>
    /// Without a search string, returns the children of the menu document's second child node. With
    /// one, returns each parameter element whose name, lowercased for A–Z and ÆØÅ, contains the
    /// lowercased text, or whose pno contains it; e.g. "SPE" matches "Speed".
    /// </summary>
    public XmlNodeList DriveMenus
    {
      get
      {
        if (driveMenuXmlDocument == null)
        {
          driveMenuXmlDocument = DriveScope.DriveMenus;
        }

        if (!string.IsNullOrEmpty(ParameterSearchString))
        {
          var searchLiteral = ToXPathLiteral(ParameterSearchString.ToLowerInvariant());
          var result = driveMenuXmlDocument.SelectNodes("//parameter[contains(translate(@name,'ABCDEFGHIJKLMNOPQRSTUVWXYZÆØÅ','abcdefghijklmnopqrstuvwxyzæøå')," + searchLiteral +
                                                        ") or contains(@pno," + searchLiteral + ")]");

          return result;
        }
        else
          return driveMenuXmlDocument.ChildNodes[1].ChildNodes;
      }
    }

    public bool IsRubberBandZoom
    {
      get { return isRubberBandZoom; }
      set
      {
        isRubberBandZoom = value;
        OnPropertyChanged("IsRubberBandZoom");
        OnPropertyChanged("IsMouseWheelZoom");
      }
    }

    public string NewParameterTag
    {
      get { return newParameterTag; }
      set
      {
        newParameterTag = value;
        OnPropertyChanged("NewParameterTag");
      }
    }

    public string ParameterSearchString
    {
      get { return parameterSearchString; }
      set
      {
        parameterSearchString = value;

        // trigger the property change to only be actioned after a short delay (set above).
        // clears event trigger first and then start it again before every time to let a new delay interval between events
        // this means the last time it is entered there will be a delay until property changed is triggered
        parameterSearchDelay.Stop();
        parameterSearchDelay.Start();

        OnPropertyChanged("ParameterSearchString");
      }
    }

    /// <summary>
    /// Stops the timer so each burst of typing gives a single DriveMenus refresh.
    /// </summary>
    private void ParameterSearchDelay_Tick(object sender, EventArgs e)
    {
      parameterSearchDelay.Stop();
      OnPropertyChanged("DriveMenus");
    }

    public bool PTPEnabled
    {
      get
      {
        return DriveScope.IsPTPLocked;
      }
    }

    /// <summary>
    /// Built once, on first read, holding the values 1 to 30.
    /// </summary>
    public List<uint> SamplingNumberList
    {
      get
      {
        if (samplingNumberList == null)
        {
          samplingNumberList = new List<uint>();
          for (int i = 1; i < 31; i++)
          {
            samplingNumberList.Add((uint)i);
          }
        }

        return samplingNumberList;
      }
    }

    /// <summary>
    /// These getters fall back to fixed defaults when DriveScope is null, but the setters write to
    /// it directly.
    /// </summary>
    public uint SampleNumber
    {
      get
      {
        return (DriveScope != null) ? DriveScope.SampleNumber : 1;
      }
      set
      {
        DriveScope.SampleNumber = value;
        OnPropertyChanged("SampleNumber");
        OnPropertyChanged("SampleRateInMilliSeconds");
      }
    }

    public uint SamplingNumber
    {
      get
      {
        return (DriveScope != null) ? DriveScope.SamplingNumber : 1;
      }
      set
      {
        DriveScope.SamplingNumber = value;
        OnPropertyChanged("SamplingNumber");
        OnPropertyChanged("SampleRateInMilliSeconds");
      }
    }

    public String SampleRateInMilliSeconds
    {
      get
      {
        return (DriveScope != null) ? DriveScope.SampleRateInMilliSeconds : "?";
      }
    }

    public bool ScopeCapturing
    {
      get
      {
        return (DriveScope != null) ? DriveScope.ScopeCapturing : false;
      }
    }

    public bool ScopeNotCapturing
    {
      get
      {
        return !ScopeCapturing;
      }
    }

    public ChannelDataVM SelectedChannel
    {
      get
      {
        return selectedChannel;
      }
      set
      {
        selectedChannel = value;
        // Loads the selected channel's tag into the edit box, or "0" when the selection is
        // cleared.
        NewParameterTag = selectedChannel != null ? selectedChannel.ParameterTag.ToString() : "0";
        OnPropertyChanged("SelectedChannel");
        OnPropertyChanged("ShowDriveParameterSearch");
      }
    }

    public string SelectedParameterTag
    {
      get
      {
        return selectedParameterTag;
      }
      set
      {
        selectedParameterTag = value;
        // Picking a parameter from the search copies its tag into NewParameterTag for
        // SetParameterTag.
        NewParameterTag = value;
        OnPropertyChanged("SelectedParameterTag");
      }
    }

    public bool ShowDriveParameterSearch { get { return SelectedChannel != null; } }

    public bool ShowTriggerSettings
    {
      get
      {
        return TriggerMode == TriggerModeEnum.Triggered;
      }
    }
    public bool ShowTimeTickSettings
    {
      get
      {
        // True in the four listed modes; Manual and any other mode hide the time tick settings.
        return (TriggerMode == TriggerModeEnum.Triggered || TriggerMode == TriggerModeEnum.Single || TriggerMode == TriggerModeEnum.Normal || TriggerMode == TriggerModeEnum.Auto);
      }
    }
    public bool ShowCrossHairs
    {
      get
      {
        return showCrossHairs;
      }
      set
      {
        showCrossHairs = value;
        OnPropertyChanged("ShowCrossHairs");
      }
    }

    public bool ShowOffset
    {
      get
      {
        return (TriggerMode == TriggerModeEnum.Triggered || TriggerMode == TriggerModeEnum.Single || TriggerMode == TriggerModeEnum.Normal);
      }
    }

    public bool ShowScrollingMode
    {
      get
      {
        return DriveScope.ShowScrollingMode;
      }
    }

    /// <summary>
    /// Turning the window off zooms to all data; turning it on pins the X range to the last
    /// TimeWindowSecs seconds.
    /// </summary>
    public bool ShowTimeWindow
    {
      get
      {
        return showTimeWindow;
      }
      set
      {
        showTimeWindow = value;
        if (showTimeWindow == false)
        {
          ZoomExtents("All");
        }
        else
        {
          SetTimeBaseExtent(ShowTimeWindow);
        }

        OnPropertyChanged("ShowTimeWindow");
      }

    }

    public bool ShowStartStopButtons
    {
      get
      {
        return true;
      }
    }

    public Double TimeWindowSecs
    {
      get
      {
        return timeWindowSecs;
      }
      set
      {
        // Re-applies the X range only while the window is shown; otherwise the value is just
        // stored for later.
        timeWindowSecs = value;
        if (ShowTimeWindow)
        {
          SetTimeBaseExtent(ShowTimeWindow);
        }

        OnPropertyChanged("TimeWindowSecs");
      }
    }

    public TimeTickEnum TimeTick
    {
      get
      {
        return (DriveScope != null) ? DriveScope.TimeTick : TimeTickEnum.ms_5;
      }
      set
      {
        DriveScope.TimeTick = value;
        OnPropertyChanged("TimeTick");
        OnPropertyChanged("SampleRateInMilliSeconds");
      }
    }

    public TriggerDirectionEnum TriggerDirection
    {
      get
      {
        return (DriveScope != null) ? DriveScope.TriggerDirection : TriggerDirectionEnum.Negativ;
      }
      set
      {
        DriveScope.TriggerDirection = value;
        OnPropertyChanged("TriggerDirection");
      }
    }

    public float TriggerLevel
    {
      get
      {
        return (DriveScope != null) ? DriveScope.TriggerLevel : 0;
      }
      set
      {
        DriveScope.TriggerLevel = value;
        OnPropertyChanged("TriggerLevel");
      }
    }

    public uint TriggerOffset
    {
      get
      {
        return (DriveScope != null) ? DriveScope.TriggerOffset : 0;
      }
      set
      {
        DriveScope.TriggerOffset = value;
        OnPropertyChanged("TriggerOffset");
      }
    }

    public TriggerModeEnum TriggerMode
    {
      get
      {
        return (DriveScope != null) ? DriveScope.TriggerMode : TriggerModeEnum.Manual;
      }
      set
      {
        // Notifies every binding whose value depends on the mode, including the sample rate and
        // time tick.
        DriveScope.TriggerMode = value;
        OnPropertyChanged("SampleRateInMilliSeconds");
        OnPropertyChanged("ShowTriggerSettings");
        OnPropertyChanged("ShowOffset");
        OnPropertyChanged("ShowTimeTickSettings");
        OnPropertyChanged("TimeTick");
        OnPropertyChanged("TriggerMode");
      }
    }

    public UInt32 TriggerSource
    {
      get
      {
        return (DriveScope != null) ? DriveScope.TriggerSource : 1;
      }
      set
      {
        DriveScope.TriggerSource = value;
        OnPropertyChanged("TriggerSource");
      }
    }

    public List<uint> TriggerSourceNumbers
    {
      get
      {
        return (DriveScope != null) ? DriveScope.TriggerSourceNumbers : null;
      }
    }

    public Boolean UseFastSampleRate
    {
      get
      {
        return DriveScope.UseFastSampleRate;
      }
      set
      {
        DriveScope.UseFastSampleRate = value;
        OnPropertyChanged("UseFastSampleRate");
        OnPropertyChanged("SampleRateInMilliSeconds");
      }
    }

    public IViewportManager ViewportManager
    {
      get { return _viewportManager; }
    }

    public bool WebServerEnabled
    {
      get
      {
        return (DriveScope != null) ? DriveScope.WebServerEnabled : false;
      }
    }

    public TimeSpanAxis XAxis
    {
      get
      {
        return xAxis;
      }
    }

    /// <summary>
    /// Channel methods go through this property, so after a replacement they add and remove axes on
    /// the new collection.
    /// </summary>
    public ThreadSafeAxisCollection YAxes
    {
      get { return yAxes; }
      set
      {
        yAxes = value;
        OnPropertyChanged("YAxes");
      }
    }


    #endregion

  }
}
