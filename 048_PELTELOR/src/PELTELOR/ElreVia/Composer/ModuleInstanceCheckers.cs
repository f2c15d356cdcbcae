/*
 * Declares an IO check callback that returns a string, and outcome codes for locating a direct IO
 * target and for checking methods.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	public delegate string CheckIoT(string stAppPath, IModuleInstance mi, IModuleIoDecl iod, IIoConnection ioc);
	
	enum EDirectIoTargetStats {SameApp, RemoteApp, NotMappedToApp, NotFound, ModuleNotFound}
	
	enum EMethodCheckRes {OK, MethodNotFound, WrongSignature}
}
