using System;
using System.Reflection;
using ZalroTia.HereBeDragons.Data.Combat;
using ZalroTia.HereBeDragons.Data.Kind;
using ZalroTia.HereBeDragons.Logic.Combat.Rules;
using ZalroTia.HereBeDragons.Logic.Player.Game;

namespace ZalroTia.HereBeDragons.Data.Game.Campaign.ScenarioFlow
{
    /// <summary>
    /// Tells which handler a step adds or removes, and for which kind type.
    /// </summary>
    public class ScenarioFlowHandlerData
    {
        private HandlerType _handlerType;
        private Type _sourceKindType;
        private bool _isHandlerToAdd;
        
        public ScenarioFlowHandlerData(bool newIsHandlerToAdd, HandlerType newHandlerType, string newSourceKindName)
        {
            _isHandlerToAdd = newIsHandlerToAdd;
            _handlerType = newHandlerType;

            // The kind type is resolved by name from the assembly holding KindData. A name like
            // "Foo" looks up ZalroTia.HereBeDragons.Data.Kind.FooData. Type.GetType on Assembly
            // returns null when there is no match.
            Assembly assembly = typeof(KindData).Assembly;
            _sourceKindType = assembly.GetType("ZalroTia.HereBeDragons.Data.Kind." + newSourceKindName + "Data");
        }
        
        public bool IsHandlerToAdd => _isHandlerToAdd;
        public Type SourceKindType => _sourceKindType;
        public HandlerType HandlerType => _handlerType;
    }
}
