/*
 * Defines shared enums for x86 code generation: register numbers, branch conditions, operator
 * flags and access kinds.
 */
using System;

namespace PELTELOR.ElreVia.Code386
{
    public enum Register : byte
    {
        /// <summary>
        /// EAX to EDI take values 0–7 in the standard x86 register-encoding order.
        /// </summary>
        EAX     = 0, 
	    ECX     = 1, 
	    EDX     = 2, 
	    EBX     = 3,
	    ESP     = 4, 
	    EBP     = 5, 
	    ESI     = 6, 
	    EDI     = 7,
	    NONE    = 255,
	    /// <summary>
	    /// AL has the same value as EAX, so the two cannot be told apart at runtime.
	    /// </summary>
	    AL      = EAX,
    }

    public enum Condition : byte 
    {
        VOID            = 0x00,
	    /// <summary>
	    /// Values follow the x86 condition-code numbering, for example E=4, NE=5, L=0x0C.
	    /// </summary>
	    EQ              = 0x04,
	    NE              = 0x05,
	    LT_SIGNED       = 0x0c,
	    LT_UNSIGNED     = 0x02,
	    LE_SIGNED       = 0x0e,
	    LE_UNSIGNED     = 0x06,
	    GT_SIGNED       = 0x0f,
	    GT_UNSIGNED     = 0x07,
	    GE_SIGNED       = 0x0d,
	    GE_UNSIGNED     = 0x03,
        P               = 0x0A,
        NP              = 0x0B,
        FALSE           = 0XF6,
        TRUE            = 0xF7,
        /// <summary>
        /// Aliases share values, so converting one of these values to a string may yield either
        /// name.
        /// </summary>
        NOCONDITION     = VOID,
        z               = EQ,
        NZ              = NE,
        NOT_E           = NE,
        ODD_PARITY      = P,
    }

    [Flags]
    public enum OperatorFlags
    {
        /// <summary>
        /// None is 0x01 rather than zero, so it is a real bit that OR can combine with the other
        /// flags.
        /// </summary>
        None = 0x01,

        AddWithCarry        = 0x02, 
        SubtractWithBorrow  = 0x04,
        Reverse             = 0x08
    }

    public enum Access : byte
    {
        Read    = 0x00, 
        Write   = 0x01,
        Set     = 0x02,
        Reset   = 0x03,
        NONE    = 255
    }
}
