/*
 * Holds fixed English label and prompt strings for an officer-hiring popup. The constructor
 * assigns every field, and callers read them as public fields.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Officer
{
    public string Mental_Health;
    public string Profession;
    public string ConfirmTransaction;
    public string Salary;

    public string PopupTitle;

    public string Skill;
    


    public Officer()
    {
        Mental_Health = "Mental Health";
        Profession = "Profession";
        ConfirmTransaction = "Are you sure? Do you want to hire me? ";
        Salary = "Salary";
        PopupTitle = "Hire the Officer";

        Skill = "Skill";

    }
}
