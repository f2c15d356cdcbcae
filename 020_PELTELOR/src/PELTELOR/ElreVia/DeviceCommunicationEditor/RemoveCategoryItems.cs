using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Handler of a logger model's request to remove the items of its categories.
	/// </summary>
	internal delegate void RemoveCategoryItems(object sender, EventArgs e);
}
