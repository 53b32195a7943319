/*
 * Static access point for display text. It lazily creates single shared holders for general, ship,
 * officer, time-event and quest strings, maps entity enum values to display names, and builds
 * random character names from fixed first-name and surname lists using `UnityEngine.Random`. Each
 * holder is created on first read and the same instance is returned afterward, so changes to its
 * fields are seen by every later reader.
 */
using UnityEngine;

[System.Serializable]
public static class Lang
{

    private static General _general;

    private static Ship _ship;

    private static Officer _officer;

    private static TimeEvent _timeEvents;
    private static Quest _quest;
    
    /// <summary>
    /// Only eight entity names are mapped here. Any other value falls through and returns
    /// `string.Empty` rather than throwing, so callers get blank text.
    /// </summary>
    public static string GetEntityDisplayName(Assets._Game.Scripts.Data.Config.EntityName entityName)
    {
        switch (entityName)
        {
            case Assets._Game.Scripts.Data.Config.EntityName.Cherub:
                return "Cherub";
            case Assets._Game.Scripts.Data.Config.EntityName.RedCherub:
                return "Red Cherub";
            case Assets._Game.Scripts.Data.Config.EntityName.Dagon:
                return "Dagon";
            case Assets._Game.Scripts.Data.Config.EntityName.Mermaid:
                return "Mermaid";
            case Assets._Game.Scripts.Data.Config.EntityName.WhiteWhale:
                return "White Whale";
            case Assets._Game.Scripts.Data.Config.EntityName.Pigface:
                return "Pigface";
            case Assets._Game.Scripts.Data.Config.EntityName.Snot:
                return "Snot";
            case Assets._Game.Scripts.Data.Config.EntityName.Triton:
                return "Triton";
        }
        
        return string.Empty;
    }

    public static General General
    {
        get
        {
            // A null check on first access builds the instance; later reads skip construction.
            if (_general == null)
            {
                _general = new General();
            }

            return _general;
        }
    }

    public static Ship Ship
    {
        get
        {
            if (_ship == null)
            {
                _ship = new Ship();
            }

            return _ship;
        }
    }

    public static Officer Officers
    {
        get
        {
            if (_officer == null)
            {
                _officer = new Officer();
            }

            return _officer;
        }
    }

    public static TimeEvent TimeEvents
    {
        get
        {
            if (_timeEvents == null)
            {
                _timeEvents = new TimeEvent();
            }

            return _timeEvents;
        }
    }

    public static Quest Quest
    {
        get
        {
            if (_quest == null)
            {
                _quest = new Quest();
            }

            return _quest;
        }
    }

    #region RandomName

    private static readonly string[] MaleNames =
        {"James", "John", "Tom", "Philip", "Bryan", "Louis", "Harry", "Alan", "Jordan", "Bobby", "Arthur", "Wayne"};

    private static readonly string[] FemaleNames =
        {"Susan", "Patricia", "Maria", "Barbara", "Lisa", "Staci", "Jane", "Elizabeth", "Jennifer", "Sandra", "Margaret", "Rowena", "Stephanie"};

    private static readonly string[] Surnames =
    {
        "Smith", "Walker", "White", "Clark", "Williams", "Cox", "Taylor", "Jones", "Hall",
        "King", "Mason", "Harris", "Cooper", "Moore", "Simpson", "Marshall", "Evans", "Turner",
        "Roberts", "Richards", "Graham", "Barrett", "Ross", "Banks", "Chapman", "Payne", "Cole",
        "Rae", "Murray", "Young"
    };

    /// <summary>
    /// `Random.Range` with int arguments excludes the upper bound, so indices run from 0 to
    /// Length-1. For example, 12 male names give 0..11. The surname is drawn before the first name.
    /// </summary>
    public static string GetRandomName(bool isFemale)
    {
        string surname = Surnames[Random.Range(0, Surnames.Length)];

        return isFemale
            ? FemaleNames[Random.Range(0, FemaleNames.Length)] + " " + surname
            : MaleNames[Random.Range(0, MaleNames.Length)] + " " + surname;
    }

    
    /// <summary>
    /// Each read makes a new pick, and `RandomSurname` is evaluated again inside it, so two reads
    /// rarely match.
    /// </summary>
    public static string RandomFemaleName => FemaleNames[Random.Range(0, FemaleNames.Length)] + " " + RandomSurname;
    public static string RandomMaleName => MaleNames[Random.Range(0, MaleNames.Length)] + " " + RandomSurname;
    public static string RandomSurname =>  Surnames[Random.Range(0, Surnames.Length)];

    #endregion
}
