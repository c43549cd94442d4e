/*
 * Shows the square ad and fills in the current level and the record plus one on enable, and hides
 * the ad on disable.
 */
using UnityEngine;

public class GameOverHud : MonoBehaviour {
  public UILabel lvl;
  public UILabel best;
  public IngameHud ingameHud;
  public void OnDisable() {
    AdsManager.hideSquare();
  }
  public void OnEnable() {
    AdsManager.showSquare();
    lvl.text = "" + ingameHud.currentLvl;
    best.text = "" + (ingameHud.record+1);
  }
}
