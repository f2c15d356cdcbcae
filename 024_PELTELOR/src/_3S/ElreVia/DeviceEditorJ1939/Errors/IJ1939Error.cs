namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    /// <summary>
    /// A J1939 configuration error as the compiler gets it: its language model text.
    /// </summary>
    public interface IJ1939Error
    {
        string LanguageModel { get; }
    }
}
