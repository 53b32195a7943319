// Who plays a kind: a HumanPlayerProfileData or an AIPlayerProfileData, named after the kind.
namespace ZalroTia.HereBeDragons.Data.Player
{
    public abstract class PlayerProfileData
    {
        private string _name;

        public PlayerProfileData()
        {
        }

        public PlayerProfileData(string newName)
        {
            _name = newName;
        }

        public string Name => _name;
    }
}
