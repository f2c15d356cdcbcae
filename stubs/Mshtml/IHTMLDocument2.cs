// Stand-in for Microsoft's HTML document interop interface: the members its callers use. No
// browser document implements it here, so a cast to it gives null.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        bool queryCommandEnabled(string cmdID);
    }
}
