/*
 * Runs the end-of-round summary. Each time the screen is shown it clears old cards, blurs the
 * world camera and starts a timed sequence. The sequence shows one card per piece type, scrolls
 * the list so the newest card comes into view, and adds up the score. For each card it converts
 * points into energy on a meter, and every time the energy passes 1 a reward item goes into the
 * inventory. At the end the leftover energy is stored back in the inventory and the round totals
 * are sent to analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIScreen_GameOver : MonoBehaviour {
    public UnityEngine.UI.Text finalScore;
    public Image energyMeter;
    public Text gemCountLabel;
    public ScrollRect scrollRect;
    public GameOverItemPreview itemUIPrefab;
    public GameObject OkButton;
    public ParticleSystem pointParticles;
    public RectTransform itemListRoot;

    int gemsEarnedThisRound = 0;
    float totalEnergy = 0;

    bool animSequenceDone = false;

    List<GameObject> itemPreviews = new List<GameObject>();

    ThoughtBubble energyThoughtBubble;

    /// <summary>
    /// Cards from an earlier showing are destroyed first so they don't pile up in the list.
    /// </summary>
    void OnEnable()
    {
        for (int i = 0; i < itemPreviews.Count; ++i)
        {
            Destroy(itemPreviews[i]);
        }
        itemPreviews.Clear();

        MetaWorldCamera.Instance().EnableBlur(true);
        
        gemCountLabel.text = string.Empty;

        animSequenceDone = false;
        // The sequence starts before totalEnergy is read, but its first step is a one-second wait,
        // so the meter value is in place before any counting happens.
        StartCoroutine(DoGameOverSequence(BoardHandler.Instance().gameDef));

        totalEnergy = GardenGame.Instance().metaInventory.redEnergy;
        UpdateMeter(totalEnergy);

        gemsEarnedThisRound = 0;
        SetScore(0);
    }

    public void SetScore(int score)
    {
        if (finalScore)
        {
            // "n0" formats with group separators and no decimals, e.g. 12345 becomes 12,345 under
            // an English culture.
            finalScore.text = score.ToString("n0");
        }
    }

    IEnumerator DoGameOverSequence(GameDefinition gameDef)
    {
        yield return new WaitForSeconds(1f);

        OkButton.SetActive(true);

        List<GamePieceDefinition> itemDefs = new List<GamePieceDefinition>();

        // Plant prefabs without a piece definition are skipped; the monolith, if set, is appended,
        // so it becomes the final entry.
        for (int i = 0; i < gameDef.mPlantPrefabs.Length; ++i)
        {
            if(gameDef.mPlantPrefabs[i].pieceDefinition)
                itemDefs.Add(gameDef.mPlantPrefabs[i].pieceDefinition);
        }
        if (gameDef.mMonolithPrefab)
        {
            itemDefs.Add(gameDef.mMonolithPrefab.pieceDefinition);
        }

        BoardHandler board = BoardHandler.Instance();
        int displayScoreTotal = 0;

        itemListRoot.anchoredPosition = Vector2.zero;
        scrollRect.enabled = false;

        int previewItemIndex = 0;
        gemsEarnedThisRound = 0;
        for (int i = 0; i < itemDefs.Count; ++i)
        {
            int itemCount = board.GetItemCount(itemDefs[i]);
            // A card is made only for piece types present on the board, except the final entry,
            // which always gets one.
            if (itemCount > 0 || i == itemDefs.Count - 1)
            {
                var previewItem = Instantiate(itemUIPrefab, itemListRoot, false);
                RectTransform rect = previewItem.GetComponent<RectTransform>();
                rect.SetAsFirstSibling();

                // Cards are 300 wide with 100 padding, placed leftwards from the anchor: index 0
                // sits at x = -250 with a list width of 500, and index 1 sits at x = -550 with a
                // width of 800. The root then slides right by the card's offset (250, then 550).
                float xWidth = 300f;
                float padding = xWidth / 3;
                float baseOffset = padding + xWidth / 2;
                rect.anchoredPosition = new Vector3(-(xWidth * previewItemIndex) - baseOffset, 0);

                itemListRoot.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, xWidth * (previewItemIndex + 1) + 2 * padding);

                Vector2 targetPos = new Vector2(-rect.anchoredPosition.x, itemListRoot.anchoredPosition.y);
                // The scroll is started without waiting on it, so it runs while the card is
                // scored.
                StartCoroutine(InterpolatePos(itemListRoot, targetPos, 1));

                // Score per type is count times point value, e.g. 4 pieces worth 25 each give 100.
                int itemTypeScoreTotal = itemCount * itemDefs[i].spawnPrefab.pointValue;

                previewItem.Init(itemDefs[i], itemCount, itemTypeScoreTotal);
                CylelinAnalytics.SetRoundTotal(EvergardenStats.pieceNames[(int)itemDefs[i].spawnPrefab.mType], itemCount);

                itemPreviews.Add(previewItem.gameObject);
                displayScoreTotal += itemTypeScoreTotal;
                SetScore(displayScoreTotal);

                previewItemIndex++;

                // Waits happen only while animSequenceDone is false, and counting for this card
                // finishes before the next card is created.
                if(!animSequenceDone)
                    yield return new WaitForSeconds(.75f);

                yield return StartCoroutine(CountUpPlantEnergy(itemTypeScoreTotal, BoardHandler.Instance().gameDef));
            }
        }

        // Energy left over after conversion into gems is written back so it carries into the next
        // round.
        GardenGame.Instance().metaInventory.redEnergy = totalEnergy;

        CylelinAnalytics.SetRoundTotal("Gems", gemsEarnedThisRound);
        CylelinAnalytics.SetRoundTotal("Score", displayScoreTotal);
        CylelinAnalytics.SendAndClearRoundTotal();

        if (!animSequenceDone)
            yield return new WaitForSeconds(.5f);

        scrollRect.enabled = true;

        // Sets time back to normal speed before the OK button is shown.
        Time.timeScale = 1f;

        animSequenceDone = true;

        OkButton.SetActive(true);

        yield break;
    }

    IEnumerator InterpolatePos(RectTransform item, Vector2 position, float duration)
    {
        Vector2 startPos = item.anchoredPosition;
        float time = 0;
        while (time < duration)
        {
            // Time is clamped to duration so the last step lands exactly on the target; SmoothStep
            // eases the start and the end.
            time = Mathf.Min(time + Time.deltaTime, duration);
            float pct = time / duration;
            item.anchoredPosition = Vector2.Lerp(startPos, position, Mathf.SmoothStep(0, 1, pct));

            // With animSequenceDone true the loop never yields and reaches the target in one call.
            if(!animSequenceDone)
            yield return null;
        }
    }

    IEnumerator CountUpPlantEnergy(float addedPoints, GameDefinition gameDef)
    {
        // Energy grows by points divided by pointsPerGem: with pointsPerGem 100, adding 250 points
        // to a meter at 0.9 awards gems when the energy passes 1 and again when it passes 2 (each
        // time 1 is subtracted), leaving about 0.4.
        float gemsPerPoint = 1f / gameDef.pointsPerGem;
        float pointsLeft = addedPoints;
        float countUpTime = 1f;
        Vector3 gemSpawnPos = gemCountLabel.transform.position;

        float pointsPerMeter = gameDef.pointsPerGem;
        float pointsTalliedPerSec = BoardHandler.CalcPointsTalliedPerSec(Mathf.Min(pointsPerMeter, addedPoints), countUpTime);

        if (pointsLeft > 0 && !animSequenceDone)
        {
            if (pointsLeft > 0)
                pointParticles.Play();
            AudioManager.Instance().Event_MeterCountUp();
        }

        while (pointsLeft > 0)
        {
            float pointsThisFrame = Mathf.Min(pointsLeft, pointsTalliedPerSec * Time.deltaTime);
            pointsLeft -= pointsThisFrame;
            float energyThisFrame = pointsThisFrame * gemsPerPoint;
            totalEnergy += energyThisFrame;
            // The test is strictly greater than 1, so a meter sitting at exactly 1 awards nothing
            // until more energy arrives.
            if (totalEnergy > 1)
            {
                gemsEarnedThisRound++;
                gemCountLabel.text = gemsEarnedThisRound.ToString();
                totalEnergy -= 1;
                UIManager.Instance().ActivateMetaInventoryScreen();
                GardenGame.Instance().metaInventory.TryAddItem(gameDef.rewardItem, gemSpawnPos, true);

                AudioManager.Instance().Event_GemEarned();
                if(!animSequenceDone)
                    yield return new WaitForSeconds(1f);

                if (pointsLeft > 0 && !animSequenceDone)
                {
                    pointParticles.Play();

                    AudioManager.Instance().Event_MeterCountUp();
                }
                // The tally rate is recomputed from the points still left, capped at one gem's
                // worth, for the next stretch of counting.
                pointsTalliedPerSec = BoardHandler.CalcPointsTalliedPerSec(Mathf.Min(pointsPerMeter, pointsLeft), countUpTime);
            }
            UpdateMeter(totalEnergy);

            if (!animSequenceDone)
                yield return null;
        }

        if (!animSequenceDone)
            yield return new WaitForSeconds(.15f);
    }

    void UpdateMeter(float pct)
    {
        // The meter fills by horizontal scale, so energy 0 to 1 maps to empty to full.
        energyMeter.transform.localScale = new Vector3(pct, 1, 1);
    }

    public void OnDisable()
    {
        // Guarded so that disabling the screen with no world camera instance found does nothing.
        if (MetaWorldCamera.Instance())
        {
            MetaWorldCamera.Instance().EnableBlur(false);
        }
    }
}
