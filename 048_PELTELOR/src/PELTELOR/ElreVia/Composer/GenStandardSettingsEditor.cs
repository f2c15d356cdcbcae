using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_generator_configuration.htm")]
    public class GenStandardSettingsEditor : UserControl, IGeneratorSettingsEditor
    {
        #region Construction

        /// <summary>
        /// Settings last passed to Initialize; Save clones it, so anything SaveControls does not
        /// write comes from that clone.
        /// </summary>
        private GenStandardSettings m_settings;

        public GenStandardSettingsEditor()
        {
            InitializeComponent();
        }
        #endregion

        #region IGeneratorSettingsEditor Members


        /// <summary>
        /// Returns the editor itself so the host can place it in its own layout.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Rejects null with ArgumentNullException and any other IGeneratorSettings type with
        /// ArgumentException before anything is stored.
        /// </summary>
        public void Initialize(IGeneratorSettings settings)
        {
            #region contracts
            if (settings == null)
            {
                throw new ArgumentNullException("GenStandardSettingsEditor: settings are null");
            }
            if (!(settings is GenStandardSettings))
            {
                throw new ArgumentException("GenStandardSettingsEditor: invalid settings");
            }
            #endregion

            m_settings = (GenStandardSettings)settings;
            // Setting each Text fires its TextChanged handler, so listeners may see false while
            // later boxes are still empty; the call below reports the state once every field is
            // filled.
            FillControls(m_settings);

            //initialize validity of entered settings and notify
            ValidityChanged(CheckIfValid());
        }

        private void FillControls(GenStandardSettings s)
        {
            m_tbHighPrio.Text = ToStr(s.GetDefaultPrio(EStandardTask.HighPriority));
            m_tbHighInterval.Text = ToStr(s.GetDefaultTaskInterval(EStandardTask.HighPriority));
            m_tbMediumPrio.Text = ToStr(s.GetDefaultPrio(EStandardTask.MediumPriority));
            m_tbMediumInterval.Text = ToStr(s.GetDefaultTaskInterval(EStandardTask.MediumPriority));
            m_tbLowPrio.Text = ToStr(s.GetDefaultPrio(EStandardTask.LowPriority));
            m_tbLowInterval.Text = ToStr(s.GetDefaultTaskInterval(EStandardTask.LowPriority));
            m_tbComTaskPrio.Text = ToStr(s.GetComTaskPrio());
            m_tbComTaskInterval.Text = ToStr(s.GetComTaskInterval());

            m_tbGVLPragmas.Clear();
            foreach(string pragma in s.GetGVLPragmas())
            {
                m_tbGVLPragmas.Text += pragma + "\r\n";
            }

            m_tbFBPragmas.Clear();
            foreach (string pragma in s.GetFBPragmas())
            {
                m_tbFBPragmas.Text += pragma + "\r\n";
            }
        }

        private static string ToStr(ulong ul)
        {
            return ul.ToString(NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Integer division truncates to whole milliseconds, e.g. 15000 ticks (1.5 ms) shows as
        /// "1"; ParseIntervalE reads the text back as 1 ms.
        /// </summary>
        private static string ToStr(TimeSpan ts)
        {
            long l = ts.Ticks / TimeSpan.TicksPerMillisecond;
            return ToStr((ulong)l);
        }

        public bool CheckIfValid()
        {            
            return    IsValidPrio(m_tbHighPrio.Text)
                   && IsValidPrio(m_tbMediumPrio.Text)
                   && IsValidPrio(m_tbLowPrio.Text)
                   && IsValidPrio(m_tbComTaskPrio.Text)
                   && IsValidTaskInterval(m_tbHighInterval.Text)
                   && IsValidTaskInterval(m_tbMediumInterval.Text)
                   && IsValidTaskInterval(m_tbLowInterval.Text)
                   && IsValidTaskInterval(m_tbComTaskInterval.Text)
            ;
        }

        public IGeneratorSettings Save()
        {
            #region contracts
            if (!CheckIfValid())
            {
                throw new InvalidOperationException("Save");
            }
            #endregion

            // The edited values go into the clone, not into m_settings, and the caller receives
            // the clone.
            GenStandardSettings s = (GenStandardSettings)m_settings.Clone();
            SaveControls(s);
            return s;
        }

        /// <summary>
        /// Raised on every call, even when the result has not changed, and only if there is a
        /// subscriber.
        /// </summary>
        private void ValidityChanged(bool bValid)
        {
            if (OnValidityChanged != null) { OnValidityChanged(this, new EventArgsT<bool>(bValid)); }
        }


        /// <summary>
        /// Carries true when all numeric fields parse, false otherwise.
        /// </summary>
        public event EventHandler<EventArgsT<bool>> OnValidityChanged;
        #endregion

        /// <summary>
        /// The throwing parsers cannot fail here when Save has already passed CheckIfValid, since
        /// both use the same ParsePrio and ParseInterval rules.
        /// </summary>
        private void SaveControls(GenStandardSettings s)
        {
            s.SetDefaultPrio(EStandardTask.HighPriority, ParsePrioE(m_tbHighPrio.Text));
            s.SetDefaultTaskInterval(EStandardTask.HighPriority, ParseIntervalE(m_tbHighInterval.Text));

            s.SetDefaultPrio(EStandardTask.MediumPriority, ParsePrioE(m_tbMediumPrio.Text));
            s.SetDefaultTaskInterval(EStandardTask.MediumPriority, ParseIntervalE(m_tbMediumInterval.Text));
            
            s.SetDefaultPrio(EStandardTask.LowPriority, ParsePrioE(m_tbLowPrio.Text));
            s.SetDefaultTaskInterval(EStandardTask.LowPriority, ParseIntervalE(m_tbLowInterval.Text));

            s.SetComTaskPrio(ParsePrioE(m_tbComTaskPrio.Text));
            s.SetComTaskInterval(ParseIntervalE(m_tbComTaskInterval.Text));

            // Splitting on both characters handles CRLF, lone CR and lone LF alike; blank lines
            // and the trailing line break disappear.
            s.SetGVLPragmas(m_tbGVLPragmas.Text.Split(new char[]{'\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            s.SetFBPragmas(m_tbFBPragmas.Text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        #region Parsing
        /// <summary>
        /// uint times long is computed as long, so even uint.MaxValue ms (about 4.3e13 ticks) fits;
        /// e.g. "100" gives 1,000,000 ticks.
        /// </summary>
        private static TimeSpan ParseIntervalE(string st)
        {
            uint uiIntervalMillis;
            string stError;
            if (!ParseInterval(st, out uiIntervalMillis, out stError))
            {
                throw new Exception(stError);
            }
            return new TimeSpan(uiIntervalMillis * TimeSpan.TicksPerMillisecond);
        }

        private static bool ParseInterval(string st, out uint uiIntervalMillis, out string stErrorMsg)
        {
            uiIntervalMillis = 0;
            stErrorMsg = "";

            // NumberStyles.None allows digits only: "", " 10", "+5", "-1" and "1,000" are
            // rejected, while "0" is accepted.
            if (!uint.TryParse(st, NumberStyles.None, NumberFormatInfo.InvariantInfo, out uiIntervalMillis))
            {
                stErrorMsg = Strings.GenEd_Std_Err_InvalidInterval;
                return false;
            }
            return true;
        }

        private static bool IsValidTaskInterval(string st)
        {
            uint x;
            string error;
            return ParseInterval(st, out x, out error);
        }

        private static byte ParsePrioE(string st)
        {
            byte byPrio;
            string stError;
            if (!ParsePrio(st, out byPrio, out stError))
            {
                throw new Exception(stError);
            }
            return byPrio;
        }

        /// <summary>
        /// Parses as byte first, so "256" fails the parse; "32" parses but is rejected by the range
        /// check, leaving 0 to 31.
        /// </summary>
        private static bool ParsePrio(string st, out byte byPrio, out string stErrorMsg)
        {
            byPrio = 0;
            stErrorMsg = "";

            if (!byte.TryParse(st, NumberStyles.None, NumberFormatInfo.InvariantInfo, out byPrio) ||
                byPrio > 31)
            {
                stErrorMsg = Strings.GenEd_Std_Err_InvalidPrio;
                return false;
            }
            return true;
        }

        private static bool IsValidPrio(string st)
        {
            byte x;
            string error;
            return ParsePrio(st, out x, out error);
        }
        #endregion

        /// <summary>
        /// The handlers below all do the same thing; the interval boxes are wired to the handlers
        /// named Cycle in InitializeComponent.
        /// </summary>
        private void m_tbHighPrio_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbMediumPrio_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbLowPrio_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbHighCycle_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbMediumCycle_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbLowCycle_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbComTaskPrio_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbComTaskInterval_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }
        
        private const int SPACE = 6;

        private void GenStandardSettingsEditor_Resize(object sender, EventArgs e)
        {
            int iWidth = m_gbCompilerPragmas.Width;
            int width = (iWidth - 3 * SPACE) / 2;
            m_tbGVLPragmas.Left = SPACE;
            m_tbGVLPragmas.Width = width;
            m_lbGVLs.Left = m_tbGVLPragmas.Left;

            m_tbFBPragmas.Left = 2 * SPACE + width;
            m_tbFBPragmas.Width = width;
            m_lbFBs.Left = m_tbFBPragmas.Left;
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox m_gbTaskSettings;
        private System.Windows.Forms.GroupBox m_gpHighPrio;
        private System.Windows.Forms.Label m_lbHighIntervalUnit;
        private System.Windows.Forms.TextBox m_tbHighInterval;
        private System.Windows.Forms.Label m_lbHighInterval;
        private System.Windows.Forms.TextBox m_tbHighPrio;
        private System.Windows.Forms.Label m_lbHighPrio;
        private System.Windows.Forms.GroupBox m_gpLowPrio;
        private System.Windows.Forms.Label m_lbLowIntervalUnit;
        private System.Windows.Forms.TextBox m_tbLowInterval;
        private System.Windows.Forms.Label m_lbLowInterval;
        private System.Windows.Forms.TextBox m_tbLowPrio;
        private System.Windows.Forms.Label m_lbLowPrio;
        private System.Windows.Forms.GroupBox m_gpMediumPrio;
        private System.Windows.Forms.Label m_lbMediumIntervalUnit;
        private System.Windows.Forms.TextBox m_tbMediumInterval;
        private System.Windows.Forms.Label m_lbMediumInterval;
        private System.Windows.Forms.TextBox m_tbMediumPrio;
        private System.Windows.Forms.Label m_lbMediumPrio;
        private System.Windows.Forms.GroupBox m_gbCompilerPragmas;
        private System.Windows.Forms.TextBox m_tbGVLPragmas;
        private System.Windows.Forms.Label m_lbFBs;
        private System.Windows.Forms.TextBox m_tbFBPragmas;
        private System.Windows.Forms.Label m_lbGVLs;
        private System.Windows.Forms.ToolTip m_tt;
        private System.Windows.Forms.GroupBox m_gbCom;
        private System.Windows.Forms.Label m_lbComTaskInterval;
        private System.Windows.Forms.TextBox m_tbComTaskInterval;
        private System.Windows.Forms.Label m_lbComTaskIntervalUnit;
        private System.Windows.Forms.TextBox m_tbComTaskPrio;
        private System.Windows.Forms.Label m_lbComTaskPrio;

        /// <summary>
        /// components owns the tooltip, so disposing it releases the tooltip along with the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {   
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes, positions and texts come from the resource file through ApplyResources; the
        /// MinimumSize of 473 by 300 keeps the resize arithmetic from giving widths that are too
        /// small or negative.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenStandardSettingsEditor));
            this.m_gbTaskSettings = new System.Windows.Forms.GroupBox();
            this.m_gpLowPrio = new System.Windows.Forms.GroupBox();
            this.m_lbLowIntervalUnit = new System.Windows.Forms.Label();
            this.m_tbLowInterval = new System.Windows.Forms.TextBox();
            this.m_lbLowInterval = new System.Windows.Forms.Label();
            this.m_tbLowPrio = new System.Windows.Forms.TextBox();
            this.m_lbLowPrio = new System.Windows.Forms.Label();
            this.m_gpMediumPrio = new System.Windows.Forms.GroupBox();
            this.m_lbMediumIntervalUnit = new System.Windows.Forms.Label();
            this.m_tbMediumInterval = new System.Windows.Forms.TextBox();
            this.m_lbMediumInterval = new System.Windows.Forms.Label();
            this.m_tbMediumPrio = new System.Windows.Forms.TextBox();
            this.m_lbMediumPrio = new System.Windows.Forms.Label();
            this.m_gpHighPrio = new System.Windows.Forms.GroupBox();
            this.m_lbHighIntervalUnit = new System.Windows.Forms.Label();
            this.m_tbHighInterval = new System.Windows.Forms.TextBox();
            this.m_lbHighInterval = new System.Windows.Forms.Label();
            this.m_tbHighPrio = new System.Windows.Forms.TextBox();
            this.m_lbHighPrio = new System.Windows.Forms.Label();
            this.m_gbCompilerPragmas = new System.Windows.Forms.GroupBox();
            this.m_tbFBPragmas = new System.Windows.Forms.TextBox();
            this.m_tbGVLPragmas = new System.Windows.Forms.TextBox();
            this.m_lbGVLs = new System.Windows.Forms.Label();
            this.m_lbFBs = new System.Windows.Forms.Label();
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this.m_gbCom = new System.Windows.Forms.GroupBox();
            this.m_tbComTaskPrio = new System.Windows.Forms.TextBox();
            this.m_lbComTaskPrio = new System.Windows.Forms.Label();
            this.m_lbComTaskIntervalUnit = new System.Windows.Forms.Label();
            this.m_tbComTaskInterval = new System.Windows.Forms.TextBox();
            this.m_lbComTaskInterval = new System.Windows.Forms.Label();
            this.m_gbTaskSettings.SuspendLayout();
            this.m_gpLowPrio.SuspendLayout();
            this.m_gpMediumPrio.SuspendLayout();
            this.m_gpHighPrio.SuspendLayout();
            this.m_gbCompilerPragmas.SuspendLayout();
            this.m_gbCom.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_gbTaskSettings
            // 
            resources.ApplyResources(this.m_gbTaskSettings, "m_gbTaskSettings");
            this.m_gbTaskSettings.Controls.Add(this.m_gpLowPrio);
            this.m_gbTaskSettings.Controls.Add(this.m_gpMediumPrio);
            this.m_gbTaskSettings.Controls.Add(this.m_gpHighPrio);
            this.m_gbTaskSettings.Name = "m_gbTaskSettings";
            this.m_gbTaskSettings.TabStop = false;
            // 
            // m_gpLowPrio
            // 
            this.m_gpLowPrio.Controls.Add(this.m_lbLowIntervalUnit);
            this.m_gpLowPrio.Controls.Add(this.m_tbLowInterval);
            this.m_gpLowPrio.Controls.Add(this.m_lbLowInterval);
            this.m_gpLowPrio.Controls.Add(this.m_tbLowPrio);
            this.m_gpLowPrio.Controls.Add(this.m_lbLowPrio);
            resources.ApplyResources(this.m_gpLowPrio, "m_gpLowPrio");
            this.m_gpLowPrio.Name = "m_gpLowPrio";
            this.m_gpLowPrio.TabStop = false;
            // 
            // m_lbLowIntervalUnit
            // 
            resources.ApplyResources(this.m_lbLowIntervalUnit, "m_lbLowIntervalUnit");
            this.m_lbLowIntervalUnit.Name = "m_lbLowIntervalUnit";
            // 
            // m_tbLowInterval
            // 
            resources.ApplyResources(this.m_tbLowInterval, "m_tbLowInterval");
            this.m_tbLowInterval.Name = "m_tbLowInterval";
            this.m_tbLowInterval.TextChanged += new System.EventHandler(this.m_tbLowCycle_TextChanged);
            // 
            // m_lbLowInterval
            // 
            resources.ApplyResources(this.m_lbLowInterval, "m_lbLowInterval");
            this.m_lbLowInterval.Name = "m_lbLowInterval";
            // 
            // m_tbLowPrio
            // 
            resources.ApplyResources(this.m_tbLowPrio, "m_tbLowPrio");
            this.m_tbLowPrio.Name = "m_tbLowPrio";
            this.m_tbLowPrio.TextChanged += new System.EventHandler(this.m_tbLowPrio_TextChanged);
            // 
            // m_lbLowPrio
            // 
            resources.ApplyResources(this.m_lbLowPrio, "m_lbLowPrio");
            this.m_lbLowPrio.Name = "m_lbLowPrio";
            // 
            // m_gpMediumPrio
            // 
            this.m_gpMediumPrio.Controls.Add(this.m_lbMediumIntervalUnit);
            this.m_gpMediumPrio.Controls.Add(this.m_tbMediumInterval);
            this.m_gpMediumPrio.Controls.Add(this.m_lbMediumInterval);
            this.m_gpMediumPrio.Controls.Add(this.m_tbMediumPrio);
            this.m_gpMediumPrio.Controls.Add(this.m_lbMediumPrio);
            resources.ApplyResources(this.m_gpMediumPrio, "m_gpMediumPrio");
            this.m_gpMediumPrio.Name = "m_gpMediumPrio";
            this.m_gpMediumPrio.TabStop = false;
            // 
            // m_lbMediumIntervalUnit
            // 
            resources.ApplyResources(this.m_lbMediumIntervalUnit, "m_lbMediumIntervalUnit");
            this.m_lbMediumIntervalUnit.Name = "m_lbMediumIntervalUnit";
            // 
            // m_tbMediumInterval
            // 
            resources.ApplyResources(this.m_tbMediumInterval, "m_tbMediumInterval");
            this.m_tbMediumInterval.Name = "m_tbMediumInterval";
            this.m_tbMediumInterval.TextChanged += new System.EventHandler(this.m_tbMediumCycle_TextChanged);
            // 
            // m_lbMediumInterval
            // 
            resources.ApplyResources(this.m_lbMediumInterval, "m_lbMediumInterval");
            this.m_lbMediumInterval.Name = "m_lbMediumInterval";
            // 
            // m_tbMediumPrio
            // 
            resources.ApplyResources(this.m_tbMediumPrio, "m_tbMediumPrio");
            this.m_tbMediumPrio.Name = "m_tbMediumPrio";
            this.m_tbMediumPrio.TextChanged += new System.EventHandler(this.m_tbMediumPrio_TextChanged);
            // 
            // m_lbMediumPrio
            // 
            resources.ApplyResources(this.m_lbMediumPrio, "m_lbMediumPrio");
            this.m_lbMediumPrio.Name = "m_lbMediumPrio";
            // 
            // m_gpHighPrio
            // 
            this.m_gpHighPrio.Controls.Add(this.m_lbHighIntervalUnit);
            this.m_gpHighPrio.Controls.Add(this.m_tbHighInterval);
            this.m_gpHighPrio.Controls.Add(this.m_lbHighInterval);
            this.m_gpHighPrio.Controls.Add(this.m_tbHighPrio);
            this.m_gpHighPrio.Controls.Add(this.m_lbHighPrio);
            resources.ApplyResources(this.m_gpHighPrio, "m_gpHighPrio");
            this.m_gpHighPrio.Name = "m_gpHighPrio";
            this.m_gpHighPrio.TabStop = false;
            // 
            // m_lbHighIntervalUnit
            // 
            resources.ApplyResources(this.m_lbHighIntervalUnit, "m_lbHighIntervalUnit");
            this.m_lbHighIntervalUnit.Name = "m_lbHighIntervalUnit";
            // 
            // m_tbHighInterval
            // 
            resources.ApplyResources(this.m_tbHighInterval, "m_tbHighInterval");
            this.m_tbHighInterval.Name = "m_tbHighInterval";
            this.m_tbHighInterval.TextChanged += new System.EventHandler(this.m_tbHighCycle_TextChanged);
            // 
            // m_lbHighInterval
            // 
            resources.ApplyResources(this.m_lbHighInterval, "m_lbHighInterval");
            this.m_lbHighInterval.Name = "m_lbHighInterval";
            // 
            // m_tbHighPrio
            // 
            resources.ApplyResources(this.m_tbHighPrio, "m_tbHighPrio");
            this.m_tbHighPrio.Name = "m_tbHighPrio";
            this.m_tbHighPrio.TextChanged += new System.EventHandler(this.m_tbHighPrio_TextChanged);
            // 
            // m_lbHighPrio
            // 
            resources.ApplyResources(this.m_lbHighPrio, "m_lbHighPrio");
            this.m_lbHighPrio.Name = "m_lbHighPrio";
            // 
            // m_gbCompilerPragmas
            // 
            resources.ApplyResources(this.m_gbCompilerPragmas, "m_gbCompilerPragmas");
            this.m_gbCompilerPragmas.Controls.Add(this.m_tbFBPragmas);
            this.m_gbCompilerPragmas.Controls.Add(this.m_tbGVLPragmas);
            this.m_gbCompilerPragmas.Controls.Add(this.m_lbGVLs);
            this.m_gbCompilerPragmas.Controls.Add(this.m_lbFBs);
            this.m_gbCompilerPragmas.Name = "m_gbCompilerPragmas";
            this.m_gbCompilerPragmas.TabStop = false;
            // 
            // m_tbFBPragmas
            // 
            resources.ApplyResources(this.m_tbFBPragmas, "m_tbFBPragmas");
            this.m_tbFBPragmas.Name = "m_tbFBPragmas";
            this.m_tt.SetToolTip(this.m_tbFBPragmas, resources.GetString("m_tbFBPragmas.ToolTip"));
            // 
            // m_tbGVLPragmas
            // 
            resources.ApplyResources(this.m_tbGVLPragmas, "m_tbGVLPragmas");
            this.m_tbGVLPragmas.Name = "m_tbGVLPragmas";
            this.m_tt.SetToolTip(this.m_tbGVLPragmas, resources.GetString("m_tbGVLPragmas.ToolTip"));
            // 
            // m_lbGVLs
            // 
            resources.ApplyResources(this.m_lbGVLs, "m_lbGVLs");
            this.m_lbGVLs.Name = "m_lbGVLs";
            // 
            // m_lbFBs
            // 
            resources.ApplyResources(this.m_lbFBs, "m_lbFBs");
            this.m_lbFBs.Name = "m_lbFBs";
            // 
            // m_gbCom
            // 
            resources.ApplyResources(this.m_gbCom, "m_gbCom");
            this.m_gbCom.Controls.Add(this.m_tbComTaskPrio);
            this.m_gbCom.Controls.Add(this.m_lbComTaskPrio);
            this.m_gbCom.Controls.Add(this.m_lbComTaskIntervalUnit);
            this.m_gbCom.Controls.Add(this.m_tbComTaskInterval);
            this.m_gbCom.Controls.Add(this.m_lbComTaskInterval);
            this.m_gbCom.Name = "m_gbCom";
            this.m_gbCom.TabStop = false;
            // 
            // m_tbComTaskPrio
            // 
            resources.ApplyResources(this.m_tbComTaskPrio, "m_tbComTaskPrio");
            this.m_tbComTaskPrio.Name = "m_tbComTaskPrio";
            this.m_tbComTaskPrio.TextChanged += new System.EventHandler(this.m_tbComTaskPrio_TextChanged);
            // 
            // m_lbComTaskPrio
            // 
            resources.ApplyResources(this.m_lbComTaskPrio, "m_lbComTaskPrio");
            this.m_lbComTaskPrio.Name = "m_lbComTaskPrio";
            // 
            // m_lbComTaskIntervalUnit
            // 
            resources.ApplyResources(this.m_lbComTaskIntervalUnit, "m_lbComTaskIntervalUnit");
            this.m_lbComTaskIntervalUnit.Name = "m_lbComTaskIntervalUnit";
            // 
            // m_tbComTaskInterval
            // 
            resources.ApplyResources(this.m_tbComTaskInterval, "m_tbComTaskInterval");
            this.m_tbComTaskInterval.Name = "m_tbComTaskInterval";
            this.m_tbComTaskInterval.TextChanged += new System.EventHandler(this.m_tbComTaskInterval_TextChanged);
            // 
            // m_lbComTaskInterval
            // 
            resources.ApplyResources(this.m_lbComTaskInterval, "m_lbComTaskInterval");
            this.m_lbComTaskInterval.Name = "m_lbComTaskInterval";
            // 
            // GenStandardSettingsEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_gbCom);
            this.Controls.Add(this.m_gbCompilerPragmas);
            this.Controls.Add(this.m_gbTaskSettings);
            this.MinimumSize = new System.Drawing.Size(473, 300);
            this.Name = "GenStandardSettingsEditor";
            this.Resize += new System.EventHandler(this.GenStandardSettingsEditor_Resize);
            this.m_gbTaskSettings.ResumeLayout(false);
            this.m_gpLowPrio.ResumeLayout(false);
            this.m_gpLowPrio.PerformLayout();
            this.m_gpMediumPrio.ResumeLayout(false);
            this.m_gpMediumPrio.PerformLayout();
            this.m_gpHighPrio.ResumeLayout(false);
            this.m_gpHighPrio.PerformLayout();
            this.m_gbCompilerPragmas.ResumeLayout(false);
            this.m_gbCompilerPragmas.PerformLayout();
            this.m_gbCom.ResumeLayout(false);
            this.m_gbCom.PerformLayout();
            this.ResumeLayout(false);

        }  
    }
}
