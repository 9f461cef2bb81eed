/*
 * Pre-game powerup selection screen. Enabling it binds the inventory display once to the game's
 * powerup inventory and selects a default button for gamepad players. DoFadeOut sets the
 * animator's fadeOut flag, and Update deactivates the object once one second has passed. OnPlay
 * commits selections only in the PregamePowerupSelect state, and the description calls forward to
 * the display.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIScreen_PowerupInventory : MonoBehaviour
{
    private GardenGame game;
    private bool inventoryInitialized = false;
    
    private float m_FadeTime = 1.0f;
    private float m_StartFadeTime;
    private bool m_fading;

    public Animator m_Animator;

    public UI_InventoryDisplay_PowerupSelect inventoryUI;
    public Button defaultSelection;


    void OnEnable()
    {
        game = GardenGame.Instance();
        // The display is bound only on the first enable; later enables reuse it.
        if(!inventoryInitialized)
        {
            inventoryUI.Init(game.powerupInventory);
            inventoryInitialized = true;
        }

        m_Animator = gameObject.GetComponent<Animator>();

        if(ControlMode.GetCurrentControllerMode() == ControlMode.InputMode.GAMEPAD && defaultSelection)
        {
            defaultSelection.Select();
        }
    }

    public void EnableDraggedDescription(UI_InventoryItemDisplay item)
    {
        inventoryUI.EnableDraggedDescription(item);
    }

    public void DisableDraggedDescription(UI_InventoryItemDisplay item)
    {
        inventoryUI.DisableDraggedDescription(item);
    }

    public void DoFadeOut()
    {
        m_StartFadeTime = Time.time;
        m_Animator.SetBool("fadeOut", true);
            
        m_fading = true;
    }

    /// <summary>
    /// Hide the screen once the animation has finished fading out.
    /// </summary>
	void Update()
    {
        if(m_fading && Time.time - m_StartFadeTime > m_FadeTime)
        {
            m_fading = false;
			this.gameObject.SetActive(false);
        }
    }

	public void OnPlay()
	{
        if(GardenGame.Instance().mGameState == GameState.PregamePowerupSelect)
        {
            // The board is told powerups are chosen first, then the counts refresh and the
            // purchases are committed.
            BoardHandler.Instance().PowerupsSelected();
            this.inventoryUI.UpdatePowerupCounts();
            this.inventoryUI.CommitPowerupPurchases();
        }
	}
    
}
