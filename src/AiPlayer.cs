using UnityEngine;
using System.Collections;

/// <summary>
/// The computer batter. BowlingBallScript calls HitBallTime as each ball is pitched, and the swing
/// sets CheckHit that many seconds later.
/// </summary>
public class AiPlayer : MonoBehaviour
{
    public bool CheckHit;

    public void HitBallTime(float delay)
    {
        // A swing that met no ball does not carry into this pitch.
        CheckHit = false;
        StartCoroutine(Swing(delay));
    }

    private IEnumerator Swing(float delay)
    {
        yield return new WaitForSeconds(delay);
        CheckHit = true;
    }
}
