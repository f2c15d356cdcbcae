// Stand-in for the description of a parameter of the local gateway driver.
namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class LocalGatewayParamDescription : IGatewayParamDescription
    {
        public LocalGatewayParamDescription(long lId, string stName)
        {
            Id = lId;
            Name = stName;
        }

        public string Name { get; private set; }

        public long Id { get; private set; }
    }
}
