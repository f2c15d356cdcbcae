using PELTELOR.ElreVia.Core.ExternalFile;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FieldbusCAARTS;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Utilities;

using LME = PELTELOR.ElreVia.Core.LanguageModel.LanguageModelExstensions;
using LMP = PELTELOR.ElreVia.LanguageModelIdentifiers.MSIdentifiers;
using LMP3 = PELTELOR.ElreVia.LanguageModelIdentifiers.MSIdentifiers_3;
using MDeclT = PELTELOR.ElreVia.Composer.IExtensionDecl;
using MI = PELTELOR.ElreVia.LanguageModelIdentifiers;
using ML = PELTELOR.ElreVia.Core.Resources.MultiLangText;
using SUBJ = PELTELOR.ElreVia.LanguageModelIdentifiers.MSIdentifiers_4.@class.module_extension_object.generator.spec_subject;
using PELTELOR.ElreVia.Composer.PersistenceData;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Checks one IO connection of a module instance in the given application and returns a string
	/// result.
	/// </summary>
	public delegate string CheckIoT(string stAppPath, IModuleInstance mi, IModuleIoDecl iod, IIoConnection ioc);
	
	/// <summary>
	/// Where a direct IO target was found: in the same application, in a remote application, or not
	/// at all.
	/// </summary>
	enum EDirectIoTargetStats {SameApp, RemoteApp, NotMappedToApp, NotFound, ModuleNotFound}
	
	/// <summary>
	/// Result of checking a method: found with the right signature, not found, or wrong signature.
	/// </summary>
	enum EMethodCheckRes {OK, MethodNotFound, WrongSignature}
}
