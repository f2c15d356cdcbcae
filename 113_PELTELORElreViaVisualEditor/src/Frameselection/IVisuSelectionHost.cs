/*
 * Host for visualization selection: it creates the navigator and supplies the project handle,
 * object GUID and precompile context.
 */
using System;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualEditor.Frameselection
{
	public interface IVisuSelectionHost
	{
		IVisuNavigator CreateNavigator();
		int ProjectHandle { get; }
		Guid ObjectGuid { get; }
		IPreCompileContext Precom { get; }
	}
}
