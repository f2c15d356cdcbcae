namespace CodeBase.Grid
{
    /// <summary>
    /// Marks a device binding property that the device data grid shows as a column.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
    public class VisibleInGridAttribute : System.Attribute
    {
    }
}
