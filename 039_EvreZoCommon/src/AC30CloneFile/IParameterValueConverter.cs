/*
 * Turns a parameter's raw bytes into a value object; obtained per parameter id.
 */
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common.AC30CloneFile
{
    [ReleasedInterface]
    public interface IParameterValueConverter
    {
        object BytesToObjectValue(byte[] bytes);
    }
}
