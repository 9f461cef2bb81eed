using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory panel shown during a trigger zoom; it fades itself out and deactivates once no longer
/// needed.
/// </summary>
public class UIScreen_MetaInventory : MonoBehaviour
{
    private GardenGame game;
    private bool inventoryInitialized = false;
    
    public UI_InventoryDisplay inventoryUI;
    public Button defaultSelection;
    public Transform inputBlocker;

    private float activateTime = 0;
    private float animatingItemsEndTime;

    public bool fadingOut;
    public bool shouldBeVisible;
    public bool shouldBeInteractive;

    private Coroutine fadeOutCoroutine;

    void OnEnable()
    {
        game = GardenGame.Instance();
        // Init binds the display to the meta inventory only once, on the first enable.
        if(!inventoryInitialized)
        {
            inventoryUI.Init(game.metaInventory);
            inventoryInitialized = true;
        }

        if(ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.GAMEPAD && defaultSelection)
        {
            defaultSelection.Select();
        }
    }

    void OnDisable()
    {
        fadingOut = false;
    }

    void NotifyActivated()
    {
        fadingOut = false;
        activateTime = Time.time;
        // Keeps the panel visible for at least half a second after activation, even without a
        // trigger.
        animatingItemsEndTime = Time.time + 0.5f;

        if (fadeOutCoroutine != null)
            StopCoroutine(fadeOutCoroutine);

        GetComponent<Animator>().SetTrigger("fadeIn");
    }

    void Update()
    {
        CameraOverrideTrigger trigger = MetaWorldCamera.Instance().ActiveCameraTrigger;
        bool shouldByEnabledFromTrigger = (trigger != null && trigger.showInventoryScreen);

        //rarely the hexagon spawns right after the 0.5 second inventory fade in the was causing the hexagon to miss the animator calls
        //on the ui and was causing it to not fade in - only acknowledged hexagon at that point blocking the user - fixed via added a callback in the spawn coroutine
        //added this extra check at this time to extend the open time of the inventory window longer than 0.5 seconds if there are items animating
        bool hasAnimatingItems = inventoryUI.HasAnimatingItems();
        // Every frame with animating items pushes the deadline forward, so the panel stays open
        // until items settle, briefly during cinematics.
        if(hasAnimatingItems)
        {
            if(CinematicMode.IsActive)
            {
                animatingItemsEndTime = Time.time + 0.1f;
            }
            else
            {
                animatingItemsEndTime = Time.time + 1.0f;
            }
        }
        bool keepItemsAnimating = Time.time < animatingItemsEndTime;
        
        this.shouldBeVisible = (shouldByEnabledFromTrigger || keepItemsAnimating);
        // fadingOut stops a new fade starting every frame while one is already running.
        if (!fadingOut && !shouldBeVisible) 
        {
            DoFadeOut();
        }
        this.shouldBeInteractive = shouldByEnabledFromTrigger && !CinematicMode.IsActive;
        // Input is blocked whenever no trigger wants the panel, including while it stays open only
        // for animations.
        inputBlocker.gameObject.SetActive(!shouldByEnabledFromTrigger);
    }

    public void DoFadeOut()
    {
        if (!fadingOut)
        {
            // Dragged items are dropped before fading so none is left held on a hidden panel.
            inventoryUI.ForceDropDraggedItems();
            fadingOut = true;
            fadeOutCoroutine = StartCoroutine(DoFadeOut_Internal());
        }
	}

	IEnumerator DoFadeOut_Internal()
	{
		GetComponent<Animator>().SetTrigger("fadeOut");

        yield return new WaitForSeconds(0.5f); // duration must be sync with the UIScreen_MetaInventoryHide fade out time

		// Deactivating here triggers OnDisable, which also clears fadingOut.
		gameObject.SetActive(false);

        fadeOutCoroutine = null;
        fadingOut = false;
    }
}
