using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the game-over tally: a piece's icon, name, count and points.
/// </summary>
public class GameOverItemPreview : MonoBehaviour
{
    public RawImage icon;
    public Text nameLabel;
    public Text countLabel;
    public Text pointsLabel;

    public void Init(GamePieceDefinition def, int count, int scoreTotal)
    {
        icon.texture = GamePieceIconManager.Instance().GetIcon(def);
        nameLabel.text = (string)def.displayName;
        countLabel.text = count.ToString();
        pointsLabel.text = scoreTotal.ToString("n0");
    }
}
