/*
 * Marks every click on this object as consumed and does nothing else.
 */
using UnityEngine;

public class CatchClick : MonoBehaviour {

    void OnClick(OnClickInfo info)
    {
        info.Consumed = true;
    }
}
