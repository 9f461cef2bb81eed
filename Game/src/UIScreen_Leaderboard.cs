using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// Pages a fixed set of rows through the online score table; mRanks, mNames and mScores are indexed
/// in step, so all three lists must be at least mNames.Count long.
/// </summary>
public class UIScreen_Leaderboard : UIScreen_Base
{
	public List<Text> mRanks;
	public List<Text> mNames;
	public List<Text> mScores;

	public GameObject mUp;
	public GameObject mDown;

	/// <summary>
	/// One-based rank of the first row shown; paging moves it by one page (mNames.Count) at a time.
	/// </summary>
	int currentIndex = 1;
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void OnEnable()
	{
		// assume 1st place to start
		currentIndex = 1;

		// First asks for a page filtered to the local player only to learn their rank; the world
		// page is pulled from OnGetRankComplete.
		Platform.Get().DownloadScores( currentIndex, currentIndex+mNames.Count-1, LeaderboardFilter.Me, OnGetRankComplete, OnFail );
		
		mUp.SetActive( true ); 
		mDown.SetActive( true );
	}

	public void OnGetRankComplete( List<Hashtable> results )
	{
		//nothing to do here since we lost connection or it failed
		if ( results.Count > 0 )
		{
			// Centres the player's rank in the page: with 10 rows and rank 57, the page starts at
			// 52.
			currentIndex = (int)results[0][ "rank" ] - mNames.Count/2;
			
			if ( currentIndex < 1 )
			{
				currentIndex = 1;

				mUp.SetActive( false ); 
			}
		}

		// Runs even when the rank lookup returned nothing, so the table then starts from first
		// place.
		PullLeaderboard();
	}

	private void PullLeaderboard()
	{
		Platform.Get().DownloadScores( currentIndex, currentIndex+mNames.Count-1, LeaderboardFilter.World, OnComplete, OnFail );

	}

	public void OnComplete( List<Hashtable> results )
	{
		//we have results so lets clear out first
		if ( results.Count > 0 )
			ClearLeaderboard();
		
		// Starts above any expected rank so the first result always lowers it; with no results it
		// stays high and the up button remains shown.
		int topRank = 100000;

		for ( int i = 0; i < results.Count; i++ )
		{
			Hashtable h = results[i];
			
			topRank = Mathf.Min( (int)h[ "rank" ], topRank );

			mRanks[i].text = (string)h[ "ranklabel" ];
			
			mNames[i].text = (string)h[ "username" ];
			
			mScores[i].text = (string)h[ "score" ];
		}

		mUp.SetActive( topRank > 1 ); 

		// A short page means the end of the table was reached, so paging down is hidden.
		if ( results.Count < mNames.Count )
		{
			mDown.SetActive( false );
		}

		if ( results.Count == 0 )
		{
			// An empty page leaves the old rows on screen, so the index steps back to the page
			// still displayed.
			currentIndex -= mNames.Count;
		}
	}

	public void Btn_PageUp()
	{
		mDown.SetActive( true );

		currentIndex -= mNames.Count;

		// Clamps to the first rank so a page up near the top never asks for ranks below 1.
		if ( currentIndex <= 1 )
		{
			currentIndex = 1;
			mUp.SetActive( false );
		}

		PullLeaderboard();
	}

	public void Btn_PageDown()
	{
		currentIndex += mNames.Count;

		mUp.SetActive( true ); 


		PullLeaderboard();
	}

	public void OnFail( string message )
	{
		Debug.Log( message );
		
		//List error in the Names Box. Don't want to add more dynamic elements to the UI Screen
		mNames[0].text = LocalizationManager.GetTermTranslation("Error");

	}

	private void ClearLeaderboard()
	{
		//blank out what may have been there
		for ( int i = 0; i < mNames.Count; i++ )
		{
			mRanks[i].text = string.Empty;
			
			mNames[i].text = string.Empty;

			mScores[i].text = string.Empty;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
