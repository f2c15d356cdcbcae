using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Task;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Script;
using PELTELOR.ElreVia.TieredOutputManager;
using PELTELOR.ElreVia.Core.ProjectInfo;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TaskScheduler;

using VarDecl=PELTELOR.ElreVia.Core.LanguageModel.LanguageModel.VarDecl;
using MDev=PELTELOR.ElreVia.DeviceObject.MDevice;

using P1Cat=PELTELOR.ElreVia.Core.Objects.CATEGORIES;
using ML = PELTELOR.ElreVia.Core.Resources.MultiLangText;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.InfoDialog;
using PELTELOR.ElreVia.FieldbusCAARTS;
using System.Web;
using ExtApp = PELTELOR.ElreVia.Core.ExtendedApp.SystemInstances;
using PELTELOR.ElreVia.FieldbusAddIn;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Decides, per variable declaration, whether it is kept.
	/// </summary>
	delegate bool VarFilterT(VarDecl vd);
	
	/// <summary>
	/// Decides selectability from the whole path of declarations, not only the last one.
	/// </summary>
	delegate bool VarSelectableT(IList<VarDecl> path);
}
