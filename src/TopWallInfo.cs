/*
 * Puts a wall centred at x 0 just under the camera's top edge, lowered by a banner share when
 * playing. In play mode it runs once at start and then removes itself; in the editor it runs every
 * frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TopWallInfo : MonoBehaviour
{
    float useBannerWallPosY = 1f;
    public void RefreshPosition()
    {
        Camera targetCamera = FindObjectOfType<Camera>();
        float cameraY = targetCamera.transform.position.y;
        float orthographicSize = targetCamera.orthographicSize;
        float thisHalfScale = transform.localScale.y * 0.5f;
        float topSize = orthographicSize + cameraY; // 본래 0인 위치에 서있는 카메라 고려
        Vector3 targetPosition = Vector3.zero;
        if (!Application.isPlaying)
        {
            targetPosition.y = topSize * useBannerWallPosY;
        }
        else
        {
            float bannerSpace = App.Instance.UserProperty.AllowADBanner ? CommonResources.BannerSpace : 0f;
            // Banner space is a fraction of the top height, and lowering by half the wall's height
            // puts its upper face on that line. For example, size 5, camera y 0, banner 0.1 and
            // scale 1 give 5*0.9-0.5 = 4.0.
            targetPosition.y = topSize * (1f - bannerSpace);
        }
        targetPosition.y -= thisHalfScale;
        targetPosition.x = 0;
        transform.position = targetPosition;
    }
    void Start()
    {
        if (Application.isPlaying)
        {
            RefreshPosition();
            Destroy(this); // 스크립트가 필요하지 않는 벽은 삭제합니다.
        }
    }
    void Update()
    {
        if (!Application.isPlaying)
        {
            // 에디터 상에서 위치를 신경쓰지 않아도 되게끔, 미리 만들어두었습니다 ㅎㅎ.
            RefreshPosition();
        }
    }
}
