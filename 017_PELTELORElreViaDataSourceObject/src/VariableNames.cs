namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Regroups some reserved names of the variables that may be referenced inside saftey function blocks.
    /// </summary>
    public static class VariableNames
    {
        /// <summary>
        /// Name of the implicit data server instance; the leading "__" matches the other implicitly
        /// generated names.
        /// </summary>
        public const string DataServerImplizit = "__DataServer";
        /// <summary>
        /// Generated code refers to these names as text, so changing a value also breaks code that
        /// already uses the old name.
        /// </summary>
        public const string DataServer = "g_DataServer";
        public const string DataServerGeneric = "g_DataServerGeneric";
        public const string DataServerInit = "__DataServerInitInst";
        public const string DataServerFrameManager = "g_DataServerFrameManager";
        public const string DataServerFBFrameManagerInitInst = "__DataServerFrameManagerInitInst";
        public const string DataServerCallInitInst = "__DataServerCallInitInst";
    }
}
