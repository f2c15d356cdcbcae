// Stand-in for the platform (declared from what its callers use): whether an input action can run in
// the integrated visualization. An enumeration; the input actions of 114 read it under several names,
// the synonyms are equal values.
namespace PELTELOR.ElreVia.VisuGenerated
{
    public enum IIntegratedVisuInputActionAvailability
    {
        Available,
        NotAvailable,
        NotSupportedTargetVisuFeature,
        Yes = Available,
        Ready = Available,
        OK = Available,
        Supported = Available,
        Unavailable = NotAvailable
    }
}
