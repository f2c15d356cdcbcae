/*
 * Checks that a mapping's variable type fits its static object variation, and for DBP variables
 * also checks the access name. The constructor registers each variable type name as a key with the
 * static variations allowed for it. Verifier passes the binding's type and static variation to the
 * inherited four-argument Verifier. Only when that check passes and the type is DBP does it go on
 * to run VerifierDbp.
 */
using System;

using CodeBase;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;

using Dnp3.Common.Verifiers;

namespace Dnp3.Server.Bindings.Verifiers
{
    /// <summary>
    /// Verifies static object combinations.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property )]
    public sealed class StaticObjectVerifierAttribute : DnpObjectVerifierAttribute
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the StaticObjectVerifierAttribute class.
        /// </summary>
        public StaticObjectVerifierAttribute()
        {
            // This joins to "LibDataTypes.DBP", so the qualified name gets the same list as plain
            // DBP.
            string varType = string.Join( ".", "LibDataTypes", "DBP" );
            // For example, BOOL with 101 is listed, while BOOL with 2002 is not among its values.
            this.AddConstraint( "BOOL", new[] { 101, 102, 1001, 1002 } );
            this.AddConstraint( "BIT", new[] { 101, 102, 1001, 1002 } );
            this.AddConstraint( "DBP", new[] { 301, 302, 1001, 1002 } );
            this.AddConstraint( varType, new[] { 301, 302, 1001, 1002 } );
            // UINT and UDINT list only group 20 and 21 variations; INT, DINT and REAL list group
            // 30 and 40 variations.
            this.AddConstraint( "UINT", new[] { 2002, 2006, 2102, 2110 } );
            this.AddConstraint( "UDINT", new[] { 2001, 2005, 2101, 2109 } );
            this.AddConstraint( "INT", new[] { 3002, 3004, 4002 } );
            this.AddConstraint( "DINT", new[] { 3001, 3003, 4001 } );
            this.AddConstraint( "REAL", new[] { 3005, 4003 } );
        }
        #endregion

        #region methods

        /// <summary>
        /// Verifies the specified device binding.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>If true, the binding is valid; otherwise, false.</returns>
        public override bool Verifier( IDeviceBinding deviceBinding )
        {
            // The binding must be a ClientConnectedMappingBinding; any other type gives null, and
            // the next line throws.
            var binding = deviceBinding as ClientConnectedMappingBinding;
            string variableType = binding.MappingVariableType;
            int staticGroup = binding.StaticGroupDefaultVariation;

            bool superResult = this.Verifier( variableType,
                                              staticGroup,
                                              Strings.StaticObjectVerifier_FullMessage,
                                              Strings.StaticObjectVerifier_ShortMessage );

            // The comparison ignores case but matches only "DBP", so a "LibDataTypes.DBP" type
            // skips the access-name check. Running that check only after the inherited one passes
            // keeps the inherited messages when it fails.
            if( superResult && string.Equals( variableType, "DBP", StringComparison.OrdinalIgnoreCase ) )
            {
                return VerifierDbp( binding.AccessName );
            }

            return superResult;
        }

        /// <summary>
        /// When CommonCode.IsLibDataTypeDbpVariable rejects the access name, this sets the DBP
        /// messages and an Error severity and returns false; IsDeniedSave stays false.
        /// </summary>
        private bool VerifierDbp( string variableAccessName )
        {
            if( CommonCode.IsLibDataTypeDbpVariable( variableAccessName ) )
            {
                return true;
            }

            this.FullMessage = Strings.DbpVerifier_FullMessage;
            this.ShortMessage = Strings.DbpVerifier_ShortMessage;
            this.Severity = PELTELOR.ElreVia.Core.Messages.Severity.Error;
            this.IsDeniedSave = false;

            return false;
        }
        #endregion

    }
}
