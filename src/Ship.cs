/// <summary>
/// Holds fixed English labels for ship health, initiative and armor, plus the confirmation text for
/// buying a ship.
/// </summary>
public class Ship
{
    public string Health;
    public string Initiative;
    public string Armor;
    public string ConfirmTransaction;

    public Ship()
    {
        Health = "Health";
        Initiative = "Initiative";
        Armor = "Armor";
        ConfirmTransaction = "Are you sure? Do you want to buy this ship? ";
    }
}
