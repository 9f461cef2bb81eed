/*
 * Makes a light flicker. Every 0.4 to 0.8 seconds it picks a new target intensity within ±0.5 of
 * the starting intensity and a target position within 0.02 per axis of the starting position, and
 * each frame it eases toward both.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class Candle_Flicker : MonoBehaviour
{
	private Light myLight;
	private float defaultLightIntensity;
	private Vector3 defaultPosition;

	private float targetIntensity;
	private Vector3 targetPosition;

	private float nextUpdateTime;

	void Start()
	{
		myLight = GetComponent<Light>();
		defaultLightIntensity = myLight.intensity;
		defaultPosition = transform.position;
		targetPosition = defaultPosition;
	}

	void Update()
	{
		if (myLight.intensity != targetIntensity)
		{
			// A Lerp with a deltaTime factor closes a share of the remaining gap each frame, so
			// position (factor 5) settles about five times faster than intensity (factor 1).
			myLight.intensity = Mathf.Lerp(myLight.intensity, targetIntensity, Time.deltaTime * 1.0f);
		}

		if(targetPosition != transform.position)
		{
			transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * 5.0f);
        }

		// nextUpdateTime starts at zero, so the first Update picks targets; until then
		// targetIntensity is zero.
		if(Time.time > nextUpdateTime)
		{
			nextUpdateTime = Time.time + Random.Range(0.4f, 0.8f);
			targetIntensity = defaultLightIntensity + Random.Range(-0.5f, 0.5f);

			float delta = 0.02f;
			targetPosition = defaultPosition + new Vector3(Random.Range(-delta, delta), Random.Range(-delta, delta), Random.Range(-delta, delta));
		}
	}
}
