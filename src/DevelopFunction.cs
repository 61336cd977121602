/*
 * Hides its GameObject at start in player builds, keeping it only inside the editor.
 */
using UnityEngine;

public class DevelopFunction : MonoBehaviour
{
    void Start()
    {
        if( !Application.isEditor )
            this.gameObject.SetActive( false );
    }
}
