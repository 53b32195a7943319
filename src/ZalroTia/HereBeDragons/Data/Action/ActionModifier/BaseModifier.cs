/*
 * Base for timed modifiers: holds a duration counter that callers lower step by step and test
 * through IsExpired.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public abstract class BaseModifier
    {
        private int _duration;

        public BaseModifier(int duration = 10000)
        {
            _duration = duration;
        }

        public int Duration
        {
            get => _duration;
            set => _duration = value;
        }

        /// <summary>
        /// Has no lower bound, so the duration can go negative.
        /// </summary>
        public void DecreaseDuration()
        {
            _duration--;
        }

        /// <summary>
        /// Zero or negative counts as expired, so a modifier built with duration 0 is already
        /// expired.
        /// </summary>
        public bool IsExpired => _duration <= 0;

        public virtual string GetName() => "BaseModifier";
    }
}
