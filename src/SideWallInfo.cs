/*
 * Places a wall just beyond the camera's left or right edge. In play mode it does this once at
 * start and then removes the component; in the editor it does it every frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SideWallInfo : MonoBehaviour
{
    public bool isLeftSide;

    public void RefreshPosition()
    {
        Camera targetCamera = FindObjectOfType<Camera>();
        // Half the view width is orthographicSize times the aspect, and dividing the height by
        // rect.yMax widens it for shorter viewports. For example, 1080x1920 with yMax 1, size 5
        // and scale 1 gives 5*0.5625+0.5 = 3.3125.
        float screenRatio = (float)Screen.width / (Screen.height * targetCamera.rect.yMax);
        float orthographicSize = targetCamera.orthographicSize;
        float thisHalfScale = transform.localScale.x * 0.5f; 
        float sideSize = orthographicSize * screenRatio;
        sideSize += thisHalfScale;
        Vector3 targetPosition = transform.position;
        targetPosition.x = isLeftSide ? -sideSize : sideSize;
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
