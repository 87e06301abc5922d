/*
 * Loads shape-key vertex sets for a flag animation from an XML TextAsset into a ScriptableObject.
 * Load expects a root element whose only child is shapekeys. Each shapekey whose first child is a
 * vertices element adds one set, decoded from the hex text inside it. The sets are copied to the
 * serialized array in document order. Any other layout is logged and returns null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using UnityEngine;

using TALROVEX;
using TALROVEX.Utils;

// XML mesh collection management

[Serializable()]
public class WorldFlagAnimation : ScriptableObject {

	public string animationName;
	public Vertices[] vertices;

	List<Vertices> _vertices = new List<Vertices>();

	public static WorldFlagAnimation Load(TextAsset keySet) {
		XmlDocument xd = new XmlDocument();
		// With no resolver, the document does not fetch external DTDs or entities.
		xd.XmlResolver = null;
		xd.LoadXml(keySet.text);
		
		if (xd.DocumentElement.ChildNodes.Count == 1 && xd.DocumentElement.ChildNodes[0].Name == "shapekeys") {
			var wfa = ScriptableObject.CreateInstance<WorldFlagAnimation>();
			wfa.animationName = keySet.name;
			var shapekeys = xd.DocumentElement.ChildNodes[0];
			for (int n = shapekeys.ChildNodes.Count, i = 0; i < n; i++) {
				var alone_shapekey = shapekeys.ChildNodes[i];
				if (alone_shapekey.Name == "shapekey") {
					var alone_shapekey_item_0 = alone_shapekey.ChildNodes[0];
					if (alone_shapekey_item_0.Name == "vertices") {
						wfa._vertices.Add(CDATAToVertex(alone_shapekey_item_0.FirstChild.Value));
					}
				}
			}
			wfa.vertices = new Vertices[wfa._vertices.Count];
			for (int n = wfa._vertices.Count, i = 0; i < n; i++) {
				wfa.vertices[i] = wfa._vertices[i];
			}
			// The list is only scratch space for Load; the array holds the result.
			wfa._vertices = null;
			return wfa;
		}
		Kernel.LogError("Invalid keyset xml file.");
		return null;
	}

	static byte[] HexToByteArray(string hex) {        
		return Enumerable.Range(0, hex.Length)
				.Where(x => 0 == x % 2) //Go through string and get each pair of hex characters (0,2), (2, 4)...
				.Select(x => Convert.ToByte(hex.Substring(x, 2), 16)) //Convert those into a byte
				.ToArray(); //Make that into an array
    }

	static Vertices CDATAToVertex(string data) {
		ArrayList r = new ArrayList();
		byte[] bytes = HexToByteArray(data);

		// Each vertex takes 12 bytes, read as three floats in x, y, z order with the machine's
		// byte order, so the decoded length has to be a multiple of 12.
		for (int i = 0; i < bytes.Length;) {
			Vector3 v;
			v.x = BitConverter.ToSingle(bytes, i);
			i += 4;
			v.y = BitConverter.ToSingle(bytes, i);
			i += 4;
			v.z = BitConverter.ToSingle(bytes, i);
			i += 4;
			
			r.Add(v);
		}
		return new Vertices(r.ToArray(typeof(Vector3)) as Vector3[]);
	}

	[Serializable()]
	public class Vertices {
		public Vector3[] array;

		public Vertices(int length) {
			array = new Vector3[length];
		}
		public Vertices(Vector3[] src) {
			array = src;
		}

		public int Length {
			get { return array.Length;}
		}
	}
}
