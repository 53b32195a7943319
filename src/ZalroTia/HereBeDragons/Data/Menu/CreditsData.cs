/*
 * Builds credits entries from imported rows. CreditsDataFactory turns each CreditsRaw row into a
 * CreditsData holding a position type, a name and content text, and it imports all rows when the
 * DI container initializes it.
 */
using Google2u;
using ZalroTia.Import;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Menu
{
    /// <summary>
    /// Contiene información sobre las credenciales de creacion del la pantalla de inicio.
    /// </summary>
    public class CreditsData
    {
        private CreditsPositionType _positionType;
        private string _name;
        private string _content;

        public CreditsData(CreditsPositionType newPositionType, string newName, string newContent)
        {
            _positionType = newPositionType;
            _name = newName;
            _content = newContent;
        }

        public CreditsPositionType PositionType
        {
            get { return _positionType; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Content
        {
            get { return _content; }
        }
    }

    public class CreditsDataFactory : RawDataFactory<CreditsRaw, CreditsData>, IInitializable
    {
        public CreditsDataFactory()
            :
            base(false)
        {

        }

        public void Initialize()
        {
            ImportData();
        }

        protected override CreditsData CreateConcreteData(string id, CreditsRaw rawData)
        {
            // Enum.Parse is case-sensitive here and throws if the row's Type text is null or
            // matches no CreditsPositionType member, so each row's Type must be spelled exactly
            // like an enum name.
            CreditsPositionType positionType = (CreditsPositionType)global::System.Enum.Parse(typeof(CreditsPositionType), rawData.Type);
            return new CreditsData(positionType, rawData.Name, rawData.Content);
        }
    }
}
