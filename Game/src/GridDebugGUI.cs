/*
 * Each GUI pass, labels the hovered piece's type and grid location, showing it in both axial and
 * converted cube form.
 */
using UnityEngine;

public class GridDebugGUI : MonoBehaviour
{
    void OnGUI()
    {
        WorldInteraction wi = WorldInteraction.Instance();
        if (wi.HoveredGamePiece)
        {
            GridCoordAxial axial = wi.HoveredGamePiece.gridLocation;
            GridCoordCube cube = GridUtilities.ConvertAxialToCube(axial);

            GUILayout.Label(string.Format("Type: {0}. axial: {1}, cube:{2}", wi.HoveredGamePiece.mType.ToString(), axial, cube.ToString()));
        }
    }
}
