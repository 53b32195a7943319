/*
 * Sends an attack symbol to its target along a wavy two-segment bezier path instead of a straight
 * line, then hands the symbol and target to the base OnAnimateAttackSymbol when the tween ends.
 */
using System;
using ZalroTia.HereBeDragons.View.Combat;
using ZalroTia.HereBeDragons.View.EntityView;
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.EntityView
{
    public class UI_Mermaid: UI_CombatEntity
    {
        protected override void AnimateAttackSymbol(GameObject attackSymbol, Vector3 destination, UI_CombatEntity destCombatEntity)
        {
            var attackSymbolParameters = new AttackSymbolParameters
            {
                AttackSymbol = attackSymbol,
                Destination = destCombatEntity
            };

            // Midpoint of the trip. Both bezier segments end or start here, which joins the two
            // waves.
            Vector3 controlPoint1 = new Vector3(
                attackSymbol.transform.position.x + ((destination.x - attackSymbol.transform.position.x) / 2),
                attackSymbol.transform.position.y + ((destination.y - attackSymbol.transform.position.y) / 2),
                attackSymbol.transform.position.z + ((destination.z - attackSymbol.transform.position.z) / 2)
            );

            // One third of the start-to-destination vector. controlPoint2 and controlPoint3 sit at
            // one third and two thirds of the way along.
            Vector3 offset = new Vector3(
               (destination.x - attackSymbol.transform.position.x) / 3,
               (destination.y - attackSymbol.transform.position.y) / 3,
               (destination.z - attackSymbol.transform.position.z) / 3
            );

            Vector3 controlPoint2 = new Vector3(
                attackSymbol.transform.position.x + offset.x,
                attackSymbol.transform.position.y + offset.y,
                attackSymbol.transform.position.z + offset.z
            );

            Vector3 controlPoint3 = new Vector3(
               attackSymbol.transform.position.x + (offset.x * 2),
               attackSymbol.transform.position.y + (offset.y * 2),
               attackSymbol.transform.position.z + (offset.z * 2)
            );

            // Example: start (0,0,0) and destination (6,0,0) give a midpoint (3,0,0), a one-third
            // point (2,0,0) and a two-thirds point (4,0,0). The up and down points become (2,4,0),
            // (2,-4,0), (2,-4,0) and (4,4,0).
            Vector3 upControlPoint = new Vector3(controlPoint2.x, controlPoint2.y + 4f, controlPoint2.z);
            Vector3 downControlPoint = new Vector3(controlPoint2.x, controlPoint2.y - 4f, controlPoint2.z);
            Vector3 downControlPoint2 = new Vector3(controlPoint2.x, controlPoint2.y-4, controlPoint2.z);
            Vector3 upControlPoint2 = new Vector3(controlPoint3.x, controlPoint3.y+4, controlPoint3.z);

            // LTBezierPath reads the eight points as two cubic segments of four. The first runs
            // from the start to the midpoint and swings up then down. The second runs from the
            // midpoint to the destination and swings down then up.
            LTBezierPath ltPath = new LTBezierPath(new Vector3[] { attackSymbol.transform.position, upControlPoint, downControlPoint,  controlPoint1, controlPoint1,  downControlPoint2 , upControlPoint2 , destination });

            // The random delay in ±DisplayAttackSymbolDelaySpan staggers symbols launched
            // together, and attackSymbolParameters is handed to the completion handler.
            LeanTween.move(attackSymbol, ltPath , _animateAttackSymbolTime)
                .setDelay(UnityEngine.Random.Range(-DisplayAttackSymbolDelaySpan, DisplayAttackSymbolDelaySpan))
                .setEase(LeanTweenType.easeInSine)
                .setLoopOnce()
                .setOnComplete(OnAnimateAttackSymbol ,attackSymbolParameters);
        }
    }
}
