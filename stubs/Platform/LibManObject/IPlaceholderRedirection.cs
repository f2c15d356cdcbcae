// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface IPlaceholderRedirection
    {
        void SetRedirectedPlaceholderResolution(string stPlaceholderName, string removedPlaceholderRedirection);

        string GetRedirectedPlaceholderResolution(string placeholderName);
    }
}
