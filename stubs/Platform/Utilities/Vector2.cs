// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class Vector2
    {
        public Vector2()
        {
        }

        public Vector2(object m_iXCoordinate, double value)
        {
        }
        public double y { get; set; }

        public double x { get; set; }
    }
}
