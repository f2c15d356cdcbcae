/*
 * Calls from the trend wizard view: Initialize takes the current control element names, the
 * trend's index among all trends, the visualization's elements, an element creator factory and the
 * trend's rectangle; Ok returns generation entries.
 */
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	internal interface ITrendWizardViewListener
	{
		void Initialize(TrendControlElements trendControlElements, int iIndexOfTrendWithinAllTrends, IVisualElemList allVisualElemsOfVisu, IVisualElemCreatorFactory visualElemCreatorFactory, Rectangle trendPosition);

		void Ok(out ICollection<TrendControlElementGenerationInfo> generationInfo);
	}
}
