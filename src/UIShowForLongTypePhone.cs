using UnityEngine;

public class UIShowForLongTypePhone : MonoBehaviour
{
    void Start()
    {
        if (PhoneInfo.ScreenType == eScreenType.Wide18_9)
        {
            // 화면비 18:9 기기는 UI 확장 배너를 보여줄 수 없으므로, 고정UI는 내린다.
            gameObject.SetActive(true);
            // Shifts the parent, not this object, so the whole fixed UI group drops 0.525 local
            // units. This runs once, at Start.
            var localP = transform.parent.localPosition;
            localP.y -= 0.525f;
            transform.parent.localPosition = localP;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
