/*
 * Drives an orthographic map camera: mouse drag and scroll, or touch pan and pinch, move and zoom
 * it; it can chase a transform; and it can play scripted moves queued as MapCameraViewPointInfo
 * steps. LateUpdate picks one mode per frame in priority order: queued view steps, then following,
 * then player input when operable. FixCamera clamps the orthographic size and keeps the view
 * inside fixed world bounds that shrink as the camera zooms out. Drag and scale start/end are
 * published through Messenger, and the audio listener is placed where a ray through the camera
 * meets the y = 0 plane.
 */
using ClientCore;
using SharpCore.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent]
public class MapCamera : MonoBehaviour
{
    /// <summary>
    /// Last camera to run Awake; other code reaches the map camera through it.
    /// </summary>
    public static MapCamera current;

    private Transform _followTarget;

    private Action _followFinished;

    /// <summary>
    /// sqrt(aspect² + 1), which is half the view diagonal divided by the orthographic size; about
    /// 2.04 at 16:9.
    /// </summary>
    private float _sceneDiagonalRate;

    /// <summary>
    /// Screen aspect width/height, for example 1.778 at 1920x1080; orthographic size times this is
    /// half the view width.
    /// </summary>
    private float _sceneRate;

    private Camera _camera;

    public Camera mainCamera
    {
        get
        {
            return this._camera;
        }
    }

    public static string DragEndEvent = "MapCameraDragEnd";

    /// <summary>
    /// Orthographic size change per pixel of pinch distance change.
    /// </summary>
    private static float ScaleMultiple = 0.01f;

    /// <summary>
    /// Pixel movement in one frame needed before a drag or pinch is recognised.
    /// </summary>
    private static float OperationAgility = 5f;

    public static string DragStartEvent = "MapCameraDragStart";

    public static string ScaleStartEvent = "MapCameraScaleStart";

    public static string ScaleEndEvent = "MapCameraScaleEnd";

    /// <summary>
    /// Zoom limits; FixCamera raises the effective minimum to 3.8.
    /// </summary>
    private static float CameraMaxOrthographicSize = 7f;

    private static float CameraMinOrthographicSize = 3.2f;

    private static float CameraDefaultOrthographicSize = 4.8f;

    /// <summary>
    /// World bounds the view edges must stay inside, on local Y for height and local X for width.
    /// </summary>
    private static float viewHeightMax = 57f;

    private static float viewHeightMin = -14.1f;

    private static float viewWidthMax = 44.4f;

    private static float viewWidthMin = -35f;

    /// <summary>
    /// Ref velocity for SmoothDamp during film playback; because it is static, all instances share
    /// it.
    /// </summary>
    private static float cameraScaleVelocity = 5f;

    /// <summary>
    /// Seconds over which _inchAccelerated would bring the current speed to zero.
    /// </summary>
    private static float inchAcceleratedTime = 0.8f;

    public Transform targetTrans;

    public Transform AudioListenerFollowObj;

    [HideInInspector]
    public Transform AudioListenerTransform;

    /// <summary>
    /// Target size eased toward while a film plays, over OrthographicSizeTime seconds.
    /// </summary>
    [HideInInspector]
    public float CameraOrthographicSize = 4.8f;

    [HideInInspector]
    public float OrthographicSizeTime = 0.8f;

    private Transform _cameraTransform;

    /// <summary>
    /// Velocity in local units per second, derived from the displacement of the current frame.
    /// </summary>
    private Vector3 _moveSpeed = Vector3.zero;

    private Vector3 _inchAccelerated = Vector3.zero;

    /// <summary>
    /// Speed cap while following; -1 means no target.
    /// </summary>
    private float _followSpeed = -1f;

    private bool _touchSupported;

    private bool _startMouseDrag;

    private Vector3 _prevMousePosition;

    private float _prevMouseZoomAmount;

    private bool _dragAction;

    private bool _scaleAction;

    /// <summary>
    /// Pending scripted move steps; the front step runs until its time is used up, and then the
    /// next one is triggered.
    /// </summary>
    private Queue<MapCameraViewPointInfo> _viewInfo = new Queue<MapCameraViewPointInfo>();

    private bool _operable = true;

    public bool operable
    {
        get
        {
            return this._operable;
        }
        set
        {
            // Changing operability drops any drag or pinch in progress, zeroes the speed and runs
            // a LateUpdate pass at once, so clamping applies without waiting for the next frame;
            // no end events are published here.
            if (this._operable != value)
            {
                this._operable = value;
                this._dragAction = false;
                this._scaleAction = false;
                this.ResetSpeed();
                this.LateUpdate();
            }
        }
    }

    private void Awake()
    {
        this._touchSupported = Input.touchSupported;
        MapCamera.current = this;
        this._camera = base.GetComponent<Camera>();
        this._cameraTransform = this._camera.transform;
        this._sceneRate = (float)Screen.width * 1f / (float)Screen.height;
        this._sceneDiagonalRate = Mathf.Sqrt(this._sceneRate * this._sceneRate + 1f);
        if (this._camera != null)
        {
            this.SetOrthographicSizeToDefault();
        }
        // Requires a GSoundManager with an AudioListener child when the camera wakes.
        this.AudioListenerTransform = GSoundManager.instance.transform.GetComponentInChildren<AudioListener>().transform;
    }

    private void Start()
    {
        this._prevMousePosition = Input.mousePosition;
    }

    public float orthographicSize
    {
        get
        {
            return this._camera.orthographicSize;
        }
        set
        {
            this._camera.orthographicSize = value;
        }
    }

    private void Update()
    {
        // Mouse drag state is tracked here and consumed in LateUpdate; on touch devices
        // CheckPanAndZoom reads the touches directly.
        if (!this._touchSupported)
        {
            if (Input.GetMouseButtonDown(0))
            {
                this._startMouseDrag = true;
                this._prevMousePosition = Input.mousePosition;
            }
            if (Input.GetMouseButtonUp(0))
            {
                this._startMouseDrag = false;
            }
        }
        // F starts following targetTrans at speed 10.
        if (Input.GetKeyDown(KeyCode.F))
        {
            this.FollowTarget(this.targetTrans, 10f, null);
        }
    }

    private void FixCamera()
    {
        // Size is clamped only while the player controls the camera and no film plays, so films
        // may zoom beyond the limits.
        if (this.operable && !ClientCore.TSingleton<ClientCore.GoodsManager>.Singleton.isPlayFilm)
        {
            this._camera.orthographicSize = Mathf.Clamp(this._camera.orthographicSize, MapCamera.CameraMinOrthographicSize + 0.6f, MapCamera.CameraMaxOrthographicSize);
        }
        Vector3 localPosition = this._camera.transform.localPosition;
        this.FixPos(ref localPosition);
        this._camera.transform.localPosition = localPosition;
    }

    private void LateUpdate()
    {
        // Clamping first keeps the starting position of the frame inside the bounds.
        this.FixCamera();
        Vector3 localPosition = this._cameraTransform.localPosition;
        float deltaTime = Time.deltaTime;
        if (this._viewInfo.Count > 0)
        {
            // num is a time budget: each step's remaining time is subtracted from it, so several
            // short steps, such as the zero-length jump step, can finish in one frame.
            float num = deltaTime;
            while (num > 0f && this._viewInfo.Count > 0)
            {
                MapCameraViewPointInfo mapCameraViewPointInfo = this._viewInfo.Peek();
                num -= mapCameraViewPointInfo.NeedTime();
                mapCameraViewPointInfo.Update(this, deltaTime);
                if (mapCameraViewPointInfo.NeedTime() <= 0f)
                {
                    this._viewInfo.Dequeue();
                    if (this._viewInfo.Count > 0)
                    {
                        mapCameraViewPointInfo = this._viewInfo.Peek();
                        // The next step is triggered as soon as it reaches the front, so it starts
                        // from the camera's current state.
                        this._viewInfo.Peek().Tigger(this);
                    }
                }
            }
            // Speed from this frame's scripted movement feeds the final position step below.
            this.UpdateSpeedInfo(localPosition, deltaTime);
            if (this._viewInfo.Count == 0)
            {
                // Once the queue is empty, the speed is zeroed so the camera stops where the last
                // step left it.
                this.FinishViewInfo();
            }
        }
        else if (this._followTarget != null)
        {
            // The camera jumps to the target, UpdateSpeedInfo turns the jump into a speed, and the
            // speed is capped; the final step then rebuilds the position from the frame start.
            // Example: a target 5 units away with deltaTime 0.02 gives 250 per second, so with a
            // cap of 10 the camera moves 0.2 this frame.
            this._cameraTransform.position = this._followTarget.position;
            this.UpdateSpeedInfo(localPosition, deltaTime);
            if (this._followSpeed > 0f)
            {
                float num2 = this._moveSpeed.magnitude;
                if (num2 > this._followSpeed)
                {
                    this._moveSpeed = this._moveSpeed * (this._followSpeed / num2);
                }
            }
        }
        else if (operable)
        {
            if (this._touchSupported)
            {
                this.CheckPanAndZoom(ref deltaTime);
                this.UpdateSpeedInfo(localPosition, deltaTime);
                // The listener is placed where a ray from the camera, pointing away from
                // AudioListenerFollowObj, meets the ground plane.
                this.AudioListenerTransform.position = this.GetIntersectWithLineAndPlane(this._cameraTransform.position, this._cameraTransform.position - AudioListenerFollowObj.position, Vector3.up, Vector3.zero);
            }
            else
            {
                if (this._startMouseDrag)
                {
                    Vector2 vector = (Vector2)(Input.mousePosition - this._prevMousePosition);
                    // Orthographic size is half the view height, so size*2/Screen.height converts
                    // pixels to world units: at size 4.8 and 1080 pixels, 100 pixels is about 0.89
                    // units.
                    localPosition.x -= vector.x / (float)Screen.height * this._camera.orthographicSize * 2f;
                    localPosition.y -= vector.y / (float)Screen.height * this._camera.orthographicSize * 2f;
                    this._cameraTransform.localPosition = localPosition;
                    this.AudioListenerTransform.position = this.GetIntersectWithLineAndPlane(this._cameraTransform.position, this._cameraTransform.position - AudioListenerFollowObj.position, Vector3.up, Vector3.zero);
                    // The start event is sent once per drag, in the first frame whose movement
                    // exceeds 5 pixels.
                    if (vector.magnitude > MapCamera.OperationAgility && !this._dragAction)
                    {
                        this._dragAction = true;
                        Messenger.Default.Publish<MapCamera>(MapCamera.DragStartEvent, this);
                    }
                    this._prevMousePosition = Input.mousePosition;
                }
                else if (this._dragAction)
                {
                    // After a recognised drag, releasing the button sends the end event once.
                    Messenger.Default.Publish<MapCamera>(MapCamera.DragEndEvent, this);
                    this._dragAction = false;
                }
                float axis = Input.GetAxis("Mouse ScrollWheel");
                float num3 = 0f;
                // Velocity starts at 0 each frame, so the smoothing only blends toward the
                // previous amount; amounts under 0.0001 snap to zero so the zoom stops drifting.
                float zoomAmount = Mathf.SmoothDamp(this._prevMouseZoomAmount, axis * 10f * deltaTime, ref num3, 0.2f, float.MaxValue, deltaTime);
                if (Mathf.Abs(zoomAmount) <= 0.0001f)
                {
                    this._prevMouseZoomAmount = 0f;
                    zoomAmount = 0f;
                }
                this._prevMouseZoomAmount = zoomAmount;
                // Scaled by 100; a positive scroll raises the size and shows more of the map, and
                // FixCamera clamps it on the next frame.
                this._camera.orthographicSize += zoomAmount * 100f;
            }
        }
        // Re-applies this frame's speed from its starting position; for input and scripted moves
        // this reproduces the new position, and for following this is where the speed cap takes
        // effect.
        localPosition.x += this._moveSpeed.x * deltaTime;
        localPosition.y += this._moveSpeed.y * deltaTime;
        this._cameraTransform.localPosition = localPosition;
        if (ClientCore.TSingleton<ClientCore.GoodsManager>.Singleton.isPlayFilm)
        {
            // During films the size eases toward CameraOrthographicSize instead of being clamped.
            _camera.orthographicSize = Mathf.SmoothDamp(_camera.orthographicSize, CameraOrthographicSize, ref cameraScaleVelocity, OrthographicSizeTime);
            AudioListenerTransform.position = this.GetIntersectWithLineAndPlane(this._cameraTransform.position, this._cameraTransform.position - AudioListenerFollowObj.position, Vector3.up, Vector3.zero);
        }
    }

    private void FinishViewInfo()
    {
        this._viewInfo.Clear();
        this.ResetSpeed();
    }

    /// <summary>
    /// Called before every new follow, so FollowTarget(null) just stops following.
    /// </summary>
    private void ResetFollowInfo()
    {
        this._followFinished = null;
        this._followTarget = null;
        this._followSpeed = -1f;
        this.ResetSpeed();
    }

    private void ResetSpeed()
    {
        this._moveSpeed = Vector3.zero;
        this._inchAccelerated = Vector3.zero;
    }

    public void FollowTarget(Transform target, float speed, Action action = null)
    {
        this.ResetFollowInfo();
        if (target != null)
        {
            this._followTarget = target;
            this._followSpeed = speed;
            this._followFinished = action;
            // The immediate pass starts the chase in the same frame.
            this.LateUpdate();
        }
    }

    private void UpdateSpeedInfo(Vector3 srcPos, float deltaTime)
    {
        this.FixCamera();
        // A zero or negative delta would divide by zero, so the speed is cleared instead.
        if (deltaTime <= 0f)
        {
            this.ResetSpeed();
            return;
        }
        this._moveSpeed = (this._cameraTransform.localPosition - srcPos) / deltaTime;
        // Deceleration that would bring the current speed to zero in inchAcceleratedTime seconds.
        this._inchAccelerated = -this._moveSpeed / MapCamera.inchAcceleratedTime;
    }

    private void CheckPanAndZoom(ref float deltaTime)
    {
        bool flag = false;
        bool flag2 = false;
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                Vector2 deltaPosition = touch.deltaPosition;
                // The touch's own deltaTime replaces the frame time through the ref, so the speed
                // is measured over the touch interval.
                deltaTime = touch.deltaTime;
                // Once a drag is active, movements of any size continue it.
                if (this._dragAction || deltaPosition.magnitude > (float)MapCamera.OperationAgility)
                {
                    Vector3 localPosition = this._cameraTransform.localPosition;
                    localPosition.x -= deltaPosition.x / (float)Screen.height * this._camera.orthographicSize * 2f;
                    localPosition.y -= deltaPosition.y / (float)Screen.height * this._camera.orthographicSize * 2f;
                    this._cameraTransform.localPosition = localPosition;
                    flag = true;
                }
            }
        }
        else if (Input.touchCount == 2)
        {
            Touch touch2 = Input.GetTouch(0);
            // Adding deltaPosition extrapolates each finger one step further along its motion.
            Vector3 b = touch2.position + touch2.deltaPosition;
            Touch touch3 = Input.GetTouch(1);
            Vector3 b2 = touch3.position + touch3.deltaPosition;
            Vector3 a = touch2.position - touch3.position;
            Vector3 b3 = b - b2;
            // Current distance minus extrapolated distance: fingers 300 pixels apart moving to 320
            // give -20, which shrinks the size by 0.2 and zooms in.
            float num = a.magnitude - b3.magnitude;
            if (this._scaleAction || Mathf.Abs(num) > (float)MapCamera.OperationAgility)
            {
                this._camera.orthographicSize += num * MapCamera.ScaleMultiple;
                flag2 = true;
            }
        }
        // Events fire only on transitions, so lifting a finger or ending a pinch publishes the end
        // event once.
        if (this._dragAction != flag)
        {
            this._dragAction = flag;
            if (this._dragAction)
            {
                Messenger.Default.Publish<MapCamera>(MapCamera.DragStartEvent, this);
            }
            else
            {
                Messenger.Default.Publish<MapCamera>(MapCamera.DragEndEvent, this);
            }
        }
        if (this._scaleAction != flag2)
        {
            this._scaleAction = flag2;
            if (this._scaleAction)
            {
                Messenger.Default.Publish<MapCamera>(MapCamera.ScaleStartEvent, this);
            }
            else
            {
                Messenger.Default.Publish<MapCamera>(MapCamera.ScaleEndEvent, this);
            }
        }
    }

    private void FixPos(ref Vector3 pos)
    {
        // Each axis keeps the view edge inside the bounds: at size 4.8 and aspect 1.778 the half
        // width is about 8.53, so x stays within about [-26.47, 35.87] and y within [-9.3, 52.2].
        pos.x = Mathf.Clamp(pos.x, MapCamera.viewWidthMin + this._camera.orthographicSize * this._sceneRate, MapCamera.viewWidthMax - this._camera.orthographicSize * this._sceneRate);
        pos.y = Mathf.Clamp(pos.y, MapCamera.viewHeightMin + this._camera.orthographicSize, MapCamera.viewHeightMax - this._camera.orthographicSize);
    }

    public void SetOrthographicSizeToDefault()
    {
        this.SetOrthographicSize(MapCamera.CameraDefaultOrthographicSize);
    }

    public void SetOrthographicSize(float value)
    {
        this._camera.orthographicSize = value;
        this.FixCamera();
    }

    /// <summary>
    /// Setting the world position converts pos into local space; the old local position becomes the
    /// start of the move, and sizes of -1 leave the zoom unchanged.
    /// </summary>
    public void ViewPosition(Vector3 pos, float timeLength)
    {
        Vector3 localPosition = this._cameraTransform.localPosition;
        this._cameraTransform.position = pos;
        this.MoveToLocalPosition(localPosition, this._cameraTransform.localPosition, -1f, -1f, timeLength);
    }

    public void ViewTarget(Transform target, float timeLength)
    {
        this.ViewPosition(target.position, timeLength);
    }

    /// <summary>
    /// The clamped end and start are found by placing the camera at each one and running FixCamera.
    /// When timeLength is zero or less the camera stays at the clamped end; otherwise it goes back
    /// to the clamped start and steps are queued.
    /// </summary>
    private void MoveToLocalPosition(Vector3 start, Vector3 end, float startOrthographicSize, float endOrthographicSize, float timeLength)
    {
        this.FinishViewInfo();
        this._cameraTransform.localPosition = end;
        if (startOrthographicSize > 0f)
        {
            this.orthographicSize = startOrthographicSize;
        }
        this.FixCamera();
        if (timeLength > 0f)
        {
            Vector3 vector = this._cameraTransform.localPosition;
            this._cameraTransform.localPosition = start;
            this.FixCamera();
            Vector3 localPosition = this._cameraTransform.localPosition;
            Vector3 vector2 = vector - localPosition;
            float num = -1f;
            if (endOrthographicSize > 0f)
            {
                // The middle size is the average of the end size and the current size, and the
                // first leg uses it.
                num = (endOrthographicSize + this.orthographicSize) / 2f;
            }
            float magnitude = vector2.magnitude;
            // The threshold is the full view diagonal: at size 4.8 and 16:9 the half diagonal is
            // about 9.79, so moves over 19.58 units are split. The camera eases in for 9.79 units
            // over half the time, jumps over the middle in zero time, then eases out over the last
            // 9.79 units.
            if (magnitude > this.orthographicSize * this._sceneDiagonalRate * 2f)
            {
                vector2 = vector2 * this.orthographicSize * this._sceneDiagonalRate / magnitude;
                this._viewInfo.Enqueue(new MapCameraViewPointInfo(localPosition + vector2, num, timeLength / 2f, (float t) => 1f - Mathf.Cos(t * Constants.HALF_PI)));
                this._viewInfo.Enqueue(new MapCameraViewPointInfo(vector - vector2, -1f, 0f, null));
                this._viewInfo.Enqueue(new MapCameraViewPointInfo(vector, endOrthographicSize, timeLength / 2f, (float t) => Mathf.Sin(t * Constants.HALF_PI)));
            }
            else
            {
                // Short moves use one smoothstep step over the whole time.
                this._viewInfo.Enqueue(new MapCameraViewPointInfo(vector, endOrthographicSize, timeLength, (float t) => t * t * (3f - 2f * t)));
            }
            // Triggers the first step; LateUpdate triggers the others as they reach the front.
            this._viewInfo.Peek().Tigger(this);
        }
    }

    private Vector3 GetIntersectWithLineAndPlane(Vector3 point, Vector3 direct, Vector3 planeNormal, Vector3 planePoint)
    {
        // Ray–plane parameter t = dot(planePoint - point, n) / dot(dir, n). With the camera at
        // height 10 and the normalized direction's y at -0.5, t is 20 and the result lies on y =
        // 0.
        float num = Vector3.Dot(planePoint - point, planeNormal) / Vector3.Dot(direct.normalized, planeNormal);
        return num * direct.normalized + point;
    }
}
