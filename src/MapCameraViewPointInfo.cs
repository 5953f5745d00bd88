/*
 * Moves a MapCamera from the pose it has when Tigger is called toward a stored target position and
 * orthographic size over _timeLength seconds. An optional TimeFunc can reshape the progress value.
 * Tigger must run first so the start values are captured; Update then advances by frame deltas.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapCameraViewPointInfo
{
    public delegate float TimeFunc(float time);

    private Vector3 _start;

    private float _startOrthographicSize;

    private Vector3 _target;

    private float _targetOrthographicSize;

    private float _timeCount;

    private TimeFunc _timeFunc;

    private float _timeLength;

    private Queue<MapCameraViewPointInfo> _viewInfo = new Queue<MapCameraViewPointInfo>();

    public MapCameraViewPointInfo(Vector3 target, float targetOrthographicSize, float timeLength, TimeFunc timeFunc)
    {
        _target = target;
        _targetOrthographicSize = targetOrthographicSize;
        _timeLength = timeLength;
        _timeFunc = timeFunc;
    }

    public Vector3 Target {
        get { return _target; }
    }

    public float NeedTime()
    {
        // Returns the seconds still left, or -1 when the length is not positive or elapsed time
        // has passed it. With length 2 and 0.5 s elapsed, it returns 1.5.
        if (_timeLength > 0 && _timeCount <= _timeLength)
        {
            return _timeLength - _timeCount;
        } else
        {
            return -1;
        }
    }

    public void Tigger(MapCamera mapCamera)
    {
        _start = mapCamera.transform.localPosition;
        _startOrthographicSize = mapCamera.orthographicSize;
        _timeCount = 0;
    }

    public void Update(MapCamera mapCamera, float delt)
    {
        _timeCount += delt;

        // Mathf.Lerp clamps its factor, so fact stays within 0..1. With length 2 and 3 s elapsed,
        // 3/2 is clamped to 1 and the camera rests on the target.
        float fact = Mathf.Lerp(0, 1, _timeCount / _timeLength);

        if (_timeFunc != null) fact = _timeFunc(fact);
        mapCamera.transform.localPosition = Vector3.Lerp(_start, _target, fact);
        // A target size of zero or less leaves the zoom alone, so only the position moves.
        if (_targetOrthographicSize > 0) mapCamera.orthographicSize = Mathf.Lerp(_startOrthographicSize, _targetOrthographicSize, fact);
    }
}
