// Stand-in for the platform's package interfaces: an element of a package design with an annotation.
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IHasAnnotation
    {
        string Annotation { get; set; }
    }
}
