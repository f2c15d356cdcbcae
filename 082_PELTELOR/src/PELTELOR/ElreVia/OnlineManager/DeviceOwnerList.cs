/*
 * Keeps a set of owner objects through weak references, so being listed does not keep an owner
 * alive; Add and Remove also drop entries whose target has been collected.
 */
using System;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// <see cref="IDeviceOwner"/>
	/// </summary>
	public class DeviceOwnerList
	{
		private LList<WeakReference> _alOwners = new LList<WeakReference>();

		/// <summary>
		/// <see cref="IDeviceOwner.AddOwner"/>
		/// </summary>
		public void Add(object owner)
		{			
			// The loop runs backwards so that RemoveAt does not shift indices still to visit. An
			// owner already listed under the same reference is not added twice.
			for (int i = _alOwners.Count - 1; i >= 0; i--)
			{
				object o = _alOwners[i].Target;
				if (o == null)
				{
					_alOwners.RemoveAt(i);
				}
				else if (o == owner)
				{
					return;
				}
			}
			_alOwners.Add(new WeakReference(owner));
		}

		/// <summary>
		/// <see cref="IDeviceOwner.RemoveOwner"/>
		/// </summary>
		public void Remove(object owner)
		{
			for (int i = _alOwners.Count - 1; i >= 0; i--)
			{
				object o = _alOwners[i].Target;
				if (o == null)
				{
					_alOwners.RemoveAt(i);
				}
				else if (o == owner)
				{
					_alOwners.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Count can include entries whose owner was collected but has not yet been swept by Add or
		/// Remove.
		/// </summary>
		public int Count { get { return _alOwners.Count; } }
		public void Clear()
		{
			_alOwners.Clear();
		}
	}
}
