/*
 * Turns a 32-bit PNIO status into readable text. The value is split into four bytes, highest
 * first. Only when the top byte is 0xDE or 0xDF and the second is 0x80 is the third byte split
 * into a class nibble and a code nibble and looked up in one of three tables. Anything else,
 * including a class or code with no table entry, yields the value as eight hex digits.
 */
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    class PNIOStatus
    {
        uint pnioStatus;

        internal PNIOStatus(uint pnioStatus)
        {
            this.pnioStatus = pnioStatus;
        }

        /// <summary>
        /// Bytes are taken from the most significant end; for 0xDE80A200 the four properties give
        /// 0xDE, 0x80, 0xA2 and 0x00.
        /// </summary>
        byte ErrorCode { get { return (byte)((pnioStatus >> 24) & 0xFF); } }
        byte ErrorDecode { get { return (byte)((pnioStatus >> 16) & 0xFF); } }
        byte ErrorCode1 { get { return (byte)((pnioStatus >> 8) & 0xFF); } }
        byte ErrorCode2 { get { return (byte)(pnioStatus & 0xFF); } }

        internal static string CreateErrorMessage(PNIOStatus pnStatus)
        {
            if (pnStatus.ErrorCode == 0xDE || pnStatus.ErrorCode == 0xDF)
            {
                if (pnStatus.ErrorDecode == 0x80)
                {
                    // The high nibble selects the table and the low nibble the entry; 0xA2 gives
                    // class 0xA and code 2, which the application table maps to "module failure".
                    byte errorClass = (byte)((pnStatus.ErrorCode1 >> 4) & 0xF);
                    byte errorCode = (byte)(pnStatus.ErrorCode1 & 0xF);
                    string errMsg = null;

                    switch (errorClass)
                    {
                        // application
                        case 0xA:
                            errMsg = GetApplicationErrorCodeText(errorCode);
                            break;

                        // access
                        case 0xB:
                            errMsg = GetAccessErrorCodeText(errorCode);
                            break;

                        // resource
                        case 0xC:
                            errMsg = GetResourceErrorCodeText(errorCode);
                            break;
                    }

                    // A null text from a table, or a class with no case, falls through to the hex
                    // form.
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        return errMsg;
                    }
                }
            }

            // For example, 0x00000000 becomes "PNIO-Status: 0x00000000".
            return string.Format("PNIO-Status: 0x{0:X8}", pnStatus.pnioStatus);
        }

        /// <summary>
        /// Returns null for codes with no entry, here 3 to 6 and 0xA to 0xF.
        /// </summary>
        static string GetApplicationErrorCodeText(byte errorCode)
        {
            switch (errorCode)
            {
                case 0x0:
                    return "read error";
                case 0x1:
                    return "write error";
                case 0x2:
                    return "module failure";
                case 0x7:
                    return "busy";
                case 0x8:
                    return "version conflict"; 
                case 0x9:
                    return "feature not supported";
            }

            return null;
        }

        /// <summary>
        /// Returns null for codes 0xB to 0xF.
        /// </summary>
        static string GetAccessErrorCodeText(byte errorCode)
        {
            switch (errorCode)
            {
                case 0x0:
                    return "invalid index";
                case 0x1:
                    return "write length error";
                case 0x2:
                    return "invalid slot / subslot";
                case 0x3:
                    return "type conflict";
                case 0x4:
                    return "invalid area / API";
                case 0x5:
                    return "state conflict";
                case 0x6:
                    return "access denied"; 
                case 0x7:
                    return "invalid range"; 
                case 0x8:
                    return "invalid parameter";
                case 0x9:
                    return "invalid type"; 
                case 0xA:
                    return "backup"; 
            }

            return null;
        }

        /// <summary>
        /// Returns null for codes 4 to 0xF.
        /// </summary>
        static string GetResourceErrorCodeText(byte errorCode)
        {
            switch (errorCode)
            {
                case 0x0:
                    return "read constrain conflict";
                case 0x1:
                    return "write constrain conflict";
                case 0x2:
                    return "resource busy";
                case 0x3:
                    return "resource unavailable";
            }

            return null;
        }
    }
}
