/*
 * Run fades Title from its current alpha up to full over two seconds using LeanTween.
 */
using UnityEngine;

namespace ZalroTia.HereBeDragons.View.Trailer
{
    public class TrailerTitle : MonoBehaviour
    {
        public Spine.Unity.SkeletonAnimation Cherub;
        public GameObject Title;


        public void Run()
        {
            LeanTween.alpha(Title, 1f, 2f);
        }

        public void ShowTitle()
        {
            
        }
    }
}
