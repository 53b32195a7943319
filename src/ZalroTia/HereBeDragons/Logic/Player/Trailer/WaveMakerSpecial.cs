/*
 * After the base wave maker spawns its instances, each instance inside the forbidden bands is
 * moved. A y between ForbiddenYTo and ForbiddenYFrom is redrawn just below ForbiddenYTo. An x
 * between ForbiddenXFrom and ForbiddenXTo is set to -1000.
 */
using System.Collections.Generic;
using ZalroTia.HereBeDragons.View;
using ZalroTia.HereBeDragons.View.World;
using UnityEngine;

namespace ZalroTia.HereBeDragons.Logic.Player.Trailer
{
	public class WaveMakerSpecial : WaveMaker
	{	
		[Header("Special")]
		public float ForbiddenYFrom;
		public float ForbiddenYTo;
		
		public float ForbiddenXFrom;
		public float ForbiddenXTo;
		
		public override void StartWaveMaker(List<WaveObject> waveObjects)
		{
			base.StartWaveMaker(waveObjects);

			for (int i = 0; i < WaveInstances.Count; i++)
			{
				var gameObject = WaveInstances[i];
				
				float x = gameObject.transform.position.x;
				float y = gameObject.transform.position.y;

				if (gameObject.transform.position.y <= ForbiddenYFrom)
				{
					if (gameObject.transform.position.y >= ForbiddenYTo)
					{
						// Example: with ForbiddenYTo 2 and ForbiddenYFrom 5, a y of 3 becomes a
						// value between 1.7 and 1.9.
						y = Random.Range(ForbiddenYTo - 0.1f, ForbiddenYTo - 0.3f);
					}
				}

				if (gameObject.transform.position.x >= ForbiddenXFrom)
				{
					if (gameObject.transform.position.x <= ForbiddenXTo)
					{
						x = -1000;
					}
				}

				// The z coordinate is kept unchanged.
				gameObject.transform.position = new Vector3(x, y, gameObject.transform.position.z);
			}
		}
	}
}
