using UnityEngine;

/// <summary>
/// A 3D preview of a pattern that turns slowly while rotation is on (the thought bubble stops it
/// while pressed).
/// </summary>
public class PatternWorldPreview : MonoBehaviour
{
    static bool rotating = true;
    public float degreesPerSecond = 30f;

    public static void StartRotate()
    {
        rotating = true;
    }

    public static void StopRotate()
    {
        rotating = false;
    }

    void Update()
    {
        if (rotating)
            transform.Rotate(new Vector3(0f, degreesPerSecond * Time.deltaTime, 0f));
    }

    /// <summary>
    /// Builds the pattern's pieces (GardenGame.GetPatternPreviewPrefab) around the centre of a new
    /// preview object under root. Unspecified cells show fillType, or nothing when that is
    /// Unspecified too. gridSize is the extent of the cell centres.
    /// </summary>
    public static GameObject SpawnPatternPreview(HexPattern pattern, GameObject root, PieceType fillType, out Vector3 gridSize)
    {
        GameObject preview = new GameObject("PatternPreview", typeof(PatternWorldPreview));
        preview.transform.SetParent(root.transform, false);
        Vector3[] pos = new Vector3[pattern.cells.Length];
        Vector3 min = Vector3.zero, max = Vector3.zero;
        for (int i = 0; i < pos.Length; i++)
        {
            pos[i] = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(pattern.cells[i].offset), GridUtilities.GRID_RADIUS);
            min = i == 0 ? pos[i] : Vector3.Min(min, pos[i]);
            max = i == 0 ? pos[i] : Vector3.Max(max, pos[i]);
        }
        Vector3 centre = (min + max) * 0.5f;
        for (int i = 0; i < pos.Length; i++)
        {
            PieceType type = pattern.cells[i].type == PieceType.Unspecified ? fillType : pattern.cells[i].type;
            if (type == PieceType.Unspecified)
                continue;
            GameObject piece = Instantiate(GardenGame.Instance().GetPatternPreviewPrefab(type), preview.transform);
            piece.transform.localPosition = pos[i] - centre;
            piece.transform.localRotation = Quaternion.identity;
        }
        gridSize = max - min;
        return preview;
    }
}
