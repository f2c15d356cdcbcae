/*
 * Holds an access path made of a base instance access and a list of integer indices, and prints it
 * in bracket form.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Represents an index access.
	/// </summary>
    internal class IndexAccess : IIndexAccess
    {
        #region Fields

        private IInstanceAccess m_base;
        private List<long> m_indices;

        #endregion

        #region Constructors

        public IndexAccess(IInstanceAccess baseA, IEnumerable<long> indices)
        {
            m_base = baseA;
            m_indices = ListH.Create(indices);
        }

        #endregion

        #region IIndexAccess Member

        public IInstanceAccess Base
        {
            get
            {
                return m_base;
            }
        }

        public IList<long> Indices
        {
            get
            {
                // Callers get a read-only wrapper, so the index list cannot be changed through
                // this property.
                return m_indices.AsReadOnly(); 
            }
        }
        #endregion

        #region Overridden members

	    ///<inheritdoc/>
        public override string ToString()
        {
            // Example: a base printing as "a" with indices 1 and 2 gives "a[1, 2]".
            return Base + @"[" + string.Join(", ", m_indices.ConvertAll(l => l.ToString()).ToArray()) + "]";
        }

        #endregion
    }
}
