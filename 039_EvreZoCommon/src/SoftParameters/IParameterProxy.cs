/*
 * A parameter summary holding a long id, a name and a value preview.
 */
namespace EvreZo.Common.SoftParameters
{
    public interface IParameterProxy
    {
        long Id { get; set; }
        string Name { get; set; }
        string ValuePreview { get; set; }
    }
}
