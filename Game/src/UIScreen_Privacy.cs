using UnityEngine;

/// <summary>
/// Privacy-policy screen, active in the menu scene. It stays up until the policy is accepted;
/// the acceptance is saved as "PrivacyPolicy" = 1 (SaveGame.Reset keeps it accepted).
/// </summary>
public class UIScreen_Privacy : UIScreen_Base
{
    void Start()
    {
        if (SaveGame.GetInt("PrivacyPolicy", 0) == 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            SelectDefaultButton();
        }
    }

    public void OnBTN_Accept()
    {
        SaveGame.SetInt("PrivacyPolicy", 1);
        SaveGame.DoSaveNow();
        gameObject.SetActive(false);
    }
}
