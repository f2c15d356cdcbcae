using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Delegate, um zu prüfen, ob ein Command im Projekt ausgeführt werden kann.
	/// </summary>
	/// <param name="command">Command</param>
	/// <returns>Liefert true, wenn das Command ausgeführt werden kann; false andernfalls.</returns>
	public delegate bool CommandFilterHandler(ICommand command);
}
