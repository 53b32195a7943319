/*
 * Stateless random-impact subtype that the factory creates for the StatsRandomImpact effect type.
 */
using Evsalor.Serialize;
using Google2u;
using ZalroTia.Import;
using ZalroTia.HereBeDragons.Data.Kind;
using UnityEngine;
using Zenject;

namespace ZalroTia.HereBeDragons.Data.Kind.EnvironmentEffect
{
    public class StatsRandomImpactEnvironmentEffectData : RandomImpactEnvironmentEffectData
    {
    }
}
