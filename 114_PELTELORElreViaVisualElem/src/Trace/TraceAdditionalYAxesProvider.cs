using System.Collections.Generic;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.VisualElem.Trace.Appearance;

namespace PELTELOR.ElreVia.VisualElem.Trace
{
	/// <summary>
	/// Provides a TraceConfiguration's AxisSettings array (<see cref="IAxisSettings"/> 
	/// and a default YAxis description (<see cref="IAppearanceSettings"/>).
	/// </summary>
	internal sealed class TraceAdditionalYAxesProvider : IAdditionalYAxesProvider
	{
		#region Private fields

		/// <summary>
		/// Holds an <see cref="IAppearanceSettings">IAppearanceSettings</see> implementation.
		/// </summary>
		private IAppearanceSettings _appearanceSettings;

		/// <summary>
		/// An <see cref="IAppearanceSettings">IAppearanceSettings</see> implementation must be an <see cref="IDiagramSettings4">IDiagramSettings4</see>.  
		/// </summary>
		private IDiagramSettings4 _diagramSettings4;

		#endregion
		
		#region Initalization
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TraceAdditionalYAxesProvider"/> class.
		/// </summary>
		/// <param name="appearanceSettings">The appearance settings.</param>
		internal TraceAdditionalYAxesProvider(IAppearanceSettings appearanceSettings)
		{
			_appearanceSettings = appearanceSettings;
			// The AppearanceSetting must be an IDiagramSetting4
			_diagramSettings4 = appearanceSettings.Diagram as IDiagramSettings4;
		}

		#endregion

		#region Public methods
		
		/// <summary>
		/// Gets the default YAxis description.
		/// </summary>
		/// <returns>Default YAxis description.</returns>
		public string GetDefaultYAxisDescription()
		{
			string stDescription = string.Empty;

			// Default YAxis
			IAxisSettings axisSetting = _appearanceSettings.YAxisCommon;
			// Returns an empty string, not null, when no description is drawn, unlike the trend
			// provider.
			if (axisSetting.DrawDescription && !string.IsNullOrEmpty(axisSetting.Description))
			{
				stDescription = axisSetting.Description;
			}

			return stDescription;
		}

		/// <summary>
		/// Gets a list of variable y axis settings for additional axes.
		/// </summary>
		/// <returns>List of variable y axis settings.</returns>
		public IAxisSettings[] GetAdditionalYAxes()
		{
			// More Y-Axes are only available for IDiagramSettings4
			if (_diagramSettings4 == null)
			{
				return new IAxisSettings[0];
			}

			// The settings' own array is returned, not a copy, and without removing duplicate
			// descriptions.
			return _diagramSettings4.AdditionalYAxes;
		}

		/// <summary>
		/// Called by this instance before the hosting dialog closes.
		/// </summary>
		public void BeforeClose()
		{
			// nothing to do in this implementation
		}
		#endregion
	}
}
