/*
 * Runs the upsell screen shown at game end, after a power-up or from the menu. Init fills in the
 * texts and starts a timer, and Update reveals the continue control once that timer runs out. Each
 * button path (ad, purchase, skip) logs an analytics event tagged with the location. Ads, a
 * successful purchase and skip all end in closeScreen, which reports the result to the caller's
 * callback and hides the screen. Init must run before any button or result handler, because they
 * use the callback and location it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_Upgrade : MonoBehaviour
{
    public enum Location
    {
        END_GAME,
        POWER_UP,
        MENU
    }


    public GameObject watchAdButton;
    public Text mAdText;
    public Text mPriceText;
    public GameObject mContinue;
    public float mWaitSeconds;
    private Action<bool> mFinishedCallback;
    private float mStartTime;
    private float m_FadeTime = 1f;
    private float m_StartFadeTime;
    private bool m_fading;
    public Animator m_Animator;
    private Location mShowLocation;

    void Start()
    {
    }

    void Update()
    {
        // Time is measured from the Init call: with continueWaitTime 3 and Init at time 10, the
        // continue control appears once Time.time passes 13, and it is set active again every
        // frame after that.
        if (Time.time - mStartTime > mWaitSeconds)
        {
            mContinue.SetActive(true);
        }
    }

    /// <summary>
    /// adText is a localization term key, not display text; it is translated below.
    /// </summary>
    public void Init(bool showAdButton, string adText, float continueWaitTime, Action<bool> finishedCallback, Location showLocation)
    {
        mFinishedCallback = finishedCallback;
        mPriceText.text = Platform.Get().GetFullVersionPriceString();
        watchAdButton.SetActive(showAdButton);
        // Hidden on every Init so the wait starts over each time the screen is shown.
        mContinue.SetActive(false);
        mStartTime = Time.time;
        mAdText.text = I2.Loc.LocalizationManager.GetTermTranslation(adText);
        mWaitSeconds = continueWaitTime;
        mShowLocation = showLocation;
        m_Animator = gameObject.GetComponent<Animator>();
        if (m_Animator)
        {
            m_Animator.SetBool("fadeIn", true);
        }
        // The event name joins the prefix with the enum name, for example "show_upsell_POWER_UP".
        CylelinAnalytics.LogEvent("show_upsell_" + mShowLocation.ToString());
    }

    public void Btn_WatchAd()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            AdManager.ShowAd(AdManager.unskippable, AdFinished);
        }
        else
        {
            // With no network, a wait dialog is shown instead, and after 30 seconds the ad counts
            // as watched successfully.
            UIManager.Instance().screen_Dialog.ShowDialog(I2.Loc.LocalizationManager.GetTermTranslation("PLEASE_WAIT"), null, null, 30);
            StartCoroutine(WaitForFakeAd());
        }
        CylelinAnalytics.LogEvent("watch_ad_" + mShowLocation.ToString());
    }

    IEnumerator WaitForFakeAd()
    {
        yield return new WaitForSeconds(30.0f);
        UIManager.Instance().screen_Dialog.HideDialog();
        AdFinished (true, string.Empty);
    }

    public void Btn_PurchaseUpgrade()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Platform.Get().InitiateFullVersionPurchase(PurchaseFinished);
        }
        else
        {
            UIManager.Instance().screen_Dialog.ShowDialog(I2.Loc.LocalizationManager.GetTermTranslation("NETWORK_ERROR"), I2.Loc.LocalizationManager.GetTermTranslation("OK"), null, 0);
        }
        CylelinAnalytics.LogEvent("start_fullgame_purchase_" + mShowLocation.ToString());
    }

    public void Btn_Skip()
    {
        CylelinAnalytics.LogEvent("closed_upsell_" + mShowLocation.ToString());
        closeScreen(false);
    }

    /// <summary>
    /// Both outcomes close the screen; only success passes true and records the watch.
    /// </summary>
    public void AdFinished(bool success, string error)
    {
        if (success)
        {
            CylelinAnalytics.WatchedAd(mShowLocation);
            closeScreen(true);
        }
        else
        {
            Debug.Log("Ad Error: " + error);
            closeScreen(false);
        }
    }

    /// <summary>
    /// A failed purchase does nothing here, so the screen stays open for another choice.
    /// </summary>
    public void PurchaseFinished(bool success, string error)
    {
        if (success)
        {
            CylelinAnalytics.PurchasedFullGame(mShowLocation);
            closeScreen(true);
        }
    }

    private void closeScreen(bool success)
    {
        // The callback fires before the object is deactivated, so it runs while the screen is
        // still active.
        mFinishedCallback(success);
        gameObject.SetActive(false);
    }
}
