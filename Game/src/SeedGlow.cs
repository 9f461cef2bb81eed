/*
 * The first SeedGlow to start with a MeshRenderer takes that renderer's material instance as one
 * static shared material. It records the material's emission color as the low end and that color
 * plus 0.2 per channel as the high end, then points every SeedGlow's renderer at the shared
 * material. A single coroutine hosted on BoardHandler pulses the shared emission each frame, so
 * all seeds glow in step.
 */
using System.Collections;
using UnityEngine;

public class SeedGlow : MonoBehaviour {

    private static Color glowMax;
    private static Color glowMin;

    private static float glowAddColor = 0.2f;

	public static Material sharedGlowMaterial;
	private static bool initializedGlobalMaterial = false;
	private bool swappedMaterial = false;

	// Use this for initialization
	private void Start () {
		MeshRenderer render = GetComponent<MeshRenderer>();

		if (!initializedGlobalMaterial && render) {
			initializedGlobalMaterial = true;
			sharedGlowMaterial = render.material;

			glowMin = sharedGlowMaterial.GetColor("_EmissionColor");
			// The three-argument Color has alpha 1, so the sum's alpha is also raised by 1.
			glowMax = glowMin + new Color(glowAddColor, glowAddColor, glowAddColor);

			// Find other Seed glows and swap materials
			SeedGlow[] glows = FindObjectsOfType<SeedGlow>();
			foreach (SeedGlow glow in glows) glow.SwapMaterial(sharedGlowMaterial);

			// Start single coroutine
			if (BoardHandler.Instance()) BoardHandler.Instance().StartCoroutine(DoGlow(sharedGlowMaterial));
		}

		// Seeds that start later reach only this line; the swappedMaterial flag turns repeat swaps
		// into no-ops.
		if (sharedGlowMaterial) SwapMaterial(sharedGlowMaterial);
	}

	private void SwapMaterial(Material sharedMat) {
		if (!swappedMaterial) {
			MeshRenderer render = GetComponent<MeshRenderer>();
			render.sharedMaterial = sharedMat;
			swappedMaterial = true;
		}
	}

	private IEnumerator DoGlow(Material mat) {
		while (true) {
			// cos(2t)/2 + 0.5 runs from 0 to 1 with a period of about 3.14 s; at t = 0 pct is 1,
			// the brightest color.
			float pct = (Mathf.Cos(Time.time * 2.0f) / 2.0f) + 0.5f;
			Color glowColor = Color.Lerp(glowMin, glowMax, pct);
			mat.SetColor("_EmissionColor", glowColor);
			yield return null;
		}
	}
}
