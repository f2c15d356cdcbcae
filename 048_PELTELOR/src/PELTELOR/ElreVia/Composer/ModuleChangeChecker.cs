/*
 * Declares result codes for slot order comparison and for top-level info checks.
 */
using System.Linq.Expressions;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Composer
{
	enum ESlotOrderDiff {None, OrderChanged}
	
	enum ETLInfoDiff {None, TLMissing, TLInvalid}
}
