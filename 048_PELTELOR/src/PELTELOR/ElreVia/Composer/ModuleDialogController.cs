/*
 * Declares callbacks that set defaults on a module instance object, the second also receiving the
 * default section.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel; 
using PELTELOR.ElreVia.Core.Objects; 
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceObject;  
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.TargetSettings;


namespace PELTELOR.ElreVia.Composer
{
	delegate void SetDefModuleInstance(IModuleInstanceObject mio);
	
	delegate void SetDefModuleInstanceData(ISec defSec, IModuleInstanceObject mio);
}
