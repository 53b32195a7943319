/// <summary>
/// Holds fixed English UI text: labels for name, cost, type, money and time, a "$" currency symbol,
/// and a nested set of popup titles and descriptions. All values are assigned in constructors, so
/// every new instance starts with the same text. Note that `Value` holds "TurnToActivateCount", not
/// a word matching its field name.
/// </summary>
public class General
{
    public string Name;
    public string Cost;
    public string Currency;
    public string Value;
    public string Type;
    public string Money;
    public string Time;
    public PopupsMessages Popup;

    public General()
    {
        Name = "Name";
        Cost = "Cost";
        Currency = "$";
        Type = "Type";
        Value = "TurnToActivateCount";
        Money = "money";
        Time = "time";

        // Each `General` builds its own `PopupsMessages`, so popup text is reached through
        // `General.Popup`.
        Popup = new PopupsMessages();
    }
}

public class PopupsMessages
{
    public string ExitToEuropeTitle;
    public string ExitToEuropeDescription;
    
    public string ExitFromEuropeTitle;
    public string ExitFromEuropeDescription;
    
    public string UpgradeConfirmTitle;
    public string UpgradeConfirmDescription;
    
    public string RemoveMateTitle ;
    public string RemoveMateDescription;

    public string RemoveShipTitle;
    public string RemoveShipDescription;

    public PopupsMessages()
    {
        ExitToEuropeTitle = "Quit to Europe";
        ExitToEuropeDescription = "Are you sure you want to back to europe ?";
        
        ExitFromEuropeTitle = "You can't sail on a journey";
        ExitFromEuropeDescription = "Not every of your ship has a crew!";
        
        UpgradeConfirmTitle = "Buy Upgrade";
        // Several descriptions end in "\n", so any text appended after them starts on a new line.
        UpgradeConfirmDescription = "Do you want to buy this upgrade? \n";
        
        RemoveMateTitle = "Remove Mate";
        RemoveMateDescription = "Do you want to fire this Mate? \n";
        
        RemoveShipTitle = "Remove Ship";
        RemoveShipDescription = "Do you want to remove this ship? \n";
    }
    
}
