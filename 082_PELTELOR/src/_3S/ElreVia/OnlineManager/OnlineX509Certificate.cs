/*
 * Holds certificate data exchanged with a PLC through plain properties without logic.
 * X509CustomCertificate2 adds a stored thumbprint byte array to a standard certificate.
 * OnlineX509Scenario describes one certificate use case on the device. Its state and State
 * properties have separate fields, and so do the string PlcThumbprint and the byte thumbprint, so
 * setting one of a pair leaves the other unchanged. The key usage extensions and the byte
 * thumbprint can only be set through internal update methods.
 */
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// A standard X509Certificate2 that also carries a thumbprint byte array. The array is null
    /// until UpdatePlcThumbprint is called.
    /// </summary>
    public class X509CustomCertificate2 : X509Certificate2, IX509CustomCertificate
    {
        byte[] _byPlcThumbprint = null;

        public byte[] AccessPlcThumbprint()
        {
            return this._byPlcThumbprint;
        }

        public void UpdatePlcThumbprint(byte[] byPlcThumbprint)
        {
            // The array reference is stored as given, not copied, so later changes by the caller
            // show through AccessPlcThumbprint.
            this._byPlcThumbprint = byPlcThumbprint;
        }
    }

    /// <summary>
    /// One certificate use case reported by the device, with identity, address, key usage, state
    /// and trust data in read-write properties.
    /// </summary>
    public class OnlineX509Scenario : IOnlineX509Scenario
    {
        string _stComponent;
        string _stDescription;
        string _stDnsName;
        string _stEmail;
        uint _nID;
        string _stIpAddress;
        X509KeyUsageFlags _keyUsages;
        string _stName;
        string _stRegisteredOidName;
        /// <summary>
        /// Backs the lower-case state property. It is separate from _states, which backs State.
        /// </summary>
        OnlineX509CertStates _state;
        Oid _subject;
        string _stSubjectReadableName;
        string _stUri;

        /// <summary>
        /// Backs State. It is not linked to _state, so the two properties can hold different
        /// values.
        /// </summary>
        OnlineX509CertStates _states;
        OnlineX509TrustLevel _trustLevel;
        /// <summary>
        /// Text form of the thumbprint, set through PlcThumbprint. It is independent of
        /// _byThumbprint.
        /// </summary>
        string _stThumbprint;
        byte[] _byThumbprint = null;
        IList<string> _extensions;

        public string Component
        {
            get
            {
                return _stComponent
                    ;
            }
            set
            {
                _stComponent
                    = value;
            }
        }
        public string Description
        {
            get
            {
                return
                    _stDescription;
            }
            set
            {
                _stDescription
                    = value;
            }
        }
        public string DnsName
        {
            get
            {
                return
                    _stDnsName;
            }
            set
            {
                _stDnsName
                    = value;
            }
        }
        public string Email
        {
            get
            {
                return
                    _stEmail;
            }
            set
            {
                _stEmail
                    = value;
            }
        }
        public uint ID
        {
            get
            {
                return
                     _nID;
            }
            set
            {
                _nID
                    = value;
            }
        }
        public string IpAddress
        {
            get
            {
                return
                    _stIpAddress;
            }
            set
            {
                _stIpAddress
                    = value;
            }
        }
        public X509KeyUsageFlags KeyUsages
        {
            get
            {
                return
                    _keyUsages;
            }
            set
            {
                _keyUsages
                    = value;
            }
        }
        public string Name
        {
            get
            {
                return
                    _stName;
            }
            set
            {
                _stName
                    = value;
            }
        }
        public string RegisteredOidName
        {
            get
            {
                return
                    _stRegisteredOidName;
            }
            set
            {
                _stRegisteredOidName
                    = value;
            }
        }
        public OnlineX509CertStates state
        {
            get
            {
                return
                    _state;
            }
            set
            {
                _state
                    = value;
            }
        }
        public Oid Subject
        {
            get
            {
                return
                    _subject;
            }
            set
            {
                _subject
                    = value;
            }
        }
        public string SubjectReadableName
        {
            get
            {
                return
                    _stSubjectReadableName;
            }
            set
            {
                _stSubjectReadableName
                    = value;
            }
        }
        public string Uri
        {
            get
            {
                return _stUri;
            }
            set
            {
                _stUri
                    = value;
            }
        }
        public OnlineX509CertStates State
        {
            get
            {
                return
                    _states;
            }
            set
            {
                _states
                    = value;
            }
        }
        public OnlineX509TrustLevel TrustLevel
        {
            get
            {
                return
                    _trustLevel;
            }
            set
            {
                _trustLevel
                    = value;
            }
        }
        public string PlcThumbprint
        {
            get
            {
                return
                    _stThumbprint;
            }
            set
            {
                _stThumbprint
                    = value;
            }
        }
        /// <summary>
        /// Null until UpdateKeyUsageExtensions is called. The list is returned as stored, so
        /// callers can change it in place.
        /// </summary>
        public IList<string> KeyUsageExtensions
        {
            get
            {
                return 
                    _extensions;
            }
        }

        /// <summary>
        /// Returns the byte thumbprint set by UpdatePlcThumbprint, or null if that was never
        /// called.
        /// </summary>
        public byte[] AccessPlcThumbprint()
        {
            return this._byThumbprint;
        }

        /// <summary>
        /// Stores the list reference itself, without copying it.
        /// </summary>
        internal void UpdateKeyUsageExtensions(IList<string> extensions)
        {
            
            _extensions = extensions;
        }

        internal void UpdatePlcThumbprint(byte[] byThumbprint)
        {
            _byThumbprint = byThumbprint;
        }
    }
}
