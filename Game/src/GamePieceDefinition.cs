/*
 * Asset data for one placeable piece: energy cost, how many are added, localized name and
 * description, the prefab spawned on the grid, and optional prefabs for pattern previews, UI
 * display and target highlights. The menu attribute lets designers create instances from the asset
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[CreateAssetMenu(menuName = "GamePiece Definition")]
public class GamePieceDefinition : ScriptableObject
{
    public int energyCost = 1000;
    public int addCount = 1;
    public float stackHeight;
    public LocalizedString displayName;
    public LocalizedString description;
    public GameplayEventActionLink[] eventActions;
    public GamePiece spawnPrefab;
    /// <summary>
    /// When set, this is returned for pattern previews; otherwise the spawned piece's own object is
    /// used.
    /// </summary>
    public GameObject patternPreviewPrefab;
    //if set will use this prefab for UI display instead of spawnPrefab
    [Tooltip("Optional prefab object to use for UI display. if not set, will use spawnPrefab directly")]
    public GameObject uiOverridePrefab;  
    public string uiPrefabAnimationBool;
    /// <summary>
    /// The icon renderer applies this uniformly on all three axes of the spawned clone.
    /// </summary>
    public float uiPrefabScale = 1.0f;

    public int areaOfEffectRadius;
    public GameObject overrideValidTargetPrefab;
    public GameObject overrideHoverHighlightPrefab;
    public List<PieceType> inventoryPlacementPieceTypes;
    public string unlockSaveKey;
}
