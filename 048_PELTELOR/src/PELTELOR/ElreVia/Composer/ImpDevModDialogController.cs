/*
 * Declares two predicates over variable declarations: one filters a single declaration, and the
 * other decides whether a path of declarations can be selected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextList;


using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.STObject;
using System.Web;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.Composer
{
	delegate bool VarFilterT(VarDecl vd);
	
	delegate bool VarSelectableT(IList<VarDecl> path);
}
