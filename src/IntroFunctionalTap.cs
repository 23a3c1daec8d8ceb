/*
 * Forwards taps on the intro menu's function buttons to the IntroLogic on the current game level,
 * which opens the shop, language, social or level-selection panel. Each request is dropped unless
 * the saved "LevelBeated" count is at least 1, so these buttons do nothing until a level has been
 * beaten. IntroLogic then applies its own refusal checks. The Gesture versions ignore their
 * EasyTouch argument, and the NS-prefixed versions do the same with no argument.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class IntroFunctionalTap : MonoBehaviour
{
    public void ShowIap(Gesture gesture)
    {
        // A missing key reads as 0, so the gate stays closed on a fresh install.
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            // Assumes the current level is the intro level and carries an IntroLogic component.
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowIAPPanel();
        }
    }

    public void ShowLanguage(Gesture gesture)
    {
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowLanguagePanel();
        }
    }

    public void ShowSocial(Gesture gesture)
    {
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowSocialPanel();
        }
    }

    public void ShowLevelSelection(Gesture gesture)
    {
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowLevelSelectionPanel();
        }
    }

    /// <summary>
    /// Parameterless twin of ShowIap with the same gate.
    /// </summary>
    public void NSShowIap()
    {
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowIAPPanel();
        }
    }

    public void NSShowLanguage()
    {
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowLanguagePanel();
        }
    }

    public void NSShowSocial()
    {
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowSocialPanel();
        }
    }

    public void NSShowLevelSelection()
    {
        if (PlayerPrefs.GetInt("LevelBeated", 0) >= 1)
        {
            GameplayManager.Instance.CurrentGameLevel.GetComponent<IntroLogic>().ShowLevelSelectionPanel();
        }
    }
}
