/*
 * Hands out pop-up message elements from an object pool seeded with the template in Start, and
 * tracks how many are out. ShowPopMsg takes one and sets its text; PushPopMsg hides it and returns
 * it. Callers must push every shown element back to keep the count right.
 */
using UnityEngine;

public class UIPopMsg:MonoBehaviour
{
    public UIPopupMsgElement RefPopMsgObj;
    ObjectPool<UIPopupMsgElement> msgPool;

    short activeCount = 0;
    public bool isBusy
    {
        get
        {
            if (activeCount > 30)return true;
            return false;
        }
    }

    public short ActiveCount{
        get{
            return activeCount;
        }
    }

    void Start()
    {
        msgPool = new ObjectPool<UIPopupMsgElement>(30, 2, () =>
        {
            var instance = GameObject.Instantiate(RefPopMsgObj.gameObject); 
            instance.transform.SetParent(transform);
            instance.transform.localScale = Vector3.one;
            instance.transform.localPosition = RefPopMsgObj.transform.localPosition;
            var script = instance.GetComponent<UIPopupMsgElement>();
            instance.SetActive(false);
            return script;
        });

        msgPool.Push(RefPopMsgObj);
        RefPopMsgObj.gameObject.SetActive(false);

        activeCount = 0;
    }

    public UIPopupMsgElement ShowPopMsg(string spText)
    {
        UIPopupMsgElement target = msgPool.Pop();
        target.Text = spText;
        ++activeCount;
        // Past 20 active messages shadows are turned off; e.g. the 21st concurrent message shows
        // without one.
        if (activeCount>20)
        {
            target.Shadow.enabled = false;
        }
        else
        {
            target.Shadow.enabled = true;
        }
        return target;
    }

    public void PushPopMsg(UIPopupMsgElement target)
    {
        target.gameObject.SetActive(false);
        msgPool.Push(target);
        --activeCount;
    }
}
