using PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// The commands from the appearance view. Axis indices follow the scheme in which 0 is the x
    /// axis.
    /// </summary>
    interface IAppearanceSettingsDialogViewListener
    {
        void Initialize();
        void SaveChanges();
        void DiagramBackgroundChanged(EDiagramBackground eDiagramBackground);
		void BackColorChanged(INamedStyleColor color);
        void Reset();
        void UseAsDefault();

        /// <summary>
        /// Returns the URL of the online help document.
        /// </summary>
        string GetOnlineHelpUrl();

        ITraceMgrPacket GetModifiedPackage();

		/// <summary>
		/// Notifies the controller whenever the configuration of an axis is selected. This to find out which axis' preview
		/// has to be shown.
		/// </summary>
		/// <param name="iWhichConfiguration">Zero based index of axis how the model associates the axes: 0 is always 
		/// the x axis, all other indexes are y axes; -1 is null axis</param>
		void AxisConfigurationSelected(int iWhichConfiguration);

		/// <summary>
		/// Notifies the model that a new additional y axis is to be added
		/// </summary>
		void AddAdditionalYAxis();

		/// <summary>
		/// Notifies the model that the additional y axis selected before is to be deleted
		/// </summary>
		void DeleteAdditionalYAxis();
    }
}
