using UnityEngine;

/// <summary>
/// Records the player's swipe: where and when it starts, where it ends and how long it took. The
/// release sets CheckHit, which BallMove clears when it strikes.
/// </summary>
public class PlayerStrike : MonoBehaviour
{
    public bool CheckHit;
    public Vector3 StartPosi;
    public Vector3 EndPosi;
    public float DeltaTime;

    private float startTime;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartPosi = Input.mousePosition;
            startTime = Time.time;
        }

        if (Input.GetMouseButtonUp(0))
        {
            EndPosi = Input.mousePosition;
            DeltaTime = Time.time - startTime;
            CheckHit = true;
        }
    }
}
