/*
 * Computes per-signal statistics over a time range and shows them in a sortable list dialog.
 * SH.ComputeStats walks the enabled trace signals under a progress callback. For each one,
 * ComputeStatsForSignal reads the samples in range, feeds values and sample spacings into two
 * OnlineStats accumulators, and adds median and integral, returning a TraceSignalStats of named
 * SingleStat values. StatisticsDialog turns that list into one row per signal, with columns taken
 * from the first signal's stat names. It sorts by the clicked column through ItemComparer and
 * copies selected rows to the clipboard on Ctrl+C.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.FPlot;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Trace
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_statistics.htm")]
    class StatisticsDialog : Form
    {
        public StatisticsDialog(Interval timeRange_us, IEnumerable<TraceSignalStats> signalStats)
        {
            InitializeComponent();
            // Column 1 holds the running index, so rows start in input order.
            m_sortColumn = 1;

            // The title gets the range start, end and length appended, each formatted as LTIME
            // with a tick distance of 1.0.
            this.Text = this.Text + "  "
                + Configuration.Appearance.CnfH.LTimeToStr(timeRange_us.Min, 1.0) + " - "
                + Configuration.Appearance.CnfH.LTimeToStr(timeRange_us.Max, 1.0)
                + " (Δ " + Configuration.Appearance.CnfH.LTimeToStr(timeRange_us.Length, 1.0) + ")";

            // With no signals the list gets neither columns nor rows.
            if (Fun.IsEmpty(signalStats))
                return;

            m_lv.BeginUpdate();
            var first = Fun.First(signalStats);
            m_lv.Columns.Add(Strings.Stat_Signal, -1, HorizontalAlignment.Left);
            m_lv.Columns.Add(Strings.Stat_Index, -1, HorizontalAlignment.Left);
            // Column headers come from the first signal only, so every entry must list the same
            // stats in the same order; ComputeStatsForSignal always adds them in one fixed order.
            foreach (var stat in first.stats)
            {
                m_lv.Columns.Add(stat.stName, -1, HorizontalAlignment.Right);
            }

            int i = 0;
            // The index records the input position, so sorting by column 1 restores the original
            // order after other sorts.
            foreach (var s in signalStats)
            {
                m_lv.Items.Add(ListViewItemFromStats(s, i));
                ++i;
            }
            m_lv.ListViewItemSorter = new ItemComparer(m_sortColumn, m_lv.Sorting);
            // Sorting runs once, after all rows are added, while updates are suspended.
            m_lv.Sort();
            m_lv.EndUpdate();
        }

        static ListViewItem ListViewItemFromStats(TraceSignalStats signal, int idx)
        {
            // We need to build one string array here because the main ListViewItem constructor
            // takes the first string as main text, not as subItem.
            var textFields = new string[2 + Fun.Count(signal.stats)];
            textFields[0] = signal.stSignalName;
            textFields[1] = idx.ToString();
            int i = 2;
            foreach (var stat in signal.stats)
            {
                // Invariant formatting matches the invariant parsing in ItemComparer, so numeric
                // sorting works in any UI culture.
                textFields[i] = stat.dValue.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
                ++i;
            }
            return new ListViewItem(textFields);
        }

        void m_lv_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A newly clicked column starts ascending; clicking the same column again flips the
            // order.
            if (e.Column != m_sortColumn)
            {
                m_sortColumn = e.Column;
                m_lv.Sorting = SortOrder.Ascending;
            }
            else
            {
                m_lv.Sorting = m_lv.Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }

            // A new comparer is needed because ItemComparer fixes column and order at
            // construction.
            m_lv.ListViewItemSorter = new ItemComparer(m_sortColumn, m_lv.Sorting);
            m_lv.Sort();
        }

        void m_lv_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.C)
            {
                CopySelectionToClipboard();
            }
        }

        void CopySelectionToClipboard()
        {
            var stb = new System.Text.StringBuilder();
            foreach (ListViewItem item in Fun.Cast<ListViewItem>(m_lv.SelectedItems))
            {
                stb.Append(item.Text);
                // SubItems[0] repeats the item text, so it is skipped. Each row becomes
                // tab-separated fields ending in CRLF.
                foreach (var subItem in Fun.DropN(1, Fun.Cast<ListViewItem.ListViewSubItem>(item.SubItems)))
                {
                    stb.AppendFormat("\t{0}", subItem.Text);
                }
                stb.Append("\r\n");
            }
            // With nothing selected the clipboard is left untouched.
            if (stb.Length == 0)
                return;
            Clipboard.SetText(stb.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(StatisticsDialog));
            this.m_btClose = new Button();
            this.m_lv = new ListView();
            this.SuspendLayout();
            // 
            // m_btClose
            // 
            resources.ApplyResources(this.m_btClose, "m_btClose");
            this.m_btClose.DialogResult = DialogResult.Cancel;
            this.m_btClose.Name = "m_btClose";
            this.m_btClose.UseVisualStyleBackColor = true;
            // 
            // m_lv
            // 
            this.m_lv.AllowColumnReorder = true;
            resources.ApplyResources(this.m_lv, "m_lv");
            this.m_lv.FullRowSelect = true;
            this.m_lv.GridLines = true;
            this.m_lv.HideSelection = false;
            this.m_lv.Name = "m_lv";
            this.m_lv.ShowGroups = false;
            this.m_lv.Sorting = SortOrder.Ascending;
            this.m_lv.UseCompatibleStateImageBehavior = false;
            this.m_lv.View = View.Details;
            this.m_lv.ColumnClick += new ColumnClickEventHandler(this.m_lv_ColumnClick);
            this.m_lv.KeyUp += new KeyEventHandler(this.m_lv_KeyUp);
            // 
            // StatisticsDialog
            // 
            this.AcceptButton = this.m_btClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_btClose;
            this.Controls.Add(this.m_lv);
            this.Controls.Add(this.m_btClose);
            this.MinimizeBox = false;
            this.Name = "StatisticsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Index of the column the list is currently sorted by.
        /// </summary>
        int m_sortColumn;

        private System.ComponentModel.IContainer components = null;
        private Button m_btClose;
        private ListView m_lv;

        // This class was derived from the .NET documentation:
        // http://msdn.microsoft.com/en-us/library/ms259011.aspx
        class ItemComparer : System.Collections.IComparer
        {
            public ItemComparer(int column, SortOrder order)
            {
                m_column = column;
                m_order = order;
            }

            public int Compare(object x, object y)
            {
                var a = (ListViewItem)x;
                var b = (ListViewItem)y;

                var astr = a.SubItems[m_column].Text;
                var bstr = b.SubItems[m_column].Text;

                int res;
                // Column 0 holds signal names and compares as text ignoring case; every other
                // column compares as numbers.
                if (m_column == 0)
                {
                    res = string.Compare(astr, bstr, StringComparison.InvariantCultureIgnoreCase);
                }
                else
                {
                    double ad, bd;
                    bool aValid = double.TryParse(astr, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.NumberFormatInfo.InvariantInfo, out ad);
                    bool bValid = double.TryParse(bstr, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.NumberFormatInfo.InvariantInfo, out bd);
                    if (aValid && bValid)
                    {
                        res = ad < bd ? -1 : ad > bd ? 1 : 0;
                    }
                    else
                    {
                        // If either cell does not parse as a number, the two rows count as equal.
                        res = 0;
                    }
                }

                // Descending order negates the ascending result.
                if (m_order == SortOrder.Descending)
                    return -res;
                else
                    return res;
            }

            private readonly int m_column;
            private readonly SortOrder m_order;
        }
    }

    /// <summary>
    /// One dialog row. The asserts on name and stats run only in debug builds.
    /// </summary>
    struct TraceSignalStats
    {
        public TraceSignalStats(string stSignalName_, IEnumerable<SingleStat> stats_)
        {
            Debug.Assert(!string.IsNullOrEmpty(stSignalName_));
            Debug.Assert(stats_ != null);
            this.stSignalName = stSignalName_;
            this.stats = stats_;
        }

        public readonly string stSignalName;
        public readonly IEnumerable<SingleStat> stats;
    }

    struct SingleStat
    {
        public SingleStat(string stName_, double dValue_)
        {
            Debug.Assert(!string.IsNullOrEmpty(stName_));
            this.stName = stName_;
            this.dValue = dValue_;
        }

        public readonly string stName;
        public readonly double dValue;
    }

    static class SH
    {
        public static IList<TraceSignalStats> ComputeStats(PELTELOR.ElreVia.Core.IProgressCallback cb, Interval range_us, IList<TraceSignal> signals)
        {
            // Reports one progress step per signal and lets the user abort.
            cb.NextTask("Computing statistics", signals.Count, "Variable(s)");
            cb.Abortable = true;

            List<TraceSignalStats> stats = new List<TraceSignalStats>();
            foreach (var signal in signals)
            {
                // An abort seen before a signal discards all results and returns null.
                if (cb.Aborting)
                    return null;
                // Disabled variables get no row and no progress step.
                if (!Configuration.Common.Utils.IsEnabled(signal.Variable))
                    continue;
                cb.TaskProgress(signal.VariableName);
                var signalStats = ComputeStatsForSignal(cb, range_us, signal);
                // A null result means the signal was aborted part way through, so it is not added.
                if (signalStats.HasValue)
                    stats.Add(signalStats.Value);
            }
            return stats;
        }

        private static TraceSignalStats? ComputeStatsForSignal(PELTELOR.ElreVia.Core.IProgressCallback cb, Interval range_us, TraceSignal signal)
        {
            PlotDataSource dataSource = new PlotDataSource(signal.Buffer, signal.Variable);
            // Restricts the source to the given range, so N and Get(i) cover only the samples
            // inside it.
            dataSource.SetXRange(range_us);

            int N = dataSource.Count;
            double[] X = new double[N];
            // One spacing per pair of neighbouring samples; N = 0 gives an empty array instead of
            // a negative length.
            double[] deltaTs = new double[Math.Max(N - 1, 0)];
            List<SingleStat> stats = new List<SingleStat>();
            // The sample count is the first stat and so the first value column.
            stats.Add(new SingleStat("N", N));
            OnlineStats onlineStatsValue = new OnlineStats();
            OnlineStats onlineStatsDeltaT = new OnlineStats();
            Vector2 prev = new Vector2();
            double integral = 0;
            for (int i = 0; i < N; ++i)
            {
                if (cb.Aborting)
                    return null;
                var v = dataSource.Get(i);
                X[i] = v.y;
                onlineStatsValue.NextValue(v.y);
                if (i > 0)
                {
                    // Spacings are stored in seconds, e.g. samples at 1000 and 3000 us give 0.002.
                    deltaTs[i - 1] = (v.x - prev.x) * 1e-6; // dataSource gives us time in us
                    onlineStatsDeltaT.NextValue(deltaTs[i - 1]);
                    // Each interval uses the value at its start, so the last sample adds nothing;
                    // e.g. value 5 held over 0.002 s adds 0.01.
                    integral += deltaTs[i - 1] * prev.y; // simple rectangle rule
                }
                prev = v;
            }

            // Combines the accumulator's mean and variance as sqrt(avg² + var), e.g. avg 3 and var
            // 2 give about 3.32.
            double rms = Math.Sqrt(onlineStatsValue.Avg * onlineStatsValue.Avg + onlineStatsValue.Var);
            // Takes the element of rank N/2 as Fun.KthElem counts it, without averaging, so N = 4
            // and N = 5 both use rank 2. The spacings use rank (N - 1)/2 in the same way.
            double median = N == 0
                ? 0
                : Fun.KthElem<double>(X, Comparer<double>.Default.Compare, N / 2);
            double medianDeltaT = N <= 1
                ? 0
                : Fun.KthElem<double>(deltaTs, Comparer<double>.Default.Compare, (N - 1) / 2);
            stats.Add(new SingleStat(Strings.Stat_Min, onlineStatsValue.Min));
            stats.Add(new SingleStat(Strings.Stat_Avg, onlineStatsValue.Avg));
            stats.Add(new SingleStat(Strings.Stat_Median, median));
            stats.Add(new SingleStat(Strings.Stat_Rms, rms));
            stats.Add(new SingleStat(Strings.Stat_StdDev, onlineStatsValue.StdDev));
            stats.Add(new SingleStat(Strings.Stat_Max, onlineStatsValue.Max));
            stats.Add(new SingleStat(Strings.Stat_Integral, integral));
            // With N ≤ 1 no spacing is seen, so the spacing min and max stay at +∞ and −∞ and the
            // average at 0.
            stats.Add(new SingleStat(Strings.Stat_DeltaT_Min, onlineStatsDeltaT.Min));
            stats.Add(new SingleStat(Strings.Stat_DeltaT_Avg, onlineStatsDeltaT.Avg));
            stats.Add(new SingleStat(Strings.Stat_DeltaT_Median, medianDeltaT));
            stats.Add(new SingleStat(Strings.Stat_DeltaT_StdDev, onlineStatsDeltaT.StdDev));
            stats.Add(new SingleStat(Strings.Stat_DeltaT_Max, onlineStatsDeltaT.Max));
            // The row is named from the trace manager variable's name, not from
            // signal.VariableName, which is used only for progress.
            return new TraceSignalStats(((PELTELOR.ElreVia.Core.Online.ITraceMgrVariable)signal.Variable).stVariableName, stats);
        }
    }

    class OnlineStats
    {
        /// <summary>
        /// Min and max start at infinities so the first value replaces both.
        /// </summary>
        public OnlineStats() { m_n = 0; m_min = double.PositiveInfinity; m_max = double.NegativeInfinity; m_avg = 0; m_var = 0; }

        public void NextValue(double d)
        {
            ++m_n;
            m_min = Math.Min(d, m_min);
            m_max = Math.Max(d, m_max);
            // Running mean, e.g. after 2 and 4 it is (1·2 + 4)/2 = 3.
            m_avg = ((m_n - 1) * m_avg + d) / m_n;
            if (m_n == 1)
            {
                // The first value seeds m_mk with zero squared deviation; the variance stays 0
                // until a second value arrives.
                m_mk = d;
                m_sk = 0;
            }
            else
            {
                double tmp = m_mk;
                m_mk = m_mk + (d - tmp) / m_n;
                // Welford's update keeps the sum of squared deviations without storing the values.
                // For 2 then 4, m_mk goes 2 → 3 and m_sk goes 0 → (4 − 2)(4 − 3) = 2, so the
                // sample variance is 2/(2 − 1) = 2.
                m_sk = m_sk + (d - tmp) * (d - m_mk);
                m_var = m_sk / (m_n - 1);
            }
        }

        public int N { get { return m_n; } }
        public double Min { get { return m_min; } }
        public double Avg { get { return m_avg; } }
        public double Var { get { return m_var; } }
        public double StdDev { get { return Math.Sqrt(m_var); } }
        public double Max { get { return m_max; } }

        int m_n;
        double m_min;
        double m_max;
        double m_avg;
        double m_var;
        /// <summary>
        /// Sum of squared deviations from m_mk, a second running mean used only for the variance.
        /// </summary>
        double m_sk;
        double m_mk;
    }
}
