// Stand-in for the DiceMaster asset (DiceMaster): Dice, a six-sided die. A thrown die tumbles for a while,
// comes to rest on a random wall (UnityEngine.Random) and reports that wall's number (1 to 6). The wall shown
// is the one facing the camera (world -z); walls 1, 2 and 3 face the die's local +x, +y and +z, and each
// opposite wall makes seven with it.
using UnityEngine;
using UnityEngine.Events;

namespace DiceMaster
{
	public class Dice : MonoBehaviour
	{
		public IntEvent onShowNumber = new IntEvent();
		public DiceIntEvent onShowNumberAndDice = new DiceIntEvent();
		/// <summary>The face objects, wall 1 first.</summary>
		public GameObject[] dynamicFaceGos;

		private static readonly Vector3[] s_wallNormals =
		{
			Vector3.right, Vector3.up, Vector3.forward, Vector3.back, Vector3.down, Vector3.left
		};

		/// <summary>Rotations that turn each wall, 1 first, to face the camera.</summary>
		private static readonly Vector3[] s_restRotations =
		{
			new Vector3(0f, 90f, 0f), new Vector3(0f, 90f, 270f), new Vector3(0f, 180f, 270f),
			new Vector3(0f, 0f, 90f), new Vector3(90f, 0f, 0f), new Vector3(0f, 270f, 0f)
		};

		private const float TumbleSpeed = 720f;

		private float _rollTimeLeft;
		private Vector3 _tumbleAxis;

		/// <summary>The wall (1 to 6) turned most towards the camera in the die's current rotation.</summary>
		public int GetWallIndex()
		{
			int wallIndex = 1;
			float best = float.MinValue;
			for (int i = 0; i < s_wallNormals.Length; i++)
			{
				// How far the wall's outward normal points along world -z.
				float facing = -(transform.rotation * s_wallNormals[i]).z;
				if (facing > best)
				{
					best = facing;
					wallIndex = i + 1;
				}
			}
			return wallIndex;
		}

		/// <summary>
		/// Starts a roll: half a second to a second, plus a twentieth of a second per unit of
		/// strength.
		/// </summary>
		internal void Roll(float throwStrength)
		{
			_rollTimeLeft = Random.Range(0.5f, 1f) + throwStrength * 0.05f;
			_tumbleAxis = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		}

		private void Update()
		{
			if (_rollTimeLeft <= 0f)
			{
				return;
			}
			_rollTimeLeft -= Time.deltaTime;
			if (_rollTimeLeft > 0f)
			{
				transform.Rotate(_tumbleAxis, TumbleSpeed * Time.deltaTime);
				return;
			}

			int wallIndex = Random.Range(1, 7);
			transform.rotation = Quaternion.Euler(s_restRotations[wallIndex - 1]);
			onShowNumber.Invoke(wallIndex);
			onShowNumberAndDice.Invoke(this, wallIndex);
		}
	}

	[System.Serializable]
	public class IntEvent : UnityEvent<int>
	{
	}

	[System.Serializable]
	public class DiceIntEvent : UnityEvent<Dice, int>
	{
	}

	[System.Serializable]
	public class DiceEvent : UnityEvent<Dice>
	{
	}
}
