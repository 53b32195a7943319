/*
 * A base view that only tracks a shown flag. Show and Hide return early when already in that state
 * and otherwise flip IsShow; isAnimated is unused here.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Animation
{
	public class BaseAnimationView : MonoBehaviour, IAnimationView
	{
		[Header("Show")]
		public bool IsShow;

		public virtual void Show(bool isAnimated = true)
		{
			if (IsShow)
            {
                return;
            }
			
			IsShow = true;
		}
		
		public virtual void Hide(bool isAnimated = true)
		{
			if (!IsShow)
            {
                return;
            }
			
			IsShow = false;
		}
		
        public virtual Transform GetTransform() => transform;
	}
}
