/*
 * Holds fixed English text labels for quest messages. All are assigned in the constructor and
 * exposed as public fields.
 */
using TMPro;
using UnityEngine.UI;

public class Quest
{
    public string EndQuestMessage;
    public string ItemCollected;
    public string QuestActive;
    public string Revard;

  

    

    public Quest()
    {
        EndQuestMessage = "ended with success";
        ItemCollected = "collected";
        QuestActive = "Quest active";
        Revard = "Reward";
    }
}
