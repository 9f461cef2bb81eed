/*
 * Renders a snapshot of each piece definition's spawn prefab into a texture and caches it per
 * definition. The singleton is created on first use from a Resources rig prefab, kept across scene
 * loads, and takes its render texture from the rig camera in Init. GetIcon either returns a cached
 * icon or spawns the prefab in front of this object, moves this object to frame the clone,
 * renders, copies the pixels into a new texture and destroys the clone.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class GamePieceIconManager : MonoBehaviour
{
    public Camera renderCamera;
    RenderTexture renderTex;
    Dictionary<GamePieceDefinition, Texture2D> icons = new Dictionary<GamePieceDefinition, Texture2D>();
    static GamePieceIconManager instance;

    public static GamePieceIconManager Instance()
    {
        if (instance == null)
        {
            GameObject prefab = Resources.Load<GameObject>("Prefabs/IconRenderRig");
            var cloneObj = Instantiate(prefab);
            DontDestroyOnLoad(cloneObj);
            instance = cloneObj.GetComponentInChildren<GamePieceIconManager>();
            instance.Init();
        }
        return instance;
    }

    void Init()
    {
        renderTex = renderCamera.targetTexture;
    }

    public Texture GetIcon(GamePieceDefinition gp)
    {
        Texture2D icon = null;
        // Icons are never evicted, so each generated texture lives as long as the manager.
        if (icons.TryGetValue(gp, out icon))
        {
            return icon;
        }
        else
        {
            Vector3 spawnPosition = transform.position + transform.forward * 1.5f;
            var spawnObj = Instantiate(gp.spawnPrefab, spawnPosition, Quaternion.identity);
            GameObject clone = spawnObj.gameObject;
            clone.transform.localScale = new Vector3(gp.uiPrefabScale, gp.uiPrefabScale, gp.uiPrefabScale);
            clone.transform.Rotate(new Vector3(0, 90, 0));
            // The box starts as a zero-size point at the clone's pivot, so the pivot is always
            // inside it, and with no renderers the centre stays at the pivot.
            Bounds objectBounds = new Bounds(clone.transform.position, Vector3.zero);
            var renderers = clone.GetComponentsInChildren<Renderer>();
            foreach(var r in renderers)
            {
                objectBounds.Encapsulate(r.bounds);
            }
            // Example: with the bounds centred at (0,1,5) and forward along +Z, this object moves
            // to (0,1,2); later spawns are placed relative to this new position.
            transform.position = objectBounds.center - transform.forward * 3;
            renderTex.DiscardContents();
            // ReadPixels copies from the active render texture, so it must be set before the read
            // and cleared afterwards.
            RenderTexture.active = renderTex;
            renderCamera.Render();
            Texture2D image = new Texture2D(renderTex.width, renderTex.height, TextureFormat.RGBA32, false);
            image.ReadPixels(new Rect(0, 0, image.width, image.height), 0, 0);
            image.Apply();
            RenderTexture.active = null;
            // Destroyed at once rather than at frame end, so the clone cannot appear in the next
            // icon render.
            DestroyImmediate(clone);
            icons[gp] = image;
            return image;
        }
    }

}
