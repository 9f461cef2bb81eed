/*
 * Data-only ScriptableObject asset holding rules that pair a default mesh with replacement meshes,
 * each keyed by a maximum height above neighbours.
 */
using UnityEngine;

[System.Serializable]
public class MeshReplaceInfo {
    public float maxHeightAboveNeighbors;
    public Mesh replaceWithMesh;
}

[System.Serializable]
public class MeshReplaceSet {
    public Mesh defaultMesh;
    public MeshReplaceInfo[] replacementMeshes;
}

[CreateAssetMenu(menuName = "Grid Object Replacement Rulesets")]
public class PrefabOptimizationRuleset : ScriptableObject {
    public MeshReplaceSet[] rules;
}
