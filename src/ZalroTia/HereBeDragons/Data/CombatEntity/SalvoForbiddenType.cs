// Why a combat entity takes no part in a salvo.
namespace ZalroTia.HereBeDragons.Data.CombatEntity
{
    public enum SalvoForbiddenType
    {
        None,
        ParticipateByAction,
        Skip,
        Stunned,
        ExtraSalvo
    }
}
