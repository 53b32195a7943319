/*
 * A UI operation naming a UI element to animate for one entity of a kind. The kind type is looked
 * up by the same built name as the tooltip operation, so an unknown kind name leaves
 * TargetKindType null rather than throwing.
 */
using System;
using System.Reflection;
using ZalroTia.HereBeDragons.Data.Kind;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    public class UiOperationStatsAnimation : UiOperationExecute
    {
        private Type _targetKindType;
        private int _entityIndex;
        private UiElementName _uiElementName;

        public UiOperationStatsAnimation(UiOperationType newUiOperationType, string newTargetKindName, int newEntityIndex, UiElementName newUiElementName) : base(newUiOperationType)
        {
            Assembly assembly = typeof(KindData).Assembly;
            _targetKindType = assembly.GetType($"ZalroTia.HereBeDragons.Data.Kind.{newTargetKindName}Data");
            _uiElementName = newUiElementName;
            _entityIndex = newEntityIndex;
        }

        public Type TargetKindType => _targetKindType;
        public UiElementName UiElementName => _uiElementName;
        public int EntityIndex => _entityIndex;
    }
}
