/*
 * Plays a zombie trait effect whose lifetime is either its particle duration or an affect
 * coroutine, keeping the object in the shared wait queue until it finishes.
 */
using System;
using System.Collections;

using UnityEngine;

public class ZombieTraitAffect : MonoBehaviour
{
    private ParticleSystem fx = null;
    
    public IEnumerator Affect { get; set; }
    private Action onDisable = null;
    private bool isComplete = false;

    public void Play()
    {
        playCommon();

        // Without an affect, Affect stays null, so OnDisable never calls the callback for this
        // path.
        Invoke("DestroySelf", fx.main.duration);
    }

    public void Play(IEnumerator affectEvent, Action _onDisable)
    {
        onDisable = _onDisable;
        playCommon();
        // Activating self does not help if a parent is inactive; in that case the coroutine cannot
        // start, so the effect ends at once.
        if( this.gameObject.activeInHierarchy )
        {
            Affect = affectEvent;
            StartCoroutine(affectCoroutine());
        }
        else
        {
			DestroySelf();
        }
    }

    private void playCommon()
    {
        CommonResources.AddWaitQueue(this.gameObject);

        this.gameObject.SetActive(true);

        fx = this.gameObject.GetComponent<ParticleSystem>();
        
        fx.Play();

        isComplete = false;
    }

    private IEnumerator affectCoroutine()
    {
        // After the affect enumerator finishes, the particles stop and the object is removed.
        yield return Affect;

        fx.Stop();

        DestroySelf();
    }

    public void DestroySelf()
    {
        // Marking complete first stops OnDisable from calling the callback when destruction
        // disables the object.
        isComplete = true;
        CommonResources.DelWaitQueue(this.gameObject);
        Destroy(this.gameObject, 1f);
    }

    void OnDisable()
    {
        if( Affect != null )
        {
            StopAllCoroutines();

            // 아직 몬스터들과 process중에 있는 경우 좀비 트레잇 점액 강제 제거 처리
            if( isComplete == false )
            {
                onDisable();
            }
        }
        
        CommonResources.DelWaitQueue(this.gameObject);
    }
}
