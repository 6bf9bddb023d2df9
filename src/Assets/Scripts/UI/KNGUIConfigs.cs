using System;

/// <summary>
/// What the screens remember between runs: guides shown, quest step, play count, notice, packages and coupons offered.
/// </summary>
public static class KNGUIConfigs
{
  /// <summary>
  /// All flags below share this one key, one bit each. Indexes 0 to 10 are taken, so a new flag
  /// needs an unused index, or two flags will share one stored value.
  /// </summary>
  private const string flagsKey = "nguiFlags";
  
  /// <summary>The leaderboard has a cup to collect (from the server, this run only).</summary>
  public static bool canGetCups;
  
  #region Guides
  
  /// <summary>
  /// Each string here is the saved key, so renaming one drops the value already stored under the
  /// old name.
  /// </summary>
  public static int MainQuestStep{
    get{ return KGameState.GetInt("MainQuestStep"); }
    set{ KGameState.SetInt("MainQuestStep", value); }
  }
  public static int skillGuide{
    get{ return KGameState.GetInt("skillGuide"); }
    set{ KGameState.SetInt("skillGuide", value); }
  }
  public static bool BuyItem1Guided{
    get{ return KGameState.GetBit(flagsKey, 0); }
    set{ KGameState.SetBit(flagsKey, 0, value); }
  }
  public static bool mission3Guided{
    get{ return KGameState.GetBit(flagsKey, 1); }
    set{ KGameState.SetBit(flagsKey, 1, value); }
  }
  
  #endregion
  
  #region Plays and notice
  
  /// <summary>Games played since the last review request.</summary>
  public static int PlayTime{
    get{ return KGameState.GetInt("PlayTime"); }
    set{ KGameState.SetInt("PlayTime", value); }
  }
  public static DateTime NoticeDate{
    get{ return KGameState.GetDateTime("NoticeDate"); }
    set{ KGameState.SetDateTime("NoticeDate", value); }
  }
  public static bool hasNewNoticeText{
    get{ return KGameState.GetBit(flagsKey, 2); }
    set{ KGameState.SetBit(flagsKey, 2, value); }
  }
  
  #endregion
  
  #region Offers
  
  public static bool playerPackage{
    get{ return KGameState.GetBit(flagsKey, 3); }
    set{ KGameState.SetBit(flagsKey, 3, value); }
  }
  public static bool childrenPackage{
    get{ return KGameState.GetBit(flagsKey, 4); }
    set{ KGameState.SetBit(flagsKey, 4, value); }
  }
  public static bool hasShowMMFreePackage{
    get{ return KGameState.GetBit(flagsKey, 5); }
    set{ KGameState.SetBit(flagsKey, 5, value); }
  }
  public static bool isDisCardAd{
    get{ return KGameState.GetBit(flagsKey, 6); }
    set{ KGameState.SetBit(flagsKey, 6, value); }
  }
  public static bool suningCoupon1{
    get{ return KGameState.GetBit(flagsKey, 7); }
    set{ KGameState.SetBit(flagsKey, 7, value); }
  }
  public static bool suningCoupon2{
    get{ return KGameState.GetBit(flagsKey, 8); }
    set{ KGameState.SetBit(flagsKey, 8, value); }
  }
  public static bool suningCoupon3{
    get{ return KGameState.GetBit(flagsKey, 9); }
    set{ KGameState.SetBit(flagsKey, 9, value); }
  }
  
  #endregion
  
  /// <summary>The soccer mission's reward is collected: the run no longer counts balls.</summary>
  public static bool SockersGot{
    get{ return KGameState.GetBit(flagsKey, 10); }
    set{ KGameState.SetBit(flagsKey, 10, value); }
  }
}
