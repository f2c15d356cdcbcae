/*
 * Holds the network variable settings of one list as serialized fields with defaults, plain
 * properties over them, a name-to-value table of protocol parameters and two slot guids. String
 * setters turn null into an empty string, so Enabled and the equality check only ever see empty
 * strings, never null. HasEqualSettings compares every setting and parameter but not the slot
 * guids, so two lists with their own slots can still match.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// The network variable settings of a variable list: how and when its variables are sent, and
	/// the values of the protocol's parameters.
	/// </summary>
	[TypeGuid("{3F6A9C2E-8B41-4D5A-9E07-C1B24F8D6A13}")]
	[StorageVersion("3.3.0.0")]
	public class NetVarProperties : GenericObject2, INetVarProperties
	{
		/// <summary>
		/// An empty name means no protocol has been chosen, which is what Enabled tests.
		/// </summary>
		[DefaultSerialization("ProtocolName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stProtocolName = string.Empty;

		[DefaultSerialization("TaskName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stTaskName = string.Empty;

		/// <summary>
		/// A new set sends list 1 with its variables packed, cyclically every T#50ms with a minimum
		/// gap of T#20ms. Checksum, acknowledge, on-change and on-event sending start off.
		/// </summary>
		[DefaultSerialization("ListIdentifier"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stListIdentifier = "1";

		[DefaultSerialization("PackVariables"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bPackVariables = true;

		[DefaultSerialization("Checksum"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bChecksum;

		[DefaultSerialization("Acknowledge"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bAcknowledge;

		[DefaultSerialization("TransmitCyclic"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bTransmitCyclic = true;

		[DefaultSerialization("Interval"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stInterval = "T#50ms";

		[DefaultSerialization("TransmitOnChange"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bTransmitOnChange;

		[DefaultSerialization("MinimumGap"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stMinimumGap = "T#20ms";

		[DefaultSerialization("TransmitOnEvent"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bTransmitOnEvent;

		[DefaultSerialization("EventVariable"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private string _stEventVariable = string.Empty;

		/// <summary>The values of the protocol's parameters, by parameter name.</summary>
		[DefaultSerialization("Parameters"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		private Hashtable _parameters = new Hashtable();

		/// <summary>The slots of the network variable code at the start and the end of the task.</summary>
		[DefaultSerialization("TaskStartSlot"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		public Guid guidTaskStartSlot;

		[DefaultSerialization("TaskEndSlot"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Deep)]
		public Guid guidTaskEndSlot;

		/// <summary>
		/// Assigning null clears the protocol and so disables the list.
		/// </summary>
		public string ProtocolName { get { return _stProtocolName; } set { _stProtocolName = value ?? string.Empty; } }

		public string TaskName { get { return _stTaskName; } set { _stTaskName = value ?? string.Empty; } }

		public string ListIdentifier { get { return _stListIdentifier; } set { _stListIdentifier = value ?? string.Empty; } }

		public bool PackVariables { get { return _bPackVariables; } set { _bPackVariables = value; } }

		public bool Checksum { get { return _bChecksum; } set { _bChecksum = value; } }

		public bool Acknowledge { get { return _bAcknowledge; } set { _bAcknowledge = value; } }

		public bool TransmitCyclic { get { return _bTransmitCyclic; } set { _bTransmitCyclic = value; } }

		public string Interval { get { return _stInterval; } set { _stInterval = value ?? string.Empty; } }

		public bool TransmitOnChange { get { return _bTransmitOnChange; } set { _bTransmitOnChange = value; } }

		public string MinimumGap { get { return _stMinimumGap; } set { _stMinimumGap = value ?? string.Empty; } }

		public bool TransmitOnEvent { get { return _bTransmitOnEvent; } set { _bTransmitOnEvent = value; } }

		public string EventVariable { get { return _stEventVariable; } set { _stEventVariable = value ?? string.Empty; } }

		/// <summary>A list sends or receives network variables once a protocol is chosen for it.</summary>
		public bool Enabled
		{
			// Compares ordinally with the empty string, so a protocol name made only of spaces
			// still counts as chosen.
			get { return _stProtocolName != string.Empty; }
		}

		/// <summary>False, and the value left as it is, when the parameter has no value set.</summary>
		public bool GetParameterValue(string stName, ref string stValue)
		{
			// A null name gets false before the lookup, because Hashtable rejects null keys.
			if (stName == null || !_parameters.ContainsKey(stName))
				return false;
			stValue = (string)_parameters[stName];
			return true;
		}

		/// <summary>null removes the value, so the protocol's default applies again.</summary>
		public void SetParameterValue(string stName, string stValue)
		{
			// stName must not be null, as Hashtable rejects null keys; removing a name that has no
			// value does nothing. For example, setting P to "5" and then to null makes
			// GetParameterValue for P return false again.
			if (stValue == null)
				_parameters.Remove(stName);
			else
				_parameters[stName] = stValue;
		}

		/// <summary>True when both send and receive in the same way, parameter values included.</summary>
		public bool HasEqualSettings(INetVarProperties nwProps)
		{
			// Only another NetVarProperties can match; null or any other implementation gives
			// false.
			NetVarProperties other = nwProps as NetVarProperties;
			if (other == null)
				return false;
			// String fields are compared ordinally and case-sensitively; the slot guids are not
			// compared.
			if (_stProtocolName != other._stProtocolName || _stTaskName != other._stTaskName || _stListIdentifier != other._stListIdentifier
				|| _bPackVariables != other._bPackVariables || _bChecksum != other._bChecksum || _bAcknowledge != other._bAcknowledge
				|| _bTransmitCyclic != other._bTransmitCyclic || _stInterval != other._stInterval
				|| _bTransmitOnChange != other._bTransmitOnChange || _stMinimumGap != other._stMinimumGap
				|| _bTransmitOnEvent != other._bTransmitOnEvent || _stEventVariable != other._stEventVariable
				|| _parameters.Count != other._parameters.Count)
				return false;
			// With equal counts, finding every key of this table in the other with an equal value
			// proves both hold the same entries. For example, A=1 against A=1,B=2 already fails on
			// the count. The static Equals treats two null values as equal.
			foreach (DictionaryEntry entry in _parameters)
				if (!other._parameters.ContainsKey(entry.Key) || !Equals(other._parameters[entry.Key], entry.Value))
					return false;
			return true;
		}
	}
}
