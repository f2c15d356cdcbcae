/*
 * Base for the two kinds of add request, a plain library or a placeholder, and for converting them
 * to and from batch argument arrays whose first element names the kind.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.LibManEditor
{
    public abstract class AbstractAddInfo
    {
        #region Public Properties

        public string Namespace
        {
            get;
            protected set;
        }

        #endregion

        #region Construction

        protected AbstractAddInfo(string ns)
        {
            Namespace = ns;
        }

        #endregion

        #region Batch Support

        public abstract string[] CreateBatchArguments();

        /// <summary>
        /// Dispatches on the first element. A null array throws, while an empty array or an unknown
        /// tag returns null, so callers must check for null. The chosen constructor validates the
        /// argument count.
        /// </summary>
        public static AbstractAddInfo ParseBatchArguments(string[] batchCommand, string[] batchArguments)
        {
            if (batchArguments == null)
            {
                throw new ArgumentNullException("batchArguments");
            }

            if (batchArguments.Length == 0)
            {
                return null;
            }

            switch (batchArguments[0])
            {
                case "AddPlaceholderInfo": return new AddPlaceholderInfo(batchCommand, batchArguments);
                case "AddLibraryInfo": return new AddLibraryInfo(batchCommand, batchArguments);
            }

            return null;
        }

        #endregion
    }
}
