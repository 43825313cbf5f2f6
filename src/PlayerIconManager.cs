/*
 * Places the local player's icon and friends' icons on the level-select map, each beside the
 * button of the level it has reached. Friend icons are cloned from the player icon once per friend
 * ID and kept for later calls. Friends at level -1 are hidden, and friends who share a level are
 * fanned out. The player icon then goes to its clamped current level and slides in.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerIconManager : SingletonScript<PlayerIconManager> {
 
  public LevelSelectPlayerIcon playerIcon;
  
  /// <summary>
  /// Friend ID to its cloned icon; entries are added but never removed, so repeated Show calls
  /// reuse the same clones.
  /// </summary>
  private Dictionary<string, LevelSelectPlayerIcon> friendIconDict = new Dictionary<string, LevelSelectPlayerIcon>();
  
  public void Show() {
    // Prepare friends
    if (SingletonScript<ParseUserManager>.i.LoggedIn) {
      Dictionary<string, FacebookFriend> friendsDict = SingletonScript<ParseUserManager>.i.FacebookFriendsDict;
      List<string> friendIDs = new List<string>(friendsDict.Keys);
      foreach (string ID in friendIDs) {
        if (!friendIconDict.ContainsKey(ID)) {
          
          friendIconDict[ID] = (LevelSelectPlayerIcon)Instantiate(playerIcon);
          friendIconDict[ID].transform.parent = playerIcon.transform.parent;
          friendIconDict[ID].transform.localRotation = Quaternion.identity;
        }
      }
      
      playerIcon.rend.material.mainTexture = SingletonScript<ParseUserManager>.i.FacebookIcon;
      
      List<string> iconIDs = new List<string>(friendIconDict.Keys);
      Dictionary<int, int> levelAdjustDict = new Dictionary<int, int>();
      for (int i = 0; i < iconIDs.Count; i++) {
        string ID = iconIDs[i];
        int level = SingletonScript<ParseUserManager>.i.GetFriendLevel(ID);
        int adjust = 0;
        if (level == -1) {
          Utilityx.SetVisibility(friendIconDict[ID].transform, false);
        }
        else {
          if (!levelAdjustDict.ContainsKey(level)) {
            levelAdjustDict[level] = 0;
          }
          else {
            // adjust is the number of friend icons already placed on this level.
            adjust = levelAdjustDict[level];
          }
          Vector3 levelButtonPosition = LevelSelectScreen.i.LevelButtonPosition(level);
          // Negating IconOffset.x puts friends on the side opposite the player icon. Each earlier
          // friend on the level shifts the next one 0.08 further along -x and 0.01 along -z: the
          // third friend on a level gets x = -IconOffset.x - 0.16 and z = IconOffset.z - 0.02.
          Vector3 offset = new Vector3(-LevelSelectScreen.i.IconOffset.x + adjust * -0.08f, LevelSelectScreen.i.IconOffset.y, LevelSelectScreen.i.IconOffset.z + adjust * -0.01f);
          friendIconDict[ID].transform.position = levelButtonPosition + offset;
          friendIconDict[ID].rend.material.mainTexture = friendsDict[ID].icon;
          Utilityx.SetVisibility(friendIconDict[ID].transform, true);
          levelAdjustDict[level]++;
        }
      }
    }
    
    // Prepare player icon
    
    int currentLevel = Mathf.Clamp(SingletonScript<LevelManager>.i.CurrentLevel, 0, SingletonScript<LevelManager>.i.levelCap);
    // Clamping to 0..levelCap makes a current level past the cap still map to a real button.
    playerIcon.transform.position = LevelSelectScreen.i.LevelButtonPosition(currentLevel) + LevelSelectScreen.i.IconOffset;
    
    SlideIn.SlideInTransform(playerIcon.transform, 0.4f, new Vector3(0.08f, 0, 0));
  }
}
