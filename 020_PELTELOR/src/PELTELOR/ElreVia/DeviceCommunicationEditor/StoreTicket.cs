/*
 * A persisted license ticket record holding a ticket id and a product name;
 * RTSTicketStorageService builds one from a string pair. Both fields are serialized under the
 * names "TicketId" and "ProductName" and are copied on duplication. ToString shows the id followed
 * by the product name in parentheses. Ids not in the dashed 5×5 form are first passed through the
 * ticket mask.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[TypeGuid("{99253A1F-7215-4A75-9048-93258ACBBC9E}")]
	[StorageVersion("3.5.4.0")]
	internal class StoreTicket : GenericObject2, ISingleLicenseStoreTicket, ICloneable
	{
		[DefaultSerialization("TicketId")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.5.4.0")]
		private string _stTicketId;

		[DefaultSerialization("ProductName")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		[StorageVersion("3.5.4.0")]
		private string _stProductName;

		#region constructors
		/// <summary>
		/// Leaves both fields null until they are set through the properties.
		/// </summary>
		public StoreTicket()
		{ }

		public StoreTicket(string stTicketId, string stProductName)
		{
			_stTicketId = stTicketId;
			_stProductName = stProductName;
		}
		#endregion

		#region ISingleLicenseStoreTicket members
		public string TicketId
		{
			get { return _stTicketId; }
            set { _stTicketId = value; }
		}

		public string ProductName
        {
			get { return _stProductName; }
            set { _stProductName = value; }
        }

		#endregion

		#region override
		public override string ToString()
		{
			// Ids already in canonical form are printed unchanged.
			if (IsValidTicketId(_stTicketId))
			{
				return string.Format(_stTicketId + " ({0})", _stProductName);
			}

			// The mask takes one input character per 'A' and supplies any missing dashes, so
			// "ABCDE12345FGHIJ67890KLMNO" becomes "ABCDE-12345-FGHIJ-67890-KLMNO". A short id
			// still gets all the dashes ("ABC" becomes "ABC----"), and input beyond 25 id
			// characters is dropped.
			return string.Format(_stTicketId.FormatWithMask(Extensions.TICKET_MASK_STRING) + " ({0})", _stProductName);
		}
		#endregion

		/// <summary>
		/// True only for exactly 29 characters: five groups of five letters or digits, with '-' at
		/// positions 5, 11, 17 and 23. Char.IsLetterOrDigit accepts any Unicode letter or digit,
		/// not only ASCII. A null id throws on the Length access.
		/// </summary>
		internal static bool IsValidTicketId(string stTicketId)
		{
			return stTicketId.Length == 29                  // 29 Symbols long
												 && Char.IsLetterOrDigit(stTicketId[0])
												 && Char.IsLetterOrDigit(stTicketId[1])
												 && Char.IsLetterOrDigit(stTicketId[2])
												 && Char.IsLetterOrDigit(stTicketId[3])
												 && Char.IsLetterOrDigit(stTicketId[4])
												 && stTicketId[5] == '-'

												 && Char.IsLetterOrDigit(stTicketId[6])
												 && Char.IsLetterOrDigit(stTicketId[7])
												 && Char.IsLetterOrDigit(stTicketId[8])
												 && Char.IsLetterOrDigit(stTicketId[9])
												 && Char.IsLetterOrDigit(stTicketId[10])
												 && stTicketId[11] == '-'

												 && Char.IsLetterOrDigit(stTicketId[12])
												 && Char.IsLetterOrDigit(stTicketId[13])
												 && Char.IsLetterOrDigit(stTicketId[14])
												 && Char.IsLetterOrDigit(stTicketId[15])
												 && Char.IsLetterOrDigit(stTicketId[16])
												 && stTicketId[17] == '-'

												 && Char.IsLetterOrDigit(stTicketId[18])
												 && Char.IsLetterOrDigit(stTicketId[19])
												 && Char.IsLetterOrDigit(stTicketId[20])
												 && Char.IsLetterOrDigit(stTicketId[21])
												 && Char.IsLetterOrDigit(stTicketId[22])
												 && stTicketId[23] == '-'

												 && Char.IsLetterOrDigit(stTicketId[24])
												 && Char.IsLetterOrDigit(stTicketId[25])
												 && Char.IsLetterOrDigit(stTicketId[26])
												 && Char.IsLetterOrDigit(stTicketId[27])
												 && Char.IsLetterOrDigit(stTicketId[28]);
		}
	}
}
