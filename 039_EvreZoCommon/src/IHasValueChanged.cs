/*
 * Exposes whether a node's value has changed, and a method that sets its original value to the
 * current value.
 */
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// IHasValueChanged.
	/// </summary>
     [ReleasedInterface]
    public interface IHasValueChanged
    {
         bool ValueChanged { get; }

         void SetOriginalValueToValue();
    }
}
