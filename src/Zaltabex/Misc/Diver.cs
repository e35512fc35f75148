/*
 * Each frame, compares head and legs heights with a water level and plays the splash once when
 * either goes below it. The splash is found by tag in Start, and the component destroys itself if
 * none is found.
 */
using UnityEngine;
using Zaltabex.Lists;

namespace Zaltabex.Misc
{
	public class Diver : MonoBehaviour
	{
		public Transform legsPivot;
		public Transform headPivot;
		
		public float waterLevel = -2f;
		
		bool waterSplashPlayed = false;
		WaterSplash waterSplash = null;
		
		
		void Start()
		{
			GameObject waterSplashGO = GameObject.FindGameObjectWithTag(Tags.WaterSplash.ToString());
			if (waterSplashGO)
				waterSplash = waterSplashGO.GetComponent<WaterSplash>();
			
			if (!waterSplash)
			{
				Debug.LogError("water splash not found");
				Destroy(this);
			}
		}
		
		void Update()
		{
			// Re-arms only once both points are back above waterLevel, so a body that stays partly
			// under water splashes just once.
			if (waterSplashPlayed)
			{
				if (headPivot.position.y > waterLevel)
					if (legsPivot.position.y > waterLevel)
						waterSplashPlayed = false;
			}
			else
			{
				// headPivot
				if (headPivot.position.y < waterLevel)
				{
					waterSplash.Play(new Vector3(headPivot.position.x, waterLevel, headPivot.position.z), false);
					waterSplashPlayed = true;
				}
				// legsPivot
				else if (legsPivot.position.y < waterLevel)
				{
					// Legs going under first plays the big splash, and head first plays the small
					// one.
					waterSplash.Play(new Vector3(legsPivot.position.x, waterLevel, legsPivot.position.z), true);
					waterSplashPlayed = true;
				}
			}
		}
	}
}
