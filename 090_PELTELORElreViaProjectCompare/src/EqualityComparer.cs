/*
 * Adapts an IDiffComparer to both the non-generic and the generic IEqualityComparer interfaces,
 * passing the whitespace, comment and property options on every call, so Equals and GetHashCode
 * judge elements under the same options. The options are assigned only in the constructor, which
 * keeps hash codes stable for dictionary keys such as the class-number dictionary in
 * DiffEngineInstance.
 */
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class EqualityComparer : System.Collections.IEqualityComparer, System.Collections.Generic.IEqualityComparer<object>
    {
        private IDiffComparer _comparer;
        private bool _bIgnoreWhitespace;
        private bool _bIgnoreComments;
        private bool _bIgnoreProperties;

        internal EqualityComparer(IDiffComparer comparer, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            if (comparer == null)
                throw new ArgumentNullException("comparer");
            _comparer = comparer;
            _bIgnoreWhitespace = bIgnoreWhitespace;
            _bIgnoreComments = bIgnoreComments;
            _bIgnoreProperties = bIgnoreProperties;
        }

        /// <summary>
        /// Decodes the three options from DiffFlags with HasFlag; other bits are ignored.
        /// </summary>
        public EqualityComparer(IDiffComparer diffComparer,DiffFlags flags) : this(diffComparer, flags.HasFlag(DiffFlags.IgnoreWhitespace), flags.HasFlag(DiffFlags.IgnoreComments), flags.HasFlag(DiffFlags.IgnoreProperties))
        { }

        #region [IEqualityComparer Members]

        public bool Equals(object x, object y)
        {
            return _comparer.Equals(x, y, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
        }

        public int GetHashCode(object obj)
        {
            // GetHashCode may be called on IIdentifierDeclObjects from other projects (not part of both compared projects, e.g. ArrayDataType CAA_ArrayLIMIT from CmpSfcHelpC);
            return _comparer.GetHashCode(obj, _bIgnoreWhitespace, _bIgnoreComments, _bIgnoreProperties);
        }

        #endregion
    }
}
