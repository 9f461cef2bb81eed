/*
 * Shows patch notes for the current language, loaded as a text resource named by language code. It
 * falls back to the English file when that resource is missing or empty, and saves the current
 * game version string each time the notes are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_PatchNotes : MonoBehaviour
{
    public Text notes;

    public void Popup()
    {
        gameObject.SetActive(true);
    }

    public bool HasTranslatedPatchNotes()
    {
        string code = I2.Loc.LocalizationManager.CurrentLanguageCode;

        // E.g. language code fr loads PatchNotes/PatchNotes_fr; a missing or empty file makes this
        // return false.
        var asset = Resources.Load("PatchNotes/PatchNotes_" + code) as TextAsset;
        if (asset == null || asset.text == string.Empty)
        {
            return false;
        }

        return true;
    }

	void OnEnable()
	{
		string code = I2.Loc.LocalizationManager.CurrentLanguageCode;

		var asset = Resources.Load("PatchNotes/PatchNotes_" + code) as TextAsset;
		if (asset == null || asset.text == string.Empty)
		{
			Debug.Log("Translated Patch Notes not found...defaulting to english");

			asset = Resources.Load("PatchNotes/PatchNotes_en") as TextAsset;
		}

		notes.text = asset.text;

        SaveGame.SetString("LastLoadedVersion", GameVersion.GetVersionString());
	}
}
