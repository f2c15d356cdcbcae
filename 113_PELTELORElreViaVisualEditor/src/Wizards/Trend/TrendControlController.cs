/*
 * Data for the trend wizard: three control elements, a struct with an instance name and an Fb name
 * for each, and a struct describing one element to generate with its location, instance name,
 * visual element and an insert flag.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	internal enum TrendControlElement
	{
		DateRangeSelector,
		TimeSelector,
		LegendDisplayer
	}

	internal struct TrendControlElements
	{
		internal string						m_stDateRangeSelectorInstanceName;
		internal string						m_stTimeSelectorInstanceName;
		internal string						m_stLegendDisplayerInstanceName;

		internal string						m_stDateRangeSelectorFbName;
		internal string						m_stTimeSelectorFbName;
		internal string						m_stLegendDisplayerFbName;
	}

	internal struct TrendControlElementGenerationInfo
	{
		internal TrendControlElement				m_ControlElement;			//control element
		internal AttachedElementLocation			m_location;					//location of visual elements

		internal string								m_stInstanceName;			//instance name for variable

		internal VisualElementDescription			m_visuElement;
		internal bool								m_bInsert;
	}
}
