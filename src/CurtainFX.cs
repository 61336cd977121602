/*
 * Fades a UI Image between TargetColor and full transparency in coroutines, turning its GameObject
 * on before a fade and off once the curtain is clear.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class CurtainFX : MonoBehaviour
{
    Image curtain;

    public Color TargetColor = new Color( 0f, 0f, 0f, 1f );
    private Color oriColor = new Color( 0f, 0f, 0f, 0f );

    const float speed = 11;

    void Awake()
    {
        curtain = GetComponent<Image>();
        // The curtain starts fully at TargetColor, so the first opening fade begins from covered.
        curtain.color = TargetColor;
    }

    public IEnumerator StageClosing()
    {
        gameObject.SetActive( true );

        // Each frame moves the color a deltaTime × 11 share of the remaining gap, so it only nears
        // the target; the loop stops at alpha 0.99 and then snaps to the target.
        while( curtain.color.a < 0.99f )
        {   
            curtain.color = Color.Lerp( curtain.color, TargetColor, Time.deltaTime * speed );

            yield return null;
        }

        curtain.color = TargetColor;
    }

    public IEnumerator StageOpening()
    {
        // Waits one frame before fading out, unlike BossStageOpening, which activates the object
        // and starts at once.
        yield return null;

        while( curtain.color.a > 0.005f )
        {   
            curtain.color = Color.Lerp( curtain.color, oriColor, Time.deltaTime * speed );

            yield return null;
        }

        curtain.color = oriColor;

        gameObject.SetActive( false );
    }

    public IEnumerator BossStageOpening()
    {
        gameObject.SetActive( true );

        while( curtain.color.a > 0.01f )
        {   
            curtain.color = Color.Lerp( curtain.color, oriColor, Time.deltaTime * speed );

            yield return null;
        }

        curtain.color = oriColor;

        gameObject.SetActive( false );
    }

    void OnDestroy()
    {
        
    }
}
