using System.Linq;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Base of the installer and the uninstaller: the context of the package, the executor that
	/// creates or deletes the items' targets, and the package database that keeps what was done.
	/// </summary>
	abstract class AbstractInstaller
	{
		protected readonly PackageInstallationContext _context;
		protected readonly AbstractItemExecutor _itemExecutor;
		protected readonly AbstractPackageDatabase _database;

		protected AbstractInstaller(PackageInstallationContext context, AbstractItemExecutor itemExecutor, AbstractPackageDatabase database)
		{
			_context = context;
			_itemExecutor = itemExecutor;
			_database = database;
		}

		/// <summary>
		/// Runs the action; false when the user cancelled it.
		/// </summary>
		internal abstract bool Execute(string stAction);

		/// <summary>
		/// The kind under which the database keeps an item: its language-independent text where it
		/// has one, else its kind text.
		/// </summary>
		protected static string GetItemKindText(IItem item)
		{
			IItem3 item3 = item as IItem3;
			return item3 != null ? item3.NativeKindText : item.GetKindText();
		}

		/// <summary>
		/// How many installed packages use the item's target; null when none is counted. Counts
		/// kept under a localized kind text are found too.
		/// </summary>
		protected int? GetReferenceCount(IItem item)
		{
			IItem3 item3 = item as IItem3;
			return _database.GetReferenceCount(GetItemKindText(item), item.GetDataId(_context), item3 != null ? item3.LocalizedKindTexts.ToArray() : null);
		}
	}
}
