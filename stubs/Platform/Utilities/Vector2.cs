// Stand-in for the platform's utilities: a point or vector of the plane.
namespace PELTELOR.ElreVia.Utilities
{
    public class Vector2
    {
        public Vector2()
        {
        }

        public Vector2(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double y { get; set; }

        public double x { get; set; }
    }
}
