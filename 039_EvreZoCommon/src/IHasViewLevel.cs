using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// Provides access to the ViewLevel Property of a DataElementNode.
	/// </summary>
     [ReleasedInterface]
    public interface IHasViewLevel
    {
         /// <summary>
         /// The view level set for this parameter.
         /// </summary>
         ViewLevel ViewLevel { get; }
    }
}
