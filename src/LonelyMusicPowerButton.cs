/*
 * Acts as a twist dial for the music. Turning it adds to _currentRotatedAmount, capped at 120
 * degrees, and volume falls linearly toward 0 as the amount grows. The first time 120 is reached,
 * the dial calls SadLogic.MusicPowerOff, stops the music and ignores further input. OnTwistAction
 * handles touch twists, while NSTwisting adds 5 degrees on each frame it is called; LateUpdate
 * clears that flag each frame.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class LonelyMusicPowerButton : MonoBehaviour {
    public SadLogic SadLogic;

    public AudioSource MusicAudioSource;

    private float _currentRotatedAmount;

    private float _maxRotatedAmount = 120f;

    private float _minRotatedAmount;

    public Transform ControllerTransform;

    private bool _off;

    private void Start() {
        // Parents the controller to the music fur root at start. Update and OnTwistAction later
        // reparent it to that fur's last node.
        ControllerTransform.transform.parent = SadLogic.MusicFurRootNode.transform;
    }

    private bool _nsTwisting;

    private void Update() {
        if (_off || !_nsTwisting) {
            return;
        }

        ControllerTransform.transform.parent = SadLogic.MusicFurRootNode.LastNode.transform;

        // Only the _nsTwisting path runs here, so each frame turns the dial by 5. Starting from 0,
        // the cap is reached after 24 frames.
        var twistAngle = 0f;
        float newRotatedAmount = 0f;
        float twistAmount = 0f;
        if (_nsTwisting) {
            twistAngle = 5f;
            newRotatedAmount = 5f;
            twistAmount = _currentRotatedAmount + 5f;
        }
        
        if (newRotatedAmount > 0) {
            if (twistAmount > _maxRotatedAmount) {
                // Trims the final step to land on the cap. For example, 118 + 5 would be 123, so
                // the step becomes 2.
                twistAngle = Mathf.Abs(_maxRotatedAmount - _currentRotatedAmount);
            }
        } else if (newRotatedAmount < 0 && !_nsTwisting) {
            if (twistAmount < _minRotatedAmount) {
                twistAngle = -Mathf.Abs(_minRotatedAmount - _currentRotatedAmount);
            }
        }

        // Volume is computed before the step is added. At 60 degrees it is 1 - 60/120 = 0.5.
        MusicAudioSource.volume = 1 - (_currentRotatedAmount / _maxRotatedAmount);
        _currentRotatedAmount += twistAngle;
        if (_currentRotatedAmount >= _maxRotatedAmount) {
            SadLogic.MusicPowerOff();
            _currentRotatedAmount += twistAngle;
            MusicAudioSource.Stop();
            _off = true;
        }

        transform.Rotate(Vector3.forward, twistAngle);
    }

    public void OnTwistAction(Gesture gesture) {
        if (_off) {
            return;
        }

        ControllerTransform.transform.parent = SadLogic.MusicFurRootNode.LastNode.transform;
        var twistAngle = gesture.twistAngle;
        // Negative twists are limited at _minRotatedAmount (0), so the dial can't turn back past
        // its start.
        float newRotatedAmount = _currentRotatedAmount + gesture.twistAngle;
        if (gesture.twistAngle > 0) {
            if (newRotatedAmount > _maxRotatedAmount) {
                twistAngle = Mathf.Abs(_maxRotatedAmount - _currentRotatedAmount);
            }
        } else if (gesture.twistAngle < 0 && !_nsTwisting) {
            if (newRotatedAmount < _minRotatedAmount) {
                twistAngle = -Mathf.Abs(_minRotatedAmount - _currentRotatedAmount);
            }
        }

        MusicAudioSource.volume = 1 - (_currentRotatedAmount / _maxRotatedAmount);
        _currentRotatedAmount += twistAngle;
        if (_currentRotatedAmount >= _maxRotatedAmount) {
            SadLogic.MusicPowerOff();
            _currentRotatedAmount += twistAngle;
            MusicAudioSource.Stop();
            _off = true;
        }

        transform.Rotate(Vector3.forward, twistAngle);
    }

    public void NSTwisting() {
        _nsTwisting = true;
    }

    private void LateUpdate() {
        _nsTwisting = false;
    }
}
