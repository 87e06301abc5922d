/*
 * Maps flag codes to cells on texture atlases and stores flag animations for the controllers.
 * Start reads the comma-separated order list from flagXml and records each code's position as its
 * index in flagLookup. IndexOfISO finds a code under the values element, saves its full name for
 * textureName and returns that index. GetTexture and GetTextureOffset turn an index into an atlas
 * sheet and a UV offset in a grid dx cells wide.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class WorldFlagMain : MonoBehaviour
{
    /// <summary>
    /// Atlas sheets; each holds count cells, and an index of count or more moves on to the next
    /// sheet.
    /// </summary>
    public Texture[] textures;

    private float dx = -1f;
    private float dy = -1f;
    private Vector2 _scale;
    private int count;
    private string[] flagIndexes;
    private Dictionary<string, int> flagLookup = new Dictionary<string, int>();
    private XmlDocument doc = new XmlDocument();
    public int shapeLoadCount = 10;

    private string _name = string.Empty;

    public TextAsset flagXml;
    
    public TextAsset[] animationsToLoad;

    [SerializeField]
    public WorldFlagAnimation[] animations;

    private void Start()
    {
        dx = 4f;
        dy = 6.0235295f;
        _scale = new Vector2(1f / dx, 1f / dy);
        // With dx 4 and dy 6.0235295, each sheet holds 4 * 6 = 24 cells.
        count = (int)((Mathf.Floor(dx) * Mathf.Floor(dy)));

        if (flagXml != null && flagXml.text != string.Empty)
        {
            doc.LoadXml(flagXml.text);

            System.Xml.XmlNode texts = doc.SelectSingleNode("//flags/order");
            XmlNode flags = texts.FirstChild;

            if (flags != null)
            {
                // The position of a code in this comma-separated list becomes its index. A
                // repeated code makes Dictionary.Add throw.
                flagIndexes = flags.Value.Split(new char[] { ',' });

                for (int i = 0; i < flagIndexes.Length; i++)
                {
                    flagLookup.Add(flagIndexes[i].Trim().ToUpper(), i);
                }
            }
        }
    }

    public Vector2 textureSize
    {
        get
        {
            return new Vector2(textures[0].width, textures[0].height);
        }
    }

    public Vector2 textureScale
    {
        get { return _scale; }
    }

    public string textureName
    {
        get 
        { 
            return _name; 
        }
    }

    public Texture GetTexture(int idx)
    {
        if (idx == -1)
        {
            return null;
        }
        Texture texture = null;
        int sheet = 0;
        // For example, with count 24, index 50 gives sheet 2. The method returns null when fewer
        // sheets exist.
        while (idx >= count)
        {
            idx -= count;
            sheet++;
        }
        if (sheet < textures.Length)
        {
            texture = textures[sheet];
        }
        if (texture != null)
        {
            return texture;
        }
        return null;
    }

    public string RandomFlag()
    {
        return this.flagIndexes[UnityEngine.Random.Range(0, this.flagIndexes.Length)];
    }

    public Vector2 GetTextureOffset(int idx)
    {
        while (idx >= count)
        {
            idx -= count;
        }
        // For example, index 5 with dx 4 gives row 1 and column 1, so the offset x is 0.25.
        float row = Mathf.Floor(idx / dx);
        float column = idx - (row * dx);
        // V is measured from the bottom, so row 0 starts at 1 - 1/dy and each later row is 1/dy
        // lower.
        return new Vector2(column * _scale.x, dy * _scale.y - (row + 1f) * _scale.y);
    }

    public int IndexOfISO(string code)
    {
        if (this.doc.DocumentElement != null)
        {
            // Codes are trimmed and upper-cased the same way as the flagLookup keys, and
            // XPathLiteral quotes them for the query.
            System.Xml.XmlNode node = doc.SelectSingleNode("//flags/values/value[short = " + XPathLiteral(code.Trim().ToUpper()) + "]");

            if (node != null)
            {
                _name = node.SelectSingleNode("full").FirstChild.Value;
                // This assumes the code is also in the order list; if it is not, the dictionary
                // indexer throws.
                return this.flagLookup[code.Trim().ToUpper()];
            }
            else
            {
                return -1;
            }

        }
        return -1;
    }

    /// <summary>
    /// Uses whichever quote the value lacks. When both appear, it builds concat; for example, a"b'
    /// becomes concat("a", '"', "b'").
    /// </summary>
    private static string XPathLiteral(string value)
    {
        if (!value.Contains("\""))
        {
            return "\"" + value + "\"";
        }
        if (!value.Contains("'"))
        {
            return "'" + value + "'";
        }
        return "concat(\"" + value.Replace("\"", "\", '\"', \"") + "\")";
    }
}
