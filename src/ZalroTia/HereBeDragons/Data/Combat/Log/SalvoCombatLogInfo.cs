/*
 * Log entry for a salvo, holding the attack, modifier, defence and damage numbers along with the
 * interaction coordinates of the salvos.
 */
using ZalroTia.HereBeDragons.Data.Kind;
using System.Collections.Generic;

namespace ZalroTia.HereBeDragons.Data.Combat.Log
{
    /// <summary>
    /// Represent the Combat Log Information for a Salvo attack
    /// </summary>
    public class SalvoCombatLogInfo : CombatLogInfo
    {
        private int _attack;
        private int _salvoModifiers;
        private int _defence;
        private int _damages;
        /// <summary>
        /// Initialized here so the constructor can add to it through Salvos.
        /// </summary>
        private List<InteractionCoordinate> _salvos = new List<InteractionCoordinate>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newAttack"></param>
        /// <param name="newDefences"></param>
        /// <param name="newDamages"></param>
        public SalvoCombatLogInfo(List<InteractionCoordinate> newSalvos, int newAttack, int newSalvoModifiers, int newDefences, int newDamages)
        {
            // Copies the references from the given list into a list owned by this entry; a null
            // list throws ArgumentNullException. The four numbers are stored as given, and none is
            // derived from the others here.
            Salvos.AddRange(newSalvos);
            _attack = newAttack;
            _salvoModifiers = newSalvoModifiers;
            _defence = newDefences;
            _damages = newDamages;
        }

        #region Specific Fields

        public int Attack
        {
            get { return _attack; }
        }

        public int SalvoModifiers
        {
            get { return _salvoModifiers; }
        }

        public int Defence
        {
            get { return _defence; }
        }

        public int Damages
        {
            get { return _damages; }
        }

        public List<InteractionCoordinate> Salvos
        {
            get { return _salvos; }
        }

        #endregion
    }
}
