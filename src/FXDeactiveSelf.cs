/*
 * Reuses a particle effect by activating it to emit or play, then deactivating it after its run
 * and raising OnFinishFX.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class FXDeactiveSelf : MonoBehaviour
{
    ParticleSystem fx = null;

    float totalLifeTime = 0f;

    Broadcaster.MIC onFinishFXMIC = new Broadcaster.MIC();

    public Broadcaster OnFinishFX { get { return onFinishFXMIC.Broadcaster; } }

    void Awake()
    {
        fx = this.gameObject.GetComponent<ParticleSystem>();        
        // Starts hidden; Emit or Play turns it back on.
        this.gameObject.SetActive(false);
    }

    public float Emit(int count)
    {
        this.gameObject.SetActive(true);
        // Cancels any pending deactivation so a replay is not cut short by the previous schedule.
        CancelInvoke();

        fx.Emit(count);

        // Looping systems get no timer and return the previously computed lifetime, 0 if none.
        // Example: duration 1 and max start lifetime 2 return 3, and deactivation follows at 3.5.
        if(!fx.main.loop)
        {
            float emitTime = fx.main.duration; 
            float lifeTime = fx.main.startLifetime.constantMax;
            totalLifeTime = emitTime + lifeTime;
            Invoke("DeactiveSelf", totalLifeTime + 0.5f); 
        }

        return totalLifeTime;
    }

    public float Play()
    {
        this.gameObject.SetActive(true);
        CancelInvoke();

        fx.Play();

        if(!fx.main.loop)
        {
            float emitTime = fx.main.duration; 
            float lifeTime = fx.main.startLifetime.constantMax;
            totalLifeTime = emitTime + lifeTime;
            Invoke("DeactiveSelf", totalLifeTime + 0.5f); 
        }

        return totalLifeTime;
    }

    public void Stop()
    {
        CancelInvoke();

        fx.Stop();

        float emitTime = fx.main.duration; 
        float lifeTime = fx.main.startLifetime.constantMax;
        totalLifeTime = emitTime + lifeTime;

        // Unlike Play, Stop schedules deactivation even for looping systems.
        Invoke("DeactiveSelf", totalLifeTime + 0.5f); 
    }

    void DeactiveSelf()
    {
        onFinishFXMIC.Say();
        this.gameObject.SetActive(false);
    }
}
