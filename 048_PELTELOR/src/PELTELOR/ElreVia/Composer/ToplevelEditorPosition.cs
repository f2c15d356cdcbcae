/*
 * Lists where a top-level editor can be placed, stored as short values: the home location, three
 * task priorities from high to low, or a specific task.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using Control=System.Windows.Forms.Control;

namespace PELTELOR.ElreVia.Composer
{
	enum ToplevelEditorPosition : short {HomeLocation = 0, TaskHigh = 1, TaskMedium = 2, TaskLow = 3, TaskSpecific = 4}
}
