/*
 * Visitor contract with one Visit overload for each of five exported type member kinds;
 * implementers must supply all five, and the overload reached follows the declared type of the
 * passed expression.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{

    interface IExportedTypeMemberVisitor
    {
		void Visit(ExportedCallPropertyTypeMember exportedCallPropertyTypeMember);
		void Visit(ExportedVariablePropertyTypeMember exportedCallPropertyTypeMember);
		void Visit(ExportedTypeMember exportedTypeMember);
		void Visit(ExportedParameterTypeMember exportedTypeMember);
		void Visit(ExportedExecutableTypeMember exportedExecutableTypeMember);
	}

}
