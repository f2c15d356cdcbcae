// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    public enum ObservationType
    {
        AndOfBinary,
        AndOfIntegral,
        GreaterThanOrEqualOfIntegral,
        EqualOfIntegral,
        LessThanOrEqualOfIntegral,
        LessThanOfIntegral,
        Change,
        OutOfAreaObservation,
        Event,
        Analog,
        InRange,
        StaticDeviation,
        TrackingDeviation,
        Unequal,
        ForbiddenAreaObservation
    }
}
