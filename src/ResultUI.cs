/*
 * Writes a rolled value into an assigned Text element and blanks it on Awake; both steps log an
 * error and stop if the element is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour
{
    public Text textUI;

    public void Awake()
    {
        if (textUI == null)
        {
            Debug.LogError("Please assign the textUI property of ResultUI");
            return;
        }
        textUI.text = string.Empty;
    }
    
    public void HandleResult(int v)
    {
        if (textUI == null)
        {
            Debug.LogError("Please assign the textUI property of ResultUI");
            return;
        }
        textUI.text = "You rolled a " + v + "!";
    }
}
