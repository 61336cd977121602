/*
 * Slides MoveTarget up by 55 units while the input field is focused, and eases it back to its
 * starting position after editing ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;

public class UINewGameConfirmInput : MonoBehaviour
{
  public InputField Input = default(InputField);
  public Transform MoveTarget = default(Transform);

  void Start()
  {
    Vector3 originalPos = MoveTarget.localPosition;
    Vector3 targetPos = originalPos;
    targetPos.y += 55f;

    // Each frame while the field is focused, moves y a deltaTime*7 fraction of the way to the
    // raised position. It stops once y reaches that position.
    this.UpdateAsObservable().Where
      (x => Input.isFocused == true).Subscribe((_) =>
      {
        Vector3 movePos = MoveTarget.localPosition;
        if (movePos.y < targetPos.y)
        {
          movePos.y = Mathf.Lerp(movePos.y, targetPos.y, Time.deltaTime * 7f);
          MoveTarget.localPosition = movePos;
        }
      });

    Input.onEndEdit.AddListener(delegate(string s)
    {
      StartCoroutine(RollBack(originalPos));
    });
  }

  /// <summary>
  /// Eases back at the faster rate of deltaTime*12. It gives up if the field regains focus, and
  /// snaps exactly to the start once the loop ends.
  /// </summary>
  private IEnumerator RollBack(Vector3 targetPos)
  {
    Vector3 movePos = MoveTarget.localPosition;
    while (movePos.y > targetPos.y)
    {
      yield return null;
      if(Input.isFocused)
        yield break;
      else
      {
        movePos = MoveTarget.localPosition;
        movePos.y = Mathf.Lerp(movePos.y, targetPos.y, Time.deltaTime * 12f);
        MoveTarget.localPosition = movePos;
      }
    }

    MoveTarget.localPosition = targetPos;
  }
}
