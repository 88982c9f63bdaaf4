/*
 * Moves and zooms an orthographic camera in one of two modes. In follow mode, FixedUpdate eases
 * the camera toward a target plus offset. In free mode, WASD moves a goal point that Update eases
 * toward using unscaled time. Mouse-wheel zoom is eased in Update in both modes, and EventBus turn
 * events switch the background between black and white. targetPosition and targetZoom are the
 * shared goals that the per-frame methods and the public setters read and write.
 */
using UnityEngine;
public class CameraFollow : MonoBehaviour
{
    [SerializeField] private Vector3 offset = new Vector3(0f, 0f, -10f);
    
    [Header("Smoothing")]
    [SerializeField] private float smoothSpeed = 0.125f;
    
    [Header("Free Mode")]
    [SerializeField] private float moveSpeed = 5f;
    [SerializeField] private float zoomSpeed = 2f;
    [SerializeField] private float minZoom = 3f;
    [SerializeField] private float maxZoom = 15f;
    
    [Header("Target Settings")]
    private Transform target;
    private Camera cam;
    private bool isFreeMode = false;
    private Vector3 targetPosition;
    private float targetZoom;
    
    private void Awake()
    {
        cam = GetComponent<Camera>();
        // Both goals start at the current size and position, so nothing moves until input or a
        // setter changes them.
        targetZoom = cam.orthographicSize;
        targetPosition = transform.position;

        SubscribeDependencies();
        // The camera starts with the main-character background, which is white.
        OnStartMainCharTurn();
    }
    
    private void Update()
    {
        HandleZoom();
        
        if (isFreeMode)
        {
            HandleFreeMovement();
            // Lerp позиции в свободном режиме тоже
            float smoothFactor = 1 - Mathf.Pow(1 - smoothSpeed, Time.unscaledDeltaTime * 60);
            // Unscaled time keeps free panning and its easing running even when Time.timeScale is
            // zero.
            transform.position = Vector3.Lerp(transform.position, targetPosition, smoothFactor);
        }
    }
    
    private void FixedUpdate()
    {
        // In follow mode with no target assigned, the camera stays where it is.
        if (!isFreeMode && target != null)
        {
            Vector3 desiredPosition = target.position + offset;
            
            // Используем линейную интерполяцию для более гладкого следования
            // Плавность не зависит так сильно от дельта-тайма
            float smoothFactor = 1 - Mathf.Pow(1 - smoothSpeed, Time.deltaTime * 60);
            // The factor 1 - (1 - smoothSpeed)^(dt*60) equals smoothSpeed per 60 Hz step. With
            // 0.125, dt = 1/60 gives 0.125, and dt = 1/30 gives 1 - 0.875^2 ≈ 0.234, which is the
            // same as two 0.125 steps.
            transform.position = Vector3.Lerp(transform.position, desiredPosition, smoothFactor);
        }
    }

    private void SubscribeDependencies()
    {
        // Stage end reuses the enemy-turn handler (black), and stage start reuses the
        // main-character handler (white).
        EventBus.OnStartEnemyTurn += OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn += OnStartMainCharTurn;
        EventBus.OnGameStageEnded += OnStartEnemyTurn;
        EventBus.OnGameStageStarted += OnStartMainCharTurn;
    }
    
    private void UnsubscribeDependencies()
    {
        EventBus.OnStartEnemyTurn -= OnStartEnemyTurn;
        EventBus.OnStartMainCharTurn -= OnStartMainCharTurn;
        EventBus.OnGameStageEnded -= OnStartEnemyTurn;
        EventBus.OnGameStageStarted -= OnStartMainCharTurn;
    }

    private void OnStartEnemyTurn()
    {
        cam.backgroundColor = Color.black;
    }

    private void OnStartMainCharTurn()
    {
        cam.backgroundColor = Color.white;
    }

    /// <summary>
    /// Passing null keeps the previous target, so the call can simply resume following it.
    /// </summary>
    public void SetFollowMode(Transform newTarget = null)
    {
        isFreeMode = false;
        if (newTarget != null)
        {
            target = newTarget;
        }
        
        if (target != null)
        {
            targetPosition = target.position + offset;
        }
    }
    
    public void SetFreeMode()
    {
        isFreeMode = true;
        // The goal starts at the current position, so entering free mode causes no jump.
        targetPosition = transform.position;
    }

    public void SetPosition(Vector3 position)
    {
        targetPosition = position;
        // In follow mode the camera is placed at once; in free mode only the goal changes and the
        // camera glides there in Update.
        if (!isFreeMode)
        {
            transform.position = position;
        }
    }
    
    public void SetZoom(float zoom)
    {
        // Unlike wheel zoom, this applies the size immediately after clamping; with default
        // limits, 20 becomes 15 and 1 becomes 3.
        targetZoom = Mathf.Clamp(zoom, minZoom, maxZoom);
        cam.orthographicSize = targetZoom;
    }
    
    private void HandleFreeMovement()
    {
        Vector3 movement = Vector3.zero;
        // Each held key adds the full amount on its axis, so diagonals move on both axes and
        // opposite keys cancel out.
        float moveAmount = moveSpeed * Time.unscaledDeltaTime;
        
        if (Input.GetKey(KeyCode.W)) movement.y += moveAmount;
        if (Input.GetKey(KeyCode.S)) movement.y -= moveAmount;
        if (Input.GetKey(KeyCode.A)) movement.x -= moveAmount;
        if (Input.GetKey(KeyCode.D)) movement.x += moveAmount;
        
        targetPosition += movement;
    }
    
    private void HandleZoom()
    {
        float scroll = Input.mouseScrollDelta.y;
        
        // Tiny wheel deltas are ignored. Scrolling up shrinks the orthographic size: a delta of 1
        // with zoomSpeed 2 takes the goal from 10 to 8.
        if (Mathf.Abs(scroll) > 0.01f)
        {
            targetZoom -= scroll * zoomSpeed;
            targetZoom = Mathf.Clamp(targetZoom, minZoom, maxZoom);
        }

        if (Mathf.Abs(cam.orthographicSize - targetZoom) > 0.01f)
        {
            // Zoom eases with twice smoothSpeed, so it settles faster than position, and the 0.01
            // check above stops easing once the size is close.
            float smoothFactor = 1 - Mathf.Pow(1 - smoothSpeed * 2, Time.unscaledDeltaTime * 60);
            cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, targetZoom, smoothFactor);
        }
    }

    private void OnDestroy()
    {
        // The handlers hang on static EventBus events, so they must be removed or the bus keeps
        // calling into this destroyed component.
        UnsubscribeDependencies();
    }
}
