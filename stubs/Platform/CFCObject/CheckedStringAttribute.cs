// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public class CheckedStringAttribute
    {
        public CheckedStringAttribute(string arg0, object parameterCategoryDescription, object arg2, object parameter)
        {
        }
        public string Name { get; set; }
    }
}
