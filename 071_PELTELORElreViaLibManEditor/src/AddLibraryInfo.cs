/*
 * Carries a library to add plus an optional namespace, and converts to and from a three-element
 * batch array.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class AddLibraryInfo : AbstractAddInfo
    {
        #region Public Properties

        public string Library { get; private set; }

        #endregion

        #region Construction

        public AddLibraryInfo(string library, string ns) : 
            base(ns)
        {
            Library = library;
        }

        #endregion

        #region Batch Support

        /// <summary>
        /// Expects exactly ["AddLibraryInfo", library, namespace]. The base gets null, and
        /// Namespace is set afterwards through the protected setter. With 2 or 4 elements it throws
        /// the too-few or too-many exception, passing the actual count and 3.
        /// </summary>
        public AddLibraryInfo(string[] batchCommand, string[] batchArguments) :
            base(null)
        {
            if (batchArguments == null)
            {
                throw new ArgumentNullException("batchArguments");
            }

            if (batchArguments.Length < 3)
            {
                throw new BatchTooFewArgumentsException(batchCommand, batchArguments.Length, 3);
            }

            if (batchArguments.Length > 3)
            {
                throw new BatchTooManyArgumentsException(batchCommand, batchArguments.Length, 3);
            }

            Library = batchArguments[1];
            Namespace = batchArguments[2];
        }

        /// <summary>
        /// This is the inverse of the batch constructor: AddLibraryInfo("Lib", null) yields
        /// ["AddLibraryInfo", "Lib", null], which parses back to the same values.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            return new string[] { "AddLibraryInfo", Library, Namespace };
        }

        #endregion
    }
}
