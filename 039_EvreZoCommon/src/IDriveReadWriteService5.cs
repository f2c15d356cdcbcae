using PELTELOR.ElreVia.Core.Components;
namespace EvreZo.Common
{
    /// <summary>
    /// IDriveReadWriteService5.
    /// </summary>
    [ReleasedInterface]
    public interface IDriveReadWriteService5 : IDriveReadWriteService4
    {
        /// <summary>
        /// using with value for inter unit functions that do not use value property of datalement.
        /// </summary>
        /// <param name="dataElementNode"></param>
        /// <param name="newValue"></param>
        void ForceWriteParameterWithoutUsingValueProperty(IDataElementNode dataElementNode, object newValue);
    }
}
