/*
 * Describes adding a library through a placeholder name, with its default resolution, an optional
 * redirection and an optional namespace, and maps it to and from a five-element batch array.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal class AddPlaceholderInfo : AbstractAddInfo
    {
        #region Public Properties

        public string Placeholder { get; private set; }

        public string DefaultResolution { get; private set; }

        public string Redirection { get; private set; }

        #endregion

        #region Construction

        public AddPlaceholderInfo(string placeholder, string defaultResolution, string redirection, string ns) : 
            base(ns)
        {
            Placeholder = placeholder;
            DefaultResolution = defaultResolution;
            Redirection = redirection;
        }
        #endregion

        #region Batch Support

        /// <summary>
        /// Requires exactly five elements in the order tag, placeholder, default resolution,
        /// redirection, namespace. Any other count throws with the actual length and 5. The tag
        /// itself is not checked here, since ParseBatchArguments already dispatched on it.
        /// </summary>
        public AddPlaceholderInfo(string[] batchCommand, string[] batchArguments) : base(null)
        {
            if (batchArguments == null)
            {
                throw new ArgumentNullException("batchArguments");
            }

            if (batchArguments.Length < 5)
            {
                throw new BatchTooFewArgumentsException(batchCommand, batchArguments.Length, 5);
            }

            if (batchArguments.Length > 5)
            {
                throw new BatchTooManyArgumentsException(batchCommand, batchArguments.Length, 5);
            }

            Placeholder = batchArguments[1];
            DefaultResolution = batchArguments[2];
            Redirection = batchArguments[3];
            Namespace = batchArguments[4];
        }

        public override string[] CreateBatchArguments()
        {
            // Uses the same slot order as the batch constructor, so a round trip keeps every
            // field. A null Redirection or Namespace stays a null element in the array.
            return new string[] { "AddPlaceholderInfo", Placeholder, DefaultResolution, Redirection, Namespace };
        }

        #endregion
    }
}
