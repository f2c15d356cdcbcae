using PELTELOR.ElreVia.Core.Components;

// The plug-in guid of the text list assembly; the generated names of its code (Utilities.PLUGIN_GUID)
// are derived from it.
[assembly: PlugInGuid("{D0699B75-D2D3-4B61-9D88-A617B0550E5B}")]
