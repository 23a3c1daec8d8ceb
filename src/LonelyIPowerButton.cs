/*
 * Acts as a slider switch. Each frame its local y is clamped between the start height and
 * TargetYPos. The first time it reaches the target, the sprites fade out and SadLogic.IPowerOff is
 * called once. While it isn't dragged it slides back down at 20 units per second. NSDragging
 * instead pushes it up, but LateUpdate clears that flag, so the call must repeat every frame
 * before Update.
 */
using System.Collections.Generic;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class LonelyIPowerButton : MonoBehaviour {
    public List<SpriteRenderer> SpriteRenderers;

    public SadLogic SadLogic;

    public float TargetYPos;

    private float _originalYPos;

    private bool _off;

    private bool _dragging;

    private bool _nsDragging;

    private void Start() {
        _originalYPos = transform.localPosition.y;
    }

    private void Update() {
        // Clamping happens even after the switch is off, so the switch stays pinned at the target.
        if (transform.localPosition.y < _originalYPos) {
            transform.localPosition = new Vector3(transform.localPosition.x, _originalYPos, transform.localPosition.z);
        }

        if (transform.localPosition.y >= TargetYPos) {
            transform.localPosition = new Vector3(transform.localPosition.x, TargetYPos, transform.localPosition.z);
        }

        if (_off) {
            return;
        }
        if (transform.localPosition.y >= TargetYPos) {
            _off = true;
            SpriteRenderers.ForEach(r => { r.DOFade(0f, 1f).SetEase(Ease.OutSine); });
            SadLogic.IPowerOff();
        } else if (_nsDragging) {
            transform.Translate(0, Time.deltaTime * 20f, 0);
        } else if (!_dragging) {
            // _dragging only suppresses this return slide; this script doesn't move the switch
            // during a touch drag.
            if (transform.localPosition.y > _originalYPos && !_nsDragging) {
                transform.Translate(0, -Time.deltaTime * 20f, 0);
            }
        }
    }

    public void DragStart(Gesture gesture) {
        _dragging = true;
    }

    public void DragEnd(Gesture gesture) {
        _dragging = false;
    }

    public void NSDragging() {
        _nsDragging = true;
    }

    private void LateUpdate() {
        _nsDragging = false;
    }
}
