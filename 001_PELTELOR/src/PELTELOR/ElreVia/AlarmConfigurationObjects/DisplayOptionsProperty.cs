namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The columns of the display options table of an alarm class, in their order.
    /// </summary>
    public enum DisplayOptionsProperty
    {
        State,
        BackColor,
        TextColor,
        Font,
        Image,
        TransparentColor
    }
}
