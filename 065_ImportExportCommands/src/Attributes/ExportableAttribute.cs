namespace ImportExport.Attributes
{
    using System;

    /// <summary>
    /// Marks a device binding property whose value is written to and read from the import/export
    /// file, as a column of its binding's table.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ExportableAttribute : Attribute
    {
    }
}
