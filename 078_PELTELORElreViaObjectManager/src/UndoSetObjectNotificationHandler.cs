using System;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Asked before a recorded object modification is undone; false refuses the undo.
	/// </summary>
	delegate bool UndoSetObjectNotificationHandler(int nProjectHandle, Guid objectGuid);
}
