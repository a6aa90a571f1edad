/*
 * Shows messages on a UI Text: CallBack replaces the text, and Msg appends the message wrapped in
 * # marks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour {

    public Text text;

    public void CallBack(string msg)
    {
        Debug.Log(msg);

        text.text = msg;
    }


    public void Msg(string msg) {
        Debug.Log(msg);
        text.text += "#"+msg+"#";
    }
}
