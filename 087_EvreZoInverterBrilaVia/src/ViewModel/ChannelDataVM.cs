/*
 * Adapts one oscilloscope channel from a drive into a SciChart line series with its own Y axis,
 * and keeps the channel settings and the axis in step. The constructor builds the axis through
 * SetAxis, which runs again each time the channel raises ChannelChanged. Setters for color, width,
 * range, name and tag write straight to the channel and raise PropertyChanged, and commands bound
 * to the UI call them. AddSeriesData appends samples and moves each new time base along the X axis
 * so that it follows the points already drawn; AddNullData inserts NaN gaps. Reset clears the time
 * base state, and Dispose empties the series and detaches the handlers.
 */
using EvreZo.Common.Scope;
using Seldelio.Common.Command;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Events;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class ChannelDataVM : LineRenderableSeriesViewModel, INotifyPropertyChanged, IDisposable
    {
        private RelayCommand increaseLineWidthCommand;
        private RelayCommand decreaseLineWidthCommand;
        private RelayCommand showChannelLineWidthAdornerCommand;
        private RelayCommand showChannelMinMaxAdornerCommand;
        private RelayCommand<string> quickSetMinMaxCommand;
        private IScopeChannel2 channel;
        /// <summary>
        /// Captured once in the constructor and used in the axis title; DriveName instead reads the
        /// channel each time it is called.
        /// </summary>
        private String driveName;
        private bool updating = false;
        private bool lineWidthAdornerIsVisible = false;
        private bool channelMinMaxAdornerIsVisible = false;
        private bool scopeCapturing = false;
        private int decimalPlaces = 4;
        /// <summary>
        /// Starts at 1, is raised once for each time base restart that AddSeriesData detects, and
        /// goes back to 1 in Reset.
        /// </summary>
        private int bufferCounter = 1;
        /// <summary>
        /// Offset added to every drive time stamp so that a restarted drive clock continues after
        /// the last chart point rather than drawing over earlier data.
        /// </summary>
        private TimeSpan bufferTimeBaseAdder = new TimeSpan(0, 0, 0, 0);
        /// <summary>
        /// Latched true by AddSeriesData when a caller marks a value as first, and cleared once the
        /// next time base restart is handled.
        /// </summary>
        private bool firstValue = false;

        public bool AutoZoom
        {
            get
            {
                return channel.AutoScale;
            }

            set
            {
                channel.AutoScale = value;
                OnPropertyChanged("AutoZoom");
            }
        }

        public String ChannelNo
        {
            get
            {
                return channel.ChannelNo.ToString();
            }
        }

        public bool ChannelMinMaxAdornerIsVisible
        {
            get
            {
                return channelMinMaxAdornerIsVisible;
            }

            set
            {
                channelMinMaxAdornerIsVisible = value;
                OnPropertyChanged("ChannelMinMaxAdornerIsVisible");
            }
        }

        public Color Color
        {
            get
            {
                return channel.Color;
            }

            set
            {
                channel.Color = value;
                OnPropertyChanged("Color");
            }
        }

        public Brush ColorBrush
        {
            get
            {
                return new SolidColorBrush(Color);
            }
        }

        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }

            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        public ICommand DecreaseLineWidthCommand
        {
            get
            {
                if (decreaseLineWidthCommand == null)
                {
                    decreaseLineWidthCommand = new RelayCommand(() => DecreaseLineWidth(), () => CanDecreaseLineWidth);
                }

                return decreaseLineWidthCommand;
            }
        }

        public String DriveName
        {
            get
            {
                // The constructor only accepts an IScopeChannel3, so this cast holds for the
                // channel stored there.
                return ((IScopeChannel3)channel).ParentDriveName;
            }
        }

        /// <summary>
        /// Gets or sets the last time stamp that was received from the drive.
        /// </summary>
        public TimeSpan LastTimeStampDrive
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the last time stamp that was written to the chart.
        /// </summary>
        public TimeSpan LastTimeStampChart
        {
            get;
            set;
        }

        public uint LineWidth
        {
            get
            {
                return channel.LineWidth;
            }

            set
            {
                channel.LineWidth = value;
                OnPropertyChanged("LineWidth");
            }
        }

        public bool LineWidthAdornerIsVisible
        {
            get
            {
                return lineWidthAdornerIsVisible;
            }

            set
            {
                lineWidthAdornerIsVisible = value;
                OnPropertyChanged("LineWidthAdornerIsVisible");
            }
        }

        public double Min
        {
            get
            {
                return channel.Min;
            }

            set
            {
                channel.Min = value;
                OnPropertyChanged("Min");
            }
        }

        public double Max
        {
            get
            {
                return channel.Max;
            }

            set
            {
                channel.Max = value;
                OnPropertyChanged("Max");
            }
        }

        public String Name
        {
            get
            {
                return channel.Name;
            }

            set
            {
                channel.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public uint ParameterTag
        {
            get
            {
                return channel.ParameterTag;
            }

            set
            {
                channel.ParameterTag = value;
                OnPropertyChanged("ParameterTag");
            }
        }

        public uint ScopeId
        {
            get;
            set;
        }

        public bool ScopeCapturing
        {
            get
            {
                return scopeCapturing;
            }

            set
            {
                // No PropertyChanged is raised here, so bindings do not see changes to this flag.
                scopeCapturing = value;
            }
        }

        /// <summary>
        /// The series stroke is backed by the channel color; writing null keeps the current color
        /// and still raises PropertyChanged.
        /// </summary>
        public Color? Stroke
        {
            get
            {
                return channel.Color;
            }

            set
            {
                channel.Color = value.HasValue ? value.Value : channel.Color;
                OnPropertyChanged("Stroke");
            }
        }

        public String ToolTip
        {
            get
            {
                return "Line Width " + LineWidth.ToString() + ". Click to change channel color and line width";
            }
        }

        public String Units
        {
            get
            {
                return channel.Units;
            }
        }

        public NumericAxis YAxis
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelDataVM" /> class.
        /// </summary>
        /// <param name="scopeId">The scope id.</param>
        /// <param name="channel">The channel.</param>
        public ChannelDataVM(UInt32 scopeId, IScopeChannel3 channel)
        {
            // ScopeId and channel must be set before SetAxis, which builds the axis Id and title
            // from them.
            ScopeId = scopeId;
            this.channel = channel;
            driveName = channel.ParentDriveName;
            this.channel.ChannelChanged += Channel_ChannelChanged;
            LastTimeStampDrive = TimeSpan.Zero;
            LastTimeStampChart = TimeSpan.Zero;
            // YAxis has to exist before SetAxis, which configures it and subscribes to its
            // VisibleRangeChanged.
            YAxis = new NumericAxis();
            SetAxis();
            this.PropertyChanged += this.ChannelDataVM_PropertyChanged;
            // Gaps leaves a break at NaN values, so the NaN points from AddNullData break the
            // line.
            this.DrawNaNAs = LineDrawMode.Gaps;
        }

        public void DecreaseLineWidth()
        {
            // LineWidth is unsigned; the command allows this only while CanDecreaseLineWidth is
            // true, so a width of 0 is never decremented through the command.
            LineWidth -= 1;
            // ToolTip is computed from LineWidth, so it has to be refreshed by hand.
            OnPropertyChanged("ToolTip");
        }

        public bool CanDecreaseLineWidth
        {
            get
            {
                return LineWidth != 0;
            }
        }

        public ICommand IncreaseLineWidthCommand
        {
            get
            {
                if (increaseLineWidthCommand == null)
                {
                    increaseLineWidthCommand = new RelayCommand(() => IncreaseLineWidth(), () => CanIncreaseLineWidth);
                }

                return increaseLineWidthCommand;
            }
        }

        public void IncreaseLineWidth()
        {
            LineWidth += 1;
            OnPropertyChanged("ToolTip");
        }

        public bool CanIncreaseLineWidth
        {
            get
            {
                // Together with the zero check this keeps widths changed through the commands
                // between 0 and 10.
                return LineWidth < 10;
            }
        }

        public ICommand QuickSetMinMaxCommand
        {
            get
            {
                if (quickSetMinMaxCommand == null)
                {
                    quickSetMinMaxCommand = new RelayCommand<String>((minMaxString) => QuickSetMinMax(minMaxString));
                }

                return quickSetMinMaxCommand;
            }
        }

        /// <summary>
        /// Expects "min:max", for example "-5:5"; both parts are parsed before anything is written,
        /// so a bad number or a missing part is caught and leaves Min and Max as they were.
        /// </summary>
        public void QuickSetMinMax(String minMaxString)
        {
            String[] values = minMaxString.Split(':');

            try
            {
                double newMin = double.Parse(values[0]);
                double newMax = double.Parse(values[1]);

                // Writing order keeps the range from turning inside out part way through. With the
                // current range 0..10, "20:30" sets Max to 30 first (giving 0..30) and then Min to
                // 20; with "-5:5" Min becomes -5 first (giving -5..10) and then Max becomes 5.
                if (newMin > this.Max)
                {
                    this.Max = newMax;
                    this.Min = newMin;
                }
                else
                {
                    this.Min = newMin;
                    this.Max = newMax;
                }
            }
            catch
            {
            }
        }

        public bool CanQuickSetMinMax
        {
            get
            {
                return true;
            }
        }

        public ICommand ShowChannelLineWidthAdornerCommand
        {
            get
            {
                if (showChannelLineWidthAdornerCommand == null)
                {
                    showChannelLineWidthAdornerCommand = new RelayCommand(() => ShowChannelLineWidthAdorner(), () => CanShowChannelLineWidthAdorner);
                }

                return showChannelLineWidthAdornerCommand;
            }
        }

        public void ShowChannelLineWidthAdorner()
        {
            // Each call toggles the adorner, so the same command both shows it and hides it.
            LineWidthAdornerIsVisible = !LineWidthAdornerIsVisible;
        }

        public bool CanShowChannelLineWidthAdorner
        {
            get
            {
                return true;
            }
        }

        public ICommand ShowChannelMinMaxAdornerCommand
        {
            get
            {
                if (showChannelMinMaxAdornerCommand == null)
                {
                    showChannelMinMaxAdornerCommand = new RelayCommand(() => ShowChannelMinMaxAdorner(), () => CanShowChannelMinMaxAdorner);
                }

                return showChannelMinMaxAdornerCommand;
            }
        }

        public void ShowChannelMinMaxAdorner()
        {
            ChannelMinMaxAdornerIsVisible = !ChannelMinMaxAdornerIsVisible;
        }

        public bool CanShowChannelMinMaxAdorner
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// SetAxis writes back to the channel through Stroke, so the handler is detached first; if
        /// that write raises ChannelChanged, it cannot start SetAxis again while the first call is
        /// still running.
        /// </summary>
        private void Channel_ChannelChanged(object sender, EventArgs e)
        {
            this.channel.ChannelChanged -= Channel_ChannelChanged;
            SetAxis();
            this.channel.ChannelChanged += Channel_ChannelChanged;
        }

        private void ChannelDataVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsVisible comes from the base series view model; hiding the series also collapses
            // its axis, so no empty axis is left on the chart.
            if (e.PropertyName == "IsVisible")
            {
                YAxis.Visibility = this.IsVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void YAxis_VisibleRangeChanged(object sender, VisibleRangeChangedEventArgs e)
        {
            if (!updating)
            {
                updating = true;
                updating = false;
            }
        }

        private void SetMinMax(IRange visibleRange)
        {
            if (visibleRange != null)
            {
                Min = (double)visibleRange.Min;
                Max = (double)visibleRange.Max;
            }
        }

        private void SetAxis()
        {
            // A 1 by 1 cross in the channel color marks each sample point.
            CrossPointMarker xPointMarker = new CrossPointMarker()
            {
                Width = 1,
                Height = 1,
                Stroke = channel.Color,
                StrokeThickness = 1,
            };

            this.PointMarker = xPointMarker;

            // Detached while the axis is reconfigured so that range changes made here do not reach
            // the handler; it is attached again as the last step.
            YAxis.VisibleRangeChanged -= YAxis_VisibleRangeChanged;

            Stroke = channel.Color;
            this.StrokeThickness = (int)channel.LineWidth;

            // For example, scope 2 and channel index 3 give "2.3"; the series takes the same id so
            // that it plots against this axis.
            YAxis.Id = ScopeId.ToString() + "." + channel.Index.ToString();
            this.YAxisId = YAxis.Id;
            // The tag is padded to four digits, so a tag of 42 shows as "0042".
            YAxis.AxisTitle = driveName + " : " + channel.ParameterTag.ToString("0000") + " " + channel.Name;
            YAxis.BorderBrush = ColorBrush;

            if (channel.AutoScale)
            {
                // With auto scale the chart fits the range to the data; otherwise the stored Min
                // and Max fix the range, and an empty range is created first if the axis has none
                // yet.
                YAxis.AutoRange = AutoRange.Always;
            }
            else
            {
                YAxis.AutoRange = AutoRange.Never;

                if (YAxis.VisibleRange == null)
                {
                    YAxis.VisibleRange = new DoubleRange();
                }

                YAxis.VisibleRange.SetMinMax(Min, Max);
            }

            if (!String.IsNullOrEmpty(channel.Units))
            {
                YAxis.AxisTitle = YAxis.AxisTitle + " (" + channel.Units + ")";
            }

            YAxis.StrokeThickness = 1;
            YAxis.BorderBrush = new SolidColorBrush(channel.Color);
            YAxis.BorderThickness = new Thickness(4, 3, 2, 3);
            YAxis.AxisAlignment = AxisAlignment.Left;
            YAxis.Margin = new Thickness(0, 0, 1, 0);
            YAxis.CursorTextFormatting = "0.#######" + " '" + Units + "'";
            YAxis.TextFormatting = "0.#######";
            // Every property backed by the channel is announced again, because any of them may
            // have changed along with the channel.
            OnPropertyChanged("AutoZoom");
            OnPropertyChanged("ChannelNo");
            OnPropertyChanged("Max");
            OnPropertyChanged("Min");
            OnPropertyChanged("ParameterTag");
            OnPropertyChanged("Name");
            OnPropertyChanged("Units");
            OnPropertyChanged("YAxis");
            OnPropertyChanged("Color");
            OnPropertyChanged("ColorBrush");
            OnPropertyChanged("LineWidth");
            YAxis.VisibleRangeChanged += YAxis_VisibleRangeChanged;
        }

        /// <summary>
        /// Only the time base state is cleared; points already in DataSeries stay.
        /// </summary>
        internal void Reset()
        {
            this.bufferCounter = 1;
            this.bufferTimeBaseAdder = TimeSpan.Zero;
            this.LastTimeStampDrive = TimeSpan.Zero;
            this.LastTimeStampChart = TimeSpan.Zero;
        }

        /// <summary>
        /// prefixWithNull puts a NaN gap before this point, and firstValue arms detection of a time
        /// base restart for the values that follow.
        /// </summary>
        public void AddSeriesData(IChartDataObject chartData, bool prefixWithNull, bool firstValue)
        {
            if (firstValue)
            {
                this.firstValue = true;
            }

            // If the time base has reset...
            if (this.firstValue && this.LastTimeStampDrive > chartData.TimeStamp)
            {
                this.bufferTimeBaseAdder = this.LastTimeStampChart;
                this.bufferCounter++;
                this.firstValue = false;
            }

            if (prefixWithNull)
            {
                this.AddNullData();
            }

            // DataSeries must be an XyDataSeries of TimeSpan and double, or the cast throws
            // InvalidCastException.
            TimeSpan currentTime = chartData.TimeStamp + bufferTimeBaseAdder;
            ((XyDataSeries<TimeSpan, double>)this.DataSeries).Append(currentTime, (double)chartData.Value.Value);
            // The chart time is kept as the base for the next restart, and the raw drive time is
            // kept for the next restart check.
            this.LastTimeStampChart = currentTime;
            this.LastTimeStampDrive = chartData.TimeStamp;
        }

        internal void AddNullData()
        {
            // With an empty series nothing is added, because there is no earlier point to break
            // away from.
            int numberOfItems = this.DataSeries.XValues.Count;

            if (numberOfItems > 0)
            {
                TimeSpan start = (TimeSpan)this.DataSeries.XValues[numberOfItems - 1];
                // The NaN sits one tick (100 ns) after the last point, so it lands between that
                // point and the next one without taking over an existing X value.
                start = start.Add(new TimeSpan(1));
                ((XyDataSeries<TimeSpan, double>)this.DataSeries).Append(start, Double.NaN);
            }
        }

        /// <summary>
        /// Clean-Up after client requests it.
        /// </summary>
        public void Dispose()
        {
            if (this.DataSeries != null)
            {
                // The FIFO limit is set to zero before the series is cleared, and then each
                // handler attached by this object is removed so that neither the channel nor the
                // axis still points to it.
                this.DataSeries.FifoCapacity = 0;
                this.DataSeries.Clear();
            }

            this.channel.ChannelChanged -= Channel_ChannelChanged;
            YAxis.VisibleRangeChanged -= YAxis_VisibleRangeChanged;
            this.PropertyChanged -= this.ChannelDataVM_PropertyChanged;
        }
    }
}
