/*
 * Attack handler data for a flow entry that adds to the base handler fields a target entity index
 * and a target kind type found from a kind name.
 */
using System;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class ScenarioFlowAttackHandlerData : ScenarioFlowHandlerData
    {
        private Type _targetKindType;
        private int _targetEntityIndex;

        public ScenarioFlowAttackHandlerData(bool newIsHandlerToAdd, HandlerType newHandlerType, string newSourceKindName, string newTargetKindName, int newTargetEntityIndex)
            : base(newIsHandlerToAdd, newHandlerType, newSourceKindName)
        {
            _targetEntityIndex = newTargetEntityIndex;
            global::System.Reflection.Assembly assembly = typeof(Kind.KindData).Assembly; //Some class in that assembly...
            // The type name is put together as "ZalroTia.HereBeDragons.Data.Kind." + name +
            // "Data", so "Monsterkind" looks up MonsterkindData. Assembly.GetType returns null
            // when the name does not match.
            _targetKindType = assembly.GetType("ZalroTia.HereBeDragons.Data.Kind." + newTargetKindName + "Data");
        }
        
        public int TargetEntityIndex => _targetEntityIndex;

        public Type TargetKindType => _targetKindType;
    }
}
