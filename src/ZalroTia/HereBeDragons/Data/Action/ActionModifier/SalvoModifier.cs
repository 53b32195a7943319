/*
 * Modifier that stores a value together with an attack flag, a source type and a permanence flag,
 * all fixed at construction, next to the usual countdown duration.
 */
namespace ZalroTia.HereBeDragons.Data.Action.ActionModifier
{
    public class SalvoModifier : BaseModifier
    {
        private int _value = 0;
        private bool _isAttack = false;
        /// <summary>
        /// Kept apart from Duration; this class does not link the flag to expiry, so callers decide
        /// what permanence means.
        /// </summary>
        private bool _isPermanent = false;
        private ModifierSourceType _modifierSourceType;

        public SalvoModifier(int newValue, bool newIsAttack, ModifierSourceType newModifierSourceType, int duration, bool newIsPermanent) : base(duration)
        {
            _value = newValue;
            _isAttack = newIsAttack;
            _modifierSourceType = newModifierSourceType;
            // The constructor takes the permanence flag last, after the duration, so the argument
            // order differs from the field order.
            _isPermanent = newIsPermanent;
        }

        public int Value => _value;
        public bool IsAttack => _isAttack;
        public ModifierSourceType SourceType => _modifierSourceType;
        public bool IsPermanent => _isPermanent;
    }
}
