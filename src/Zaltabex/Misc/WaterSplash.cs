/*
 * Moves 0.3 units above the hit point and emits 25/10/3 particles for a big splash, otherwise
 * 2/2/1.
 */
using UnityEngine;

namespace Zaltabex.Misc
{
	public class WaterSplash : MonoBehaviour
	{
		public ParticleEmitter BigSplash, SmallSplash, Ripples;

		public void Play(Vector3 hitPosition, bool bigSplash)
		{
			transform.position = hitPosition + Vector3.up * 0.3f;

			BigSplash.Emit(bigSplash ? 25 : 2);
			SmallSplash.Emit(bigSplash ? 10 : 2);
			Ripples.Emit(bigSplash ? 3 : 1);
		}
	}
}
