/*
 * Computes the differences between two lists and returns them as a linked chain of Change records.
 * The constructor maps every element of both lists to an integer class number through one
 * dictionary built on the supplied comparer, so elements it deems equal share a number. Diff then
 * runs in a fixed order. First each FileData discards lines that are absent from, or very frequent
 * in, the other list. CompareSeq then splits the remaining class sequences recursively with Diag's
 * bidirectional middle-snake search and marks changed lines in ChangedFlag, after which
 * ShiftBoundaries slides changed runs and BuildScript turns the flags into Change nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Internally used class that owns a state machine to compare two lists.
    /// </summary>
    internal class DiffEngineInstance
    {
        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ DiffEngineInstance.
        /// </summary>
        /// <param name="leftList"></param>
        /// <param name="rightList"></param>
        internal DiffEngineInstance(IList leftList, IList rightList, EqualityComparer comparer)
        {
            if (leftList == null)
                throw new ArgumentNullException("leftList");
            if (rightList == null)
                throw new ArgumentNullException("rightList");

            // Both FileData objects share this dictionary, so an element the comparer deems equal
            // to an earlier one from either list reuses its class number; new classes are numbered
            // from EquivMax, which starts at 1.
            LDictionary<object, int> h = new LDictionary<object, int>(comparer);
            // Index 0 holds rightList and index 1 holds leftList, so the x sequence, Line0 and
            // Deleted in the result all refer to rightList.
            _fileVec[0] = new FileData(this, rightList, h);
            _fileVec[1] = new FileData(this, leftList, h);
        }

        /// <summary>
        /// Compare (diff) both lists.
        /// </summary>
        /// <returns></returns>
        internal Change Diff()
        {
            // Must run first: it allocates each ChangedFlag and fills Undiscarded and RealIndices,
            // which every later step reads.
            DiscardConfusingLines();
            _xVec = _fileVec[0].Undiscarded;
            _yVec = _fileVec[1].Undiscarded;
            // The diagonal arrays must cover diagonals k = x - y from -(ny+1) to nx+1, since Diag
            // writes sentinels one step beyond its range; for nx = 3 and ny = 2 the size is 8 and
            // offset 3 maps k = -3 to index 0 and k = 4 to index 7.
            int nSize = _fileVec[0].NondiscardedLines + _fileVec[1].NondiscardedLines + 3;
            _fDiag = new int[nSize];
            _nFDiagOff = _fileVec[1].NondiscardedLines + 1;
            _bDiag = new int[nSize];
            _nBDiagOff = _fileVec[1].NondiscardedLines + 1;
            CompareSeq(0, _fileVec[0].NondiscardedLines, 0, _fileVec[1].NondiscardedLines);
            // The diagonal arrays are needed only during CompareSeq and are dropped before the
            // flag-based steps.
            _fDiag = null;
            _bDiag = null;
            ShiftBoundaries();
            return BuildScript(_fileVec[0].ChangedFlag, _fileVec[0].BufferedLines, _fileVec[1].ChangedFlag, _fileVec[1].BufferedLines);
        }

        /// <summary>
        /// ChangedFlag entry k+1 stands for line k, with false sentinels at both ends; walking both
        /// arrays backward lets unchanged lines move i and j together, and each change is
        /// prepended, so the returned head is the earliest change, or null when nothing changed.
        /// </summary>
        private Change BuildScript(bool[] changed0, int nLen0, bool[] changed1, int nLen1)
        {
            Change c = null;
            for (int i = nLen0, j = nLen1; i >= 0 || j >= 0; i--, j--)
            {
                if (changed0[i] || changed1[j])
                {
                    int end0 = i, end1 = j;
                    // After these loops i and j sit on the flag of the unchanged line before the
                    // run, which equals the zero-based index of the run's first line; with flags 3
                    // and 4 set, end0 = 4 and i stops at 2, giving Line0 = 2 and Deleted = 2.
                    for (; changed0[i]; i--);
                    for (; changed1[j]; j--);
                    c = new Change(i, j, end0 - i, end1 - j, c);
                }
            }
            return c;
        }

        private void ShiftBoundaries()
        {
            if (_bInhibit)
                return;

            // Each FileData slides its runs while reading the other's flags, so the second call
            // sees the result of the first.
            _fileVec[0].ShiftBoundaries(_fileVec[1]);
            _fileVec[1].ShiftBoundaries(_fileVec[0]);
        }

        /// <summary>
        /// Works on positions in the undiscarded class arrays; changes are recorded through
        /// RealIndices, so ChangedFlag refers to positions in the full lists.
        /// </summary>
        private void CompareSeq(int nXOff, int nXLim, int nYOff, int nYLim)
        {
            // A matching prefix and suffix are unchanged and are trimmed before any search.
            while (nXOff < nXLim && nYOff < nYLim && _xVec[nXOff] == _yVec[nYOff])
            {
                ++nXOff;
                ++nYOff;
            }
            while (nXLim > nXOff && nYLim > nYOff && _xVec[nXLim - 1] == _yVec[nYLim - 1])
            {
                --nXLim;
                --nYLim;
            }
            // When one side is empty after trimming, every remaining element of the other side is
            // changed.
            if (nXOff == nXLim)
            {
                while (nYOff < nYLim)
                    _fileVec[1].ChangedFlag[1 + _fileVec[1].RealIndices[nYOff++]] = true;
            }
            else if (nYOff == nYLim)
            {
                while (nXOff < nXLim)
                    _fileVec[0].ChangedFlag[1 + _fileVec[0].RealIndices[nXOff++]] = true;
            }
            else
            {
                // Diag returns a diagonal d = x - y; the split point is taken from bDiag on that
                // diagonal as (dbot, dbot - d), and both halves are compared recursively.
                int nMiddleSnake = Diag(nXOff, nXLim, nYOff, nYLim);
                int nMinimalCount = _nCost;
                int dtop = _fDiag[_nFDiagOff + nMiddleSnake];
                int dbot = _bDiag[_nBDiagOff + nMiddleSnake];
                System.Diagnostics.Debug.Assert(!(nMinimalCount == 1));

                CompareSeq(nXOff, dbot, nYOff, dbot - nMiddleSnake);
                CompareSeq(dbot, nXLim, dbot - nMiddleSnake, nYLim);
            }
        }

        #region [Implementation of the algorithm]

        /// <summary>
        /// Bidirectional search in the style of Myers' O(ND) algorithm: fDiag[k] holds the furthest
        /// x reached forward from (nXOff, nYOff) on diagonal k, bDiag[k] the smallest x reached
        /// backward from (nXLim, nYLim), and each round grows both searches by one edit until they
        /// overlap; _nCost receives the cost of the path found.
        /// </summary>
        private int Diag(int nXOff, int nXLim, int nYOff, int nYLim)
        {
            int[] fDiag = _fDiag;
            int[] bDiag = _bDiag;
            int[] xVec = _xVec;
            int[] yVec = _yVec;

            // fmid and bmid are the lowest and highest diagonals inside the box, fmin and fmax the
            // diagonals of the forward and backward start corners; for x 0..3 and y 0..2 they are
            // -2, 3, 0 and 1.
            int fmid = nXOff - nYLim;
            int bmid = nXLim - nYOff;
            int fmin = nXOff - nYOff;
            int fmax = nXLim - nYLim;
            int nCurFMin = fmin;
            int nCurFMax = fmin;
            int nCurBMin = fmax;
            int nCurBMax = fmax;
            // When fmin and fmax differ in parity the searches can only meet after a forward step,
            // so overlap is tested in the forward loop, otherwise in the backward loop; in the
            // example above 0 - 1 is odd.
            bool bSnakeCheck = ((fmin - fmax) & 1) != 0;
            fDiag[_nFDiagOff + fmin] = nXOff;
            bDiag[_nBDiagOff + fmax] = nXLim;

            for (int nCost = 1; ; nCost++)
            {
                bool bBigSnake=false;
                // The range widens by one diagonal per side each round, writing a -1 sentinel just
                // beyond it so the neighbour test ignores that side; at the box edge it shrinks by
                // one instead, which keeps the parity of the diagonals visited.
                if (nCurFMin > fmid)
                    fDiag[_nFDiagOff + (--nCurFMin) - 1] = -1;
                else
                    ++nCurFMin;
                if (nCurFMax < bmid)
                    fDiag[_nFDiagOff + (++nCurFMax) + 1] = -1;
                else
                    --nCurFMax;
                for (int d = nCurFMax;d >= nCurFMin;d -= 2)
                {
                    int nV1=fDiag[_nFDiagOff+d-1];
                    int nV2=fDiag[_nFDiagOff+d+1];
                    int v;
                    // Take the neighbour that got further, a step in x from diagonal d-1 or a step
                    // in y from d+1, then follow the run of equal elements along d.
                    if (nV1 >= nV2)
                        v=nV1+1;
                    else
                        v=nV2;
                    int v0=v;
                    int y = v-d;
                    while(v<nXLim && y<nYLim && xVec[v]==yVec[y])
                    {
                        v++;
                        y++;
                    }
                    // A run longer than 20 elements makes this round eligible for the heuristic
                    // cut below.
                    if (v-v0>20)
                    {
                        bBigSnake=true;
                    }

                    fDiag[_nFDiagOff+d]=v;
                    // Overlap with the backward search on the same diagonal means a path of cost
                    // 2*nCost-1 has been found.
                    if (bSnakeCheck && nCurBMin <= d && d <= nCurBMax && bDiag[_nBDiagOff+d]<=fDiag[_nFDiagOff+d])
                    {
                        _nCost=2*nCost-1;
                        return d;
                    }
                }

                // The backward search mirrors the forward one with Int32.MaxValue sentinels and
                // the minimum x, since it moves toward smaller coordinates.
                if (nCurBMin > fmid)
                    bDiag[_nBDiagOff + (--nCurBMin) - 1] = Int32.MaxValue;
                else
                    ++nCurBMin;
                if (nCurBMax < bmid)
                    bDiag[_nBDiagOff + (++nCurBMax) + 1] = Int32.MaxValue;
                else
                    --nCurBMax;
                for (int d = nCurBMax; d >= nCurBMin; d -= 2)
                {
                    int v1 = bDiag[_nBDiagOff + d - 1];
                    int v2 = bDiag[_nBDiagOff + d + 1];
                    int v;
                    if (v1 < v2)
                        v = v1;
                    else
                        v = v2 - 1;
                    int v0 = v;
                    int y = v - d;
                    while (v > nXOff && y > nYOff && xVec[v - 1] == yVec[y - 1])
                    {
                        v--;
                        y--;
                    }
                    if (v0 - v > 20)
                    {
                        bBigSnake = true;
                    }
                    bDiag[_nBDiagOff + d] = v;
                    if (!bSnakeCheck && nCurFMin <= d && d <= nCurFMax && bDiag[_nBDiagOff + d] <= fDiag[_nFDiagOff + d])
                    {
                        _nCost = 2 * nCost;
                        return d;
                    }
                }

                // With _bHeuristic set, after more than 200 rounds that saw a long run, the search
                // returns the diagonal with the best score among those that advanced over 20
                // elements on both axes, far relative to the cost, and border 20 matching
                // elements; forward candidates are tried before backward ones.
                if (nCost>200 & bBigSnake & _bHeuristic)
                {
                    int nBest = 0;
                    int iBestPos = -1;
                    for (int d = nCurFMax;d >= nCurFMin;d -= 2)
                    {
                        int dd = d - fmin;
                        if ((fDiag[_nFDiagOff + d] - nXOff)*2-dd > 12 * (nCost + Math.Abs(dd)) &&
                            fDiag[_nFDiagOff+d]*2-dd > nBest &&
                            fDiag[_nFDiagOff+d]-nXOff>20 &&
                            fDiag[_nFDiagOff + d]-d-nYOff>20
                            )
                        {
                            int i=1;
                            int nNewX = fDiag[_nFDiagOff + d];
                            for (;i <= 20;i++)
                            {
                                if (xVec[nNewX-i]!=yVec[nNewX-d-i])
                                    break;
                            }
                            // i reaches 21 only when all 20 elements before the point match.
                            if (i == 21)
                            {
                                nBest = fDiag[_nFDiagOff + d] * 2 - dd;
                                iBestPos = d;
                            }
                        }
                    }
                    if (nBest > 0)
                    {
                        _nCost = 2 * nCost - 1;
                        return iBestPos;
                    }

                    nBest = 0;
                    for (int d = nCurBMax;d >= nCurBMin;d -= 2)
                    {
                        int dd = d - fmax;
                        if ((nXLim - bDiag[_nBDiagOff + d]) * 2 + dd > 12 * (nCost + Math.Abs(dd)) &&
                            (nXLim - bDiag[_nBDiagOff + d]) * 2 + dd > nBest &&
                            nXLim - bDiag[_nBDiagOff + d] > 20 &&
                            nYLim - (bDiag[_nBDiagOff + d] - d) > 20
                            )
                        {
                            int i = 0;
                            int nNewX = bDiag[_nBDiagOff + d];
                            for (; i<20;i++)
                            {
                                if (xVec[nNewX + i] != yVec[nNewX - d + i])
                                    break;
                            }
                            // Here i counts from 0, so 20 means all 20 following elements match.
                            if (i == 20)
                            {
                                nBest = (nXLim - bDiag[_nBDiagOff + d]) * 2 + dd;
                                iBestPos = d;
                            }
                        }
                    }
                    if (nBest>0)
                    {
                        _nCost = 2 * nCost - 1;
                        return iBestPos;
                    }
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Each list's discards are judged by class counts in the other list; the counts array has
        /// EquivMax entries, so both FileData objects must be built before this runs.
        /// </summary>
        private void DiscardConfusingLines()
        {
            _fileVec[0].DiscardConfusingLines(_fileVec[1]);
            _fileVec[1].DiscardConfusingLines(_fileVec[0]);
        }

        #region [Variables]

        private FileData[] _fileVec = new FileData[2];
        private int[] _xVec;
        private int[] _yVec;
        /// <summary>
        /// Indexed with _nFDiagOff or _nBDiagOff added, so negative diagonals map to non-negative
        /// indices.
        /// </summary>
        private int[] _fDiag;
        private int[] _bDiag;
        private int _nFDiagOff;
        private int _nBDiagOff;
        private bool _bInhibit;
        private bool _bHeuristic;
        /// <summary>
        /// Next unused class number, advanced by both FileData constructors; class numbers start at
        /// 1.
        /// </summary>
        internal int EquivMax = 1;
        /// <summary>
        /// When true, Discard keeps every line in the compared sequence.
        /// </summary>
        internal bool NoDiscards;
        /// <summary>
        /// Edit cost of the last path found by Diag.
        /// </summary>
        private int _nCost;

        #endregion
    }

    /// <summary>
    /// Diff engines file data.
    /// </summary>
    internal class FileData
    {
        private DiffEngineInstance _owner;
        internal int BufferedLines;
        private int[] _equivs;
        /// <summary>
        /// Class numbers of the lines kept for comparison, packed from index 0; only the first
        /// NondiscardedLines entries are filled.
        /// </summary>
        internal int[] Undiscarded;
        /// <summary>
        /// RealIndices[k] is the original line index of Undiscarded[k].
        /// </summary>
        internal int[] RealIndices;
        internal int NondiscardedLines;
        /// <summary>
        /// Length BufferedLines+2: entry k+1 is line k, and the entries at both ends stay false as
        /// sentinels.
        /// </summary>
        internal bool[] ChangedFlag;

        /// <summary>
        /// Initialisiert ein neues Objekt vom Typ FileData.
        /// </summary>
        /// <param name="owner">Calling diff engine.</param>
        /// <param name="data">Data for this file</param>
        /// <param name="h">Equality checker</param>
        internal FileData(DiffEngineInstance owner, IList data,IDictionary<object,int> h)
        {
            _owner = owner;
            BufferedLines = data.Count;
            _equivs = new int[BufferedLines];
            Undiscarded = new int[BufferedLines];
            RealIndices = new int[BufferedLines];
            // ChangedFlag is not allocated here but in DiscardConfusingLines.
            for (int i = 0;i < data.Count;i++)
            {
                if (!h.ContainsKey(data[i]))
                    h[data[i]] = _equivs[i] = owner.EquivMax++;
                else
                    _equivs[i] = h[data[i]];
            }
        }


        /// <summary>
        /// Slides each run of changed lines toward later lines while the line just after the run
        /// has the class of the run's first line, which describes the same edit; for A B A with the
        /// first two changed, the run becomes B A. nStart walks this list and nDest the aligned
        /// position in f, stepping over f's changed lines. A run stops at the list end, at a
        /// differing line, where f is changed, or where its start meets a recorded previous run
        /// end.
        /// </summary>
        internal void ShiftBoundaries(FileData f)
        {
            bool[] changedFlag0= ChangedFlag;
            bool[] changedFlag1 = f.ChangedFlag;
            for (int nStart=0,nDest=0,nFirstBuffLim=BufferedLines ,iStartdest0=-1,iStartdest1=-1;;)
            {
                while (nStart<nFirstBuffLim && !changedFlag0[1+nStart])
                {
                    while (changedFlag1[1 + nDest++])
                        iStartdest1 = nDest;
                    ++nStart;
                }
                if (nStart==nFirstBuffLim)
                    break;
                int nStart0 = nStart;
                int nDest0 = nDest;
                while (true)
                {
                    while (nStart<nFirstBuffLim && changedFlag0[1+nStart])
                        ++nStart;
                    int nEnd0=nStart;
                    if (nEnd0==nFirstBuffLim || _equivs[nStart0]!=_equivs[nEnd0] || changedFlag1[1+nDest] || (iStartdest0>=0 && nStart0==iStartdest0) || (iStartdest1>=0 && nDest0==iStartdest1))
                        break;
                    changedFlag0[1 + nEnd0] = true;
                    changedFlag0[1 + nStart0++] = false;
                    ++nStart;
                    ++nDest;
                }
                iStartdest0=nStart;
                iStartdest1=nDest;
            }
        }

        /// <summary>
        /// Order matters: Clear allocates ChangedFlag, Discardable classifies lines by their count
        /// in f, FilterDiscards keeps some candidates again, and Discard packs the rest.
        /// </summary>
        internal void DiscardConfusingLines(FileData f)
        {
            Clear();
            byte[] discards = Discardable(f.EquivCount());
            FilterDiscards(discards);
            Discard(discards);
        }

        /// <summary>
        /// Mark all lines marked for discard as changed.
        /// </summary>
        /// <param name="discards"></param>
        private void Discard(byte[] discards)
        {
            // Every entry still nonzero, definite or candidate, is marked changed without being
            // compared, while kept lines are packed with their original indices.
            int nL = BufferedLines;
            int nDest = 0;
            for (int i = 0; i < nL; i++)
            
                if (_owner.NoDiscards || discards[i] == 0)
                {
                    Undiscarded[nDest] = _equivs[i];
                    RealIndices[nDest++] = i;
                }
                else
                    ChangedFlag[1 + i] = true;
            NondiscardedLines = nDest;
        }

        /// <summary>
        /// discards holds 0 to keep, 1 for lines absent from the other list and 2 for frequent
        /// ones. A 2 reached directly by the outer scan is kept; from each 1 the run of nonzero
        /// entries is examined, its trailing 2s are kept, and all its 2s are kept when they exceed
        /// a quarter of the run.
        /// </summary>
        private void FilterDiscards(byte[] discards)
        {
            for (int MseL=BufferedLines, MseI=0; MseI < MseL; MseI++) 
            {
                if (discards[MseI] == 2)
            {
                discards[MseI] = 0;
                continue;
            }
            if (discards[MseI] == 0)
            continue;
            int MseI2, MseJ2, MseFound = 0;
            for (MseI2 = MseI; MseI2 < MseL && discards[MseI2] != 0; MseI2++) 
            {
                if (discards[MseI2] == 2)
                    MseFound++;
            }
            while (MseI2 > MseI && discards[MseI2 - 1] == 2) {
                discards[--MseI2] = 0;
                MseFound--;
            }
            MseJ2 = MseI2 - MseI;
            if (MseFound * 4 > MseJ2) {
                while (MseI2 > MseI)
                    if (discards[--MseI2] == 2)
                        discards[MseI2] = 0;
            }
            else {
                // The block limit grows with run length: MseZrows starts at the run length over 4,
                // each further factor of 4 doubles the limit, and one is added; a run of 40 gives
                // 10, then 2, so the limit is 3.
                int MseJ3, MseConsecutiveDiscarded, MseMaxDiscardable = 1, MseZrows = MseJ2 / 4;
                while ((MseZrows = MseZrows >> 2) > 0)
                    MseMaxDiscardable <<= 1;
                MseMaxDiscardable++;
                for (MseI2 = 0, MseConsecutiveDiscarded = 0; MseI2 < MseJ2; MseI2++) 
                {
                    // Reaching the limit steps back to the first 2 of the block; the counter keeps
                    // rising on the revisit, so every 2 of a block at least the limit long is set
                    // to 0.
                    if (discards[MseI + MseI2] != 2)
                            MseConsecutiveDiscarded = 0;
                    else if (MseMaxDiscardable == ++MseConsecutiveDiscarded)
                            MseI2 -= MseConsecutiveDiscarded;
                    else if (MseMaxDiscardable < MseConsecutiveDiscarded)
                            discards[MseI + MseI2] = 0;
                }
                // From the run start, 2s are kept until three consecutive 1s are seen or a 1
                // appears at offset 8 or more.
                for (MseI2 = 0, MseConsecutiveDiscarded = 0; MseI2 < MseJ2; MseI2++) {
                    if (MseI2 >= 8 && discards[MseI + MseI2] == 1)
                        break;
                    if (discards[MseI + MseI2] == 2) {
                        MseConsecutiveDiscarded = 0;
                        discards[MseI + MseI2] = 0;
                    }
                    else if (discards[MseI + MseI2] == 0)
                        MseConsecutiveDiscarded = 0;
                    else
                        MseConsecutiveDiscarded++;
                    if (MseConsecutiveDiscarded == 3)
                        break;
                }
                // MseI moves to the run's last entry, so this scan applies the same rules backward
                // and the outer loop resumes after the run.
                for (MseI2 = 0, MseI += MseJ2 - 1, MseConsecutiveDiscarded = 0; MseI2 < MseJ2; MseI2++) {
                    if (MseI2 >= 8 && discards[MseI - MseI2] == 1)
                        break;
                    if (discards[MseI - MseI2] == 2) {
                        MseConsecutiveDiscarded = 0;
                        discards[MseI - MseI2] = 0;
                    }
                    else if (discards[MseI - MseI2] == 0)
                        MseConsecutiveDiscarded = 0;
                    else
                        MseConsecutiveDiscarded++;
                    if (MseConsecutiveDiscarded == 3)
                        break;
                }
            }
            }
        }

        private int[] EquivCount()
        {
            // Counts lines per class in this list; length EquivMax covers the classes of both
            // lists.
            int[] counts = new int[_owner.EquivMax];
            for(int i=0;i<BufferedLines;i++)
                counts[_equivs[i]]++;
            return counts;
        }

        private byte[] Discardable(int[] counts)
        {
            int nLines= BufferedLines;
            byte[] discards = new byte[nLines];
            int[] equivs = _equivs;
            // The frequency limit starts at 5 and doubles for each factor of 4 in nLines/64; 1000
            // lines give 15, then 3, so the limit is 10.
            int nMaxDiscardable=5;
            int nRows = nLines/64;
            while ((nRows = nRows >> 2) > 0)
                nMaxDiscardable *= 2;

            for (int i = 0; i < nLines; i++)
            {
                if (equivs[i] != 0)
                {
                    int nunique = counts[equivs[i]];
                    // A class absent from the other list must be changed (1); one occurring there
                    // more often than the limit only becomes a candidate (2).
                    if (nunique == 0)
                        discards[i] = 1;
                    else if (nunique > nMaxDiscardable) 
                        discards[i] = 2;
                }
            }
            return discards;
        }

        private void Clear()
        {
            ChangedFlag = new bool[BufferedLines + 2];
        }
    }

    /// <summary>
    /// Node of the edit script: Line0 and Deleted refer to the first FileData (rightList), Line1
    /// and Inserted to the second (leftList), and Link points to the next later change.
    /// </summary>
    internal class Change
    {
        internal Change(int nLine0, int nLine1, int nDeleted, int nInserted, Change old)
        {
            Link = old;
            Inserted = nInserted;
            Deleted = nDeleted;
            Line0 = nLine0;
            Line1 = nLine1;
        }

        internal Change Link;
        internal int Inserted;
        internal int Deleted;
        internal int Line0;
        internal int Line1;
    }
}
