// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    public class IncompleteConfigurationException : System.Exception
    {
        public IncompleteConfigurationException() { }

        public IncompleteConfigurationException(string message) : base(message) { }

        public IncompleteConfigurationException(string message, System.Exception innerException) : base(message, innerException) { }
        public int EditorPosition { get; set; }
    }
}
