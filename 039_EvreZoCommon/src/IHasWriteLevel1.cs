using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
	/// Provides access to the WriteDisabledMask Property of a DataElementNode.
	/// </summary>
     [ReleasedInterface]
    public interface IHasWriteLevel1 : IHasWriteLevel
    {
         /// <summary>
         /// Gets the write disabled mask.
         /// bitmask of writable_state_mask ss_driveup, ss_supervisor, ss_in_autotune.
         /// </summary>
         /// <value>The write disabled mask.</value>
        int WriteDisabledMask { get; }

    }
}
