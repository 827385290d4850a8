using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    [SerializeField]
    private Transform targetB;

    [SerializeField]
    private Vector3 locationOffset;

    [SerializeField]
    private float smoothSpeed = 0.125f;

    /// <summary>
    /// Set by the most recent Awake; there is no check for duplicates.
    /// </summary>
    public static CameraFollow Instance { get; private set; }

    public void SetTarget(Transform target) => this.target = target;

    public void SetTargetB(Transform target) => targetB = target;

    public void SetCameraOffset(Vector3 offset) => locationOffset = offset;

    void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
  
    }

    /// <summary>
    /// Runs in LateUpdate so the target has already moved this frame.
    /// </summary>
    void LateUpdate()
    {
        // Ensure that there is a target to follow
        if (!target)
             return;

        Vector3 desiredPosition = target.position + locationOffset;
        


        // Smoothly move the camera towards the desired position
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);

        
        // Update the camera
        transform.position = smoothedPosition;
    }
}
