namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers
{
    /// <summary>
    /// The names of the alarm manager library's types and globals, qualified by the library's
    /// namespace, as the generated code of a project refers to them.
    /// </summary>
    internal sealed class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
    {
        private const string NAMESPACE = "AlarmManager.";

        public string AlarmState
        {
            get { return NAMESPACE + "AlarmState"; }
        }

        public string ExpressionObservationType
        {
            get { return NAMESPACE + "ExpressionObservationType"; }
        }

        public string ChangeObservationType
        {
            get { return NAMESPACE + "ChangeObservationType"; }
        }

        public string ValueTypeBundle
        {
            get { return NAMESPACE + "ValueTypeBundle"; }
        }

        public string AlarmStorageRow
        {
            get { return NAMESPACE + "AlarmStorageRow"; }
        }

        public string LatchVariable
        {
            get { return NAMESPACE + "LatchVariable"; }
        }

        public string PlaceholderInfo
        {
            get { return NAMESPACE + "PlaceholderInfo"; }
        }

        public string AlarmGlobals
        {
            get { return NAMESPACE + "AlarmGlobals"; }
        }
    }
}
