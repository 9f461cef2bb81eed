/*
 * In-game HUD showing score, point-change popups, high score, and the grow, undo and
 * inventory-hint controls. Enabling it subscribes to player actions, and each action re-checks for
 * ungrown plants to set the grow button's glow. Update polls the Grow input and refreshes the undo
 * button every frame. DoGrow ends the turn and, every few grows, shows an inventory arrow for two
 * seconds once interactive mode returns. In tutorials the inventory and score are hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIScreen_Playing : MonoBehaviour
{
	public GameObject turnCounterRoot;
	public Text turnCounter;
	public Text scoreCounter;
	public GameObject addCounterTemplate;
    public GameObject highscoreRoot;
    public Text highscoreCounter;
	public Text newHighScore;
	
	public GameObject gameplayHUD;
	public GameObject inventoryPanel;
	public GameObject scoreParent;
    public GameObject DebugPanel;

    public UI_InventoryDisplay inventoryUI;

    public GameObject growBtn;
    public Image[] growButtonBG;
    public GameObject undoButton;
    public GameObject inventoryHintArrow;

    private GardenGame game;

    private bool debugDisplay;

    private I2.Loc.LocalizationParamsManager localManager;

    /// <summary>
    /// True while the grow button glows; Update accepts the Grow input only while it is set.
    /// </summary>
    private bool growActive = false;
    /// <summary>
    /// Counts grows since the last hint arrow and is reset when the arrow shows.
    /// </summary>
    private int turnsSinceInventoryHint = 0;
    private bool growing = false;
    
	void OnEnable()
	{
        game = GardenGame.Instance();

        UpdateGrowButtonVisibility(false);

		// Paired with the unsubscribe in OnDisable, so enabling again does not stack handlers.
		WorldInteraction.Instance().onPlayerAction += OnPlayerDidAction;

        bool isTutorial = GlobalSceneState.GetInstance().IsTutorial();
        inventoryUI.gameObject.SetActive(!isTutorial);
        scoreParent.SetActive(!isTutorial);

        localManager = highscoreCounter.gameObject.GetComponent<I2.Loc.LocalizationParamsManager>();
        highscoreRoot.SetActive(false);
		newHighScore.enabled = false;
        highscoreCounter.enabled = false;
		inventoryHintArrow.SetActive(false);
		turnsSinceInventoryHint = 0;
	}

	public void OnBTN_Leaderboard()
	{
		UIManager.Instance().screen_Leaderboard.gameObject.SetActive( true );
	}

	public void OnBTN_Undo()
	{
		BoardHandler.Instance().DoUndo();
	}

    public void UpdateUndoBtnVisibility()
    {
        undoButton.SetActive(BoardHandler.Instance().UndoAvailable() && !WorldInteraction.IsNonInteractiveMode);
    }

	public void OnBTN_Back()
	{
        game.SetGameState(GameState.Meta);
	}

	public void InitializePlayScreen()
	{
		UpdateScore(0);

        this.inventoryUI.Init(BoardHandler.Instance().inventory);
	}

	public void UpdatePointChange(int points)
	{
		GameObject popup = GameObject.Instantiate(addCounterTemplate, this.scoreParent.transform);
		popup.SetActive(true);
		Text textComp = popup.GetComponent<Text>();
		
        // n0 formats with group separators and no decimals; e.g. 1500 becomes +1,500 in an
        // English-style culture, negatives keep their own minus sign and zero gets no sign.
        string pointText = points.ToString("n0");
        if(points > 0)
        {
            pointText = "+" + pointText;

        }
		textComp.text = pointText;

		// Both sequences wait half a second. The text then fades over 0.5 seconds while the popup
		// slides horizontally to the score parent over 1 second, and the slide's completion
		// destroys the popup.
		Sequence fade = DOTween.Sequence().AppendInterval(0.5f).Append(textComp.DOFade(0.0f, 0.5f)).OnComplete(() => {});
		Sequence slide = DOTween.Sequence().AppendInterval(0.5f).Append(popup.transform.DOMoveX(scoreParent.transform.position.x, 1.0f)).OnComplete(() => { GameObject.Destroy(popup); });
	}
	
	public void UpdateScore(int seeds)
	{
		if(scoreCounter)
		{
            this.scoreCounter.text = seeds.ToString("n0");
		}
	}
	
	public void UpdateHighScore(int seeds, bool newhigh)
	{
		if(highscoreCounter)
		{
            this.highscoreRoot.SetActive(true);

            // A new high score shows the banner instead of the number; otherwise the value goes
            // into the localized HIGHSCORE parameter.
            if(newhigh)
            {
                this.newHighScore.enabled = true;
                this.highscoreCounter.enabled = false;
            }
            else
            {
                this.highscoreCounter.enabled = true;
                this.newHighScore.enabled = false;
                localManager.SetParameterValue("HIGHSCORE", seeds.ToString("n0"));
            }
		}
	}

	public void EndGrow()
	{
		growing = false;

        UpdateGrowButtonVisibility();
	}

    public void UpdateGrowButtonVisibility(bool forceDisable = false)
    {
        this.growActive = !forceDisable && BoardHandler.Instance().HasAnyUngrownPlants();

        // Clickability follows growing, not growActive, so the button stays clickable with nothing
        // to grow, and DoGrow then shows the nothing-to-grow message.
        this.growBtn.GetComponent<Button>().interactable = !growing;
        this.growBtn.GetComponent<Animator>().SetBool("glowing", this.growActive);
    }

    void Update()
    {
        if(ControlMode.GetPlayer().GetButtonDown("Grow") && this.growActive)
        {
            DoGrow();
        }

        UpdateUndoBtnVisibility();
    }

    void OnPlayerDidAction()
    {
        UpdateGrowButtonVisibility();
    }

	public void DoGrow()
    {
        if(BoardHandler.Instance().HasAnyUngrownPlants())
        {
            this.growing = true;
            // Setting growing and forcing the glow off blocks both the Grow input and button
            // clicks until EndGrow runs.
            UpdateGrowButtonVisibility(forceDisable: true);
            this.growBtn.GetComponent<Animator>().SetTrigger("spin");
            BoardHandler.Instance().EndTurn();

			// Starting from 0, the first four grows raise the counter to 4 and the fifth tries the
			// arrow; if the arrow is not shown, the counter stays at 4 and every later grow tries
			// again.
			if(turnsSinceInventoryHint > 3)
			{
				TryHintArrow();
			}
			else
			{
				turnsSinceInventoryHint++;
			}
        }
        else
        {
            I2.Loc.LocalizedString message = "msg_nothingToGrow";
            UIManager.Instance().SetPlayerMessage(message, 2.0f, Color.white);
            AudioManager.Instance().Event_Error();
        }
    }

    private void OnDisable()
    {
        if (WorldInteraction.Instance())
        {
            WorldInteraction.Instance().onPlayerAction -= OnPlayerDidAction;
        }
    }

	public void TryHintArrow()
	{
		StartCoroutine(TryHintArrowInternal());
	}

	IEnumerator TryHintArrowInternal()
	{
		yield return new WaitForSeconds(0.6f);

		// After 0.6 seconds it waits until interactive mode returns, then checks the save flag and
		// whether the inventory holds anything.
		while(WorldInteraction.IsNonInteractiveMode)
			yield return null;

		if(SaveGame.GetInt("needsInventoryHint", 1) == 1 && BoardHandler.Instance().inventory.HasAtLeastOneItem())
		{
			DoHintArrow();
		}
	}

	void DoHintArrow()
	{
		turnsSinceInventoryHint = 0;
		inventoryHintArrow.SetActive(true);
		StartCoroutine(DisableHintArrow());
	}

	IEnumerator DisableHintArrow()
	{
		yield return new WaitForSeconds(2f);
		inventoryHintArrow.SetActive(false);
	}
}
