/*
 * Combinable flags for a visualization search; 3 selects both criteria.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	[Flags]
	public enum FindVisuFlags
	{
		None = 0,
		ByVisuName = 1,
		ByTypeOrInstance = 2
	}
}
