using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Thrown where code is generated for an observation whose configuration lacks a text; the
    /// editor position names the missing field.
    /// </summary>
    public class IncompleteConfigurationException : Exception
    {
        public IncompleteConfigurationException(EditorPosition editorPosition)
        {
            EditorPosition = editorPosition;
        }

        public EditorPosition EditorPosition { get; private set; }
    }
}
