// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class BoxTreeBox
    {
        public BoxTreeBox()
        {
        }
        public PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; set; }

        public string BoxType { get; set; }

        public void AppendInputItem(PELTELOR.ElreVia.Core.Objects.BoxTreeOperand param2)
        {
            throw new System.NotImplementedException();
        }
        public PELTELOR.ElreVia.Core.LanguageModel.Operator CallType { get; set; }
    }
}
