/*
 * Pairs a LeanTween tween id with its action type, so a finished tween can be traced back to the
 * animation parameters that own it.
 */
namespace ZalroTia.HereBeDragons.View.Animation
{
    public class LeanTweenProperties
    {
        public int ID;
        public TweenAction TweenActionType;

        public LeanTweenProperties(int newID, TweenAction newTweenActionType)
        {
            ID = newID;
            TweenActionType = newTweenActionType;
        }
    }
}
