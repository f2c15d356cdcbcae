/*
 * Exposes one static, shared MeasurementTimer instance created when the class initializes.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    public static class MyMeasurement
    {
        public static MeasurementTimer Timer = new MeasurementTimer();
    }

}
