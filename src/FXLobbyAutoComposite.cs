/*
 * Moves two particle effects from given start points toward a shared target and then plays a final
 * effect there, destroying itself afterward.
 */
using System.Collections;

using UnityEngine;

public class FXLobbyAutoComposite : MonoBehaviour
{
    public ParticleSystem FX_A;
    public ParticleSystem FX_B;
    public ParticleSystem FX_Final;
    const float fxMoveSpeed = 10f;

    public void Play(Vector2 a, Vector2 b, Vector2 final)
    {
        FX_A.gameObject.SetActive(false);
        FX_B.gameObject.SetActive(false);

        FX_A.transform.position = a;
        FX_B.transform.position = b;

        // The start positions are set while both effects are inactive, and the coroutine turns
        // them on a frame later.
        StartCoroutine(LaunchFinalFX(final));
    }

    private IEnumerator LaunchFinalFX(Vector2 final)
    {
        yield return null;
 
        FX_A.gameObject.SetActive(true);
        FX_B.gameObject.SetActive(true);

        // Play FX
        FX_A.Play();
        FX_B.Play();

        // Starts large so the loop runs at least once.
        float dist = 10000;

        while(dist > 0.5f)
        {
            // Each frame both effects close a deltaTime × 10 share of their gap, and the loop ends
            // once the two remaining distances add up to 0.5 or less.
            var aPos = Vector2.Lerp(FX_A.transform.position, final, Time.deltaTime * fxMoveSpeed);
            FX_A.transform.position = aPos;

            var bPos = Vector2.Lerp(FX_B.transform.position, final, Time.deltaTime * fxMoveSpeed);
            FX_B.transform.position = bPos;

            dist = (final - aPos).magnitude + (final - bPos).magnitude;

            yield return null;
        }

        FX_A.Stop();
        FX_B.Stop();

        FX_Final.Play();

        float emitTime = FX_Final.main.duration; 
        float lifeTime = FX_Final.main.startLifetime.constantMax;
        float totalLifeTime = emitTime + lifeTime + 0.1f;

        // Destruction waits for the final effect's duration plus lifetime plus 0.1, and Destroy
        // adds a further 0.5 second delay.
        Invoke("DestroySelf", totalLifeTime);
    }

    void DestroySelf()
    {
        Destroy(this.gameObject, 0.5f);
    }
}
