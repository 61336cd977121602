/*
 * Shows a pawn's remaining attacks as icons: one five-count icon per full five and up to four
 * one-count icons for the rest, laid out in rows between x = -0.4 and 0.4. SetAttackCount must run
 * first; it builds the icon pools and subscribes to the pawn, so death runs Reset and hides the
 * display and wakeup shows it again. Attacked spends one icon per call, one-count icons first, and
 * once none are lit it breaks the last five-count icon into four one-count icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAttackCount : MonoBehaviour
{
    public GameObject OneCountRef;
    public GameObject FiveCountRef;
    public FXDeactiveSelf SpendOneFX;

    private List<GameObject> OneCountList = new List<GameObject>();
    private List<GameObject> FiveCountList = new List<GameObject>();

    /// <summary>
    /// Horizontal steps in local units: oneSpace between one-count icons, oneSpaceWithFive from a
    /// five-count icon to the first one-count icon, and fiveSpace between five-count icons and
    /// between rows when any five-count icon exists.
    /// </summary>
    private const float oneSpace = 0.2499f;
    private const float oneSpaceWithFive = 0.3499f;
    private const float fiveSpace = 0.399f;
    private const float lineLength = 0.8f;

    private int totalCount;

    private int turnOnOneCount;
    private int turnOnFiveCount;

    public float LineLength { get { return lineLength; } }

    public void SetAttackCount(int _totalCount, Pawn pawn)
    {
        totalCount = _totalCount;

        int loopCount = totalCount;

        int ingitedOneCounter = 4;     // 기본적으로 1개는 항상 존재

        // The reference icon becomes pool slot 0, so the pool holds exactly four one-count icons,
        // enough for any remainder below five.
        OneCountList.Add(OneCountRef);
        for (int i = 1; i < ingitedOneCounter; i++)
        {
            // 생성
            GameObject cloned = Instantiate(OneCountRef);
            cloned.transform.parent = this.transform;
            cloned.transform.localPosition = Vector3.zero;
            cloned.transform.localScale = OneCountRef.transform.localScale;
            OneCountList.Add(cloned);
            cloned.SetActive(false);
        }

        OneCountRef.SetActive(false);

        // 5개짜리 갯수 표시
        float lastPosition = -0.400f;
        if (loopCount >= 5)
        {
            FiveCountList.Add(FiveCountRef);
            FiveCountRef.transform.localPosition = new Vector3(lastPosition, 0, 0);

            // Example: a total of 12 leaves the reference at -0.4, clones one at -0.001 and ends
            // with loopCount 2; those two one-count icons stay hidden until Reset lays them out.
            loopCount -= 5;

            int counter = 1;
            while (loopCount >= 5)
            {
                GameObject cloned = Instantiate(FiveCountRef);
                cloned.transform.parent = this.transform;
                lastPosition += fiveSpace;
                cloned.transform.localPosition = new Vector3(lastPosition, 0, 0);
                cloned.transform.localScale = FiveCountRef.transform.localScale;
                FiveCountList.Add(cloned);
                loopCount -= 5;

                counter++;
            }

            turnOnFiveCount = counter;
        }
        else
        {
            FiveCountRef.SetActive(false);
        }

        pawn.OnChangeState.Subscribe((state) =>
        {
            if (state == ePawnState.Dead)
            {
                Reset();

                gameObject.SetActive(false);
            }
            else if (state == ePawnState.Wakeup)
            {
                gameObject.SetActive(true);
            }
        });
    }

    public void Attacked()
    {
        if (turnOnOneCount > 0)
        {
            // 하나짜리 꺼줌
            int index = turnOnOneCount - 1;
            OneCountList[index].SetActive(false);
            turnOnOneCount--;

            if (gameObject.activeSelf)
            {
                SpendOneFX.transform.position = OneCountList[index].transform.position;
                SpendOneFX.Emit(5);
            }
        }
        else if (turnOnFiveCount > 0)
        {
            // 1. 5개짜리 꺼짐.
            int index = turnOnFiveCount - 1;
            FiveCountList[index].SetActive(false);
            turnOnFiveCount--;

            if (gameObject.activeSelf)
            {
                SpendOneFX.transform.position = FiveCountList[index].transform.position;
                SpendOneFX.Emit(5);
            }

            // 2. 1개짜리 세팅
            bool exist = (turnOnFiveCount > 0);
            // Breaking a five-count icon lights four one-count icons (the default count), placed
            // after the five-count icon still to its left, or from -0.4 when none is left.
            float lastPosition = exist ? FiveCountList[(index - 1)].transform.localPosition.x : -0.400f;
            standInOneCount(lastPosition, exist);
        }
    }

    public void Reset()
    {
        int loopCount = totalCount;

        // 5개짜리부터
        bool existFive = false;
        float lastPosition = -0.400f;
        turnOnFiveCount = 0;
        for (int i = 0; i < FiveCountList.Count; i++)
        {
            FiveCountList[i].SetActive(true);
            lastPosition = FiveCountList[i].transform.localPosition.x;
            // Each five-count icon accounts for 5, so loopCount ends as the remainder, e.g. 12 - 2
            // * 5 = 2.
            loopCount -= 5;

            existFive = true;
            turnOnFiveCount++;
        }

        // 나머지짜리
        for (int i = 0; i < 4; i++)
        {
            OneCountList[i].SetActive(false);
        }
        turnOnOneCount = 0;
        standInOneCount(lastPosition, existFive, loopCount);
    }

    private void standInOneCount(float lastPosition, bool existFive, int oneCount = 4)
    {
        int curLine = 0;
        for (int i = 0; i < oneCount; i++)
        {
            OneCountList[i].SetActive(true);

            // The first icon sits oneSpaceWithFive after a five-count icon, or exactly at the
            // start when there is none, and each later one adds oneSpace. With no five-count icon,
            // four icons land at -0.4, -0.1501, 0.0998 and 0.3497 and fit in one row; after a
            // five-count icon at -0.4, the third would reach 0.4497 and wraps.
            lastPosition += existFive && i == 0 ? oneSpaceWithFive : (i == 0 ? 0 : oneSpace);
            if (lastPosition > 0.40f)
            {
                // Passing 0.40 starts the next row at the left edge, lower by fiveSpace or
                // oneSpace.
                lastPosition = -0.40f;
                curLine++;
            }

            float lineSpace = existFive ? fiveSpace : oneSpace;
            OneCountList[i].transform.localPosition = new Vector3(lastPosition, -curLine * lineSpace, 0);
            turnOnOneCount++;
        }
    }
}
