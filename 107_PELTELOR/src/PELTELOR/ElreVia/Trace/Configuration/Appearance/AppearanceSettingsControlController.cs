/*
 * Backs an appearance settings control. It keeps working copies of a trace record and its diagram
 * settings, and it turns background color edits into preview updates on the model listener.
 * Initialize must run first, because it sets every field that the other handlers read. Reset loads
 * the default background colors into the working copy and then re-runs Initialize, so the listener
 * shows the colors again and the preview is rebuilt. UseAsDefault goes the other way: it writes
 * the working copy's colors into the loaded defaults, stores them and tells the user.
 */
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Trace.Configuration.Common;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.FPlot;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance
{
    internal sealed class AppearanceSettingsControlController : IAppearanceSettingsControlViewListener
    {
        private IAppearanceSettingsControlModelListener _appearanceSettingsControlModelListener;

        private ITraceRecord6 _traceRecordWorkingCopy;
        private IDiagramSettings _diagramSettingsWorkingCopy;

        private ITraceDiagram _traceDiagram;

        private IAxisSettings2 _yAxisSettings;

        private FixedScaler _scaler;

        // Project handle 
        private int _iProjectHandle;

        #region IAppearanceSettingsControlViewListener methods

        internal AppearanceSettingsControlController(
            IAppearanceSettingsControlModelListener appearanceSettingsControlModelListener,
            int iProjectHandle)
        {
            _appearanceSettingsControlModelListener = appearanceSettingsControlModelListener;
            _iProjectHandle = iProjectHandle;
        }


        public void Initialize(ITraceRecord6 traceRecordWorkingCopy, ITraceDiagram traceDiagram)
        {
            _traceRecordWorkingCopy = traceRecordWorkingCopy;
            // The diagram settings are taken from the diagram's own appearance, so color edits
            // below change that object directly.
            _diagramSettingsWorkingCopy = traceDiagram.Appearance.DiagramSettings;
            _traceDiagram = traceDiagram;

            _yAxisSettings = traceDiagram.Appearance.YAxisDefault;

            // The scaler is built once and keeps the time axis and y-axis settings objects, so
            // every later preview reuses the same ranges.
            _scaler = new FixedScaler(_traceRecordWorkingCopy.TimeAxis, _yAxisSettings);

            // Round-tripping through the ARGB integer passes a Color with the same channel values
            // but without any known or named color identity.
            int iColorArgb = _diagramSettingsWorkingCopy.BgColor.ToArgb();
            _appearanceSettingsControlModelListener.ShowBackColor(Color.FromArgb(iColorArgb));

            iColorArgb = _diagramSettingsWorkingCopy.BgColorSel.ToArgb();
            _appearanceSettingsControlModelListener.ShowBackColorOnSelection(Color.FromArgb(iColorArgb));

            // Only the two background colors are passed here; the preview call below rebuilds the
            // axis and diagram configs from the current state.
            UpdatePreview();
        }


        public void BackColorChanged(Color color)
        {
            _diagramSettingsWorkingCopy.BgColor = color;
            UpdatePreview();
        }


        public void BackColorOnSelectionChanged(Color color)
        {
            _diagramSettingsWorkingCopy.BgColorSel = color;
            UpdatePreview();
        }


        /// <summary>
        /// Relies on an earlier Initialize call, since it passes the stored trace record and
        /// diagram back into it.
        /// </summary>
        public void Reset()
        {

            // Restore default settings
            IAppearanceSettings setDefault = Utils.GetDefaultAppearanceSettings();
            IDiagramSettings settingsDefault = setDefault.Diagram;

            // Only the background and selection colors are overwritten, so any other diagram
            // settings in the working copy stay as they are.
            CopyTo(settingsDefault, _diagramSettingsWorkingCopy);

            Initialize(_traceRecordWorkingCopy, _traceDiagram);
        }


        public void UseAsDefault()
        {
            // load the saved default-settings
            IAppearanceSettings settingsDefault = Utils.GetDefaultAppearanceSettings();

            IDiagramSettings diagramSettingsDefault = settingsDefault.Diagram;

            // set settings to dialog settings
            CopyTo(_diagramSettingsWorkingCopy, diagramSettingsDefault);

            // store configuration.
            APEnvironment.CreateTraceDefaultConfiguration().SetDefaultAppearance(settingsDefault);

            // give MessageBox to the user
            APEnvironment.MessageService.Information(Strings.AppearanceSavedAsDefault, string.Empty, null);
        }


        private void UpdatePreview()
        {
            // The three config properties are evaluated on each call, so the preview always
            // reflects the working copy's current colors and axis settings.
            _appearanceSettingsControlModelListener.UpdatePreview(_scaler, DiagramConfig, XAxisConfig, YAxisConfig);
        }


        #endregion

        #region Private properties

        private PlotDiagramConfig DiagramConfig
        {
            get
            {
                Color colorBackground = _diagramSettingsWorkingCopy.BgColor;
                Color colorBackgroundOnSelection = _diagramSettingsWorkingCopy.BgColorSel;

				return new PlotDiagramConfig(
					colorBackground,
					colorBackgroundOnSelection
					);
            }
        }


        private PlotAxisConfig XAxisConfig
        {
            // The microsecond flag from the trace record selects how time labels are formatted.
            // The view settings object is only attached as the config's tag.
            get { return CnfH.CnvtAxisSettings(_traceRecordWorkingCopy.TimeAxis, PlotAxisConfig.EType.T, CnfH.CreateViewSettings(_traceRecordWorkingCopy.TimeAxis), Utils.IsResolutionMicroseconds(_traceRecordWorkingCopy)); }
        }


        private PlotAxisConfig YAxisConfig
        {
            get { return CnfH.CnvtAxisSettings(_yAxisSettings, PlotAxisConfig.EType.Value, CnfH.CreateViewSettings(_yAxisSettings), Utils.IsResolutionMicroseconds(_traceRecordWorkingCopy)); }
        }

        #endregion


        #region Static helpers

        /// <summary>
        /// copies appearance settings.
        /// </summary>
        /// <param name="source">source</param>
        /// <param name="target">target</param>
        internal static void CopyTo(IDiagramSettings source, IDiagramSettings target)
        {
            //  Style
            target.BgColor = source.BgColor;
            target.BgColorSel = source.BgColorSel;
        }

        #endregion
    }
}
