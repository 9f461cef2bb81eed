/*
 * Every frame, decides from the game state, cinematic mode and the meta inventory screen whether
 * the letterbox bars should show, and animates both bars' vertical scale between 0 and 1 over one
 * second when that decision changes. The showingLetterboxes flag holds the last decision, so a
 * tween starts only on a change.
 */
using UnityEngine;
using DG.Tweening;

public class UIScreen_Letterboxes : MonoBehaviour
{
	public RectTransform letterboxTop;
	public RectTransform letterboxBottom;

	private bool showingLetterboxes;

    // Start is called before the first frame update
    void Start()
    {
		// Bars start collapsed to zero height so the first show grows them from nothing.
		letterboxTop.transform.localScale = new Vector3(1f, 0.0f, 1.0f);
		letterboxBottom.transform.localScale = new Vector3(1f, 0.0f, 1.0f);
    }

	void LetterboxEnableFinish()
	{
		
	}

	void LetterboxDisableFinish()
	{
		letterboxTop.gameObject.SetActive(false);
		letterboxBottom.gameObject.SetActive(false);
	}

    // Update is called once per frame
    void Update()
    {
		// Non-interactive mode is the default; the state checks below override it, and an open
		// meta inventory screen always hides the bars.
		bool show = WorldInteraction.IsNonInteractiveMode;
		GameState state = GardenGame.Instance().mGameState;

		if(state == GameState.LaunchScreen || state == GameState.PregamePowerupSelect || state == GameState.GameOver_WrapUp)
		{
			show = false;
		}
		else if(state == GameState.Playing)
		{
			show = CinematicMode.IsActiveHUDHidden;
		}

		if(UIManager.Instance().screen_metaInventory.gameObject.activeSelf)
		{
			show = false;
		}

		if(showingLetterboxes == false)
		{
			if(show)
			{
				showingLetterboxes = true;

				letterboxTop.gameObject.SetActive(true);
				letterboxBottom.gameObject.SetActive(true);

				// Killing running tweens first lets a show interrupt a half-finished hide without
				// its completion callback later deactivating the bars.
				letterboxTop.DOKill();
				letterboxBottom.DOKill();

				letterboxTop.DOScale( new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.InOutQuad).OnComplete(LetterboxEnableFinish);
				letterboxBottom.DOScale( new Vector3(1f, 1f, 1f), 1f).SetEase(Ease.InOutQuad);
			}
		}
		else
		{
			if(!show)
			{
				showingLetterboxes = false;

				letterboxTop.DOKill();
				letterboxBottom.DOKill();

				// Only the top tween carries the completion callback, which deactivates both bars
				// once they have collapsed.
				letterboxTop.DOScale( new Vector3(1f, 0f, 1f), 1f).SetEase(Ease.InOutQuad).OnComplete(LetterboxDisableFinish);
				letterboxBottom.DOScale( new Vector3(1f, 0f, 1f), 1f).SetEase(Ease.InOutQuad);
			}
		}
    }
}
