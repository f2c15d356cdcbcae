// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public class TextListNotFoundException : System.Exception
    {
        public TextListNotFoundException() { }

        public TextListNotFoundException(string message) : base(message) { }

        public TextListNotFoundException(string message, System.Exception innerException) : base(message, innerException) { }
        public object TextListName { get; set; }
    }
}
