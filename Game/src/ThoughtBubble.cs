/*
 * A single ThoughtBubble registers itself and hides its object until StartThoughtBubble shows it.
 * Starting scales each bubble child in from zero, one after another, can spawn a preview object,
 * activates a given camera and chooses text or texture display. Each frame the bubble turns toward
 * the main camera and shows or hides its parts when CinematicMode.IsActiveBubbleHidden changes.
 * EndThoughtBubble deactivates the camera; OnDestroy kills the tween and destroys the preview.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ThoughtBubble : MonoBehaviour {
	
	public bool faceCamera = true;

	public Transform[] bubbleChildren;

	public Transform mainChild;

	public ActionObjectList zoomAO;

	public TextMesh textRenderer;
	public GameObject textureRenderer;

	public GameObject thoughtBubblePreviewPrefab;

	GameObject thoughtBubblePreview = null;

	static ThoughtBubble instance;

	Sequence tween;
	
	public static ThoughtBubble Instance() {
		return instance;
	}

	Camera myCamera;

	private void Awake() {
		// Awake still runs before the object deactivates itself, so Instance() works while the
		// bubble is hidden.
		gameObject.SetActive(false);
		instance = this;
	}


	/// <summary>
	/// Starts false, so visibility is first touched only when the cinematic flag turns true.
	/// </summary>
	bool lastCinematicMode = false;
	
	private void Update() {
		// Facing opposite the camera's forward keeps the bubble parallel to the view plane instead
		// of aiming at the camera position.
		Vector3 lookDir = -UnityEngine.Camera.main.transform.forward;
		
		if (faceCamera) {
			transform.rotation = Quaternion.LookRotation(lookDir);
		}

		if (lastCinematicMode != CinematicMode.IsActiveBubbleHidden) {
			lastCinematicMode = CinematicMode.IsActiveBubbleHidden;
			SetVisible(!lastCinematicMode);
		}
	}

	public void StartThoughtBubble(bool spawnPreviewRig = true, Camera targetCamera = null, bool textMode = false) {
		if (spawnPreviewRig && thoughtBubblePreview == null) {
			thoughtBubblePreview = GameObject.Instantiate(thoughtBubblePreviewPrefab);
		}
		
		gameObject.SetActive(true);

		for (int i = 0; i < bubbleChildren.Length; i++) {
			bubbleChildren[i].localScale = Vector3.zero;

			// Child i waits i × 0.2 s, so with three children they start at 0, 0.2 and 0.4 s.
			StartCoroutine(ScaleInChild(bubbleChildren[i], i * 0.2f));
		}

		if (targetCamera) {
			targetCamera.gameObject.SetActive(true);
			myCamera = targetCamera;
		}

		textRenderer.GetComponent<MeshRenderer>().enabled = textMode;
		textureRenderer.SetActive(!textMode);

		// The zoom hint plays only while the saved flag is 0; setting it to 1 stops it on later
		// calls.
		if (SaveGame.GetInt("patternHinted", 0) == 0) {
			// Just Zoom in to the thing (temp)
			ActionObjectEngine.Instance().ExecuteAOL(zoomAO, BoardHandler.Instance());

			// Record seeing the pattern
			SaveGame.SetInt("patternHinted", 1, true);
		}
	}

	public void BounceSize() {
		// Killing the running sequence lets repeated calls restart the bounce instead of stacking.
		if (tween != null) {
			tween.Kill();
		}
		tween = DOTween.Sequence();
		// Only the last child bounces: up to 1.1 over 0.3 s, then back to 1 over 0.3 s.
		tween.Append(bubbleChildren[bubbleChildren.Length - 1].DOScale(1.1f, 0.3f));
		tween.Append(bubbleChildren[bubbleChildren.Length - 1].DOScale(1f, 0.3f));

		tween.OnComplete(() => {
			tween = null;
		});

		tween.Play();
	}

	public void OnMouseDown() {
		PatternWorldPreview.StopRotate();
	}

	public void OnMouseUp() {
		PatternWorldPreview.StartRotate();
	}

	public void UpdateText(string value) {
		textRenderer.text = value;
	}

	public void SetVisible(bool visible) {
		mainChild.gameObject.SetActive(visible);

		foreach (var child in bubbleChildren) {
			child.gameObject.SetActive(visible);
		}
	}

	public void EndThoughtBubble() {
		if (myCamera) {
			myCamera.gameObject.SetActive(false);
		}
	}

	IEnumerator ScaleInChild(Transform child, float delay) {
		yield return new WaitForSeconds(delay);
		
		float lerpTime = 0.5f;
		float time = 0;
		while (time < lerpTime) {
			time += Time.deltaTime;
			float pct = Mathf.SmoothStep(0, 1, time / lerpTime);
			child.localScale = Vector3.one * pct;

			yield return null;
		}

		// Snaps to exactly one, since the last step's time can overshoot or stop short of
		// lerpTime.
		child.localScale = Vector3.one;
	}


	private void OnDestroy() {
		if (tween != null) {
			tween.Kill();
			tween = null;
		}

		if (thoughtBubblePreview) {
			Destroy(thoughtBubblePreview);
		}
	}
}
