/// <summary>
/// The player's account: choices, progress and scores, kept through KGameState; login data only for this run.
/// </summary>
public static class KUser
{
  private const string flagsKey = "user";
  private const string expKey = "userExp";
  
  #region Session (from the server)
  
  public static bool accountLogin;
  public static string gameNotice = string.Empty;
  public static int firstBuy;
  public static int ranking;
  
  #endregion
  
  #region Flags
  
  /// <summary>
  /// The flags are bits 0 to 3 of one saved int under "user". Keep each bit number as it is, or
  /// saved flags will be read as other flags.
  /// </summary>
  public static bool gameGuided{
    get{ return KGameState.GetBit(flagsKey, 0); }
    set{ KGameState.SetBit(flagsKey, 0, value); }
  }
  public static bool gameEntered{
    get{ return KGameState.GetBit(flagsKey, 1); }
    set{ KGameState.SetBit(flagsKey, 1, value); }
  }
  public static bool hasFile{
    get{ return KGameState.GetBit(flagsKey, 2); }
    set{ KGameState.SetBit(flagsKey, 2, value); }
  }
  public static bool hasFirstBuy{
    get{ return KGameState.GetBit(flagsKey, 3); }
    set{ KGameState.SetBit(flagsKey, 3, value); }
  }
  
  #endregion
  
  #region Selection
  
  public static string selectPlayer{
    get{ return KGameState.GetString("selectPlayer"); }
    set{ KGameState.SetString("selectPlayer", value); }
  }
  public static string selectPet{
    get{ return KGameState.GetString("selectPet"); }
    set{ KGameState.SetString("selectPet", value); }
  }
  /// <summary>The selected player is upgraded to its top level.</summary>
  public static bool selectPlayerIsFull{
    // GetPlayer must find selectPlayer; unlike the pet check below, there is no null check.
    get{
      KShopPlayer player = KShop.Instance.GetPlayer(selectPlayer);
      return player.currLevel >= player.maxLevel;
    }
  }
  /// <summary>A pet is selected and upgraded to its top level.</summary>
  public static bool selectPetIsUpgradeFull{
    get{
      KShopPet pet = KShop.Instance.GetPet(selectPet);
      return pet != null && pet.currLevel >= pet.maxLevel;
    }
  }
  
  #endregion
  
  #region Level and scores
  
  /// <summary>The level from the experience gathered, with the part reached towards the next one (1.5 = halfway to 2).</summary>
  public static float userLevel{
    // The loop ends only if ExpToLevelUp is always positive. If it needs 100 for level 1 and 200
    // for level 2, then 250 exp gives level 2 with 150 left, so 2 + 150/200 = 2.75.
    get{
      float exp = KGameState.GetInt(expKey);
      int level = 1;
      while(exp >= KGameManager.ExpToLevelUp(level)){
        exp -= KGameManager.ExpToLevelUp(level);
        level++;
      }
      return level + exp / KGameManager.ExpToLevelUp(level);
    }
  }
  /// <summary>
  /// This adds experience, not levels; userLevel works the level out again on each read.
  /// </summary>
  public static void AddUserLevel(int exp){
    KGameState.SetInt(expKey, KGameState.GetInt(expKey) + exp);
  }
  
  public static int highScore{
    get{ return KGameState.GetInt("highScore"); }
    set{ KGameState.SetInt("highScore", value); }
  }
  public static int monthScore{
    get{ return KGameState.GetInt("monthScore"); }
    set{ KGameState.SetInt("monthScore", value); }
  }
  
  #endregion
  
  /// <summary>Lives left (KLife brings spent ones back).</summary>
  public static int gameLife{
    get{ return KLife.Life; }
    set{ KLife.Life = value; }
  }
}
