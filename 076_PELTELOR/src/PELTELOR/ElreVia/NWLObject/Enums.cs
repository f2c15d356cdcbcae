using System;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Enumeration encoding the Kind of a POU.
    /// </summary>
    enum KindOfPOU
    {
        /// <summary>
        /// The POU is a program.
        /// </summary>
        Program,

        /// <summary>
        /// The POU is a function block.
        /// </summary>
        FunctionBlock,

        /// <summary>
        /// The POU is a function.
        /// </summary>
        Function
    }

    /// <summary>
    /// Enumeration encoding the type of a message.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Explicit values keep the numeric encoding fixed if members are reordered.
        /// </summary>
        Information = 0,
        Warning = 1,
        Error = 2,
        CriticalError = 3,
        Assertion = 4
    }

    /// <summary>
    /// Parameters controlling the repair of items.
    /// </summary>
    [Flags]
    public enum RepairerParams
    {
        /// <summary>
        /// Marked with [Flags], so values may be combined bitwise; None is the empty set.
        /// </summary>
        None = 0,
        TransferFromRValueToAssignment = 1,
        TransferFromInputToBoxInput = 2,
        ClearTopLevelAssignmentModifier = 8,
        AddTransitionAssignment = 4
    }
}
