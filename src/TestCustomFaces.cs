/*
 * Plays the pip animation on the face object matching each number the target dice reports.
 */
using DiceMaster;
using UnityEngine;

public class TestCustomFaces : MonoBehaviour
{
    public Dice targetDice;
    void Start()
    {
        targetDice.onShowNumber.AddListener(HandleShownFace);
    }

    public void HandleShownFace(int number)
    {
        // Shown numbers start at 1, so number 1 maps to index 0.
        var pipAnim = targetDice.dynamicFaceGos[number - 1].GetComponent<PipAnimation>();
        if (pipAnim != null)
        {
            pipAnim.Trigger();
        }
    }
}
