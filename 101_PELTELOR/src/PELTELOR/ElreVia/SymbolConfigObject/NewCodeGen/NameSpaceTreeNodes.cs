using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    // Used for visitors.
    interface INameSpaceTreeVisitor
    {
        void Visit(NameSpaceRootNode rootNode);
        void Visit(NameSpaceBranchNode containerNode);
        void Visit(NameSpaceVariableNode variableNode);
        void Visit(NameSpaceDirectAddressVariableNode directAddressVariableNode);
        void Visit(NameSpaceCallPropertyNode propertyNode);
		void Visit(NameSpaceVariablePropertyNode propertyNode);
    }

    // Bitmask to easily discriminate between different sub types of
    // namespace nodes and carry information about the node's state.
    [Flags]
    enum NamespaceNodeFlags : ulong
    {
        None = 0,

        /// <summary>
        /// Low byte: branch or leaf.
        /// </summary>
        NodeTypeMask = 0xFF,
        NodeTypeBranchNode = 0x01,
        NodeTypeLeafNode = 0x02,

        /// <summary>
        /// Second byte: why a branch node exists. It only makes sense together with
        /// NodeTypeBranchNode.
        /// </summary>
        BranchNodeInfoMask = 0xFF00,
        BranchNodeImplicitRootNode = 0x0100,
        BranchNodeApplicationName = 0x0200,
        BranchNodeLibraryNamespace = 0x0400,
        BranchNodeExplicitNamespace = 0x0800,
        BranchNodeMemberAccess = 0x1000,

        /// <summary>
        /// Upper 16 bits of the low word: the kind of source object behind the node. Only nine of
        /// the sixteen bits are assigned.
        /// </summary>
        SigTypeNodeMask = 0xFFFF0000,
        SigTypeGvl = 0x00010000,
        SigTypeProgram = 0x00020000,
        SigTypeFB = 0x00040000,
        SigTypeStruct = 0x00080000,
        SigTypeMethod = 0x00100000,
        SigTypeAction = 0x00200000,
        SigTypeProperty = 0x00400000,
        SigTypeTransition = 0x00800000,
        SigTypeFunction = 0x01000000,

        /// <summary>
        /// Bits 32 to 39: kind of exported variable held by a leaf.
        /// </summary>
        ExportedVariableTypeMask = 0xFF00000000,
        ExportedVariableFlag = 0x0100000000,
        ExportedStaticVariableFlag = 0x0200000000,
        ExportedPropertyVariableFlag = 0x0400000000,    // Read/Write property
        ExportedExecutableVariableFlag = 0x0800000000,
        ExportedVariableFlagBogus = 0x010000000000,       // A read-only bogus variable to hold variable access paths consisting of multiple atomic accesses.
        ExportedStaticVariableFlagBogus = 0x020000000000,       // A read-only bogus variable to hold variable access paths consisting of multiple atomic accesses.
        ExportedPropertyVariableFlagBogus = 0x040000000000,       // A read-only bogus variable to hold variable access paths consisting of multiple atomic accesses.
        ExportedExecutableVariableFlagBogus = 0x080000000000,       // A read-only bogus variable to hold variable access paths consisting of multiple atomic accesses.

        /// <summary>
        /// Ready-made leaf values. For example, ExportedVariable is 0x0100000000 | 0x02 =
        /// 0x0100000002, so it passes both the leaf test and the variable-kind test.
        /// </summary>
        ExportedVariable = ExportedVariableFlag | NodeTypeLeafNode,
        ExportedStaticVariable = ExportedStaticVariableFlag | NodeTypeLeafNode,
        ExportedPropertyVariable = ExportedPropertyVariableFlag | NodeTypeLeafNode,
        ExportedExecutableVariable = ExportedExecutableVariableFlag | NodeTypeLeafNode,


        /// <summary>
        /// Top state bits, kept apart from the type bits so they can be set or cleared without
        /// changing how the node is classified.
        /// </summary>
        NodeFlagsMask = 0xFF0000000000,
        NodeFlagHidden = 0x100000000000,
        NodeHasExecutableChildren = 0x200000000000          // Dealing with a branch node that can have a body
    }

}
