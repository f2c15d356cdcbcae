using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Service to store tickets in the device configuration until they are sent with the next download.
	/// </summary>
	[TypeGuid("{B2FFC8F9-F2C7-46FD-B08F-A74697E05F1C}")]
	internal class RTSTicketStorageService : IRTSTicketStorageService, IDisposable
	{
		/// <summary>
		/// Null when no runtime license store exists; AddTicket then throws and DeleteTicket cannot
		/// be used.
		/// </summary>
		private ILicenseRepository _repository;

		public RTSTicketStorageService()
		{
			// The license repository could not be initialized if there is no store to save runtime license in.
			_repository = APEnvironment.TryCreateLicenseRepository();
		}

		#region IRTSTicketStorageService implementation
		
		/// <summary>
		/// Only TicketId is passed to the repository; ProductName is not stored. Repository errors
		/// give false, but a missing repository throws.
		/// </summary>
		public bool AddTicket(ISingleLicenseStoreTicket ticket)
        {
			if (_repository == null)
            {
				throw new Exception("RTSTicketStorageService is not initialized correctly.");
            }

			bool added = true;
			try
            {
				_repository.AddTicket(ticket.TicketId);
            }
			catch (Exception)
            {
				added = false;
            }

			return added;
		}

		public bool AddTicket(string stTicketId, string stProductName)
		{
			StoreTicket ticket = new StoreTicket(stTicketId, stProductName);
			return AddTicket(ticket);
        }

		/// <summary>
		/// AddTicket's false results are not checked, so this returns true even when single tickets
		/// fail; false comes only from an exception, such as the uninitialized repository, which
		/// also stops the remaining tickets.
		/// </summary>
		public bool AddTickets(IList<ISingleLicenseStoreTicket> tickets)
        {
			bool added = true;
			try
			{
				foreach (var ticket in tickets)
				{
					AddTicket(ticket);
				}
			} 
			catch (Exception)
            {
				added = false;
            }
			
			return added;
        }
		
		internal void DeleteTicket(string stTicketId)
		{
			_repository.RemoveTicket(stTicketId);
		}

		#endregion IRTSTicketStorageService implementation

		#region IDisposable implementation
		public void Dispose()
		{
		}
		#endregion IDisposable implementation
	}
}
