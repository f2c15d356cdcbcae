namespace CodeBase.Grid
{
    using System;

    /// <summary>
    /// The most elements that a list property of a device binding (a multi-line cell) may hold.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaximumElementsAttribute : Attribute
    {
        public MaximumElementsAttribute(int maximumElements)
        {
            MaximumElements = maximumElements;
        }

        public int MaximumElements { get; private set; }
    }
}
