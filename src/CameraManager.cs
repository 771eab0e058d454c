/*
 * Drives an orbiting camera rig: FixedUpdate moves the Rigidbody on cameraController around
 * cameraTarget, either on an automatic orbit built from cameraAutoRotateSetting or along a
 * drag-set direction at lookDistance, and LateUpdate eases the main camera toward the controller.
 * The input handlers subscribed in Start (drag, scroll, pinch, two-finger move) switch
 * auto-rotation off and reset an idle timer. After waitAutoRotateTime seconds without input,
 * Update resumes orbiting from the current pose through SetCameraToCurrentState. ChangeView and
 * ResetCameraToBegin tween the controller with DOTween, and cameraLerping blocks FixedUpdate and
 * new tweens until the rotation tween completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public struct CameraAutoRotateSetting
{
    /// <summary>
    /// targetPosition is the orbit centre, angle is the yaw in degrees about world up measured from
    /// +Z, upAngle is the elevation in degrees, distance is the radius, and rotateSpeed is the
    /// number of degrees per second that FixedUpdate adds to angle.
    /// </summary>
    public Vector3 targetPosition;
    public float angle;
    public float rotateSpeed;
    public float distance;
    public float upAngle;
    public static CameraAutoRotateSetting Default
    {
        get
        {
            CameraAutoRotateSetting setting = new CameraAutoRotateSetting();
            setting.targetPosition = new Vector3(0, 0.3f, 0);
            setting.angle = 0;
            setting.rotateSpeed = 2;
            setting.distance = 4.5f;
            setting.upAngle = 20;
            return setting;
        }
    }
}


public class CameraManager : Manager
{
    public GameObject cameraController;
    public GameObject cameraTarget;
    /// <summary>
    /// Distance kept to the target when not auto-rotating; the Range only limits the inspector, and
    /// ControlCamera clamps it to 0.1–5 at runtime.
    /// </summary>
    [Range(0.5f, 5)] public float lookDistance = 3;
    public float dragSpeed = 0.5f;
    public bool autoRotate = true;
    public CameraAutoRotateSetting cameraAutoRotateSetting = CameraAutoRotateSetting.Default;
    public float waitAutoRotateTime = 2;
    public Transform viewPointRoot;
    private InteractionManager interactions;
    private UiManager uiManager;
    private GameObject mainCameraObj;
    /// <summary>
    /// Unit vector from camera to target in orbit mode, or the controller's facing in view mode;
    /// FixedUpdate places the camera at target minus this times lookDistance.
    /// </summary>
    private Vector3 cameraDirection;
    private Rigidbody cameraRigidbody;
    /// <summary>
    /// Idle seconds since the last input; every input handler resets it to zero.
    /// </summary>
    private float _waitAutoRotateTime = 0;
    private bool cameraLerping = false; // 是否正在定点缓动
    public bool isCameraViewMode = false; // 是否处于视点模式
    private void Awake()
    {
        // Replaces any inspector value with the defaults before the first orbit step.
        cameraAutoRotateSetting = CameraAutoRotateSetting.Default;
        // Fetched in Awake because Start and FixedUpdate read its position.
        cameraRigidbody = cameraController.GetComponent<Rigidbody>();
    }
    void Start()
    {
        mainCameraObj = GameObject.FindGameObjectWithTag("MainCamera");
        interactions = Main.GetManager<InteractionManager>();
        uiManager = Main.GetManager<UiManager>();
        // Facing the target and recording direction and distance here lets the first non-orbit
        // FixedUpdate hold the current pose instead of jumping.
        cameraController.transform.LookAt(cameraTarget.transform.position, Vector3.up);
        cameraDirection = (cameraTarget.transform.position - cameraController.transform.position).normalized;
        lookDistance = Vector3.Distance(cameraRigidbody.position, cameraTarget.transform.position);
        interactions.OnDragEvent += ControlCamera;
        interactions.OnScrollEvent += ScrollChange;
        interactions.OnTouchScaleEvent += ChangeDistance;
        interactions.OnDoubleTouchMoveEvent += ChangeTarget;
        uiManager.startAction += ResetCameraToBegin;
        uiManager.selectViewAction += ChangeView;
    }

    private void Update()
    {
        if (autoRotate == false && isCameraViewMode == false)
        {
            _waitAutoRotateTime += Time.deltaTime;
            if (_waitAutoRotateTime > waitAutoRotateTime)
            {
                SetCameraToCurrentState();
            }
        }
    }

    private void LateUpdate()
    {
        // A fixed 0.3 factor per frame closes 30% of the remaining gap each frame, so a 1 unit gap
        // becomes 0.7, then 0.49; the smoothing therefore depends on frame rate.
        mainCameraObj.transform.position = Vector3.Lerp(mainCameraObj.transform.position, cameraController.transform.position, 0.3f);
        mainCameraObj.transform.rotation = Quaternion.Lerp(mainCameraObj.transform.rotation, cameraController.transform.rotation, 0.3f);
    }

    private void OnDrawGizmos()
    {
        if (cameraController != null && cameraTarget != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(cameraTarget.transform.position, 0.2f);
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(cameraController.transform.position, 0.2f);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(cameraTarget.transform.position, cameraController.transform.position);
        }
    }

    /// <summary>
    /// Handler for the UI view selection: it finds the viewPointRoot child whose name equals info
    /// and tweens to it over 1 s; if no child matches, view mode and kinematic still switch on but
    /// nothing moves.
    /// </summary>
    private void ChangeView(string info)
    {
        if (cameraLerping == false)
        {
            isCameraViewMode = true;
            cameraRigidbody.isKinematic = true;
            foreach (Transform item in viewPointRoot)
            {
                if (item.name == info)
                {
                    cameraLerping = true;
                    cameraController.transform.DOMove(item.position, 1);
                    // Only the rotation tween clears cameraLerping; both tweens last 1 s, so the
                    // two finish together.
                    cameraController.transform.DORotateQuaternion(item.rotation, 1).OnComplete(() =>
                    {
                        cameraLerping = false;
                    });
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Overload for other managers: OnUpdate fires on each step of the position tween and
    /// OnComplete after arrival, and neither fires if a tween is already running or no viewpoint
    /// matches info.
    /// </summary>
    public void ChangeView(string info, UnityAction OnComplete = default, UnityAction OnUpdate = default)
    {
        if (cameraLerping == false)
        {
            isCameraViewMode = true;
            cameraRigidbody.isKinematic = true;
            foreach (Transform item in viewPointRoot)
            {
                if (item.name == info)
                {
                    cameraLerping = true;
                    cameraController.transform.DOMove(item.position, 1).OnUpdate(() =>
                    {
                        OnUpdate?.Invoke();
                    });
                    cameraController.transform.DORotateQuaternion(item.rotation, 1).OnComplete(() =>
                    {
                        // Syncing cameraDirection to the new facing and re-looking with world up
                        // removes any roll, so view-mode drags start from this orientation.
                        cameraDirection = cameraController.transform.forward;
                        cameraController.transform.LookAt(cameraController.transform.position + cameraDirection, Vector3.up);
                        cameraLerping = false;
                        OnComplete?.Invoke();
                    });
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Converts the controller's current pose around the target into orbit parameters, so that
    /// auto-rotation continues from where the camera already is instead of snapping.
    /// </summary>
    public void SetCameraToCurrentState(bool AutoRotate = true, bool isChangeTarget = true)
    {
        autoRotate = AutoRotate;
        if (autoRotate == false)
        {
            _waitAutoRotateTime = 0;
        }
        isCameraViewMode = false;
        cameraRigidbody.isKinematic = false;
        cameraAutoRotateSetting.distance = Vector3.Distance(cameraRigidbody.position, cameraTarget.transform.position);
        Vector3 vParam = (cameraRigidbody.position - cameraTarget.transform.position).normalized;
        Vector3 vReference = new Vector3(vParam.x, 0, vParam.z).normalized;
        // Signed yaw from +Z: for a camera on the +X side, vReference is (1,0,0), the cross
        // product's y is -1, and the result is +90, which FixedUpdate's AngleAxis(90, up) maps
        // back to +X.
        cameraAutoRotateSetting.angle = -Mathf.Sign(Vector3.Cross(vReference, Vector3.forward).y) * Vector3.Angle(vReference, Vector3.forward);
        cameraAutoRotateSetting.upAngle = Vector3.Angle(vParam, vReference);
        // true adopts the target's current position as the orbit centre; false snaps the target
        // back to the stored centre.
        if (isChangeTarget)
        {
            cameraAutoRotateSetting.targetPosition = cameraTarget.transform.position;
        }
        else
        {
            cameraTarget.transform.position = cameraAutoRotateSetting.targetPosition;
        }

        lookDistance = Vector3.Distance(cameraTarget.transform.position, cameraController.transform.position);
    }

    /// <summary>
    /// Tweens the target and controller back to the default orbit pose over 1 s and leaves
    /// auto-rotation off, so orbiting restarts only after the idle timer runs out.
    /// </summary>
    public void ResetCameraToBegin()
    {
        if (cameraLerping == false)
        {
            isCameraViewMode = false;
            cameraRigidbody.isKinematic = false;
            cameraLerping = true;
            autoRotate = false;
            _waitAutoRotateTime = 0;
            cameraAutoRotateSetting = CameraAutoRotateSetting.Default;
            Vector3 vParam = Vector3.forward;
            vParam = Quaternion.AngleAxis(cameraAutoRotateSetting.upAngle, -Vector3.right) * vParam;
            vParam = Quaternion.AngleAxis(cameraAutoRotateSetting.angle, Vector3.up) * vParam;
            // With the defaults, vParam is (0, sin20°, cos20°), so pos ≈ (0, 0.3+1.54, 4.23): 4.5
            // units from the centre, 20° above it, on the +Z side.
            Vector3 pos = cameraAutoRotateSetting.targetPosition + vParam * cameraAutoRotateSetting.distance;
            var dir = -vParam;
            Quaternion newQ = Quaternion.LookRotation(dir, Vector3.up);
            cameraTarget.transform.DOMove(cameraAutoRotateSetting.targetPosition, 1);
            cameraController.transform.DOMove(pos, 1);
            cameraController.transform.DORotateQuaternion(newQ, 1).OnComplete(() =>
            {
                cameraLerping = false;
            });
            // Set immediately even though the tween is still running; FixedUpdate skips while
            // cameraLerping is true, so this value takes effect only afterwards.
            cameraDirection = -vParam;
        }
    }

    /// <summary>
    /// A two-finger vertical move shifts the target height by 0.01 per unit, clamped to 0–1.6; a
    /// delta.y of 50 raises it by 0.5.
    /// </summary>
    private void ChangeTarget(Vector2 delta)
    {
        float value = cameraTarget.transform.position.y;
        value += delta.y * 0.01f;
        value = Mathf.Clamp(value, 0, 1.6f);
        cameraTarget.transform.position = new Vector3(cameraTarget.transform.position.x, value, cameraTarget.transform.position.z);
        if (autoRotate)
        {
            autoRotate = false;
        }
        _waitAutoRotateTime = 0;
    }

    private void ChangeDistance(float distanceDelta)
    {
        // A positive delta moves the camera closer by 0.1 per unit with no clamp here; a step of
        // more than 5 units changes lookDistance by more than 0.5, and FixedUpdate then resets it
        // to the actual distance.
        lookDistance -= distanceDelta * 0.1f;
        if (autoRotate)
        {
            autoRotate = false;
        }
        _waitAutoRotateTime = 0;
    }

    private void ScrollChange(PointerEventData e)
    {
        ChangeDistance(e.scrollDelta.y);
    }
    private void ControlCamera(PointerEventData e)
    {
        // Multi-touch is left to the pinch and two-finger handlers.
        if (Input.touchCount >= 2)
        {
            return;
        }
        if (isCameraViewMode == false)
        {
            if (autoRotate)
            {
                autoRotate = false;
                // The first drag after orbiting adopts the orbit radius, so the camera does not
                // jump in or out.
                lookDistance = cameraAutoRotateSetting.distance;
            }
            _waitAutoRotateTime = 0;
            lookDistance = Mathf.Clamp(lookDistance, 0.1f, 5);
            if (cameraController != null && cameraTarget != null)
            {
                // Recomputed from the actual positions on each event so it follows the
                // physics-driven movement.
                cameraDirection = (cameraTarget.transform.position - cameraController.transform.position).normalized;
                if (e.dragging && e.button == PointerEventData.InputButton.Left)
                {
                    // Horizontal drag yaws around world up, and vertical drag pitches around the
                    // horizontal axis perpendicular to the view; with dragSpeed 0.5, a delta.x of
                    // 10 yaws by 5°.
                    cameraDirection = Quaternion.AngleAxis(e.delta.x * dragSpeed, Vector3.up) * cameraDirection;
                    Vector3 axis = Vector3.Cross(cameraDirection, Vector3.up);
                    cameraDirection = Quaternion.AngleAxis(e.delta.y * dragSpeed, axis) * cameraDirection;
                }
                else if (e.button == PointerEventData.InputButton.Middle)
                {
                    float value = cameraTarget.transform.position.y;
                    value += e.delta.y * 0.01f;
                    value = Mathf.Clamp(value, 0, 1.6f);
                    cameraTarget.transform.position = new Vector3(cameraTarget.transform.position.x, value, cameraTarget.transform.position.z);
                }
            }
        }
        else
        {
            // In view mode a drag turns the controller in place at half speed, and only once any
            // tween has finished.
            if (e.dragging && e.button == PointerEventData.InputButton.Left && cameraLerping == false)
            {
                var dir = cameraController.transform.forward;
                cameraDirection = Quaternion.AngleAxis(e.delta.x * dragSpeed * 0.5f, Vector3.up) * dir;
                Vector3 axis = Vector3.Cross(cameraDirection, Vector3.up);
                cameraDirection = Quaternion.AngleAxis(e.delta.y * dragSpeed * 0.5f, axis) * cameraDirection;
                cameraController.transform.LookAt(cameraController.transform.position + cameraDirection, Vector3.up);
            }
        }
    }

    private void FixedUpdate()
    {
        // Tweens and view mode own the transform, so physics placement is skipped.
        if (cameraLerping || isCameraViewMode) return;
        if (autoRotate)
        {
            Vector3 vParam = Vector3.forward;
            // With the default rotateSpeed of 2, the camera orbits at 2° per second.
            cameraAutoRotateSetting.angle += cameraAutoRotateSetting.rotateSpeed * Time.fixedDeltaTime;
            vParam = Quaternion.AngleAxis(cameraAutoRotateSetting.upAngle, -Vector3.right) * vParam;
            vParam = Quaternion.AngleAxis(cameraAutoRotateSetting.angle, Vector3.up) * vParam;
            Vector3 pos = cameraAutoRotateSetting.targetPosition + vParam * cameraAutoRotateSetting.distance;
            var dir = -vParam;
            Quaternion newQ = Quaternion.LookRotation(dir, Vector3.up);
            cameraRigidbody.Move(pos, newQ);
        }
        else
        {
            if (cameraController != null && cameraTarget != null)
            {
                var dist = Vector3.Distance(cameraRigidbody.position, cameraTarget.transform.position);
                // If the real distance drifts more than 0.5 from lookDistance, the real distance
                // is adopted instead of pulling the camera back.
                if (Mathf.Abs(dist - lookDistance) > 0.5f)
                {
                    lookDistance = dist;
                }
                Vector3 newTargetPos = cameraTarget.transform.position - cameraDirection * lookDistance;
                // Keeps the camera goal at least 0.1 above y = 0.
                if (newTargetPos.y <= 0.1f)
                {
                    newTargetPos.y = 0.1f;
                }
                // Each physics step covers 30% of the way to the goal, which smooths drags and
                // distance changes.
                newTargetPos = Vector3.Lerp(cameraController.transform.position, newTargetPos, 0.3f);
                Quaternion newQ = Quaternion.LookRotation((cameraTarget.transform.position - newTargetPos).normalized, Vector3.up);
                cameraRigidbody.Move(newTargetPos, newQ);
            }
        }

    }
}
