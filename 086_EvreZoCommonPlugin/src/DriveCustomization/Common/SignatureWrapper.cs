/*
 * Tree item for a signature. Its name is the signature's original name and its type is the type of
 * its first output; with no outputs or a null signature the type stays unset.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using EvreZo.Common.PouTreeBrowser;

namespace EvreZo.Common.Plugin.DriveCustomization.Common
{
    public class SignatureWrapper : BasePouTreeItem, IPouTreeItem
    {
        public ISignature Signature { get; set; }

        public SignatureWrapper(ISignature signature)
        {
            InstanceName = signature?.OrgName;
            if (signature != null && signature.Outputs.Count() > 0)
            {
                InstanceType = signature.Outputs[0].Type.ToString();
            }

            Signature = signature;
        }
    }
}
