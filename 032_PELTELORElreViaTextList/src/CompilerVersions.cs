/*
 * Answers compiler version questions for the text list code. Each boolean property asks the
 * environment's compiler version manager, on every read, whether the active compiler is at least a
 * given four-part version, so nothing is cached. The Version fields hold several of the same
 * thresholds as values for code that needs an object rather than a yes or no.
 */
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TextList
{
	public static class CompilerVersions
 {
  private static readonly Version V33_0_20 = new Version(3, 3, 0, 20);
  private static readonly Version V33_1_40 = new Version(3, 3, 1, 40);
  public static readonly Version V33_2_0 = new Version(3, 3, 2, 0);
  public static readonly Version V34 = new Version(3, 4, 0, 0);
  public static readonly Version V34_3_10 = new Version(3, 4, 3, 10);
  public static readonly Version V35_3 = new Version(3, 5, 3, 0);
  private static readonly Version V35_5 = new Version(3, 5, 5, 0);

  public static bool GE_V33_0_20
  {
   get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20); }
  }
  public static bool GE_V33_2 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0); } }
  public static bool V33_1_40_ACTIVE
  {
   get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 40) && !GE_V33_2 || GE_34; }
  }
  public static bool GE_34 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }
  public static bool GE_V34_3_10 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 10); } }
  public static bool GE_V35_3 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0); } }
  public static bool GE_V35_5 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } }
  internal static bool GE_V35_6 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0); } }
  internal static bool GE_V35_7 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0); } }
  internal static bool GE_V35_9 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }
 }
}
