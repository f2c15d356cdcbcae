// Stand-in for the platform's constants of the implementation languages.
namespace PELTELOR.ElreVia.ImplementationObject
{
    public static class ImplementationObject
    {
        /// <summary>
        /// The type guid of the factory of the old AWL language, which this system does not hold;
        /// the language lists leave it out.
        /// </summary>
        public const string AWLGUIDSTRING = "1e08f2e5-9a1d-4c36-b0c3-3f6e2d2a7b90";
    }
}
