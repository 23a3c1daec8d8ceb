using UnityEngine;

/// <summary>
/// The player's two-finger control. Each touch drives one clip head, or one shaver part in shaver
/// mode; in toilet mode the pump rides on the first touch.
/// </summary>
public class ClipControl : MonoBehaviour
{
    public bool EnableControl;

    public bool ShaverMode;

    public bool ToiletMode;

    public ClipHead ClipHead1;

    public ClipHead ClipHead2;

    // Scene objects, shown only while ShaverMode is on.
    public ShaverLogic _shaverPart1ShaverLogic;

    public ShaverPlug _shaverPart2ShaverPlug;

    // Scene object, shown only while ToiletMode is on.
    public StressPumpParent StressPump;

    // The finger each head followed last frame, or -1 while parked.
    private readonly int[] _fingerIds = {-1, -1};

    private void Update()
    {
        SetActive(_shaverPart1ShaverLogic, ShaverMode);
        SetActive(_shaverPart2ShaverPlug, ShaverMode);
        SetActive(StressPump, ToiletMode);

        var touchCount = EnableControl ? Input.touchCount : 0;

        // In shaver mode the fingers hold the shaver parts, so both heads are parked.
        var headTouchCount = ShaverMode ? 0 : touchCount;
        UpdateHead(ClipHead1, 0, headTouchCount);
        UpdateHead(ClipHead2, 1, headTouchCount);

        if (ShaverMode)
        {
            // A part without a finger stays where it was left.
            if (touchCount > 0 && _shaverPart1ShaverLogic != null)
            {
                _shaverPart1ShaverLogic.transform.position = TouchWorldPosition(0);
            }
            if (touchCount > 1 && _shaverPart2ShaverPlug != null)
            {
                _shaverPart2ShaverPlug.transform.position = TouchWorldPosition(1);
            }
        }

        if (ToiletMode && touchCount > 0)
        {
            StressPump.transform.position = TouchWorldPosition(0);
        }
    }

    public void StartStressed(AngerLogic angerLogic)
    {
        ToiletMode = true;
        StressPump.StressedPump.AngerLogic = angerLogic;
        StressPump.gameObject.SetActive(true);
    }

    public void EndStressed()
    {
        ToiletMode = false;
        StressPump.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the head on touch number index, or parks it (inactive, no velocity) when that touch is
    /// missing. A head that just got its finger jumps there with zero velocity.
    /// </summary>
    private void UpdateHead(ClipHead head, int index, int touchCount)
    {
        if (index >= touchCount)
        {
            head.Veloctiy = Vector2.zero;
            SetActive(head, false);
            _fingerIds[index] = -1;
            return;
        }

        var touch = Input.GetTouch(index);
        var target = TouchWorldPosition(index);
        if (_fingerIds[index] == touch.fingerId && Time.deltaTime > 0)
        {
            head.Veloctiy = ((Vector2) target - (Vector2) head.transform.position) / Time.deltaTime;
        }
        else
        {
            head.Veloctiy = Vector2.zero;
        }
        head.transform.position = target;
        SetActive(head, true);
        _fingerIds[index] = touch.fingerId;
    }

    private static Vector3 TouchWorldPosition(int index)
    {
        var screenPosition = Input.GetTouch(index).position;
        var worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
        worldPosition.z = 0;
        return worldPosition;
    }

    private static void SetActive(Component part, bool active)
    {
        if (part != null && part.gameObject.activeSelf != active)
        {
            part.gameObject.SetActive(active);
        }
    }
}
