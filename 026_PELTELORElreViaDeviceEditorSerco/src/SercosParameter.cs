namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// An entry of a proprietary parameter set: a parameter or a section of parameters.
    /// </summary>
    public interface SercosParameter
    {
        bool IsSection { get; }
    }
}
