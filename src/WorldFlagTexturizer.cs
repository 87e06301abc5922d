/*
 * Keeps this object's material showing the flag named by flagCode. Update detects a change and,
 * once the WorldFlagMain found on the "WorldFlags" object is available, resolves the code to an
 * index. It then sets the texture, scale and offset from that index.
 */
using UnityEngine;

public class WorldFlagTexturizer : MonoBehaviour
{
    private MeshRenderer renderer;

    private WorldFlagMain wft;

    public string flagCode { get; set; }
    private string _flagCode = string.Empty;
    /// <summary>
    /// Stays set until wft and renderer both exist, so a code set before they are found is still
    /// applied later.
    /// </summary>
    private bool isDirty = false;
    GameObject textures;

    void Start()
    {
        flagCode = flagCode ?? string.Empty;
        renderer = this.transform.GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
        textures = GameObject.Find("WorldFlags");

        if (textures != null)
        {
            wft = textures.transform.GetComponent("WorldFlagMain") as WorldFlagMain;
        }
        else
        {
            TALROVEX.Kernel.LogError("WorldFlags Gameobject not found! Add it from /WorldFlags/Flags");
        }
    }

    void Update()
    {
        if (flagCode != _flagCode)
        {
            _flagCode = flagCode;
            isDirty = true;
        }

        if (wft != null && renderer != null && isDirty)
        {
            SetTexture(_flagCode);
            isDirty = false;
        }
    }

    /// <summary>
    /// Index -1 from an unknown code gives a null texture, so the material keeps its current
    /// texture.
    /// </summary>
    private void SetTexture(int index)
    {
        Texture texture = wft.GetTexture(index);
        if (texture != null)
        {
            // Renderer.material gives this renderer its own material instance, so other flags
            // sharing the material are not changed.
            renderer.material.mainTexture = texture;
            renderer.material.mainTextureScale = wft.textureScale;
            renderer.material.mainTextureOffset = wft.GetTextureOffset(index);
        }
    }

    private void SetTexture(string iso_3)
    {
        SetTexture(wft.IndexOfISO(iso_3));
    }
}
