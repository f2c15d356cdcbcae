// Stand-in for the platform's certificate node: a row of a certificate list (the certificate, whom
// it is issued for and by, its validity and thumbprint).
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class CertNode : ITreeTableNode
    {
        public CertNode(X509Certificate2 cert)
        {
            Certificate = cert;
        }

        public X509Certificate2 Certificate { get; set; }

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>The columns: the certificate, issued for, issued by, valid from, valid until, thumbprint.</summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0: return new IconLabelTreeTableViewCellData(null, Certificate.FriendlyName);
                case 1: return Certificate.GetNameInfo(X509NameType.SimpleName, false);
                case 2: return Certificate.GetNameInfo(X509NameType.SimpleName, true);
                case 3: return Certificate.NotBefore.ToString();
                case 4: return Certificate.NotAfter.ToString();
                case 5: return Certificate.Thumbprint;
                default: return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
