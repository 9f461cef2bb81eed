/*
 * Image effect that, on each camera render, sets the material's "_Color" to the chosen color and
 * blits the source into the destination through that material.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Color Overlay")]
public class ColorOverlay : ImageEffectBase
{
	public Color color;

	// Called by camera to apply image effect
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetColor("_Color", color);
		Graphics.Blit(source, destination, material);
	}
}
