namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    /// <summary>
    /// ElreVia Trace: Derzeit ist die Art der Zugriffe beim Trace-Recording auf das Process-Image beschränkt. 
    /// Neben Variablenzugriffen sind nur Parameterzugriffe möglich.
    /// </summary>
    public enum ESignal : byte
    {
        /// <summary>
        /// Stored as a byte, and the member order fixes the values: Variable is 0 and Parameter is
        /// 1.
        /// </summary>
        Variable        //!< Zugriff auf eine bestimmte Variable
        , Parameter     //!< Zugriff auf einen bestimmten Parameter
    }
}
