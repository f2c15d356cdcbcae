/*
 * Converts a font-and-color property between a five-element ArrayList (name, pixel size, style bit
 * flags, charset, color integer) and a ColorFontView holding a Color and a GDI+ Font. The
 * constructor and the ArrayListObject setter decode the list into _colorFont, and the
 * StandardObject setter encodes a view back into _objectList, so the two fields change together.
 * An IVisualTargetFonts passed as the constructor's tag maps project font names to Windows font
 * names during decoding. A one-element list holding an IFontDescription is decoded by a separate,
 * direct path.
 */
using System;
using System.Collections;
using System.Drawing;

using PELTELOR.ElreVia.VisualElem.Trace.Compare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ProjectCompare;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Summary description for ColorFontPropertyWrapper.
	/// </summary>
	public class ColorFontPropertyWrapper : IPropertyViewObjectWrapper,
		IPropertyViewObjectWrapperGenericDiffTree
	{
		ArrayList       _objectList;
		ColorFontView   _colorFont;
		IVisualTargetFonts _fonts = null;
       
		public ColorFontPropertyWrapper(ArrayList objectList,object tag)
		{
            try 
            {
                Debug.Assert(objectList.Count == 5);
                // The tag is stored before conversion because ConvertToStandardObject reads _fonts
                // to map font names; a non-null tag of another type throws at the cast, which the
                // catch below absorbs.
                if (tag!=null)
                    _fonts = (IVisualTargetFonts) tag;
                _objectList = objectList;
                _colorFont = (ColorFontView) ConvertToStandardObject(_objectList);
            }
            catch (Exception exc) 
            {
                // Exceptions are only reported through the debug assertion and not rethrown, so
                // after a failure _colorFont can stay null.
                Debug.Assert(false,exc.Message);
            }
		}
        
		//
		// PropertyViewObjectWrapper Members
        //
		public object ConvertToStandardObject(ArrayList arrayObject)
		{
		
			// A single IFontDescription is converted directly: its color is either a Color or a
			// named style color whose OriginalColor is used, and both font names are set to its
			// Name with no target-font mapping.
			if ( (arrayObject.Count == 1 ) && (arrayObject[0] is IFontDescription ))
            {
                IFontDescription fd = arrayObject[0] as IFontDescription;
                Color c = (fd.Color is Color) ? (Color)fd.Color : ((INamedStyleColor)(object)fd.Color).OriginalColor;
                Font f = new Font(fd.Name, fd.Size, fd.Style , GraphicsUnit.Pixel);
                ColorFontView colorFont = new ColorFontView(c, f);
                colorFont.FontName = colorFont.WindowsFontName = fd.Name;
                return colorFont;
			}
			
        
				// Any other list that does not have five elements leaves all slots null, which
				// gives the defaults below: Arial, 11 pixels, regular style, charset 0 and black.
				object objFont          = null;
				object objFontSize      = null;
				object objFontStyle     = null;
				object objFontCharset   = null;
				object objFontColor     = null;
        
				//convert from ArrayList to ColorFontView
				if (arrayObject.Count == 5) {
					objFont       = arrayObject[0];         // font (name) as string
					objFontSize   = arrayObject[1];         // font size as memberof GraphicsUnit.Pixel
					objFontStyle  = arrayObject[2];         // font flags description  0x01=italic / 0x02=bold /0x04=underline/0x08=Strikeout
					objFontCharset= arrayObject[3];         // charset - default: ANSI_CHARSET=0
					objFontColor  = arrayObject[4];         // font color (uint 0...0xffffff)
				}

				string strFont       = "Arial";
				if (objFont != null) {
                    strFont = (string) objFont;
                    if (strFont.Length == 0) 
                        strFont = "Arial";
                }
				
				// A float size is used as is and other types go through TypeSafeInteger; a result
				// of 0.5 or less, such as 0 or -3, falls back to 11 pixels.
				float fFontSize      = 11;
				if (objFontSize != null) 
                {
					if (objFontSize is float) 
						fFontSize  = (float) objFontSize;
					else
                    {
                        TypeSafeInteger tsIFontSize = new TypeSafeInteger(objFontSize);
                        int objIntFontSize = tsIFontSize.AsInt;
                        fFontSize  = objIntFontSize;
					}
                    if (fFontSize <= 0.5)
						fFontSize = 11;

                }

				uint uFontStyle      = 0;
				if (objFontStyle != null) 
					uFontStyle = (uint) objFontStyle;
    	
                FontStyle fs         = FontFlagUtilities.FontStyleFromFontStyleFlags(uFontStyle);
                
                byte uFontCharset = 0;
                if (objFontCharset != null)
                {
                    TypeSafeInteger tsiFontCharset = new TypeSafeInteger(objFontCharset);
                    uFontCharset = tsiFontCharset.AsByte;
                }
				
                
				Color fontColor      = Color.Black; 
				if (objFontColor != null) 
                {
                    TypeSafeInteger tsFontColor = new TypeSafeInteger(objFontColor);
                    // Color.FromArgb takes the top byte of the integer as alpha and the lower
                    // three bytes as red, green and blue.
                    fontColor = Color.FromArgb(tsFontColor.AsInt);
                }

                string realFont = strFont;
                // Every target font whose FontName equals the project name overwrites realFont, so
                // with several matches the last one wins; with no match the project name is used.
                if (_fonts !=null)
                {
                    foreach (IVisualTargetFont f in _fonts.TargetFonts)
                        if (f.FontName.Equals(strFont))
                        {
                            realFont = f.WindowsMatchingFontName;
                        }
                }
                
                Font font            = new Font(
					realFont,     //Name,
					fFontSize,		  //pixel size
					fs,
					GraphicsUnit.Pixel,
					uFontCharset
					);

				

                ColorFontView newColorFont = new ColorFontView(fontColor, font);
                // FontName keeps the project name while WindowsFontName and the Font use the
                // mapped name, so ConvertToArrayObject writes the project name back.
                newColorFont.FontName = strFont;
                newColorFont.WindowsFontName = realFont;
                return newColorFont;

		}

		public ArrayList ConvertToArrayObject(object standardObject)
		{
			ColorFontView cfv = (ColorFontView) standardObject;
			
			ArrayList alValue = new ArrayList();
			Font font = cfv.Font;
			alValue.Add(cfv.FontName);
			alValue.Add(font.Size);
			
			// font.Style needs to be converted to bitflags
			ushort styleInBitFlags = 0;
			if (font.Italic)
				styleInBitFlags |= 0x01;
			if (font.Bold)
				styleInBitFlags |= 0x02;
			if (font.Underline)
				styleInBitFlags |= 0x04;
			if (font.Strikeout)
				styleInBitFlags |= 0x08;
			
			// Italic is 0x01, bold 0x02, underline 0x04 and strikeout 0x08, so a bold underlined
			// font stores 0x06; it is boxed as uint because ConvertToStandardObject unboxes the
			// style slot with a uint cast.
			alValue.Add((uint)styleInBitFlags);

			alValue.Add(font.GdiCharSet);
			
			// The color is stored as a signed ARGB int, which ConvertToStandardObject reads back
			// through TypeSafeInteger.
			alValue.Add(cfv.Color.ToArgb());
			
			return alValue;
		}
		
		//
		// PropertyViewObjectWrapper Properties
		//
		public ArrayList ArrayListObject
		{
			get { return _objectList; }
			set 
			{ 
				_objectList = value; 
				Debug.Assert(_objectList.Count == 5 || _objectList.Count==6);
				_colorFont = (ColorFontView) ConvertToStandardObject(_objectList); 
			}
		}
		public object StandardObject
		{
			get { return _colorFont; }
			set 
			{
				_colorFont = (ColorFontView) value;
				_objectList = ConvertToArrayObject(_colorFont); 
			}
		}

		public IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent) {
			return new TitledDiffNode(provider, "Not implemented yet", null);
		}
	}
}
