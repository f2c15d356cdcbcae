using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Interface für Objekte, in denen Config-Erweieterungen gespeichert werden
	/// </summary>
	interface IGenPersistenceConfigObject : IObject
	{
		/// <summary>
		/// The configuration extension is kept as the content of a text document.
		/// </summary>
		ITextDocument Content {get;}
	}
}
