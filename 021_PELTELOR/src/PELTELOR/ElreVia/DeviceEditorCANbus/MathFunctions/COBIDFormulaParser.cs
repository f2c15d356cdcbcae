using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions
{
    /// <summary>
    /// Handling of syntax to set the COB-ID
    /// Syntax (several simple math ops):
    /// [<offset>+]($nodeid*<multiplier>|<multiplier>*$nodeid)[+<offset>]
    /// with <offset>, <multiplier> fixed numbers and $nodeid the running variable
    /// Parser based on IEC 61131-3 syntax scanner
    /// </summary>
    public class COBIDFormulaParser
    {
        /// <summary>
        /// Normalize a formula to internal standard
        /// </summary>
        /// <param name="stFormula">Input formula</param>
        /// <returns>Formula in internal normal form</returns>
        public static string NormalizeFormula(string stFormula)
        {
            // Lowercasing first lets "0X" also become "16#". Removing spaces leaves the operators
            // "/+-*()" as the only token boundaries. The result is uppercased at the end, so
            // "$nodeid" comes back as "$NODEID".
            stFormula = stFormula.ToLowerInvariant().Replace("0x", "16#").Replace(" ", ""); // Remove all the white space

            string stNormalized = string.Empty;

            // Read tokens
            int iPos = 0;
            // Walk through the whole formula
            while (iPos < stFormula.Length)
            {
                bool bWriteToken = true;
                string stToken = string.Empty;

                // Search next token
                int iNextTokenStart = stFormula.ToLowerInvariant().IndexOfAny("/+-*()".ToCharArray(), iPos);
                if (iNextTokenStart < 0)
                    iNextTokenStart = stFormula.Length;

                // A blank stands for "no neighbouring operator" and is treated like '+' or '-' in
                // the zero test below.
                char cPreChar = ' ';
                char cNextChar = ' ';
                if (iPos - 1 > 0)
                {
                    cPreChar = stFormula[iPos - 1];
                }
                if (iNextTokenStart < (stFormula.Length - 1))
                {
                    cNextChar = stFormula[iNextTokenStart];
                }

                // Everything including the token before
                stToken = stFormula.Substring(iPos, iNextTokenStart - iPos);
                
                // Each piece is scanned on its own with the IEC scanner, so decimal and "16#"
                // constants are recognised as integers. Anything else, such as "$nodeid", is
                // copied unchanged.
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stToken, false, false, false, false);
                scanner.Initialize(stToken);
                IToken token;
                scanner.GetNext(out token);
                if (token.Type == TokenType.IntegerConstant) // This is an integer, we need to normalize it to a base 10 value
                {
                    bool bSigned;
                    Operator op;
                    bool bDuplicate;
                    ulong uiCalc;
                    scanner.GetInteger(token, out uiCalc, out bSigned, out op, out bDuplicate);

                    // We need 29 bit identifier for CAN-Bus at most
                    uiCalc = uiCalc & (0x1FFFFFFF);

                    // A zero summand is dropped together with the operator after it, e.g.
                    // "0+$nodeid" gives "$NODEID".
                    if (uiCalc == 0 && (
                        (cPreChar == '+' || cPreChar == '-' || cPreChar == ' ')
                        && (cNextChar == ' ' || cNextChar == '+' || cNextChar == '-')))
                    // Token will be deleted if it is 0 and surrounding by +,- or blank
                    {
                        bWriteToken = false;
                        if (cNextChar == ' ' && stNormalized.Length > 0 && stNormalized[stNormalized.Length - 1] == cPreChar)
                            stNormalized = stNormalized.Substring(0, stNormalized.Length - 1);
                    }
                    else
                    {
                        // Reconstruct hexadecimal value (we prefer hexadecimal values)
                        if (stToken.StartsWith("16#"))
                        {
                            // Hex is written in uppercase without leading zeros, e.g. "0x0180"
                            // gives "16#180".
                            stNormalized += "16#" + uiCalc.ToString("X");
                        }
                        else
                        {
                            stNormalized += uiCalc.ToString();
                        }
                    }
                }
                else
                {
                    stNormalized += stToken;
                }
                // The operator is skipped when its constant was removed, so no doubled operator is
                // left behind.
                if ((iNextTokenStart < (stFormula.Length)) && bWriteToken)
                    stNormalized += stFormula.Substring(iNextTokenStart, 1);

                // Step past the operator; it was already copied or deliberately dropped.
                iPos = iNextTokenStart + 1;
            }

            return stNormalized.ToUpperInvariant();
        }

        /// <summary>
        /// Set EDS properties like 'PDO enabled' and 'RTR allowed' into the formula so that this information is used 
        /// for a formula setting the COB-ID of a PDO.
        /// Normalizes the formula first!
        /// </summary>
        /// <param name="stFormula">Input formula</param>
        /// <param name="bEnabled">'PDO enabled'</param>
        /// <param name="bRTR">'PDO allows RTR'</param>
        /// <returns></returns>
        public static string SetFormulaPDOProperties(string stFormula, bool bEnabled, bool bRTR)
        {
            // Bit 31 marks a disabled PDO and bit 30 marks RTR not allowed. Both lie above the 29
            // identifier bits, so they cannot overlap the identifier.
            uint uiOrValue = 0;

            if (!bEnabled)
                uiOrValue |= 0x80000000;
            if (!bRTR)
                uiOrValue |= 0x40000000;

            // Normalizing masks every constant to 29 bits. Flag bits already present in the input
            // are cleared before the new ones are ORed in.
            stFormula = NormalizeFormula(stFormula);

            string stFormulaNew = string.Empty;

            // With the PDO enabled and RTR allowed, the normalized formula is returned unchanged.
            if (uiOrValue != 0)
            {
                // We have predefined flags which have to be set or'ed within the formula

                // Read tokens
                bool bIntegerContanstSet = false;
                int iPos = 0;
                // Walk through the whole formula
                while (iPos < stFormula.Length)
                {
                    string stToken = string.Empty;

                    // Search next token
                    int iNextTokenStart = stFormula.ToLowerInvariant().IndexOfAny("/+-*()".ToCharArray(), iPos);
                    if (iNextTokenStart < 0)
                        iNextTokenStart = stFormula.Length;

                    char cPreChar = ' ';
                    char cNextChar = ' ';
                    if (iPos - 1 > 0)
                    {
                        cPreChar = stFormula[iPos - 1];
                    }
                    if (iNextTokenStart < (stFormula.Length - 1))
                    {
                        cNextChar = stFormula[iNextTokenStart];
                    }

                    // Everything including the token before
                    stToken = stFormula.Substring(iPos, iNextTokenStart - iPos);
                    
                    // Get integer value of token
                    IScanner scanner =  APEnvironment.LanguageModelMgr.CreateScanner(stToken, false, false, false, false);
                    scanner.Initialize(stToken);
                    IToken token;
                    scanner.GetNext(out token);
                    if (token.Type == TokenType.IntegerConstant)
                    {
                        // Integer value
                        ulong uiCalc;
                        bool bSigned;
                        Operator op;
                        bool bDuplicate;
                        scanner.GetInteger(token, out uiCalc, out bSigned, out op, out bDuplicate);

                        // Only the first constant that stands as a summand takes the flags; a
                        // multiplier next to '*' is skipped. E.g. "16#180+$nodeid" with the PDO
                        // disabled gives "16#80000180+$NODEID".
                        if (! bIntegerContanstSet)
                        {
                            // Set the flags to the first constant found
                            if (((cPreChar == '+' || cPreChar == '-' || cPreChar == ' ')
                                && (cNextChar == ' ' || cNextChar == '+' || cNextChar == '-'))
                                || (cPreChar == '+' && cNextChar == ' ')
                                || (cPreChar == ' ' && cNextChar == ' '))                            
                            {
                                uiCalc |= uiOrValue;
                                bIntegerContanstSet = true;
                            }                            
                        }
                        // Reconstruct hexadecimal value (we prefer hexadecimal values)
                        if (stToken.StartsWith("16#"))
                        {
                            stFormulaNew += "16#" + uiCalc.ToString("X");
                        }
                        else
                        {
                            stFormulaNew += uiCalc.ToString();
                        }
                    }
                    else
                    {
                        stFormulaNew += stToken;
                    }

                    if ((iNextTokenStart < (stFormula.Length)))
                        stFormulaNew += stFormula.Substring(iNextTokenStart, 1);

                    iPos = iNextTokenStart + 1;
                }

                // No summand constant was found, so the flags are appended as their own term, e.g.
                // "$nodeid" with RTR not allowed gives "$NODEID+16#40000000".
                if (!bIntegerContanstSet)
                {
                    // No constant found in formula, add a new one
                    stFormulaNew += "+16#" + uiOrValue.ToString("X");
                }
            }
            else
            {
                stFormulaNew = stFormula;
            }

            return stFormulaNew.ToUpperInvariant();
        }

        /// <summary>
        /// Check if a formula is valid for EDS syntax
        /// </summary>
        /// <param name="stFormula">Input formula</param>
        /// <returns></returns>
        public static bool Parse(string stFormula)
        {
            // Accepted forms are a constant, or "$nodeid" optionally multiplied by a constant on
            // either side. Either may be joined by '+' to a further term: constant before node
            // term, or node term before constant. Only '+' and '*' occur. Constants are decimal,
            // "16#" or "0x" hex, and spaces around operators are allowed.
            const string stRegexFormula =
                @"^\s*((([0-9]+|((16#|0x)[0-9a-f]+))(\s*\+\s*(((([0-9]+|((16#|0x)[0-9a-f]+))\s*\*\s*)?\$nodeid)|(\$nodeid\s*\*\s*([0-9]+|((16#|0x)[0-9a-f]+)))))?)"
                + @"|((((([0-9]+|((16#|0x)[0-9a-f]+))\s*\*\s*)?\$nodeid)|(\$nodeid\s*\*\s*([0-9]+|((16#|0x)[0-9a-f]+))))(\s*\+\s*([0-9]+|((16#|0x)[0-9a-f]+)))?))\s*$";

            const RegexOptions options = RegexOptions.None;
            // Lowercasing makes "$NodeID", "0X" and uppercase hex digits match the lowercase
            // pattern.
            stFormula = stFormula.ToLowerInvariant();
            Regex regex = new Regex(stRegexFormula, options);
            return regex.IsMatch(stFormula);
        }

        /// <summary>
        /// Check if a calculation is necessary, e.g. the formula contains references to dynamic values
        /// </summary>
        /// <param name="stFormula"></param>
        /// <returns></returns>
        public static bool NeedsCalculation(string stFormula)
        {
            stFormula = stFormula.ToLowerInvariant();
            // A pure constant needs no calculation. Any "$nodeid" or multiplication does.
            return Parse(stFormula) && (stFormula.Contains("$nodeid") || stFormula.Contains("*"));
        }

        /// <summary>
        /// Calculate with the formula
        /// </summary>
        /// <param name="uiNodeID">Node id</param>
        /// <param name="stFormula">Formula to calculate</param>
        /// <param name="uiCOBID">Calculated COB-ID</param>
        /// <returns></returns>
        public static bool CalculateCOBID(uint uiNodeID, string stFormula, out uint uiCOBID)
        {
            // Stays 0 when the formula is rejected or the calculation throws; the return value
            // tells which.
            uiCOBID = 0;
            bool bCalculated = false;

            if (Parse(stFormula))
            {
                stFormula = stFormula.ToLowerInvariant().Trim().Replace(" ", "");
                bCalculated = true;
                try
                {
                    MathParser mparser = new MathParser();
                    mparser.Parameters.Add(Parameters.G, (int)uiNodeID);
                    // The node id enters the math parser as parameter G, and "16#" is turned back
                    // into "0x" for it. E.g. node 5 with "16#180+$nodeid" gives 0x185.
                    stFormula = stFormula.Replace("$nodeid", "G").Replace("16#", "0x");
                    uiCOBID = (uint)mparser.Calculate(stFormula);
                }
                catch
                {
                    bCalculated = false;
                }
            }

            return bCalculated;
        }
    }
}
