using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using CodeBase.DeviceBinding;

using PELTELOR.ElreVia.Core.Messages;

using Dnp3.Common.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers
{
    /// <summary>
    /// Checks to make sure that every frozen counter mapping has a corresponding counter.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public sealed class FrozenVerifierAttribute : Attribute, IMultipleMessagesVerifier, IDeviceVerifier, IPositionable
    {
        #region fields

        /// <summary>
        /// The DnpIndex property description is cached on first use, since building it needs a new
        /// DeviceAdapter.
        /// </summary>
        private PropertyDescription _dnpIndexDescription;
        /// <summary>
        /// Holds the pending errors from the last Verifier call; MoveNext walks through them one at
        /// a time.
        /// </summary>
        private IEnumerator<FrozenVerifierAttribute> _errorMessages;
        #endregion

        #region properties

        /// <summary>
        /// Gets the full verifier message.
        /// </summary>
        /// <value>The full verifier message.</value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short verifier message.
        /// </summary>
        /// <value>The short verifier message</value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the verifier error type.
        /// </summary>
        /// <value>The verifier error type.</value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a flag indicating whether the verified value can be saved.
        /// </summary>
        /// <value>If true, the value can be saved; otherwise, false.</value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Gets the 1-based position where the error is reported.
        /// </summary>
        /// <value>The position.</value>
        public long Position { get; private set; }

        /// <summary>
        /// Gets the offset in the position where the error is highlighted.
        /// </summary>
        /// <value>The position offset.</value>
        public short PositionOffset { get; private set; }
        private PropertyDescription DnpIndexDescription
        {
            get
            {
                if( _dnpIndexDescription == null )
                {
                    var type = typeof( ClientConnectedMappingBinding );
                    var adapter = new DeviceAdapter();

                    adapter.AddDeviceBindType( new[] { type } );
                    _dnpIndexDescription = adapter.GetPropertyDescription( type, "DnpIndex" );
                }

                return _dnpIndexDescription;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Verifies the specified device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>If true, the binding is valid; otherwise, false.</returns>
        public bool Verifier( IDeviceBinding deviceBinding )
        {
            // The error sequence is lazy; it is read only as MoveNext advances, so only the first
            // error is produced here.
            _errorMessages = GenerateErrorMessages( deviceBinding ).GetEnumerator();
            // Returns valid only when the sequence has no first error; after that, later MoveNext
            // calls copy each further error into this instance.
            return !MoveNext();
        }

        /// <summary>
        /// Advances the enumerator to the next item of the device binding collection.
        /// </summary>
        /// <returns>True, if move is successful; otherwise, false if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext()
        {
            var result = _errorMessages.MoveNext();
            var current = _errorMessages.Current;
            // Current is null at the end of the sequence, so the properties keep the last error
            // that was reported.
            if( current != null )
            {
                this.FullMessage = current.FullMessage;
                this.ShortMessage = current.ShortMessage;
                this.Severity = current.Severity;
                this.Position = current.Position;
                this.PositionOffset = current.PositionOffset;
            }

            return result;
        }

        private IEnumerable<FrozenVerifierAttribute> GenerateErrorMessages( IDeviceBinding deviceBinding )
        {
            // The maximum DnpIndex sets the size of the bitmap; for example a MaxValue of 65535
            // gives 65536 bits.
            int maxDnpIndex = int.Parse( this.DnpIndexDescription.MaxValue, CultureInfo.InvariantCulture );

            var connectedBinding = deviceBinding as ClientConnectedBinding;
            // One bit per DNP index, set where a group 20 counter covers that index.
            var counterMapping = new BitArray( maxDnpIndex + 1 );

            var frozenCounters = new List<ClientConnectedMappingBinding>();

            var adapter = new DeviceAdapter();

            adapter.AddDeviceBindType( new[] { typeof( ClientConnectedMappingBinding ) } );
            foreach( var mappingDeviceBinding in adapter.LoadDevices( connectedBinding.MetaObject ) )
            {
                var mappingBinding = mappingDeviceBinding as ClientConnectedMappingBinding;
                // The last index covered by a mapping; for example DnpIndex 10 with Size 4 gives
                // 13.
                int maxIndex = mappingBinding.DnpIndex + mappingBinding.Size - 1;

                // Mappings that are empty or run past the maximum index are ignored for both
                // roles, so the bit accesses below stay in range.
                if( mappingBinding.Size > 0 && maxIndex <= maxDnpIndex )
                {
                    int staticGroup = mappingBinding.StaticGroupDefaultVariation / 100;

                    if( staticGroup == 20 )
                    {
                        for( int index = mappingBinding.DnpIndex; index <= maxIndex; index++ )
                        {
                            counterMapping[ index ] = true;
                        }
                    }
                    else if( staticGroup == 21 )
                    {
                        // Frozen counters are checked only after every counter has been marked, so
                        // the order in which mappings load does not matter.
                        frozenCounters.Add( mappingBinding );
                    }
                }
            }

            foreach( var mappingBinding in frozenCounters )
            {
                var minIndex = mappingBinding.DnpIndex;
                var maxIndex = mappingBinding.DnpIndex + mappingBinding.Size - 1;

                bool missingCounter = false;
                for( var index = minIndex; index <= maxIndex; index++ )
                {
                    // A single uncovered index is enough to flag the whole frozen counter range.
                    if( !counterMapping[ index ] )
                    {
                        missingCounter = true;
                        break;
                    }
                }

                if( missingCounter )
                {
                    yield return new FrozenVerifierAttribute
                    {
                        FullMessage = string.Format( CultureInfo.InvariantCulture, Strings.FrozenVerifier_FullMessage, mappingBinding.Range ),
                        ShortMessage = string.Format( CultureInfo.InvariantCulture, Strings.FrozenVerifier_ShortMessage, mappingBinding.Range ),
                        Severity = Severity.Error,
                        Position = 10002L + mappingBinding.Index,
                        PositionOffset = 3
                    };
                }
            }
        }
        #endregion methods
    }
}
