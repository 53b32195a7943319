// Gender of a character.
namespace ZalroTia.HereBeDragons.Data
{
    /// <summary>
    /// Implicit values from 0: characters pick a random value by index and save it as a number.
    /// </summary>
    public enum GenderType
    {
        Male,
        Female
    }
}
