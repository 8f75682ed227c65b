/*
 * Carries an update's outcome to Updated handlers. Its fields are writable because
 * CCachedItem.Update reads result and status back after raising the event.
 */
using System;

namespace Cylerio.TorbeRa
{
	public class CachedItemEventArgs : EventArgs
	{
		public CachedItemEventArgs(string sFullPathToCachedLocation, string result, CachedItemStatus status, DateTime dtNextPollTime)
		{
			fullPathToCachedLocation = sFullPathToCachedLocation;
			this.result = result;
			this.status = status;
			this.dtNextPollTime = dtNextPollTime;
		}
		public string fullPathToCachedLocation;
		public string result;
		public CachedItemStatus status;
		public DateTime dtNextPollTime;
	}
}
