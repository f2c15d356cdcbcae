using PELTELOR.ElreVia.Core.Components;

// The plug-in guid of the trend recording objects assembly; the guids of the generated methods
// (TrendRecordingObject.PLUGIN_GUID) are derived from it.
[assembly: PlugInGuid("{94E259A7-0767-4758-95AA-EC47A858D591}")]
