/*
 * A UI operation aimed at an action tooltip, identified by a kind type, an entity index and an
 * action index. The kind type is resolved from the assembly that contains KindData. It stays null
 * when no type with that built name exists, so readers of TargetKindType must allow for null.
 */
using System;
using System.Reflection;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class UiOperationActionTooltip : UiOperationExecute
    {
        private Type _targetKindType;
        private int _entityIndex;
        private int _actionIndex;

        public UiOperationActionTooltip(UiOperationType newUiOperationType, string newTargetKindName, int newEntityIndex, int newActionIndex) : base(newUiOperationType)
        {
            Assembly assembly = typeof(KindData).Assembly;
            // The name is joined as ZalroTia.HereBeDragons.Data.Kind.{name}Data, the same form the
            // handler data uses.
            _targetKindType = assembly.GetType($"ZalroTia.HereBeDragons.Data.Kind.{newTargetKindName}Data");
            _actionIndex = newActionIndex;
            _entityIndex = newEntityIndex;
        }

        public Type TargetKindType => _targetKindType;
        public int ActionIndex => _actionIndex;
        public int EntityIndex => _entityIndex;
    }
}
