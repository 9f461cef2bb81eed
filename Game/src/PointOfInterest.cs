using UnityEngine;

/// <summary>
/// A spot of the meta world. It has focus while the world camera stands at the NavNode that lists
/// it; the subclasses act on the change.
/// </summary>
public class PointOfInterest : MonoBehaviour
{
	public virtual void OnGainedFocus()
	{
	}

	public virtual void OnLostFocus()
	{
	}
}
