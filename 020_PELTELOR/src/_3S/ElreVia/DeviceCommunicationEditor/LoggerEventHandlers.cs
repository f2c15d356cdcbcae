using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Told of a component (category) of a logger that was added or changed.</summary>
	internal delegate void ComponentHandler(object sender, ComponentEventArgs e);

	/// <summary>Told of the loggers of a device read anew.</summary>
	internal delegate void LoggerNamesUpdatedHandler(object sender, LoggerUpdatedEventArgs e);

	/// <summary>Told of the entries read from a device's logger.</summary>
	internal delegate void EntriesEventHandler(object sender, EntriesAddedEventArgs e);

	/// <summary>Told that the entries of a logger were cleared.</summary>
	internal delegate void EntriesClearedEventHandler(object sender, EventArgs e);

	/// <summary>Told of an error reading a device's logger.</summary>
	internal delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
}
