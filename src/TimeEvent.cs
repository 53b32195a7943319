/*
 * Holds fixed English strings for a popup that offers extra time for purchase, all set once in the
 * constructor.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimeEvent
{
    public string ConfirmTransaction;

    public string PopupTitle;

    public string ExtraTime;


    
    public TimeEvent()
    {

        ExtraTime = "Extra Time";
        ConfirmTransaction = "Are you sure? Do you want to buy this event? ";
        PopupTitle = "Gain more time";






    }
}
