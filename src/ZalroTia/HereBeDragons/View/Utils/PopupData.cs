// What a generic popup shows: a title, a message and the kind of popup.
namespace ZalroTia.HereBeDragons.View.Utils
{
    public class PopupData
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public PopupType Type { get; private set; }

        public PopupData(string title, string message, PopupType type)
        {
            Title = title;
            Message = message;
            Type = type;
        }
    }
}
