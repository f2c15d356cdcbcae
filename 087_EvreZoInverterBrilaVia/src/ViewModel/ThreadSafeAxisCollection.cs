/*
 * Keeps a chart axis collection in step with observable axis lists and runs each change on the
 * dispatcher thread that created it. AddCollection copies a list's axes and then follows its
 * changes through AxisCollection_CollectionChanged. That handler matches axes by Id, so an Id
 * already present is not added twice. Each mutator first checks thread access. Off-thread calls
 * are re-sent with the synchronous Dispatcher.Invoke, while on-thread calls hold a writer lock
 * around the base operation.
 */
using SciChart.Charting.Visuals.Axes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
	public class ThreadSafeAxisCollection : SciChart.Charting.Model.AxisCollection
	{
		private Dispatcher _dispatcher;
		private ReaderWriterLock _lock;
		// The axes each mirrored list held after its last change, for a clear that names none.
		private Dictionary<object, IAxis[]> _mirrored = new Dictionary<object, IAxis[]>();

		#region Ctors
		public ThreadSafeAxisCollection()
		{
			// The constructing thread's dispatcher becomes the one every off-thread change is
			// marshalled to, so build this collection on the UI thread.
			_dispatcher = Dispatcher.CurrentDispatcher;
			_lock = new ReaderWriterLock();
		}
		#endregion

        public void AddCollection(ObservableCollection<IAxis> axisCollection)
        {
            // Subscribing first and then copying the current axes means later adds, removes,
            // replacements and clears in the source list are followed too.
            axisCollection.CollectionChanged += AxisCollection_CollectionChanged;
            foreach (var a in axisCollection)
            {
                Add(a);
            }
            // Taken after copying, so a later Reset on this list can find these axes.
            _mirrored[axisCollection] = axisCollection.ToArray();
        }
        public void RemoveCollection(ObservableCollection<IAxis> axisCollection)
        {
            axisCollection.CollectionChanged -= AxisCollection_CollectionChanged;
            _mirrored.Remove(axisCollection);

            foreach (var a in axisCollection)
            {
                // Only the first axis with a matching Id is removed, whichever list added it.
                var aa = this.Where(ax => ax.Id == a.Id).FirstOrDefault();

                if (aa != null)
                {
                    Remove(aa);
                }
            }

        }

        private void AxisCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // ObservableCollection raises adds one item at a time, so only NewItems[0] is
                // read.
                var axis = e.NewItems[0] as IAxis;
                var ax = this.Where(s => s.Id == axis.Id).FirstOrDefault();

                // With two lists both holding Id "Y1", the second add is skipped.
                if (ax == null)
                {
                    Add(axis);
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                var axis = e.OldItems[0] as IAxis;
                var ax = this.Where(s => s.Id == axis.Id).FirstOrDefault();

                if (ax != null)
                {
                    Remove(ax);
                }
            }

            // The replaced axis is removed above; the one that takes its place is added here.
            if (e.Action == NotifyCollectionChangedAction.Replace && !this.Any(s => s.Id == ((IAxis)e.NewItems[0]).Id))
            {
                Add((IAxis)e.NewItems[0]);
            }

            // Only AddCollection subscribes this handler, so the sender is always one of the
            // followed lists.
            var source = (ObservableCollection<IAxis>)sender;
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A cleared list names no old items: the axes it held are taken from its last copy.
                foreach (var axis in _mirrored[sender])
                {
                    var ax = this.Where(s => s.Id == axis.Id).FirstOrDefault();

                    if (ax != null)
                    {
                        Remove(ax);
                    }
                }
            }
            // Refreshed after every event, moves included, so the snapshot matches the list when a
            // Reset arrives.
            _mirrored[sender] = source.ToArray();
        }


        /// <summary>
        /// A dispatcher thread named "TestRunnerThread" counts as having access, so those calls run
        /// inline.
        /// </summary>
        private bool DispatcherCheckAccess() { return _dispatcher.Thread.Name == "TestRunnerThread" || _dispatcher.CheckAccess(); }

		protected override void ClearItems()
		{
			if (!DispatcherCheckAccess())
			{
				object[] e = new object[1];
				// Collection<T>.Clear calls ClearItems again on the dispatcher thread, and that
				// second call takes the lock path.
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { base.Clear(); }), e);
				return;
			}
			// A timeout of -1 waits without limit, and the cookie restores the prior lock state
			// afterwards.
			var cookie = _lock.UpgradeToWriterLock(-1);
			base.ClearItems();
			_lock.DowngradeFromWriterLock(ref cookie);
		}
		/// <summary>
		/// This hides the base Add, but Collection&lt;T&gt;.Add calls InsertItem, so adds through a
		/// base reference are still marshalled.
		/// </summary>
		public new void Add(IAxis item)
		{
			if (!DispatcherCheckAccess())
			{
				var e = new object[] { item };
				// AddImpl runs on the dispatcher and calls Add again, and that call now passes the
				// access check.
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { AddImpl(e); }), e);
				return;
			}
			var cookie = _lock.UpgradeToWriterLock(-1);
			base.Add(item);
			_lock.DowngradeFromWriterLock(ref cookie);
		}
		private void AddImpl(object[] e)
		{
			if (!DispatcherCheckAccess())
			{
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { AddImpl(e); }));
				return;
			}
			Add((IAxis)e[0]);
		}
		protected override void InsertItem(int index, IAxis item)
		{
			if (!DispatcherCheckAccess())
			{
				var e = new object[] { index, item };
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { InsertItemImpl(e); }), e);
				return;
			}
			// Out-of-range inserts are dropped silently. For example, with Count 3, index 5
			// returns without a change.
			if (index > Count) return;
			var cookie = _lock.UpgradeToWriterLock(-1);
			base.InsertItem(index, item);
			_lock.DowngradeFromWriterLock(ref cookie);
		}
		private void InsertItemImpl(object[] e)
		{
			if (!DispatcherCheckAccess())
			{
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { InsertItemImpl(e); }));
				return;
			}
			// This calls base.InsertItem with neither the index check nor the lock.
			base.InsertItem((int)e[0], (IAxis)e[1]);
		}
		protected override void MoveItem(int oldIndex, int newIndex)
		{
			if (!DispatcherCheckAccess())
			{
				var e = new object[] { oldIndex, newIndex };
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { MoveItemImpl(e); }), e);
				return;
			}
			// Either index at or past Count, or equal indexes, leaves the order unchanged.
			if (oldIndex >= Count | newIndex >= Count | oldIndex == newIndex) return;
			var cookie = _lock.UpgradeToWriterLock(-1);
			base.MoveItem(oldIndex, newIndex);
			_lock.DowngradeFromWriterLock(ref cookie);
		}
		private void MoveItemImpl(object[] e)
		{
			if (!DispatcherCheckAccess())
			{
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { MoveItemImpl(e); }));
				return;
			}
			// This calls base.MoveItem with neither the range check nor the lock.
			base.MoveItem((int)e[0], (int)e[1]);
		}
		protected override void RemoveItem(int index)
		{
			if (!DispatcherCheckAccess())
			{
				// The marshalled call goes straight to base.RemoveItem, skipping the index check
				// and lock below.
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { base.RemoveItem(index); }), index);
				return;
			}
			// An index at or past Count is ignored rather than thrown.
			if (index >= Count) return;
			var cookie = _lock.UpgradeToWriterLock(-1);
			base.RemoveItem(index);
			_lock.DowngradeFromWriterLock(ref cookie);
		}
		protected override void SetItem(int index, IAxis item)
		{
			if (!DispatcherCheckAccess())
			{
				var e = new object[] { index, item };
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { SetItemImpl(e); }), e);
				return;
			}
			// No index check happens here, so Collection<T>.SetItem throws for an out-of-range
			// index.
			var cookie = _lock.UpgradeToWriterLock(-1);
			base.SetItem(index, item);
			_lock.DowngradeFromWriterLock(ref cookie);
		}
		private void SetItemImpl(object[] e)
		{
			if (!DispatcherCheckAccess())
			{
				_dispatcher.Invoke(DispatcherPriority.DataBind, new SendOrPostCallback((a) => { SetItemImpl(e); }));
				return;
			}
			// This calls base.SetItem without taking the writer lock.
			base.SetItem((int)e[0], (IAxis)e[1]);
		}
		private void ClearItemsImpl(object a){this.Clear();}
	}

}
