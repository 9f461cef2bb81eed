/*
 * Lazily created singleton holding scene-wide lists of exclamation points and nav nodes plus a
 * tutorial flag. GetInstance builds a new object on demand, and OnDestroy clears the static
 * reference so the next call creates a fresh one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalSceneState : MonoBehaviour 
{
	private static GlobalSceneState instance = null;
	
	// STATIC INSTANCE FUNCTIONS
	public static bool HasInstance()
	{
		return instance != null;
	}
	
	public static GlobalSceneState GetInstance()
	{
		if( instance == null )
		{
			instance = new GameObject("GlobalSceneState").AddComponent<GlobalSceneState>();
    }
    return instance;
  }

  void OnDestroy()
  {
    instance = null;
  }
	// CLASS IMPLEMENTATION	
	
  public List<ExclamationPoint> m_AllExclamationPoints = new List<ExclamationPoint>();
  public List<NavNode> m_AllNavNodes = new List<NavNode>(50);

  bool mIsTutorial;
  public void SetIsTutorial(bool isTutorial)
  {
    mIsTutorial = isTutorial;
    // Every time the flag is set to false, the tutorial save keys are committed.
    if(mIsTutorial == false)
    {
      SaveGame.CommitTutorialSaveKeys();
    }
  }

  public bool IsTutorial()
	{
		return mIsTutorial;
	}
}
