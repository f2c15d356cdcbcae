using PELTELOR.ElreVia.Core.Components;
using System.Xml.Serialization;

namespace EvreZo.Common
{
	/// <summary>
	/// "IHasIsPassword".
	/// </summary>
    [ReleasedInterface]
    public interface IHasIsPassword
    {
        /// <summary>
        /// Returns whether the IDataElementNode is a Password 
        /// </summary>
        /// <value><c>true</c> if this instance is a password; otherwise, <c>false</c>.</value>
        bool IsPassword { get; }
    }
}
