/*
 * Visitor contract covering fourteen exported type signature kinds, from simple, enum and subrange
 * signatures to arrays, pointers, references, unions, bit fields, properties and executables. An
 * implementation must define every overload, and C# selects among them by the compile-time type of
 * the argument, not its runtime type.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{

    interface IExportedTypeSignatureVisitor
    {
		void Visit(ExportedInterfaceUnionSignature exportSignature);
		void Visit(ExportedPointerSignature exportSignature);
		void Visit(ExportedSubrangeSignature exportSignature);
		void Visit(ExportedSimpleSignature exportSignature);
		void Visit(ExportedEnumSignature exportSignature);
		void Visit(ExportedReferenceSignature exportSignature);
		void Visit(ExportedAliasTypeSignature exportSignature);
		void Visit(ExportedUserDefTypeSignature exportSignature);
		void Visit(ExportedUnionTypeSignature exportSignature);
		void Visit(ExportedBitFieldSignature exportSignature);
		void Visit(ExportedArraySignature exportSignature);
		void Visit(ExportedPropertySignature exportSignature);
		void Visit(ExportedByteAddressedIOArraySignature exportedOverlappingIOArraySignature);
		void Visit(ExportedExecutableSignature exportedCallableSignature);
	}
}
