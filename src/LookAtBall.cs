using UnityEngine;

/// <summary>
/// The follow camera. It keeps the struck ball in view from its offset to the ball, the nearer one
/// when zoomed, and turns to it each LateUpdate.
/// </summary>
public class LookAtBall : MonoBehaviour
{
    public Vector3 ZoomOffset;
    public Vector3 WideOffset;

    private GameObject target;
    private bool isZoom;

    public void SetTarget(bool isZoom, GameObject ball)
    {
        this.isZoom = isZoom;
        target = ball;
    }

    void LateUpdate()
    {
        transform.position = target.transform.position + (isZoom ? ZoomOffset : WideOffset);
        transform.LookAt(target.transform);
    }
}
