/*
 * Cycles up to three graphics through random theme background colors. Each frame it blends from
 * the previous color toward the target by the elapsed share of RandomInterval. When the interval
 * elapses, the target becomes the previous color and a new one is drawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteImageThemeColorRandomize : MonoBehaviour {
    public SpriteRenderer SpriteRenderer;
    public SpriteRenderer SpriteRenderer2;
    public Image Image;

    public float RandomInterval;
    public float currentTimer;

    private Color _currentColor;
    private Color _previousColor;

    void Start() {
        if (Image != null) {
            Image.color = GameConstant.ThemeBgColor.Nothing;
        }

        if (SpriteRenderer != null) {
            SpriteRenderer.color = GameConstant.ThemeBgColor.Nothing;
        }

        if (SpriteRenderer2 != null) {
            SpriteRenderer2.color = GameConstant.ThemeBgColor.Nothing;
        }

        _previousColor = GameConstant.ThemeBgColor.Nothing;
    }

    void Update() {
        // _currentColor starts as default(Color), all zeros, so the first interval blends from the
        // Nothing color toward transparent black.
        var color = Color.Lerp(_previousColor, _currentColor,
            currentTimer / RandomInterval);
        if (Image != null) {
            Image.color = color;
        }

        if (SpriteRenderer != null) {
            SpriteRenderer.color = color;
        }
        
        if (SpriteRenderer2 != null) {
            SpriteRenderer2.color = color;
        }

        currentTimer += Time.deltaTime;
        if (currentTimer < RandomInterval) return;

        currentTimer = 0;
        _previousColor = _currentColor;

        // There are seven colors in six bands of 0.14 and a last band of 0.16. For example, r =
        // 0.5 falls in [0.42, 0.56) and picks Nothing.
        var r = Random.value;
        if (r < 0.14f) {
            _currentColor = GameConstant.ThemeBgColor.Passion;
        } else if (r < 0.28f) {
            _currentColor = GameConstant.ThemeBgColor.Anger;
        } else if (r < 0.42f) {
            _currentColor = GameConstant.ThemeBgColor.Lazy;
        } else if (r < 0.56f) {
            _currentColor = GameConstant.ThemeBgColor.Nothing;
        } else if (r < 0.70f) {
            _currentColor = GameConstant.ThemeBgColor.Grateful;
        } else if (r < 0.84f) {
            _currentColor = GameConstant.ThemeBgColor.Sad;
        } else {
            _currentColor = GameConstant.ThemeBgColor.Joyful;
        }
    }
}
