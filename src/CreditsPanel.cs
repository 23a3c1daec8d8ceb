using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Credits: shown by the ending (which hides them itself) or from the menu.
/// </summary>
public class CreditsPanel : MonoBehaviour {
    public GameObject Panel;

    // Its button calls HidePanel.
    public GameObject CloseButton;

    public List<Image> Images;
    public List<Text> Texts;

    // closable: true shows the close button (menu); false hides it, as the ending closes the credits itself.
    public void ShowPanel(bool closable) {
        CloseButton.SetActive(closable);
        Images.ForEach(image => {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        });
        Texts.ForEach(text => {
            text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
        });
        Images.ForEach(
            image => { image.DOFade(1, 1).SetEase(Ease.InSine); });
        Texts.ForEach(
            text => { text.DOFade(1, 1).SetEase(Ease.InSine); });
        Panel.SetActive(true);
    }

    public void HidePanel() {
        Texts.ForEach(
            text => { text.DOFade(0, 0.5f).SetEase(Ease.OutSine); });
        // Each image's fade deactivates the panel when it completes, so Images must not be empty.
        Images.ForEach(image => {
            image.DOFade(0, 0.5f).SetEase(Ease.OutSine).OnComplete(() => {
                Panel.SetActive(false);
            });
        });
    }
}
