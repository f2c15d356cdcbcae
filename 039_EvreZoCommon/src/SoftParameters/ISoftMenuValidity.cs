using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Representation of a soft menu. This is the data that is necessary to read and parse a soft menu record from CD_SMOBJ
    /// </summary>
    [ReleasedInterface]
    public interface ISoftMenuValidity : INotifyPropertyChanged
    {
        /// <summary>
        /// One 16-bit application mask for each menu root type.
        /// </summary>
        Dictionary<SoftMenuType, ushort> ValidityMaskDictionary { get; set; }

        /// <summary>
        /// Write-only; supplies the application list the masks are checked against.
        /// </summary>
        ObservableCollection<IMacro> ApplicationMacros { set; }

        /// <summary>
        /// Takes an application index; use ISoftMenuValidity1.IsValid, which takes an application
        /// id.
        /// </summary>
        [System.Obsolete]
        bool IsValid(SoftMenuType softMenuType, int applicationMacroIndex);

        /// <summary>
        /// When false, the mask is not consulted.
        /// </summary>
        bool EnableValidityMask { get; set; }

    }
}
