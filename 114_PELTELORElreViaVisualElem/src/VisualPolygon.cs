/*
 * Sets up a rotatable polygon or line element whose vertices live in a dynamic array node of the
 * owner's position member, wrapped by TreeLinkedPointList so indexed access goes to that tree.
 * Construction finds the array and seeds default points when asked and the array is empty.
 * Invalidate forwards to the point list, and a line also refreshes its rectangle members.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.VisualElem
{
	public partial class GenericVisualElem : GenericObject2, IVisualElem20
	{
		internal partial class VisualPolygon : RotatableVisualElem
		{
			private TreeLinkedPointList _points;
            private IDynamicArrayNode _PointArrayRoot;

			#region Win32Calls
			/// <summary>
			/// A region from CreatePolygonRgn is a GDI object and has to be released with
			/// DeleteObject after PtInRegion.
			/// </summary>
			[System.Runtime.InteropServices.DllImport("gdi32.dll")]
			private static extern IntPtr CreatePolygonRgn(
				Point[] lppt,           // pointer to array of points
				int cPoints,            // number of points in array
				int fnPolyFillMode      // polygon-filling mode
				);
			[System.Runtime.InteropServices.DllImport("gdi32.dll")]
			public static extern int PtInRegion(
				IntPtr hRgn,    // handle to region
				int x,          // x-coordinate
				int y           // y-coordinate
				);
			[System.Runtime.InteropServices.DllImport("gdi32.dll")]
			public static extern int DeleteObject(IntPtr hObject);
			#endregion
            private VisualPolyShape _vps = VisualPolyShape.POLYGON;

			private bool _bLine = false;

            protected override string VisualElemMemberAngle
            {
                get;
            } = "m_iAngle";

            public VisualPolygon( GenericVisualElem owner, IVisualElemMemberList memberList, bool bInit, bool bUpdateCenter ) : base( owner, memberList, bInit )
			{
				IVisualElemMember typeNodePoints = null;

				// The element name "Line" selects the polygon position member and a two-point
				// default; everything else uses m_StaticPosition with five points.
				_bLine = owner.ElementName.Equals("Line");
				if(_bLine) 
					//Line uses the VisuElem member for polygons instead of member for standard positions
					typeNodePoints = owner.GetVisualElemMember( "m_StaticPositionPolygon", true, null );
				else
					typeNodePoints = owner.GetVisualElemMember( "m_StaticPosition", true, null );
				System.Diagnostics.Debug.Assert( typeNodePoints != null );

				ITypeNode typepRoot = (ITypeNode)typeNodePoints.Value; //TypeNodeS
				// If several children are dynamic arrays, the last one found is kept.
				foreach( ITypeNode child in typepRoot )
				{
					if( child is IDynamicArrayNode )
						_PointArrayRoot = (IDynamicArrayNode)child;
				}
				System.Diagnostics.Debug.Assert( _PointArrayRoot != null );

				_points = new TreeLinkedPointList( _PointArrayRoot, this );

				// Defaults are written only when bInit is set and the array is empty, so loaded
				// points survive. The list is invalidated after AddChildren so indexing reaches
				// the new nodes.
				if( bInit && _PointArrayRoot.ChildCount == 0 )
				{
					// Anzahl der Punkte
					int nNum = 5;
					if (_bLine) nNum = 2;
					
					_PointArrayRoot.AddChildren( nNum );
                    _points.Invalidate(InvalidationFlags.IF_TYPENODE);
                    // Koordinaten der Punkte

					if(_bLine)
					{
						_points[0].X=0;
						_points[0].Y=30;

						_points[1].X=150;
						_points[1].Y=0;
					}
					else
					{
						_points[0].X=10;
						_points[0].Y=20;
					
						_points[1].X=30;
						_points[1].Y=10;
					
						_points[2].X=50;
						_points[2].Y=20;
					
						_points[3].X=40;
						_points[3].Y=40;
					
						_points[4].X=20;
						_points[4].Y=40;
					}

					// The center is computed from the defaults only when bUpdateCenter is set, and
					// the property tree is rebuilt to show the new points.
					if( bUpdateCenter )
						CalculatePolygonCenter( ref _pCenter, _points );
					_owner.CreatePropertyTree();
				}
			}
			public override void Invalidate(InvalidationFlags ifFlags)
			{
				_points.Invalidate(ifFlags);
				if(_bLine)
					AssignRectangleMembers();
			}
		}
	}
}
