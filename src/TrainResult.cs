using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrainResult : MonoBehaviour 
{
    public Text Result;
    public Text TrainAddValue;

    public void SetResult(string str)
    {
        Result.text = str;
    }

    /// <summary>
    /// Moves the label onto the slider so it outlives this object's layout. The label floats up 20
    /// units over 0.8 s, then the label and this object are destroyed.
    /// </summary>
    public void SetAddValue(int value,Transform tran)
    {
        TrainAddValue.transform.SetParent(tran);
        TrainAddValue.gameObject.transform.localScale = Vector3.one;
        TrainAddValue.gameObject.transform.localPosition = new Vector3(0, 15, 0);
        TrainAddValue.text = string.Format("+ {0}", value);
        TrainAddValue.gameObject.transform.DOLocalMoveY(35, 0.8f);
        Destroy(TrainAddValue.gameObject, 0.8f);
        Destroy(gameObject, 0.8f);
    }
}
