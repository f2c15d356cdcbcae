// Stand-in for the platform's utilities: an exact fraction of arbitrary precision integers, kept
// reduced with a positive denominator.
using System;
using System.Numerics;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public class Rational : IComparable<Rational>
    {
        private readonly BigInteger _num;
        private readonly BigInteger _den;

        public Rational(int i)
            : this(new BigInteger(i), BigInteger.One)
        {
        }

        public Rational(Int i)
            : this(i.Value, BigInteger.One)
        {
        }

        public Rational(Int nominator, Int denominator)
            : this(nominator.Value, denominator.Value)
        {
        }

        private Rational(BigInteger num, BigInteger den)
        {
            if (den.IsZero)
                throw new DivideByZeroException();
            if (den.Sign < 0)
            {
                num = -num;
                den = -den;
            }
            BigInteger gcd = BigInteger.GreatestCommonDivisor(num, den);
            if (!gcd.IsZero && !gcd.IsOne)
            {
                num /= gcd;
                den /= gcd;
            }
            _num = num;
            _den = den;
        }

        public Int Numerator { get { return new Int(_num); } }

        public Int Denumerator { get { return new Int(_den); } }

        /// <summary>The greatest whole number not above the fraction.</summary>
        internal Rational Floor()
        {
            BigInteger q = BigInteger.Divide(_num, _den);
            if (_num.Sign < 0 && !(q * _den).Equals(_num))
                q -= 1;
            return new Rational(q, BigInteger.One);
        }

        public int CompareTo(Rational other)
        {
            return (_num * other._den).CompareTo(other._num * _den);
        }

        public static implicit operator Rational(int i)
        {
            return new Rational(i);
        }

        public static Rational operator +(Rational a, Rational b)
        {
            return new Rational(a._num * b._den + b._num * a._den, a._den * b._den);
        }

        public static Rational operator -(Rational a, Rational b)
        {
            return new Rational(a._num * b._den - b._num * a._den, a._den * b._den);
        }

        public static Rational operator /(Rational a, int n)
        {
            return new Rational(a._num, a._den * n);
        }

        public static bool operator ==(Rational a, Rational b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            return a._num.Equals(b._num) && a._den.Equals(b._den);
        }

        public static bool operator !=(Rational a, Rational b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == (obj as Rational);
        }

        public override int GetHashCode()
        {
            return _num.GetHashCode() ^ _den.GetHashCode();
        }

        public override string ToString()
        {
            return _den.IsOne ? _num.ToString() : _num + "/" + _den;
        }
    }
}
