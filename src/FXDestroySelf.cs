/*
 * Plays a particle effect once, destroys it after its scaled lifetime and raises OnFinishFX
 * exactly once.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class FXDestroySelf : MonoBehaviour
{
    private bool isCallSay = false;
    Broadcaster.MIC onFinishFXMIC = new Broadcaster.MIC();

    public Broadcaster OnFinishFX { get { return onFinishFXMIC.Broadcaster; } }

    public float Play()
    {
        this.gameObject.SetActive(true);

        ParticleSystem fx = this.gameObject.GetComponent<ParticleSystem>();

        fx.Play();

        float emitTime = fx.main.duration; 
        float lifeTime = fx.main.startLifetime.constantMax;

        float simul = 1f/ fx.main.simulationSpeed;

        float addTime = 0.1f;
        // Example: duration 1, lifetime 1 and simulation speed 2 give 2 × 0.5 + 0.1 = 1.1 seconds.
        float destroyTime = (emitTime + lifeTime) * simul + addTime; 
        Invoke("DestroySelf", destroyTime);

        return destroyTime;
    }

    void DestroySelf()
    {
        if(!isCallSay)
        {
            onFinishFXMIC.Say();
            isCallSay = true;
        }
        Destroy(this.gameObject, 0.1f);
    }

    void OnDestroy()
    {
        // If destroyed before DestroySelf ran, this still raises the finish event once.
        if(!isCallSay)
            onFinishFXMIC.Say();
    }
}
