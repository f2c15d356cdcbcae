/*
 * Parses, builds and prints CIP electronic paths held as a list of segments. Each segment keeps
 * its type and format bits, which together form the segment's leading byte, and the bytes that
 * follow it as hex strings. Text enters through the string SetEPath, either as a bracketed "16#"
 * array or as space-separated hex bytes, and is split into segments by walking the byte list with
 * a running index. Paths are also built up with AppendLogicalSegment and AppendEPath, or assembled
 * from up to three CIPObject paths. ToString, GetIECArray and GetCIPObjects read the same Segments
 * list back out, and the padded or packed mode decides where zero pad bytes are expected or
 * inserted.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;


namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public class EPath
    {
        /// <summary>
        /// One decoded segment. eType and byFormat are the top 3 and low 5 bits of the leading
        /// byte; astSegment holds every byte after it, including length, size and pad bytes, as hex
        /// text.
        /// </summary>
        public struct CIPSegment
        {
            public CIPSegmentType eType;
            public byte byFormat;
            /// <summary>
            /// Entries are emitted verbatim by ToString and GetIECArray, so their case and
            /// zero-padding carry through to equality and hashing.
            /// </summary>
            public string[] astSegment;
        }

        /// <summary>
        /// Values 0 to 6 match the 3-bit type field; a leading byte whose top bits are 7 fails
        /// Enum.IsDefined in SetEPath and is rejected.
        /// </summary>
        public enum CIPSegmentType : byte
        {
            PORT_SEGMENT = 0,
            LOGICAL_SEGMENT = 1,
            NETWORK_SEGMENT = 2,
            SYMBOLIC_SEGMENT = 3,
            DATA_SEGMENT = 4,
            CONSTRUCTED_DATATYPE = 5,
            ELEMENTARY_DATATYPE = 6,
        };

        /// <summary>
        /// Value of bits 2 to 4 of a logical segment's byFormat; AppendLogicalSegment shifts it
        /// into place and GetCIPObjects reads it back with byFormat &gt;&gt; 2.
        /// </summary>
        public enum LogicalSegmentType : byte
        {
            CLASS = 0,
            INSTANCE = 1,
            CONNECTIONPOINT = 3,
            ATTRIBUTE = 4,
        }
        public enum EPathType
        {
            PADDED,
            PACKED
        }

        /// <summary>
        /// Null until a successful SetEPath, SetEPath from objects, AppendLogicalSegment or Clone
        /// assigns it; AppendEPath needs it non-null.
        /// </summary>
        public List<CIPSegment> Segments;
        /// <summary>
        /// Total byte count of the path: one leading byte per segment plus every stored byte. For
        /// "20 04 24 01" this is 2 + 2 = 4.
        /// </summary>
        public uint Length
        {
            get
            {
                uint uiLength = 0;

                if (Segments == null || Segments.Count == 0)
                {
                    return 0;
                }
                uiLength = (uint)Segments.Count;

                foreach (CIPSegment stSegment in Segments)
                {
                    uiLength += (uint)stSegment.astSegment.Length;
                }

                return uiLength;
            }

        }
        /// <summary>
        /// Defaults to PACKED, so the parameterless constructor gives a packed path;
        /// SetEPath(string, bool) overwrites it on success.
        /// </summary>
        private EPathType ePathType = EPathType.PACKED;
        public bool bIsPadded
        {
            get { return ePathType == EPathType.PADDED; }
        }

        public EPath()
        {

        }
        /// <summary>
        /// Fixes the padding mode before segments are appended, which matters because AppendEPath
        /// refuses paths of the other mode and AppendLogicalSegment inserts pad bytes only when
        /// padded.
        /// </summary>
        public EPath(EPathType ePathType)
        {
            this.ePathType = ePathType;
        }

        /// <summary>
        /// Returns false without touching Segments or the mode if any byte is malformed, a segment
        /// type is unsupported, a length runs past the end, or any parse throws; only a full
        /// successful parse replaces the stored path. bPacked decides whether logical segments
        /// expect a pad byte.
        /// </summary>
        public bool SetEPath(string stLine, bool bPacked)
        {
            int i = 0;
            int j = 0;
            List<CIPSegment> astSegment = new List<CIPSegment>();
            List<string> astRow = new List<string>();
            try
            {
                stLine = stLine.Trim();
                // Bracketed input is the IEC array form, such as "[16#20,16#04]"; anything else is
                // read as space-separated hex bytes.
                if (stLine.StartsWith("[") && stLine.EndsWith("]"))
                {
                    stLine = stLine.TrimStart(new char[] { '[' }).TrimEnd(new char[] { ']' });
                    // The bracketed form needs at least two elements, so a single comma-free value
                    // fails even when it is a valid byte.
                    astRow = new List<string>(stLine.Split(','));
                    if (astRow.Count > 1)
                    {
                        for (j = 0; j < astRow.Count; j++)
                        {
                            astRow[j] = astRow[j].Trim();
                            // Hex elements keep the digits after "16#" as written; plain elements
                            // are decimal bytes (0 to 255) turned into lowercase hex, so "32"
                            // becomes "20" and "5" becomes "5".
                            if (astRow[j].StartsWith("16#"))
                            {
                                astRow[j] = astRow[j].Remove(0, 3);
                                // An empty trim-character array makes TrimStart remove leading
                                // white space.
                                astRow[j] = astRow[j].TrimStart(new char[] { });
                            }
                            else
                            {
                                //array of integers
                                byte bytetecked = 0;
                                if (!byte.TryParse(astRow[j], out bytetecked))
                                {
                                    return false;
                                }
                                astRow[j] = bytetecked.ToString("x");
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {

                    // Empty tokens from repeated spaces are skipped; each other token must be one
                    // or two hex digits, and a single digit gets a leading zero, so "4" becomes
                    // "04".
                    string[] astSegments = stLine.Split(' ');
                    foreach (string stSegment in astSegments)
                    {
                        byte byValue = 0;
                        if (stSegment == "")
                        {
                            continue;
                        }
                        if (byte.TryParse(stSegment, System.Globalization.NumberStyles.AllowHexSpecifier, null, out byValue))
                        {
                            if (stSegment.Length == 2)
                            {
                                astRow.Add(stSegment);
                            }
                            else if (stSegment.Length == 1)
                            {
                                astRow.Add("0" + stSegment);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // Reached with an empty row when the text had only spaces, which counts as a
                // failure.
                if (astRow.Count == 0)
                {
                    return false;
                }

                // Reused for every segment and cleared each pass; ToArray copies it into the
                // segment before the next Clear.
                List<string> astValues = new List<string>();
                for (i = 0; i < astRow.Count; i++)
                {
                    // i always points at a segment's leading byte here; each case below advances i
                    // to that segment's last byte so the loop increment lands on the next leading
                    // byte.
                    byte byValue = byte.Parse(astRow[i], System.Globalization.NumberStyles.AllowHexSpecifier);
                    CIPSegment stSegment = new CIPSegment();
                    byte byType = 0;
                    byte byLength = 0;

                    astValues.Clear();

                    // Top 3 bits give the segment type, low 5 bits the format: 0x24 gives type 1
                    // (logical) and format 0x04.
                    byType = (byte)((byValue & 0xE0) >> 5);
                    if (Enum.IsDefined(typeof(CIPSegmentType), byType) == true)
                    {
                        stSegment.eType = (CIPSegmentType)byType;
                    }
                    else
                    {
                        return false;
                    }
                    stSegment.byFormat = (byte)(byValue & 0x1F);

                    switch (stSegment.eType)
                    {
                        // Bit 0x10 marks an extended link address, whose first data byte is its
                        // size, so byLength is that size plus one for the size byte itself.
                        // Example: 0x12 0x03 a b c gives byLength 4.
                        case CIPSegmentType.PORT_SEGMENT:
                            //portnumer and following link address (Padded can be neccessary)
                            if ((stSegment.byFormat & 0x10) != 0)
                            {
                                //extended link address. This contains the length of it (byte)
                                byLength = byte.Parse(astRow[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);
                                //one byte EPort length indicator
                                byLength++;
                            }
                            else
                            {
                                //one byte port-nr, one byte link address
                                byLength = 1;
                            }
                            // A port field of 15 means a 16-bit port number follows in two more
                            // bytes.
                            if ((stSegment.byFormat & 0x0F) == 0xF)
                            {
                                //port number >14 is coded as one byte (0 and 1 above) and following two bytes (16-BitValue)
                                byLength += 2;
                            }

                            //parse the addresses
                            for (j = i + 1; j < i + 1 + byLength; j++)
                            {
                                // Running past the end of the byte list fails rather than storing
                                // a short segment.
                                if (astRow.Count == 0 || j > astRow.Count - 1)
                                {
                                    return false;
                                }

                                astValues.Add(astRow[j]);
                            }
                            // jump over them
                            i = j - 1;

                            // Port segments get a pad check in both modes: when the leading byte
                            // plus data is odd, the next byte must read as zero and is kept as
                            // "00". Byte.Parse here reads decimal, so "00" is accepted.
                            if ((byLength + 1) % 2 != 0)
                            {
                                //need pad byte?
                                if (byte.Parse(astRow[++i]) == 0x00)
                                {
                                    astValues.Add("00");
                                }
                                else
                                {
                                    return false;
                                }
                            }

                            // For 0x01 0x05 (port 1, link 5) byLength is 1, the segment is 2
                            // bytes, even, so no pad is read.
                            stSegment.astSegment = astValues.ToArray();
                            break;

                        // Bits 2 to 4 hold the logical type and bits 0 to 1 the size code; 0x25
                        // gives type 1 and size code 1.
                        case CIPSegmentType.LOGICAL_SEGMENT:
                            byte byLogicalType = (byte)((stSegment.byFormat & 0x1C) >> 2);
                            byLength = (byte)(stSegment.byFormat & 0x03);
                            // Type 5 is accepted only with size code 0 and a following byte of
                            // 0x04, and then takes 9 data bytes.
                            if (byLogicalType == 0x05)
                            {
                                //extended type only allows 16 bit type identifier
                                if (byLength == 0)
                                {
                                    if (byte.Parse(astRow[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier) == 0x04)
                                    {
                                        //uint16
                                        byLength = 9;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else if (byLogicalType == 0x06)
                            {
                                //special type: long format. Size is always one
                                if (byLength == 0)
                                {
                                    // Type 6 is accepted only with size code 0 and takes a single
                                    // data byte.
                                    byLength = 1;
                                }
                                else
                                {
                                    return false;
                                }

                            }
                            else
                            {
                                //1,2 or 4 byte value
                                switch (byLength)
                                {
                                    // Size code 0, 1 or 2 means a 1, 2 or 4 byte value; code 3 is
                                    // rejected.
                                    case 0:
                                        {
                                            byLength = 1;
                                            break;
                                        }
                                    case 1:
                                        {
                                            byLength = 2;
                                            break;
                                        }
                                    case 2:
                                        {
                                            byLength = 4;
                                            break;
                                        }
                                    default:
                                        {
                                            return false;
                                        }
                                }
                            }
                            // In padded mode the pad byte sits before the value: for 0x25 00 34
                            // 12, byLength 2 makes 3 bytes, odd, so "00" is consumed and stored
                            // first, then 34 12. An 8-bit value (2 bytes in all) never gets a pad.
                            if (!bPacked && (byLength + 1) % 2 != 0)
                            {
                                //need pad byte?
                                if (byte.Parse(astRow[++i]) == 0x00)
                                {
                                    astValues.Add("00");
                                }
                                else
                                {
                                    return false;
                                }
                            }

                            // Starts after i, which may already have moved past the pad byte.
                            for (j = i + 1; j < i + 1 + byLength; j++)
                            {
                                if (astRow.Count == 0 || j > astRow.Count - 1)
                                {
                                    return false;
                                }

                                astValues.Add(astRow[j]);
                            }
                            // jump over them
                            i = j - 1;
                            stSegment.astSegment = astValues.ToArray();
                            break;
                        case CIPSegmentType.NETWORK_SEGMENT:
                            // With bit 0x10 clear the segment carries one data byte; with it set
                            // the next byte counts 16-bit words, so byLength is words times two
                            // plus the count byte: 0x50 0x02 w w w w gives 5.
                            if ((byte)(stSegment.byFormat & 0x10) == 0)
                            {
                                //extended network path, each 16 bit has own network segment
                                byLength = 1;
                            }
                            else
                            {
                                byLength = byte.Parse(astRow[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);
                                byLength *= 2;
                                byLength++;
                            }

                            //parse the addresses
                            for (j = i + 1; j < i + 1 + byLength; j++)
                            {
                                if (astRow.Count == 0 || j > astRow.Count - 1)
                                {
                                    return false;
                                }

                                astValues.Add(astRow[j]);
                            }
                            // jump over them
                            i = j - 1;
                            stSegment.astSegment = astValues.ToArray();

                            break;
                        case CIPSegmentType.SYMBOLIC_SEGMENT:
                            // Format 0 is the extended form: the next byte packs an encoding in
                            // its top 3 bits and a size in its low 5. Encodings 1 and 2 scale the
                            // character count by 2 and 3; encoding 6 maps size codes 6, 7 and 8 to
                            // 1, 2 and 4 bytes; any other encoding fails.
                            if (stSegment.byFormat == 0)
                            {
                                byLength = byte.Parse(astRow[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);
                                byte byEncoding = (byte)((byLength & 0xE0) >> 5);
                                byte byCharacterSize = (byte)(byLength & 0x1F);
                                if (byEncoding == 0x01)
                                {
                                    byCharacterSize *= 2;
                                }
                                else if (byEncoding == 0x02)
                                {
                                    byCharacterSize *= 3;
                                }
                                else if (byEncoding == 0x06)
                                {
                                    if (byCharacterSize == 0x06)
                                    {
                                        byCharacterSize = 1;
                                    }
                                    else if (byCharacterSize == 0x07)
                                    {
                                        byCharacterSize = 2;
                                    }
                                    else if (byCharacterSize == 0x08)
                                    {
                                        byCharacterSize = 4;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                                // Adds the encoding byte itself to the count, so encoding 1 with 3
                                // characters gives 7 data bytes.
                                byCharacterSize++;
                                byLength = byCharacterSize;
                            }
                            else
                            {
                                //extended format: only ANSII:
                                byLength = stSegment.byFormat;
                            }

                            //parse the characters
                            for (j = i + 1; j < i + 1 + byLength; j++)
                            {
                                // Symbolic segments get no pad check in either mode.
                                if (astRow.Count == 0 || j > astRow.Count - 1)
                                {
                                    return false;
                                }

                                astValues.Add(astRow[j]);
                            }
                            // jump over them
                            i = j - 1;
                            stSegment.astSegment = astValues.ToArray();

                            break;
                        // The byte after the leading byte is a length. Format 0 counts 16-bit
                        // words, so it is doubled; format 0x11 counts bytes and may need a pad;
                        // any other format fails.
                        case CIPSegmentType.DATA_SEGMENT:
                            bool bPad = false;
                            byLength = byte.Parse(astRow[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);

                            if (stSegment.byFormat == 0)
                            {
                                //simple type
                                byLength *= 2;
                            }
                            else if (stSegment.byFormat == 0x11)
                            {
                                //extended
                                bPad = true;

                            }
                            else
                            {
                                return false;
                            }

                            // Counts the length byte itself: 0x80 0x02 followed by 4 bytes gives
                            // byLength 5.
                            byLength++;
                            //parse the characters
                            for (j = i + 1; j < i + 1 + byLength; j++)
                            {
                                if (astRow.Count == 0 || j > astRow.Count - 1)
                                {
                                    return false;
                                }

                                astValues.Add(astRow[j]);
                            }
                            // jump over them
                            i = j - 1;

                            // Only the byte-counted form is padded, in both modes: 0x91 0x03 with
                            // 3 bytes gives byLength 4, 5 bytes in all, odd, so a zero pad byte
                            // must follow.
                            if (bPad && stSegment.byFormat == 0x11 && (byLength + 1) % 2 != 0)
                            {
                                //need pad byte?
                                if (byte.Parse(astRow[++i]) == 0x00)
                                {
                                    astValues.Add("00");
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            stSegment.astSegment = astValues.ToArray();
                            break;
                        // Constructed and elementary data type segments are not decoded and make
                        // the whole parse fail.
                        case CIPSegmentType.CONSTRUCTED_DATATYPE:
                            return false;
                        case CIPSegmentType.ELEMENTARY_DATATYPE:
                            return false;
                        default:
                            return false;
                    }
                    astSegment.Add(stSegment);
                }
            }
            catch
            {
                // Index errors from reading past the end, such as a missing length or pad byte,
                // and hex or decimal parse errors all end up here as false.
                return false;
            }

            // Only reached after every segment decoded, so a failed parse leaves the previous path
            // and mode unchanged.
            Segments = astSegment;
            ePathType = bPacked == true ? EPathType.PACKED : EPathType.PADDED;
            return true;
        }

        /// <summary>
        /// Rebuilds the path from the config, consuming and producing objects in that order,
        /// skipping any that are null or zero. Each object's own GetEPath result is appended in
        /// this path's padding mode; the second argument is true for the first object found and
        /// whenever its class differs from the last class recorded, and false when it repeats that
        /// class.
        /// </summary>
        public bool SetEPath(CIPObject ConfigObj, CIPObject ConsumingObj, CIPObject ProducingObj)
        {
            // Replaces any previous segments, so the result holds only the objects' paths.
            Segments = new List<CIPSegment>();
            bool bFound = false;
            uint uiClass = 0;
            if (ConfigObj != null && !ConfigObj.IsZero)
            {
                AppendEPath(ConfigObj.GetEPath(bIsPadded, true, false));
                bFound = true;
                uiClass = ConfigObj.usClass;
            }
            if (ConsumingObj != null && !ConsumingObj.IsZero)
            {
                // uiClass is updated only when a class-bearing path is appended, so a consuming
                // object of the config class leaves the config class as the reference for the
                // producing object.
                if (bFound && uiClass == ConsumingObj.usClass)
                {
                    AppendEPath(ConsumingObj.GetEPath(bIsPadded, false, false));
                }
                else
                {
                    AppendEPath(ConsumingObj.GetEPath(bIsPadded, true, false));
                    bFound = true;
                    uiClass = ConsumingObj.usClass;
                }
            }
            if (ProducingObj != null && !ProducingObj.IsZero)
            {
                if (bFound && uiClass == ProducingObj.usClass)
                {
                    AppendEPath(ProducingObj.GetEPath(bIsPadded, false, false));
                }
                else
                {
                    AppendEPath(ProducingObj.GetEPath(bIsPadded, true, false));
                }
            }
            // Returns true in all cases, even if AppendEPath turned down a path of the other
            // padding mode.
            return true;
        }

        /// <summary>
        /// Appends one logical segment of the given type using the smallest size that holds the
        /// value: up to 0xFF as 8-bit, up to 0xFFFF as 16-bit, and beyond that 32-bit only for
        /// INSTANCE and CONNECTIONPOINT. Returns false without adding anything when a larger value
        /// is given for another type.
        /// </summary>
        public bool AppendLogicalSegment(LogicalSegmentType eLogicalType, int iValue)
        {


            CIPSegment stSegment = new CIPSegment();
            string stByte = string.Empty;
            // Lets this be the first call on a new path.
            if (Segments == null)
            {
                Segments = new List<CIPSegment>();
            }
            stSegment.eType = CIPSegmentType.LOGICAL_SEGMENT;

            List<string> astValues = new List<string>();

            // Example: CLASS with 0x06 gives format 0 and data "06", printed as "20 06".
            if (iValue <= 0xFF)
            {
                stSegment.byFormat = 0;


                stByte = Convert.ToString(iValue, 16).ToUpperInvariant();
                if (stByte.Length == 1)
                    stByte = "0" + stByte;
                astValues.Add(stByte);
            }
            else if (iValue <= 0xFFFF)
            {
                stByte = string.Empty;
                // Format 1 is the 16-bit size code. In padded mode a "00" pad precedes the value,
                // matching what SetEPath expects before a 2-byte value.
                stSegment.byFormat = 1;
                if (bIsPadded)
                {
                    astValues.Add("00");
                }

                // Bytes are stored low byte first: INSTANCE 0x1234 padded gives "00", "34", "12",
                // printed as "25 00 34 12".
                for (int i = 0; i < 2; i++)
                {
                    stByte = Convert.ToString((byte)(iValue >> (i * 8)), 16).ToUpperInvariant();
                    if (stByte.Length == 1)
                        stByte = "0" + stByte;
                    astValues.Add(stByte);
                }
            }
            else
            {
                // Only these two types get a 32-bit form (format 2), with the same pad rule and
                // low-byte-first order over 4 bytes.
                if (eLogicalType == LogicalSegmentType.INSTANCE ||
                    eLogicalType == LogicalSegmentType.CONNECTIONPOINT)
                {
                    stSegment.byFormat = 2;
                    if (bIsPadded)
                    {
                        astValues.Add("00");
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        stByte = Convert.ToString((byte)(iValue >> (i * 8)), 16).ToUpperInvariant();
                        if (stByte.Length == 1)
                            stByte = "0" + stByte;
                        astValues.Add(stByte);
                    }
                }
                else
                {
                    return false;
                }
            }
            // Puts the logical type in bits 2 to 4 on top of the size code: INSTANCE (1) with
            // format 1 gives 0x05, leading byte 0x25.
            stSegment.byFormat |= (byte)((byte)eLogicalType << 2);
            stSegment.astSegment = astValues.ToArray();
            Segments.Add(stSegment);

            return true;
        }

        /// <summary>
        /// Adds the other path's segments to the end of this one; both Segments lists must be
        /// non-null. The padding modes must match, otherwise nothing is added and false is
        /// returned.
        /// </summary>
        public bool AppendEPath(EPath Path)
        {
            if (bIsPadded != Path.bIsPadded)
            {
                return false;
            }
            // The segment structs are copied, but their astSegment arrays are shared with the
            // source path.
            this.Segments.AddRange(Path.Segments);
            return true;
        }

        /// <summary>
        /// Prints each segment's leading byte as two uppercase hex digits followed by its stored
        /// bytes, all space-separated, such as "20 04 24 01"; a null list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string stValue = string.Empty;

            if (Segments == null)
            {
                return string.Empty;
            }

            foreach (CIPSegment stSegment in Segments)
            {
                // Rebuilds the leading byte from the type in the top 3 bits and the format in the
                // low 5: LOGICAL_SEGMENT with format 4 gives 0x24.
                string stByte = Convert.ToString((byte)stSegment.eType << 5 | stSegment.byFormat, 16).ToUpperInvariant();
                if (stByte.Length == 1)
                    stByte = "0" + stByte;
                stValue += stByte;
                stValue += " ";

                // Stored bytes are appended exactly as held, with no case or width change.
                foreach (string stSegment2 in stSegment.astSegment)
                {
                    stValue += stSegment2;
                    stValue += " ";
                }
            }

            stValue = stValue.Trim();
            return stValue;
        }
        /// <summary>
        /// Two paths are equal when they have the same byte count and the same ToString text; the
        /// padding mode is not compared on its own, only through any pad bytes it put in the text.
        /// </summary>
        public override bool Equals(object obj)
        {
            EPath Path = null;
            try
            {
                Path = obj as EPath;
            }
            catch
            {
                return false;
            }
            if (Path == null)
            {
                return false;
            }
            if (Length != Path.Length)
            {
                return false;
            }
            // The Length check is a quick reject before building both strings.
            return ToString().Equals(Path.ToString());
        }
        /// <summary>
        /// Hashes the same text Equals compares, so equal paths hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
        /// <summary>
        /// Gives the path as an IEC array literal, such as "[16#20,16#04,16#24,16#01]", and returns
        /// its total byte count through uiLength; an empty or null path gives an empty string and
        /// zero.
        /// </summary>
        public string GetIECArray(out uint uiLength)
        {
            string stValue = string.Empty;
            stValue = string.Empty;
            uiLength = Length;
            if (Length == 0)
            {
                return stValue;
            }
            // Despite its name this flag is false only for the first segment and set after each
            // one, so a comma goes before every segment except the first.
            bool bIsFirstRow = false;
            stValue = "[";

            foreach (CIPSegment stSegment in Segments)
            {
                if (bIsFirstRow)
                {
                    bIsFirstRow = false;
                    stValue += ",";
                }
                // Leading bytes are padded to two hex digits; stored bytes follow unchanged after
                // "16#", one element each.
                string stByte = Convert.ToString((byte)stSegment.eType << 5 | stSegment.byFormat, 16).ToUpperInvariant();
                if (stByte.Length == 1)
                    stByte = "0" + stByte;
                stValue += "16#" + stByte;

                if (stSegment.astSegment.Length != 0)
                {
                    foreach (string stSegment2 in stSegment.astSegment)
                    {
                        stValue += ",16#";
                        stValue += stSegment2;
                    }
                }
                bIsFirstRow = true;
            }
            stValue += "]";

            return stValue;

        }
        /// <summary>
        /// Takes over the mode and the same Segments list rather than a copy, so later appends to
        /// either path also show in the other.
        /// </summary>
        public void Clone(EPath original)
        {
            this.ePathType = original.ePathType;
            this.Segments = original.Segments;
        }
        /// <summary>
        /// Walks the segments and builds one CIPObject for each instance or connection point
        /// segment that follows a class segment. A class stays in effect for later instances until
        /// a non-logical segment clears it. Each object takes the attribute from a logical
        /// attribute segment right after its instance, or 3 when there is none.
        /// </summary>
        public CIPObject[] GetCIPObjects()
        {
            List<CIPObject> astObjects = new List<CIPObject>();
            bool bClassFound = false;
            ushort usClass = 0;
            if (Segments == null)
                return astObjects.ToArray();

            for (int i = 0; i < Segments.Count; i++)
            {
                CIPSegment stSegment = Segments[i];
                // Any non-logical segment, such as a port segment, ends the current class, so an
                // instance after it is ignored until a new class segment appears.
                if (stSegment.eType != CIPSegmentType.LOGICAL_SEGMENT)
                {
                    bClassFound = false;
                    continue;
                }

                byte byType = 0;
                // byFormat holds only 5 bits, so shifting out the size code leaves just the
                // logical type.
                byType = (byte)(stSegment.byFormat >> 2);
                if (byType == (byte)LogicalSegmentType.CLASS)
                {
                    usClass = 0;
                    bClassFound = false;

                    for (int j = 0; j < stSegment.astSegment.Length; j++)
                    {
                        // In padded mode a leading "00" is taken as the pad and skipped; a
                        // non-zero first byte is read as an unpadded 8-bit value, decoding stops
                        // there, and with j at 0 the shift is 0.
                        if (j == 0 && bIsPadded)
                        {
                            if (byte.Parse(stSegment.astSegment[0], System.Globalization.NumberStyles.AllowHexSpecifier) == 0x00)
                            {
                                continue;
                            }
                            else
                            {
                                //value has first non-zero bit the the c
                                usClass |= (ushort)(byte.Parse(stSegment.astSegment[stSegment.astSegment.Length - j - 1], System.Globalization.NumberStyles.AllowHexSpecifier) << (j * 2));
                                break;
                            }
                        }
                        // Bytes are joined low byte first, with the shift moved down one byte when
                        // a pad was skipped: padded "00 34 12" gives 0x1234.
                        usClass |= (ushort)(byte.Parse(stSegment.astSegment[j], System.Globalization.NumberStyles.AllowHexSpecifier) << ((bIsPadded ? j - 1 : j) * 8));
                    }
                    bClassFound = true;
                }

                // Instances and connection points are decoded the same way as classes, into a
                // 32-bit value.
                if (bClassFound == true && (byType == (byte)LogicalSegmentType.INSTANCE ||
                                            byType == (byte)LogicalSegmentType.CONNECTIONPOINT))
                {
                    uint uiInstance = 0;
                    ushort usAttribute = 0;
                    bool bAttr = false;

                    for (int j = 0; j < stSegment.astSegment.Length; j++)
                    {
                        if (j == 0 && bIsPadded)
                        {
                            if (byte.Parse(stSegment.astSegment[0], System.Globalization.NumberStyles.AllowHexSpecifier) == 0x00)
                            {
                                continue;
                            }
                            else
                            {
                                //value has first non-zero bit the the c
                                uiInstance |= ((uint)byte.Parse(stSegment.astSegment[stSegment.astSegment.Length - j - 1], System.Globalization.NumberStyles.AllowHexSpecifier)) << (j * 2);
                                break;
                            }
                        }
                        uiInstance |= ((uint)byte.Parse(stSegment.astSegment[j], System.Globalization.NumberStyles.AllowHexSpecifier)) << ((bIsPadded ? j - 1 : j) * 8);
                    }


                    //has the next object an attribute behind it?
                    if (i + 1 < Segments.Count)
                    {
                        // Attribute segments are checked only in the very next position; they are
                        // not skipped by i, and on their own turn they match neither branch, so
                        // the current class carries on to any later instance.
                        if (Segments[i + 1].eType == CIPSegmentType.LOGICAL_SEGMENT && (Segments[i + 1].byFormat >> 2) == (byte)LogicalSegmentType.ATTRIBUTE)
                        {
                            for (int j = 0; j < Segments[i + 1].astSegment.Length; j++)
                            {
                                if (j == 0 && bIsPadded)
                                {
                                    if (byte.Parse(Segments[i + 1].astSegment[0], System.Globalization.NumberStyles.AllowHexSpecifier) == 0x00)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        //value has first non-zero bit the the c
                                        usAttribute |= (ushort)(byte.Parse(Segments[i + 1].astSegment[j], System.Globalization.NumberStyles.AllowHexSpecifier) << (j * 8));
                                        break;
                                    }
                                }
                                usAttribute |= (ushort)(byte.Parse(Segments[i + 1].astSegment[j], System.Globalization.NumberStyles.AllowHexSpecifier) << ((bIsPadded ? j - 1 : j) * 8));
                            }
                            bAttr = true;
                        }
                    }

                    CIPObject stObject;
                    // Example: unpacked "20 04 24 64 30 03" gives a generic object with class 4,
                    // instance 0x64 and attribute 3, where 0x30 is an 8-bit attribute segment.
                    if (byType == (byte)LogicalSegmentType.CONNECTIONPOINT)
                    {
                        stObject = new CIPObject(CIPObject.CIPObjectType.CONNECTION_POINT);
                    }
                    else //logical case
                    {
                        stObject = new CIPObject(CIPObject.CIPObjectType.GENERIC_OBJECT);
                    }

                    stObject.usClass = usClass;
                    stObject.uiInstance = uiInstance;
                    if (bAttr)
                    {
                        stObject.usAttribute = usAttribute;
                    }
                    else
                    {
                        // Attribute 3 is used when no attribute segment follows the instance.
                        stObject.usAttribute = 3;
                    }
                    astObjects.Add(stObject);

                }
            }
            return astObjects.ToArray();
        }
        /// <summary>
        /// True for a path with no segments, whether Segments is null or empty; SetEPath from
        /// objects uses the same test on CIPObject to skip objects.
        /// </summary>
        public bool IsZero
        {
            get
            {
                return (Segments == null || Segments.Count == 0);
            }
        }
    }


}
