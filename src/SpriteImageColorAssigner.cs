/*
 * Tints whichever of a sprite, UI image and text mesh are assigned with the theme colors for
 * ThemeColor. It runs once at Start, or again on demand through AssignColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteImageColorAssigner : MonoBehaviour {
    public GameLevel.GameLevelType ThemeColor;
    public SpriteRenderer SpriteRenderer;
    public Image Image;
    public TextMesh TextMesh;

    void Start() {
        AssignColor();
    }

    public void AssignColor() {
        var bgColor = GameConstant.GetThemeBgColor(ThemeColor);
        var textColor = GameConstant.GetThemeTextColor(ThemeColor);

        // Only RGB is replaced; each target keeps its own alpha, so existing fades survive.
        if (SpriteRenderer != null) {
            SpriteRenderer.color = new Color(bgColor.r, bgColor.g, bgColor.b,
                SpriteRenderer.color.a);
        }

        if (TextMesh != null) {
            TextMesh.color = new Color(textColor.r, textColor.g, textColor.b,
                TextMesh.color.a);
        }

        if (Image != null) {
            Image.color =
                new Color(bgColor.r, bgColor.g, bgColor.b, Image.color.a);
        }
    }
}
