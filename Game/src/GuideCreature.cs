using UnityEngine;

/// <summary>
/// The guide creature. Once unlocked (save key "guideCreature") it shows its energy, which pays
/// for powerups, in the thought bubble while a round is set up.
/// </summary>
public class GuideCreature : MonoBehaviour
{
	public Animator animator;

	public bool IsUnlocked()
	{
		return SaveGame.GetInt("guideCreature", 0) == 1;
	}

	public void OnGainedFocus()
	{
		if (animator)
		{
			animator.SetBool("focus", true);
		}
	}

	public void OnLostFocus()
	{
		if (animator)
		{
			animator.SetBool("focus", false);
		}
		EndThoughtBubble();
	}

	public void OnGameStarted()
	{
		ThoughtBubble bubble = ThoughtBubble.Instance();
		if (IsUnlocked() && bubble)
		{
			bubble.StartThoughtBubble(false, null, true);
			bubble.UpdateText(GardenGame.Instance().GetEnergy().ToString());
		}
	}

	public void EndThoughtBubble()
	{
		ThoughtBubble bubble = ThoughtBubble.Instance();
		if (bubble)
		{
			bubble.EndThoughtBubble();
			bubble.gameObject.SetActive(false);
		}
	}
}
