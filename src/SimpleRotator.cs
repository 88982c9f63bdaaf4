/*
 * Rotates its object by rotationAngle degrees about Z every interval seconds while rotation is on.
 * StartRotation and StopRotation switch this on and off, and ResetRotation snaps back to identity.
 */
using UnityEngine;

public class SimpleRotator : MonoBehaviour
{
    [Header("Rotation Settings")]
    [SerializeField] private float rotationAngle = 90f;
    [SerializeField] private float interval = 1f;
    [SerializeField] private bool rotateOnStart = true;
    
    private float _timer;
    private Quaternion _targetRotation;
    private bool _isRotating;
    
    void Start()
    {
        if (rotateOnStart)
        {
            StartRotation();
        }
    }
    
    void Update()
    {
        if (!_isRotating)
            return;
            
        // This uses scaled time, so rotation pauses when timeScale is zero.
        _timer += Time.deltaTime;
        
        if (_timer >= interval)
        {
            // Setting the timer to zero drops any overshoot: with interval 1, a frame at 1.03 s
            // rotates, and the next turn comes one full second after that frame.
            _timer = 0f;
            RotateObject();
        }
    }
    
    private void RotateObject()
    {
        transform.Rotate(Vector3.forward, rotationAngle);
    }
    
    public void StartRotation()
    {
        _isRotating = true;
        _timer = 0f;
    }
    
    public void StopRotation()
    {
        // The timer is kept as it is; StartRotation clears it when rotation resumes.
        _isRotating = false;
    }
    
    public void ResetRotation()
    {
        transform.rotation = Quaternion.identity;
        // The running state is unchanged, so a rotating object keeps turning from identity.
        _timer = 0f;
    }
}
