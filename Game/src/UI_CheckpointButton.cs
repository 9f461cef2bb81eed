using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A meta HUD button that sends the world camera to the NavNode named mNodeName (bound by
/// UIScreen_Meta); it is interactable once that node is unlocked.
/// </summary>
public class UI_CheckpointButton : MonoBehaviour
{
	public string mNodeName;
	public NavNode mNav;

	Button button;

	public void Initalize()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(OnClick);
		Update();
	}

	void Update()
	{
		if (button)
		{
			button.interactable = mNav && mNav.IsUnlocked();
		}
	}

	void OnClick()
	{
		MetaWorldCamera.Instance().SetTargetNode(mNav);
	}
}
