/*
 * Evaluates integer formulas by recursive descent over a string with all spaces removed, so "1 2"
 * reads as 12. Calculate resets the read position, ParseSum handles + and -, and ParseProduct
 * handles * and / by calling ParseFactor. ParseFactor reads a unary minus, a parenthesised sum, a
 * parameter letter looked up in Parameters, or a decimal or 0x hexadecimal number. All of them
 * share _iPos, and each leaves it on the first character it did not consume; Parameters must be
 * filled before Calculate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.MathFunctions
{
    /// <summary>
    /// Calculates an integer formula of numbers (decimal or 0x.. hexadecimal), the parameters G..Z,
    /// + - * / and parentheses, with the usual precedence.
    /// </summary>
    public class MathParser
    {
        private readonly Dictionary<Parameters, int> _parameters = new Dictionary<Parameters, int>();
        private string _stFormula;
        private int _iPos;

        public Dictionary<Parameters, int> Parameters
        {
            get { return _parameters; }
        }

        public long Calculate(string stFormula)
        {
            _stFormula = stFormula.Replace(" ", string.Empty);
            _iPos = 0;
            // Example: "2*(3+4)-0x10" reads 2, multiplies by the inner sum 7 to get 14, then
            // subtracts 16, giving -2.
            long lResult = ParseSum();
            // Anything left unread is an error: "3)" stops after 3 and throws.
            if (_iPos != _stFormula.Length)
                throw new FormatException("Unexpected '" + _stFormula.Substring(_iPos) + "' in " + stFormula);
            return lResult;
        }

        private long ParseSum()
        {
            long lValue = ParseProduct();
            // The loop works left to right, so operators are left-associative: "10-3-2" gives 5.
            while (_iPos < _stFormula.Length && (_stFormula[_iPos] == '+' || _stFormula[_iPos] == '-'))
            {
                char cOp = _stFormula[_iPos++];
                long lRight = ParseProduct();
                lValue = cOp == '+' ? lValue + lRight : lValue - lRight;
            }
            return lValue;
        }

        private long ParseProduct()
        {
            long lValue = ParseFactor();
            while (_iPos < _stFormula.Length && (_stFormula[_iPos] == '*' || _stFormula[_iPos] == '/'))
            {
                char cOp = _stFormula[_iPos++];
                long lRight = ParseFactor();
                // Integer division truncates toward zero (7/2 is 3, -7/2 is -3), and a zero
                // divisor throws DivideByZeroException.
                lValue = cOp == '*' ? lValue * lRight : lValue / lRight;
            }
            return lValue;
        }

        private long ParseFactor()
        {
            if (_iPos >= _stFormula.Length)
                throw new FormatException("Unexpected end of " + _stFormula);
            char c = _stFormula[_iPos];
            if (c == '-')
            {
                _iPos++;
                // Unary minus binds tighter than *, so "-3*2" is (-3)*2 = -6, and "--5" is 5.
                return -ParseFactor();
            }
            if (c == '(')
            {
                _iPos++;
                long lValue = ParseSum();
                if (_iPos >= _stFormula.Length || _stFormula[_iPos] != ')')
                    throw new FormatException("Missing ')' in " + _stFormula);
                _iPos++;
                return lValue;
            }
            Parameters parameter;
            // A letter counts as a parameter only if it names a Parameters member, and a known
            // parameter without a value throws; other letters fall through and throw as unexpected
            // below.
            if (char.IsLetter(c) && Enum.TryParse(char.ToUpperInvariant(c).ToString(), out parameter))
            {
                _iPos++;
                int iValue;
                if (!_parameters.TryGetValue(parameter, out iValue))
                    throw new FormatException("Parameter " + parameter + " has no value");
                return iValue;
            }
            int iStart = _iPos;
            if (c == '0' && _iPos + 1 < _stFormula.Length && char.ToLowerInvariant(_stFormula[_iPos + 1]) == 'x')
            {
                _iPos += 2;
                while (_iPos < _stFormula.Length && Uri.IsHexDigit(_stFormula[_iPos]))
                    _iPos++;
                // "0x" with no hex digits passes an empty string to long.Parse, which throws
                // FormatException.
                return long.Parse(_stFormula.Substring(iStart + 2, _iPos - iStart - 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            while (_iPos < _stFormula.Length && char.IsDigit(_stFormula[_iPos]))
                _iPos++;
            if (_iPos == iStart)
                throw new FormatException("Unexpected '" + c + "' in " + _stFormula);
            return long.Parse(_stFormula.Substring(iStart, _iPos - iStart), CultureInfo.InvariantCulture);
        }
    }
}
