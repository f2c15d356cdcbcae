namespace PELTELOR.ElreVia.PackageManagement
{
}
