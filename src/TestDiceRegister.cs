/*
 * Adds up the numbers shown by every listed dice and logs each number with the running total.
 */
using UnityEngine;
using DiceMaster;

public class TestDiceRegister : MonoBehaviour
{
    public Dice[] dice;
    /// <summary>
    /// Nothing here resets it.
    /// </summary>
    int total;

    void Start()
    {
        foreach (var d in dice)
        {
            d.onShowNumber.AddListener(RegisterNumber);
        }
    }

    public void RegisterNumber(int number)
    {
        Debug.Log("Got " + number);
        total += number;
        Debug.Log("Total: " + total);
    }
}
