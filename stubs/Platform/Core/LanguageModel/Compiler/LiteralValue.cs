// Stand-in for the platform's compiler: the value of a literal of the stand-in language model.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class LiteralValue : ILiteralValue
    {
        readonly object _value;

        public LiteralValue(long lValue)
        {
            KindOf = KindOfLiteral.Signed;
            _value = lValue;
        }

        public LiteralValue(ulong ulValue)
        {
            KindOf = KindOfLiteral.Unsigned;
            _value = ulValue;
        }

        public LiteralValue(bool bValue)
        {
            KindOf = KindOfLiteral.Bool;
            _value = bValue;
        }

        public LiteralValue(double dValue)
        {
            KindOf = KindOfLiteral.Float;
            _value = dValue;
        }

        public LiteralValue(string stValue)
        {
            KindOf = KindOfLiteral.String;
            _value = stValue;
        }

        public KindOfLiteral KindOf { get; private set; }

        public long SignedLong
        {
            get { return _value is ulong ? (long)(ulong)_value : Convert.ToInt64(_value, CultureInfo.InvariantCulture); }
        }

        public ulong UnsignedLong
        {
            get { return _value is long ? (ulong)(long)_value : Convert.ToUInt64(_value, CultureInfo.InvariantCulture); }
        }

        public bool Bool
        {
            get { return Convert.ToBoolean(_value, CultureInfo.InvariantCulture); }
        }

        public double Float
        {
            get { return Convert.ToDouble(_value, CultureInfo.InvariantCulture); }
        }

        public string String
        {
            get { return _value as string; }
        }

        public void GetUnsignedLong(out ulong ulValue)
        {
            ulValue = UnsignedLong;
        }

        public void GetSignedLong(out long lValue)
        {
            lValue = SignedLong;
        }

        public ulong GetUnsignedLong(ref bool bOk)
        {
            bOk = KindOf == KindOfLiteral.Unsigned || KindOf == KindOfLiteral.Signed;
            return bOk ? UnsignedLong : 0;
        }

        public long GetSignedLong(ref bool bOk)
        {
            bOk = KindOf == KindOfLiteral.Unsigned || KindOf == KindOfLiteral.Signed;
            return bOk ? SignedLong : 0;
        }

        public int GetInt(ref bool bOk)
        {
            bOk = (KindOf == KindOfLiteral.Unsigned || KindOf == KindOfLiteral.Signed)
                && SignedLong >= int.MinValue && SignedLong <= int.MaxValue;
            return (int)SignedLong;
        }

        public object GetString(ref bool bOk)
        {
            bOk = KindOf == KindOfLiteral.String;
            return String;
        }

        public object GetFloat(ref bool bOk)
        {
            bOk = KindOf == KindOfLiteral.Float;
            return bOk ? (object)Float : null;
        }

        public object GetBoolV(ref bool bOk)
        {
            bOk = KindOf == KindOfLiteral.Bool;
            return bOk ? (object)Bool : null;
        }

        public override string ToString()
        {
            switch (KindOf)
            {
                case KindOfLiteral.Bool:
                    return Bool ? "TRUE" : "FALSE";
                case KindOfLiteral.String:
                    return "'" + String + "'";
                default:
                    return Convert.ToString(_value, CultureInfo.InvariantCulture);
            }
        }
    }
}
