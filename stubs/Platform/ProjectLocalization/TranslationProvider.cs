// Stand-in for the platform: the kind of text a localizable text was taken from.
namespace PELTELOR.ElreVia.ProjectLocalization
{
    public enum TranslationProvider
    {
        ST
    }
}
