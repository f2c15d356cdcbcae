using System.Collections;
using System.Drawing;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Baseclass for source nodes
	/// </summary>
	internal abstract class DataSourceProviderSourceNodeBase : CollectionBase, IDataSourceProviderSourceNode
	{
		#region Members

		private Icon _icon;
		private string _stName;
		private IDataSourceProviderSourceNode _parent;
		#endregion

		#region Interface Implementation
		/// <summary>
		/// <see cref="PELTELOR.ElreVia.DataSourceObject.IDataSourceProviderSourceNode.Children"/>
		/// </summary>
		public IDataSourceProviderSourceNode[] Children
		{
			get
			{
				// Returns a snapshot copy; changes to the array do not alter the children.
				IDataSourceProviderSourceNode[] arr = new IDataSourceProviderSourceNode[List.Count];
				List.CopyTo(arr, 0);
				return arr;
			}
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.DataSourceObject.IDataSourceProviderSourceNode.Name"/>
		/// </summary>
		public virtual string Name
		{
			get
			{
				return _stName;
			}
			set
			{
				_stName = value;
			}
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.DataSourceObject.IDataSourceProviderSourceNode.Parent"/>
		/// </summary>
		public virtual IDataSourceProviderSourceNode Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
			}
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.DataSourceObject.IDataSourceProviderSourceNode.Icon"/>
		/// </summary>
		public virtual Icon Icon
		{
			get
			{
				return _icon;
			}
			set
			{
				_icon = value;
			}
		}

		/// <summary>
		/// <see cref="PELTELOR.ElreVia.DataSourceObject.IDataSourceProviderSourceNode.Selectable"/>
		/// </summary>
		public abstract bool Selectable { get;}
		#endregion

		#region Methods
		/// <summary>
		/// Add a node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <exception cref="System.ArgumentException">
		/// If node is not inherited from DataSourceProviderSourceNodeBase
		/// </exception>
		public void Add(IDataSourceProviderSourceNode node)
		{
			if (node == null)
			{
				throw new System.ArgumentNullException("node");
			}
			// Only nodes derived from this base can be added, because Add has to set their parent.
			DataSourceProviderSourceNodeBase bla = node as DataSourceProviderSourceNodeBase;
			if (bla == null)
			{
				throw new System.ArgumentException("node");
			}
			// Parent is set before adding, so a node attached to another parent is re-parented
			// without being removed from the old list.
			bla.Parent = this;
			List.Add(node);
		}

		/// <summary>
		/// Determines whether the node is contained in this instance.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>
		/// 	<c>true</c> if the specified node is contained; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(IDataSourceProviderSourceNode node)
		{
			if (node == null)
			{
				throw new System.ArgumentNullException("node");
			}
			return List.Contains(node);
		}

		/// <summary>
		/// Removes the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <exception cref="System.ArgumentException">
		/// If node is not inherited from DataSourceProviderSourceNodeBase
		/// </exception>
		public void Remove(IDataSourceProviderSourceNode node)
		{
			if (node == null)
			{
				throw new System.ArgumentNullException("node");
			}
			DataSourceProviderSourceNodeBase bla = node as DataSourceProviderSourceNodeBase;
			if (bla == null)
			{
				throw new System.ArgumentException("node");
			}
			// The parent is cleared even when the node was not in this list.
			bla.Parent = null;
			List.Remove(node);
		}
		#endregion
	}
}
