using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    /// <summary>
    /// Direction of Input
    /// </summary>
    internal enum TransferDirection
    {
        /// <summary>
        /// The direction of the transfer, between the controller and the visualization.
        /// </summary>
        PlcToVisu = 0,
        VisuToPlc = 1
    }

    /// <summary>
    /// Type of Input
    /// </summary>
    internal enum TransferType
    {
        File = 0,
        Streaming = 1,
    }

    /// <summary>
    /// Identifier for positions
    /// </summary>
    internal enum PositionId
    {
        /// <summary>
        /// Identifies the positions of the transfer parameters: the object name and the status and
        /// error variables.
        /// </summary>
        PlcObjectName = 0,
        TransferActiveVar = 1,
        TransferSuccesfulVar = 2,
        ErrorCodeVar = 3,
    }
}
