/*
 * A WinForms editor for visualization generator settings: a top-level template picked from a combo
 * box, plus page width, page height and maximum clients typed as numbers, all checked live through
 * an ErrorProvider and reported through OnValidityChanged. Initialize loads a GenVisuSettings into
 * the controls, each edit re-runs CheckIfValid, and Save writes the parsed values into a clone of
 * the loaded settings. Per-module-instance visu data (page visu, top-level tab flag, embedded
 * visus) is kept in a module data dictionary built by VisuInstanceDataFactory and wrapped by
 * VisuInstanceData. ScriptVisuInstanceDataExtender exposes that data to scripts, writing through a
 * separately resolved writable object and then committing.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.Composer
{
    [AssociatedOnlineHelpTopicAttribute("core.ApplicationComposer.Composer.chm::/ac_generator_configuration.htm")]
    public class GenVisuSettingsEditor : UserControl, IGeneratorSettingsEditor
    {
        /// <summary>
        /// Set only by Initialize; Save never writes into this instance but into a clone of it, so
        /// Initialize must run before Save.
        /// </summary>
        private GenVisuSettings m_settings = null;

        public GenVisuSettingsEditor()
        {
            InitializeComponent();
        }

        #region IGeneratorSettingsEditor Member

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Accepts only a non-null GenVisuSettings and throws for anything else before any control
        /// is touched.
        /// </summary>
        public void Initialize(IGeneratorSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("GenVisuSettingsEditor: settings are null");
            }
            if (!(settings is GenVisuSettings))
            {
                throw new ArgumentException("GenVisuSettingsEditor: invalid settings");
            }
            m_settings = (GenVisuSettings)settings;
            this.FillControls(m_settings);
            // Filling the controls already fires the change handlers while some fields are still
            // empty, so those intermediate reports can say invalid; this call sends the state for
            // the fully loaded form last.
            ValidityChanged(CheckIfValid());
        }

        /// <summary>
        /// Combo index 0 is always the default entry, which ToplevelTemplate maps to an empty
        /// string; the project's top-level templates follow in the order FindToplevelTemplates
        /// returns them.
        /// </summary>
        private void FillControls(GenVisuSettings s)
        {
            // BeginUpdate and EndUpdate suppress redrawing while the item list is rebuilt.
            m_cbToplevelTemplate.BeginUpdate();
            m_cbToplevelTemplate.Items.Clear();
            m_cbToplevelTemplate.Items.Add(Strings.GenEd_Visu_Default);
            // ProjectHandle is -1 when there is no primary project; that value is passed on to the
            // lookups unchanged.
            int nProj = ProjectHandle;
            int nStoreToplevelTemplateIndex = -1;
            foreach (IMetaObjectStub vis in VisuH.FindToplevelTemplates(nProj, Guid.Empty))
            {
                string qualifiedName = LibH.GetQualifiedVisuName(nProj, Guid.Empty, vis);
                if (GenH.StrEqCI(qualifiedName, s.ToplevelTemplate))
                {
                    // Items.Count is read before the entry is added, so it is that entry's index;
                    // with [Default, A] already listed and a stored "b", the new entry "B" matches
                    // case-insensitively and gets index 2.
                    nStoreToplevelTemplateIndex = m_cbToplevelTemplate.Items.Count;
                }
                m_cbToplevelTemplate.Items.Add(qualifiedName);
            }
            // Three cases: a listed match is selected; an unlisted non-empty name is appended and
            // selected so the stored value is kept and CheckToplevelTemplate flags it; an empty
            // name selects the default entry.
            if (nStoreToplevelTemplateIndex != -1)
            {
                m_cbToplevelTemplate.SelectedIndex = nStoreToplevelTemplateIndex;
            }
            else if (s.ToplevelTemplate != "")
            {
                m_cbToplevelTemplate.Items.Add(s.ToplevelTemplate);
                m_cbToplevelTemplate.SelectedIndex = m_cbToplevelTemplate.Items.Count - 1;
            }
            else
            {
                m_cbToplevelTemplate.SelectedIndex = 0;
            }
            m_cbToplevelTemplate.EndUpdate();
            // Numbers are written with the invariant culture so that the invariant-culture parsing
            // in ParseDimension and ParseMaxClients reads them back.
            m_tbPageWidth.Text = ToStr(s.PageWidth);
            m_tbPageHeight.Text = ToStr(s.PageHeight);
            m_tbMaxClients.Text = ToStr(s.MaxClients); 
        }

        /// <summary>
        /// Queried anew on every access rather than cached, so it follows whichever project is
        /// primary at the time of the call.
        /// </summary>
        private static int ProjectHandle
        {
            get {
                IProject proj = Common.PrimaryProject();
                return proj != null ? proj.Handle : -1;
            }
        }

        private static String ToStr(uint ui)
        {
            return ui.ToString(NumberFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, a later check, which also sets or clears its own
        /// error icon, runs only when every earlier check has passed.
        /// </summary>
        public bool CheckIfValid()
        {
            return CheckToplevelTemplate() && CheckHeight() && CheckWidth() && CheckMaxClients();
        }

        /// <summary>
        /// Throws InvalidOperationException while any field is invalid; once validation passes, the
        /// throwing parse helpers called by SaveControls succeed on the same text.
        /// </summary>
        public IGeneratorSettings Save()
        {
            if (!CheckIfValid())
            {
                throw new InvalidOperationException("Save");
            }
            // The clone carries over whatever SaveControls does not set, and the result is
            // returned instead of being written back to m_settings.
            GenVisuSettings gvs = (GenVisuSettings)m_settings.Clone();
            this.SaveControls(gvs);
            return gvs;
        }

        /// <summary>
        /// Raises OnValidityChanged with the given flag; it is called by Initialize and by every
        /// change handler.
        /// </summary>
        private void ValidityChanged(bool bValid)
        {
            // The delegate is copied to a local first so that an unsubscribe between the null test
            // and the call cannot leave a null invocation.
            EventHandler<EventArgsT<bool>> dlg = OnValidityChanged;
            if(dlg != null)
                dlg(this, new EventArgsT<bool>(bValid));
        }

        public event EventHandler<EventArgsT<bool>> OnValidityChanged;

        #endregion

        /// <summary>
        /// Re-parses the text boxes rather than reusing values from validation; the E variants
        /// throw with the range message if the text does not parse.
        /// </summary>
        private void SaveControls(GenVisuSettings s)
        {
            s.ToplevelTemplate = this.ToplevelTemplate;
            s.PageWidth = ParseDimensionE(m_tbPageWidth.Text);
            s.PageHeight = ParseDimensionE(m_tbPageHeight.Text);
            s.MaxClients = ParseMaxClientsE(m_tbMaxClients.Text);
        }

        private static uint ParseMaxClientsE(string st)
        {
            uint iMaxClients;
            String stErrorMsg;
            if (!ParseMaxClients(st, out iMaxClients, out stErrorMsg))
            {
                throw new Exception(stErrorMsg);
            }
            return iMaxClients;
        }

        /// <summary>
        /// NumberStyles.None accepts only digits, so " 5", "+5" and "1,000" fail, as does a value
        /// too large for uint; every failure, non-numeric or out of range, gets the same range
        /// message.
        /// </summary>
        private static bool ParseMaxClients(string st, out uint uiMaxClients, out String stErrorMsg)
        {
            uiMaxClients = 0;
            stErrorMsg = "";
            // On a range failure TryParse has already set the out value, so it holds the rejected
            // number rather than 0; callers only rely on the bool.
            if (!uint.TryParse(st, NumberStyles.None, NumberFormatInfo.InvariantInfo, out uiMaxClients)
                || uiMaxClients < GenVisuSettings.MIN_MAXCLIENTS || uiMaxClients > GenVisuSettings.MAX_MAXCLIENTS)
            {
                stErrorMsg = string.Format(Strings.GenEd_Visu_Err_NumNotInRange_2, GenVisuSettings.MIN_MAXCLIENTS, GenVisuSettings.MAX_MAXCLIENTS);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Translates the combo selection into the stored form: an empty string for the default
        /// entry, otherwise the qualified visu name shown.
        /// </summary>
        private string ToplevelTemplate
        {
            get
            {
                if (m_cbToplevelTemplate.SelectedIndex == 0)
                    return "";
                else
                    return (string) m_cbToplevelTemplate.SelectedItem;
            }
        }

        private static uint ParseDimensionE(string st)
        {
            uint uiDim;
            String stErrorMsg;
            if (!ParseDimension(st, out uiDim, out stErrorMsg))
            {
                throw new Exception(stErrorMsg);
            }
            return uiDim;
        }

        /// <summary>
        /// Same rules as ParseMaxClients, with the MIN_DIMENSION and MAX_DIMENSION bounds shared by
        /// width and height.
        /// </summary>
        private static bool ParseDimension(string st, out uint uiDim, out String stErrorMsg)
        {
            uiDim = 0;
            stErrorMsg = "";
            if (!uint.TryParse(st, NumberStyles.None, NumberFormatInfo.InvariantInfo, out uiDim)
                || uiDim < GenVisuSettings.MIN_DIMENSION || uiDim > GenVisuSettings.MAX_DIMENSION)
            {
                stErrorMsg = string.Format(Strings.GenEd_Visu_Err_NumNotInRange_2, GenVisuSettings.MIN_DIMENSION, GenVisuSettings.MAX_DIMENSION);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The default (empty) template is always valid; any other name must resolve in the primary
        /// project and be a top-level template, or an error text is set.
        /// </summary>
        private bool CheckToplevelTemplate()
        {
            string msg = "";
            string st = ToplevelTemplate;
            if (st != "")
            {
                IMetaObjectStub vis = LibH.FindVisuByQualifiedName(ProjectHandle, Guid.Empty, st);
                if (vis == null)
                    msg = Strings.GenEd_Visu_Err_NotFound;
                else if (!VisuH.IsToplevelTemplate(vis))
                    msg = Strings.GenEd_Visu_Err_InvToplevelTemplate;
            }
            // An empty message clears the icon, so this call both sets and resets the error for
            // the combo box.
            m_errorProvider.SetError(m_cbToplevelTemplate, msg);
            return msg == "";
        }

        private bool CheckHeight()
        {
            return CheckDimension(m_tbPageHeight);
        }

        private bool CheckWidth()
        {
            return CheckDimension(m_tbPageWidth);
        }

        /// <summary>
        /// Shared by width and height; the parsed value is discarded and only the bool and the
        /// error text are used.
        /// </summary>
        private bool CheckDimension(TextBox tb)
        {
            uint uiDim;
            String stErrorMsg;
            bool bRet = ParseDimension(tb.Text, out uiDim, out stErrorMsg);
            m_errorProvider.SetError(tb, stErrorMsg);
            return bRet;
        }

        private bool CheckMaxClients()
        {
            string st = m_tbMaxClients.Text;
            uint uiMaxClients;
            string stErrorMsg;
            bool bRet = ParseMaxClients(st, out uiMaxClients, out stErrorMsg);
            m_errorProvider.SetError(m_tbMaxClients, stErrorMsg);
            return bRet;
        }
        /// <summary>
        /// Like the three handlers below, re-validates the whole form on every change and reports
        /// the result, so listeners see validity per keystroke.
        /// </summary>
        private void m_tbPageWidth_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        private void m_tbPageHeight_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(this.CheckIfValid());
        }

        private void m_tbMaxClients_TextChanged(object sender, EventArgs e)
        {
            ValidityChanged(this.CheckIfValid());
        }

        private void m_cbToplevelTemplate_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidityChanged(CheckIfValid());
        }

        #region Vom Designer erzeugte Member

        /// <summary>
        /// Owns the ErrorProvider and ToolTip created with it, which is why Dispose disposes this
        /// container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox m_gpPageSettings;
        private System.Windows.Forms.Label m_lbWidhtPixels;
        private System.Windows.Forms.TextBox m_tbPageWidth;
        private System.Windows.Forms.Label m_labelPageHeight;
        private System.Windows.Forms.Label m_lbPageWidth;
        private System.Windows.Forms.Label m_lbHeightPixels;
        private System.Windows.Forms.TextBox m_tbPageHeight;
        private System.Windows.Forms.ComboBox m_cbToplevelTemplate;
        private System.Windows.Forms.Label m_lbToplevelTemplate;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.Label m_lbMaxClients;
        private System.Windows.Forms.ToolTip m_tt;
        private System.Windows.Forms.TextBox m_tbMaxClients;

        protected override void Dispose( bool disposing )
        {
            if( disposing  &&  components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Text, sizes, positions, tooltips and error icon alignment come from the resource file
        /// through ApplyResources; besides layout, only the four change handlers that drive
        /// validation are wired here, and the combo is a DropDownList so only listed entries can be
        /// chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(GenVisuSettingsEditor));
            this.m_gpPageSettings = new System.Windows.Forms.GroupBox();
            this.m_cbToplevelTemplate = new System.Windows.Forms.ComboBox();
            this.m_lbToplevelTemplate = new System.Windows.Forms.Label();
            this.m_lbHeightPixels = new System.Windows.Forms.Label();
            this.m_tbPageHeight = new System.Windows.Forms.TextBox();
            this.m_lbWidhtPixels = new System.Windows.Forms.Label();
            this.m_tbPageWidth = new System.Windows.Forms.TextBox();
            this.m_labelPageHeight = new System.Windows.Forms.Label();
            this.m_lbPageWidth = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_lbMaxClients = new System.Windows.Forms.Label();
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this.m_tbMaxClients = new System.Windows.Forms.TextBox();
            this.m_gpPageSettings.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_gpPageSettings
            // 
            resources.ApplyResources(this.m_gpPageSettings, "m_gpPageSettings");
            this.m_gpPageSettings.Controls.Add(this.m_cbToplevelTemplate);
            this.m_gpPageSettings.Controls.Add(this.m_lbToplevelTemplate);
            this.m_gpPageSettings.Controls.Add(this.m_lbHeightPixels);
            this.m_gpPageSettings.Controls.Add(this.m_tbPageHeight);
            this.m_gpPageSettings.Controls.Add(this.m_lbWidhtPixels);
            this.m_gpPageSettings.Controls.Add(this.m_tbPageWidth);
            this.m_gpPageSettings.Controls.Add(this.m_labelPageHeight);
            this.m_gpPageSettings.Controls.Add(this.m_lbPageWidth);
            this.m_gpPageSettings.Name = "m_gpPageSettings";
            this.m_gpPageSettings.TabStop = false;
            // 
            // m_cbToplevelTemplate
            // 
            resources.ApplyResources(this.m_cbToplevelTemplate, "m_cbToplevelTemplate");
            this.m_cbToplevelTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbToplevelTemplate.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_cbToplevelTemplate, ((global::System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_cbToplevelTemplate.IconAlignment"))));
            this.m_cbToplevelTemplate.Name = "m_cbToplevelTemplate";
            this.m_tt.SetToolTip(this.m_cbToplevelTemplate, resources.GetString("m_cbToplevelTemplate.ToolTip"));
            this.m_cbToplevelTemplate.SelectedIndexChanged += new System.EventHandler(this.m_cbToplevelTemplate_SelectedIndexChanged);
            // 
            // m_lbToplevelTemplate
            // 
            resources.ApplyResources(this.m_lbToplevelTemplate, "m_lbToplevelTemplate");
            this.m_lbToplevelTemplate.Name = "m_lbToplevelTemplate";
            // 
            // m_lbHeightPixels
            // 
            resources.ApplyResources(this.m_lbHeightPixels, "m_lbHeightPixels");
            this.m_lbHeightPixels.Name = "m_lbHeightPixels";
            // 
            // m_tbPageHeight
            // 
            this.m_errorProvider.SetIconAlignment(this.m_tbPageHeight, ((global::System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbPageHeight.IconAlignment"))));
            resources.ApplyResources(this.m_tbPageHeight, "m_tbPageHeight");
            this.m_tbPageHeight.Name = "m_tbPageHeight";
            this.m_tt.SetToolTip(this.m_tbPageHeight, resources.GetString("m_tbPageHeight.ToolTip"));
            this.m_tbPageHeight.TextChanged += new System.EventHandler(this.m_tbPageHeight_TextChanged);
            // 
            // m_lbWidhtPixels
            // 
            resources.ApplyResources(this.m_lbWidhtPixels, "m_lbWidhtPixels");
            this.m_lbWidhtPixels.Name = "m_lbWidhtPixels";
            // 
            // m_tbPageWidth
            // 
            this.m_errorProvider.SetIconAlignment(this.m_tbPageWidth, ((global::System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbPageWidth.IconAlignment"))));
            resources.ApplyResources(this.m_tbPageWidth, "m_tbPageWidth");
            this.m_tbPageWidth.Name = "m_tbPageWidth";
            this.m_tt.SetToolTip(this.m_tbPageWidth, resources.GetString("m_tbPageWidth.ToolTip"));
            this.m_tbPageWidth.TextChanged += new System.EventHandler(this.m_tbPageWidth_TextChanged);
            // 
            // m_labelPageHeight
            // 
            resources.ApplyResources(this.m_labelPageHeight, "m_labelPageHeight");
            this.m_labelPageHeight.Name = "m_labelPageHeight";
            // 
            // m_lbPageWidth
            // 
            resources.ApplyResources(this.m_lbPageWidth, "m_lbPageWidth");
            this.m_lbPageWidth.Name = "m_lbPageWidth";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_lbMaxClients
            // 
            resources.ApplyResources(this.m_lbMaxClients, "m_lbMaxClients");
            this.m_lbMaxClients.Name = "m_lbMaxClients";
            // 
            // m_tbMaxClients
            // 
            resources.ApplyResources(this.m_tbMaxClients, "m_tbMaxClients");
            this.m_errorProvider.SetIconAlignment(this.m_tbMaxClients, ((global::System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_tbMaxClients.IconAlignment"))));
            this.m_tbMaxClients.Name = "m_tbMaxClients";
            this.m_tt.SetToolTip(this.m_tbMaxClients, resources.GetString("m_tbMaxClients.ToolTip"));
            this.m_tbMaxClients.TextChanged += new System.EventHandler(this.m_tbMaxClients_TextChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tbMaxClients);
            this.Controls.Add(this.m_lbMaxClients);
            this.Controls.Add(this.m_gpPageSettings);
            this.Name = "GenVisuSettingsEditor";
            this.m_gpPageSettings.ResumeLayout(false);
            this.m_gpPageSettings.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// Registers the visu instance data under the id "VisuInfo"; the element is a dictionary and is
    /// wrapped in VisuInstanceData.
    /// </summary>
    public class VisuInstanceDataFactory : IModuleInstanceDataFactory
    {
        /// <summary>
        /// Static so that callers such as ScriptVisuInstanceDataExtender can request the data
        /// without a factory instance.
        /// </summary>
        public static string SDataId
        { get { return "VisuInfo"; } }

        #region IModuleInstanceDataFactory Members

        public string DataId
        {
            get { return SDataId; }
        }

        public IModuleDataElem CreateElem(IModuleDataElemFactory def)
        {
            return def.CreateDict();
        }

        /// <summary>
        /// The element must be a writable dictionary such as CreateElem produces; anything else
        /// fails the cast.
        /// </summary>
        public IInstanceData Create(IModuleDataElemFactory def, IModuleDataElem e, bool bIsToModify)
        {
            return new VisuInstanceData(def, (IModuleDataDictW)e, bIsToModify);
        }

        #endregion
    }

    /// <summary>
    /// Getters return null when their key is absent; setters require bIsToModify and throw
    /// InvalidOperationException otherwise.
    /// </summary>
    [DebuggerDisplay("Pagevisu: {PageVisu}, UpVisu: {UpVisu}")]
    internal class VisuInstanceData : IVisuInstanceDataW
    {
        private IModuleDataElemFactory m_def;
        private IModuleDataDictW m_dict;
        private bool m_bIsToModify;

        public VisuInstanceData(IModuleDataElemFactory def, IModuleDataDictW dict, bool bIsToModify)
        {
            m_def = def;
            m_dict = dict;
            m_bIsToModify = bIsToModify;
        }

        #region IVisuInstanceData Members

        /// <summary>
        /// ItemValDef is given null as its fallback, so an absent key reads as null here.
        /// </summary>
        public string PageVisu
        {
            get { return DataH.ItemValDef<string>(m_dict.Get(PropPageVisu), null); }
        }

        /// <summary>
        /// Nullable so that an unset flag (null) differs from an explicit false; get_toplevel_tab
        /// relies on that to fall back to the module declaration.
        /// </summary>
        public bool? ToplevelTab
        {
            get
            {
                IModuleDataElem elem = m_dict.Get(PropToplevelTab);
                return elem != null ? DataH.ItemValT<bool>(elem) : null;
            }
        }

        /// <summary>
        /// Returns null when no list is stored; otherwise each element is turned into an
        /// IEmbeddedVisuInfo through EmbeddedVisuInfo.Create.
        /// </summary>
        public ICollection<IEmbeddedVisuInfo> EmbeddedVisus
        {
            get
            {
                IModuleDataList evis = m_dict.Get(PropEmbeddedVisus) as IModuleDataList;
                if (evis == null)
                {
                    return null;
                }
                return Fun.CollFromEnum<IEmbeddedVisuInfo>(evis.NumElems,
                    Fun.Map<IModuleDataDict, IEmbeddedVisuInfo>(EmbeddedVisuInfo.Create,
                        Fun.Map<IModuleDataElem, IModuleDataDict>(e =>
                        {
                            if (e is IModuleDataDict)
                                return e as IModuleDataDict;
                            // A non-dictionary element is swapped for a new empty dictionary at
                            // the same index, inserted first and the old one removed after, so the
                            // list keeps its length and order.
                            IModuleDataDictW dict = m_def.CreateDict();
                            evis.Elems.Insert(evis.Elems.IndexOf(e), dict);
                            evis.Elems.Remove(e);
                            return dict;
                        }, evis.Elems)));
            }
        }

        #endregion

        #region IVisuInstanceDataW Members

        public void SetPageVisu(string stVisuPath)
        {
            AssertIsToModify();
            m_dict.Set(PropPageVisu, m_def.CreateItem(stVisuPath));
        }

        public void SetToplevelTab(bool bValue)
        {
            AssertIsToModify();
            m_dict.Set(PropToplevelTab, m_def.CreateItem(bValue));
        }

        /// <summary>
        /// A null argument removes the key so EmbeddedVisus later reads null, while an empty
        /// sequence stores an empty list.
        /// </summary>
        public void SetEmbeddedVisus(IEnumerable<IEmbeddedVisuInfo> vds)
        {
            AssertIsToModify();
            if (vds == null) {
                m_dict.Remove(PropEmbeddedVisus);
                return;
            }
            IModuleDataListW list = m_def.CreateList();
            foreach (IEmbeddedVisuInfo evi in vds)
            {
                // Inserting at NumElems appends, so stored order matches the input order.
                list.Insert(list.NumElems, EmbeddedVisuInfo.CreateDict(m_def, evi));
            }
            m_dict.Set(PropEmbeddedVisus, list);
        }

        #endregion
        #region IInstanceData Members

        /// <summary>
        /// Never reports a change: the returned diff has NeedsChange false and Apply does nothing.
        /// </summary>
        public IInstanceDataDiff Diff(ICompileInfo ci, IModule md)
        {
            return new VisuInstanceDataDiff();
        }

        #endregion

        /// <summary>
        /// Called first by each setter so a read-only instance throws before the dictionary is
        /// touched.
        /// </summary>
        private void AssertIsToModify()
        {
            if (!m_bIsToModify)
                throw new InvalidOperationException("Object is read-only");
        }

        /// <summary>
        /// These are the stored keys; embedded visus live under "EVIs", so renaming a key would
        /// leave data stored under the old name unread.
        /// </summary>
        private const string PropPageVisu = "PageVisu";
        private const string PropToplevelTab = "ToplevelTab";
        private const string PropEmbeddedVisus = "EVIs";
    }

    internal class VisuInstanceDataDiff : IInstanceDataDiff
    {
        #region IInstanceDataDiff Members

        public bool NeedsChange
        {
            get { return false; }
        }

        public string GetDataLossWarning()
        {
            return "";
        }

        public IUndoableAction Apply(IModuleInstance mi)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Script-facing accessors for a module instance's visu data, with snake_case methods; reads go
    /// through the cached object and each write resolves a writable object, updates it and commits.
    /// </summary>
    public class ScriptVisuInstanceDataExtender
    {

        /// <summary>
        /// Project handle and object guid are kept so ModuleInstObj can re-resolve the object
        /// later; m_DeclData is the module's visu declaration, used as a fallback by
        /// get_toplevel_tab.
        /// </summary>
        public ScriptVisuInstanceDataExtender(IModuleInstanceObject mio)
        {
            m_mio = mio;
            if (m_mio.MetaObject != null)
            {
                m_nProjMio = m_mio.MetaObject.ProjectHandle;
                m_gdMio = m_mio.MetaObject.ObjectGuid;
                m_um = SystemInstances.ObjectMgr.GetUndoManager(m_mio.MetaObject.ProjectHandle);
            }
            if (mio.MetaData != null)
            {
                m_DeclData = (ModuleVisuDecl)mio.MetaData.GetExtensionDecl(ModuleVisuDeclCreator.ID);
            }
        }

        /// <summary>
        /// The script engine is looked up by its interface's full type name on first use and
        /// cached.
        /// </summary>
        private PELTELOR.ElreVia.ScriptEngine.IScriptEngine ScriptEngine
        {
            get
            {
                if (m_Engine == null)
                {
                    m_Engine = (PELTELOR.ElreVia.ScriptEngine.IScriptEngine)
                                   ComponentManager.Singleton.InstanceFactory.GetSystemInstance(typeof(PELTELOR.ElreVia.ScriptEngine.IScriptEngine).FullName);
                }
                return m_Engine;
            }
        }

        IModuleInstanceObject ModuleInstObj
        {
            get
            {
                // When the cached object's MetaObject has become null, it is resolved again from
                // the stored project handle and guid.
                if (m_mio != null && m_mio.MetaObject == null)
                {
                    m_mio = OH.Resolve<IModuleInstanceObject>(m_nProjMio, m_gdMio);
                }
                return m_mio;
            }
        }

        IVisuInstanceData InstanceData
        {
            get { return (IVisuInstanceData)ModuleInstObj.GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId); }
        }

        #region API methods

        /// <summary>
        /// Returns an empty string, never null, both when there is no instance data and when no
        /// page visu is set.
        /// </summary>
        public string get_page_visu()
        {
            return InstanceData != null ? InstanceData.PageVisu ?? string.Empty : string.Empty;
        }

        public void set_page_visu(String stVisuPath)
        {
            if (ModuleInstObj != null)
            {
                // Writes need an object from ResolveW rather than the cached one; if ResolveW
                // returns null the value is dropped without error.
                IModuleInstanceObject mioW = OH.ResolveW<IModuleInstanceObject>(ModuleInstObj.MetaObject.ProjectHandle, ModuleInstObj.MetaObject.ObjectGuid);
                if (mioW != null)
                {
                    IVisuInstanceDataW ivdW = (IVisuInstanceDataW)mioW.GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId);
                    ivdW.SetPageVisu(stVisuPath);
                    // Commits the change on the writable object's MetaObject.
                    OH.Commit(mioW.MetaObject, true, null);
                }
            }
        }
        /// <summary>
        /// Precedence is instance value, then the declaration's value, then false; with the key
        /// unset and a declaration saying true, the result is true.
        /// </summary>
        public bool get_toplevel_tab()
        {
            return (InstanceData != null ? InstanceData.ToplevelTab : null) ?? (m_DeclData != null ? m_DeclData.ToplevelTab : false);
        }

        public void set_toplevel_tab(bool bToplevel)
        {
            if (ModuleInstObj != null)
            {
                IModuleInstanceObject mioW = OH.ResolveW<IModuleInstanceObject>(ModuleInstObj.MetaObject.ProjectHandle, ModuleInstObj.MetaObject.ObjectGuid);
                if (mioW != null)
                {
                    IVisuInstanceDataW ivdW = (IVisuInstanceDataW)mioW.GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId);
                    ivdW.SetToplevelTab(bToplevel);
                    OH.Commit(mioW.MetaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Returns a list of two-element string lists, one per embedded visu, each as [VisuName,
        /// Target].
        /// </summary>
        public IList<IList<string>> get_embedded_visus()
        {
            IList<IList<string>> evis = ((IList<object>)ScriptEngine.CreatePythonList()).Cast<IList<string>>().ToList();
            if (ModuleInstObj.MetaData != null && evis != null)
            {
                foreach (IEmbeddedVisuInfo evi in GenH.GetEmbeddedVisus(ModuleInstObj))
                {
                    // Cast and ToList copy the engine's tuple into a List<string>, so that copy,
                    // not the tuple, is what gets added.
                    IList<string> list = ((IList<object>)ScriptEngine.CreatePythonTuple(evi.VisuName, evi.Target)).Cast<string>().ToList();
                    if (list != null)
                        evis.Add(list);
                }
            }
            return evis;
        }

        /// <summary>
        /// Replaces the whole embedded visu list; each entry must hold at least two elements, read
        /// as [visu name, target] like the output of get_embedded_visus.
        /// </summary>
        public void set_embedded_visus(IList<IList<object>> visus)
        {
            if (ModuleInstObj.MetaData != null)
            {
                IList<IEmbeddedVisuInfo> evis = new List<IEmbeddedVisuInfo>();
                foreach (IList<object> visu in visus)
                {
                    // Ids are computed against the entries built so far in this call, so ids
                    // already stored on the instance are not taken into account.
                    uint nFreeId = GetFreeId(evis);
                    // Element 1 is passed before element 0, after the id, so the order differs
                    // from the script-side [name, target] layout.
                    evis.Add(new EmbeddedVisuInfo(nFreeId, visu[1].ToString(), visu[0].ToString()));
                }
                if (ModuleInstObj != null)
                {
                    IModuleInstanceObject mioW = OH.ResolveW<IModuleInstanceObject>(ModuleInstObj.MetaObject.ProjectHandle, ModuleInstObj.MetaObject.ObjectGuid);
                    if (mioW != null)
                    {
                        IVisuInstanceDataW ivdW = (IVisuInstanceDataW)mioW.GetInstanceData(StandardExtension.SPrefix, VisuInstanceDataFactory.SDataId);
                        ivdW.SetEmbeddedVisus(evis);
                        OH.Commit(mioW.MetaObject, true, null);
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// Passes the LinkId of each given entry to VisuH.GetFreeId; for the first entry of a call
        /// the sequence is empty.
        /// </summary>
        private static uint GetFreeId(IEnumerable<IEmbeddedVisuInfo> evis)
        {
            return VisuH.GetFreeId<uint>(Fun.Map<IEmbeddedVisuInfo, uint>(evi => evi.LinkId, 0u, evis), new VisuH.UintClass());
        }

        #region MemberVars

        IModuleInstanceObject m_mio;
        /// <summary>
        /// Together with m_gdMio, kept for re-resolving the module instance in ModuleInstObj.
        /// </summary>
        int m_nProjMio;
        Guid m_gdMio;
        ModuleVisuDecl m_DeclData;
        PELTELOR.ElreVia.ScriptEngine.IScriptEngine m_Engine;
        private IUndoManager m_um;

        #endregion

    }
}
