// The motor data of the drive tool's motor pages (not in this repository's pages).
namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IMotorDataProvider
    {
    }
}
