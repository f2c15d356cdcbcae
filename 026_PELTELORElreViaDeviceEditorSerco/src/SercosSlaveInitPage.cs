namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Init parameter page of a Sercos III slave: the proprietary parameters of its description.
    /// </summary>
    public class SercosSlaveInitPage : SercosModulInitPage
    {
        public override string PageName
        {
            get { return strings.Sercos3SlavePageName + " - " + strings.Sercos3ModulInitPageName; }
        }

        public override string PageIdentifier
        {
            get { return Sercos3Constants.SERCOSIIISLAVEPAGE; }
        }
    }
}
