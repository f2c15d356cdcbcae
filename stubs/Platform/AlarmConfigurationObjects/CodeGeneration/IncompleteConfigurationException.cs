// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    public class IncompleteConfigurationException : Exception
    {
        public IncompleteConfigurationException() { }

        public IncompleteConfigurationException(string message) : base(message) { }

        public IncompleteConfigurationException(string message, Exception innerException) : base(message, innerException) { }
        public int EditorPosition { get; set; }
    }
}
