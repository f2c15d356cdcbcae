using System;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Point in PLC memory area.
    /// </summary>
    public class Point
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Point"/> class.
        /// </summary>
        /// <param name="bindingType">The binding type of the point's variable.</param>
        /// <param name="variableName">The name of the point's variable.</param>
        /// <param name="size">The size of point's variable in bytes.</param>
        /// <param name="index">The index of point's variable, if variable is array.</param>
        public Point(Type bindingType, string variableName, int size, int? index)
        {
            BindingType = bindingType;
            VariableName = variableName;
            // Size is summed straight into the point total, so it is the unit the limit check
            // counts in.
            Size = size;
            Index = index;
        }

        /// <summary>
        /// Gets the binding type of the point's variable.
        /// </summary>
        public Type BindingType { get; private set; }

        /// <summary>
        /// Gets the name of the point's variable.
        /// </summary>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets the size of the point's variable.
        /// </summary>
        public int Size { get; private set; }

        /// <summary>
        /// Gets the index of the point's variable, if variable is array.
        /// </summary>
        public int? Index { get; private set; }
    }
}
