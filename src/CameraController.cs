/*
 * Moves, rotates and zooms a camera rig from InputManager input, both every frame from continuous
 * axes and through pointer holds that are measured against a snapshot taken when each hold starts.
 * Start subscribes to the input events and sets the starting zoom; Update then applies movement,
 * rotation and zoom and finally eases the Cinemachine transposer's follow offset toward the target
 * distance. followOffset is the target distance, written by both zoom paths. isAutoRotating is
 * flipped by the toggle event and cleared by any manual rotation.
 */
using Cinemachine;
using Cinemachine.Utility;
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [Header("Move Settings")]
    [SerializeField] private float moveSpeed = 10f;
    [SerializeField] private float holdMoveSpeed = 10f;

    [Header("Rotation Settings")]
    [SerializeField] private float rotationSpeed = 10f;
    [SerializeField] private float holdRotationSpeed = 10f;
    /// <summary>
    /// Yaw in degrees per second applied while auto-rotation is on.
    /// </summary>
    [SerializeField] private float autoRotationSpeed = 10f;
    /// <summary>
    /// Bounds for the pitch (x Euler angle) applied in SetRotation; with the defaults the pitch
    /// stays below 90, so the flattened forward vector in TransformInputDir never shrinks to zero.
    /// </summary>
    [SerializeField] private float tiltAngleMin = 10f;
    [SerializeField] private float tiltAngleMax = 80f;

    [Header("Zoom Settings")]
    [SerializeField] private float zoomSpeed = 5f;
    [SerializeField] private float holdZoomSpeed = 5f;
    [SerializeField][Range(0f, 20f)] private float zoomDamping = 10f;
    /// <summary>
    /// Limits on the target distance from the follow target along followDir.
    /// </summary>
    [SerializeField] private float followOffsetMin = 10f;
    [SerializeField] private float followOffsetMax = 50f;

    private InputManager gameInput;
    [SerializeField] private CinemachineVirtualCamera cinemachineVirtualCamera;

    /// <summary>
    /// Unit direction of the transposer's offset, taken once in Start; zooming only changes the
    /// length along it.
    /// </summary>
    private Vector3 followDir;
    /// <summary>
    /// Target distance; the real transposer offset only approaches followDir * followOffset step by
    /// step in HandleZoomDamping.
    /// </summary>
    private float followOffset;

    // 포인터 홀드한 시점에서의 트랜스폼 정보 (홀드 시작할 때 초기화)
    private Vector3 startHoldTransformPosition;
    private Vector3 startHoldTransformRotation;
    private float startHoldFollowOffset;

    // 회전 스위치
    private bool isAutoRotating;

    private void Start()
    {
        // InputManager.Instance must already be set when Start runs, since every subscription
        // below goes through it.
        gameInput = InputManager.Instance;

        // Input Event

        // Camera Movmement By Input Pointer Hold
        gameInput.OnHoldMoveStarted += (object o, EventArgs e) =>
        {
            // The hold handlers build absolute results from these snapshots, so each must be
            // captured in its Started event before the matching Changed events arrive.
            startHoldTransformPosition = transform.position;
        };
        gameInput.OnHoldRotateStarted += (object o, EventArgs e) =>
        {
            startHoldTransformRotation = transform.eulerAngles;
        };
        gameInput.OnHoldZoomStarted += (object o, EventArgs e) =>
        {
            startHoldFollowOffset = followOffset;
        };
        gameInput.OnHoldMoveChanged += HandleHoldMovement;
        gameInput.OnHoldRotateChanged += HandleHoldRotation;
        gameInput.OnHoldZoomChanged += HandleHoldZoom;

        // Rotation
        gameInput.OnToggleAutoRotation += (object o, EventArgs e) =>
        {
            isAutoRotating = !isAutoRotating;
        };

        // Zoom
        followDir = cinemachineVirtualCamera.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset.normalized;
        followOffset = (followOffsetMin + followOffsetMax) / 2;
        // Applied at once so damping starts from the target distance instead of easing in from the
        // authored length.
        cinemachineVirtualCamera.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset = followDir * followOffset;
    }

    private void Update()
    {
        // For zoom the order matters: HandleZoom updates the target before HandleZoomDamping moves
        // toward it in the same frame.
        HandleMovement();
        HandleRotation();
        HandleZoom();
        HandleZoomDamping();
    }

    private void SetPosition(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    private void SetRotation(Vector3 newRotation)
    {
        var clampRotation = newRotation;
        // transform.eulerAngles reports angles in the 0–360 range, so the pitch is clamped on that
        // scale; yaw and roll pass through unchanged.
        clampRotation.x = Mathf.Clamp(clampRotation.x, tiltAngleMin, tiltAngleMax);
        transform.eulerAngles = clampRotation;
    }

    private void SetFollowOffset(float newFollowOffset)
    {
        // Every zoom path goes through here, so the target distance stays within
        // followOffsetMin..followOffsetMax.
        this.followOffset = Mathf.Clamp(newFollowOffset, followOffsetMin, followOffsetMax);
    }

    private void Move(Vector3 moveDelta)
    {
        SetPosition(transform.position + moveDelta);
    }

    private void Rotate(Vector3 rotateDelta)
    {
        SetRotation(transform.eulerAngles + rotateDelta);
    }

    private void Zoom(float zoomDelta)
    {
        SetFollowOffset(followOffset + zoomDelta);
    }

    private Vector3 TransformInputDir(Vector2 inputDir)
    {
        // Input x maps to the camera's right; input y maps to its forward vector flattened onto
        // the horizontal plane and renormalized, so forward motion stays level at any tilt.
        return transform.right * inputDir.x + transform.forward.ProjectOntoPlane(Vector3.up).normalized * inputDir.y;
    }

    // 키보드, 게임패드 입력
    private void HandleMovement()
    {
        Vector2 inputDir = gameInput.MovementInput;
        // Scaled by deltaTime so moveSpeed is in units per second whatever the frame rate.
        Vector3 moveDelta = TransformInputDir(inputDir) * moveSpeed * Time.deltaTime;

        Move(moveDelta);
    }

    // 키보드, 게임패드 입력
    private void HandleRotation()
    {
        Vector2 inputDir = gameInput.RotationInput;

        // 회전 입력이 있으면
        if (inputDir != Vector2.zero)
        {
            // 자동 회전 중단
            isAutoRotating = false;
        }

        // Vertical input pitches around x and horizontal input yaws around y, with the sign
        // flipped so positive x input gives a negative yaw.
        Vector3 rotateDir = new Vector3(inputDir.y, -inputDir.x, 0);
        Vector3 rotateDelta = rotationSpeed * rotateDir * Time.deltaTime;

        // 자동 회전 중일 때 주어진 속도로 Y축 회전
        if (isAutoRotating)
        {
            // Replaces the manual delta rather than adding to it, but any manual input has already
            // cleared isAutoRotating above, so this branch only runs when there is no rotation
            // input.
            rotateDelta = autoRotationSpeed * Vector3.up * Time.deltaTime;
        }

        Rotate(rotateDelta);
    }

    // 키보드, 게임패드 입력
    private void HandleZoom()
    {
        float inputDir = gameInput.ZoomInput;
        // Positive ZoomInput raises the target distance and moves the camera away from its target.
        float zoomDelta = zoomSpeed * inputDir * Time.deltaTime;

        Zoom(zoomDelta);
    }

    private void HandleZoomDamping()
    {
        // Vector3.Lerp clamps t to 0..1, so zoomDamping 20 gives t 0 and freezes the offset, while
        // 10 at 60 fps closes about 0.17 of the remaining gap each frame.
        cinemachineVirtualCamera.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset =
            Vector3.Lerp(
                cinemachineVirtualCamera.GetCinemachineComponent<CinemachineTransposer>().m_FollowOffset,
                followOffset * followDir,
                (20f - zoomDamping) * Time.deltaTime);
    }

    private void HandleHoldMovement(object sender, Vector2 inputDelta)
    {
        Vector3 moveDirection = TransformInputDir(inputDelta);
        // inputDelta is taken as an offset from the hold start position, not as a per-frame step,
        // and is scaled by holdMoveSpeed.
        Vector3 moveResult = startHoldTransformPosition + moveDirection * holdMoveSpeed;

        SetPosition(moveResult);
    }

    private void HandleHoldRotation(object sender, Vector2 inputDelta)
    {
        // 자동 회전 중단
        isAutoRotating = false;

        Vector3 rotateDir = new Vector3(inputDelta.y, -inputDelta.x, 0);
        // Same axis mapping as HandleRotation, applied to the rotation captured when the hold
        // began.
        Vector3 rotateResult = startHoldTransformRotation + rotateDir * holdRotationSpeed;

        SetRotation(rotateResult);
    }

    private void HandleHoldZoom(object sender, float inputDelta)
    {
        // Like the other hold handlers, adds the scaled delta to the snapshot rather than to the
        // current distance.
        float zoomResult = startHoldFollowOffset + inputDelta * holdZoomSpeed;

        SetFollowOffset(zoomResult);
    }
}
