/*
 * Read-only leaf row for one imported logger entry in a tree table. GetValue maps column 0 to a
 * severity icon with no label, 1 to the timestamp, 2 to the info text and 3 to the component, and
 * any other column to an empty string. Description also exposes the info text to the logger page.
 * The constructor loads the icons, so every node holds its own set of images before any cell is
 * read.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;
using PELTELOR.ElreVia.Logging;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
  public class TreeNodeImportedLoggerNodes : ITreeTableNode, ILoggerPageDataNode
  {
	/// <summary>
	/// Column indices used by GetValue; they must match the column order of the table that shows
	/// these nodes.
	/// </summary>
	private const int SEVERITY		= 0;
	private const int TIMESTAMP		= 1;
	private const int DESCRIPTION	= 2;
	private const int COMPONENT		= 3;

	/// <summary>
	/// These are instance fields, filled by InitImages for every node that is created.
	/// </summary>
	private Image IMAGE_ERROR = null;	
	private Image IMAGE_WARNING = null;
	private Image IMAGE_INFO = null;
	private Image IMAGE_EXCEPTION = null;
	private Image IMAGE_EMPTY = null;
	private Image IMAGE_DEBUG = null;

	private IImportedLoggerEntries _entry;

	public TreeNodeImportedLoggerNodes(IImportedLoggerEntries entry)
	{
	  _entry = entry;
	  // Must run in the constructor, because GetValue reads the image fields and they are null
	  // until loaded.
	  InitImages();
	}

	private void InitImages()
	{
	  // Each bitmap is looked up in the resources of LoggerOnlineDataNode, then the color of its
	  // top-left pixel is made transparent so that pixel's background color disappears. The casts
	  // throw if a resource is not a Bitmap.
	  IMAGE_ERROR = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "_3S.ElreVia.DeviceCommunicationEditor.Resources.Error.bmp");
	  IMAGE_WARNING = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "_3S.ElreVia.DeviceCommunicationEditor.Resources.Warning.bmp");
	  IMAGE_INFO = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "_3S.ElreVia.DeviceCommunicationEditor.Resources.Info.bmp");
	  IMAGE_EXCEPTION = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "_3S.ElreVia.DeviceCommunicationEditor.Resources.Exception.bmp");
	  IMAGE_EMPTY = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "_3S.ElreVia.DeviceCommunicationEditor.Resources.Empty.bmp");
	  IMAGE_DEBUG = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(LoggerOnlineDataNode), "_3S.ElreVia.DeviceCommunicationEditor.Resources.Debug.bmp");
	  ((Bitmap)IMAGE_ERROR).MakeTransparent(((Bitmap)IMAGE_ERROR).GetPixel(0, 0));
	  ((Bitmap)IMAGE_WARNING).MakeTransparent(((Bitmap)IMAGE_WARNING).GetPixel(0, 0));
	  ((Bitmap)IMAGE_INFO).MakeTransparent(((Bitmap)IMAGE_INFO).GetPixel(0, 0));
	  ((Bitmap)IMAGE_EXCEPTION).MakeTransparent(((Bitmap)IMAGE_EXCEPTION).GetPixel(0, 0));
	  ((Bitmap)IMAGE_EMPTY).MakeTransparent(((Bitmap)IMAGE_EMPTY).GetPixel(0, 0));
	  ((Bitmap)IMAGE_DEBUG).MakeTransparent(((Bitmap)IMAGE_DEBUG).GetPixel(0, 0));
	}
	#region ILoggerPageDataNode Members

	public string Description 
	{
	  get
	  {
		// Returns the same text as the DESCRIPTION column.
		return _entry.Info;
	  }
	}

	#endregion

	#region ITreeTableNode Members

	public int ChildCount 
	{
	  get { return 0; }
	}

	public ITreeTableNode GetChild(int nIndex)
	{
	  // Returns null instead of throwing, since the node never has children.
	  return null;
	}

	public int GetIndex(ITreeTableNode node)
	{
	  return -1;
	}

	public object GetValue(int nColumnIndex)
	{
	  switch (nColumnIndex)
	  {
		case SEVERITY:
		  Image image = null;
		  // Each known severity picks its own icon; any other value falls back to the empty image
		  // so the cell still renders.
		  switch (_entry.Severity)
		  {
			case LogSeverity.Information:
			  image = IMAGE_INFO;
			  break;
			case LogSeverity.Warning:
			  image = IMAGE_WARNING;
			  break;
			case LogSeverity.Error:
			  image = IMAGE_ERROR;
			  break;
			case LogSeverity.Exception:
			  image = IMAGE_EXCEPTION;
			  break;
			case LogSeverity.Debug:
			  image = IMAGE_DEBUG;
			  break;
			default:
			  image = IMAGE_EMPTY;
			  break;
		  }

		  // The empty label leaves only the icon visible in the severity column.
		  return new IconLabelTreeTableViewCellData(image, string.Empty);
		case TIMESTAMP:
		  return _entry.TimeStamp;

		case DESCRIPTION:
		  return _entry.Info;


		case COMPONENT:
		  return _entry.Component;


		default:
		  // Unknown column indices return an empty string rather than throwing.
		  return string.Empty;
	  }
	}

	public bool HasChildren 
	{
	  get { return false; }
	}

	public bool IsEditable(int nColumnIndex)
	{
	  return false;
	}

	public ITreeTableNode Parent 
	{
	  get { return null; }
	}

	public void SetValue(int nColumnIndex, object value)
	{
	  // Editing is refused because imported entries are read-only.
	  throw new InvalidOperationException("Not editable!");
	}

	public void SwapChildren(int nIndex1, int nIndex2)
	{
	  // Swapping has nothing to act on, as the node has no children.
	  throw new InvalidOperationException("Not swapable!");
	}

	#endregion

  }
}
