/*
 * Loads key-to-text pairs from a .po resource into a static table and looks keys up in it. The
 * component is a singleton, kept on a GameObject named "TextManager" that is found or created on
 * first use. If loading fails, the table is set to null, so GetText returns every key unchanged.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

namespace TALROVEX {
    public class TextManager : MonoBehaviour
    {
        const string TextManagerObjectName = "TextManager";

        // singleton:
        private TextManager() { }
        private static TextManager instance;

        private static Hashtable textTable;

        private static TextManager Instance
        {
            get
            {
                // Searches the scene for an existing "TextManager" object before creating a new
                // one.
                if (instance == null)
                {
                    if (GameObject.Find(TextManagerObjectName) != null)
                        instance = GameObject.Find(TextManagerObjectName).GetComponent<TextManager>();
                    else
                    {
                        GameObject go = new GameObject(TextManagerObjectName);
                        instance = go.AddComponent(typeof(TextManager)) as TextManager;
                    }
                }

                return instance;
            }
        }

        public static TextManager GetInstance()
        {
            return Instance;
        }

        public static bool LoadLanguage(string filename)
        {
            GetInstance();

            // Names shorter than 2 characters select the default texts; the check also keeps the
            // Substring(0, 2) calls below in range.
            if (filename == null || filename.Length < 2)
            {
                Kernel.LogInfo("[TextManager] loading default language.");

                textTable = null;
                return false;
            }

            // Lookup order for "pt-PT": Languages/pt-PT.po, then Languages/pt.po, then, for "pt"
            // and "si" only, Languages/pt-rBR.po or Languages/si-rLK.po.
            string langCompleteRes = "Languages/" + filename + ".po";
            TextAsset fileText = (TextAsset)Resources.Load(langCompleteRes, typeof(TextAsset));

            if (fileText == null)
            {
                string langLangRes = "Languages/" + filename.Substring(0, 2) + ".po";
                fileText = (TextAsset)Resources.Load(langLangRes, typeof(TextAsset));

                if (fileText == null)
                {
                    if (filename.Substring(0, 2) == "pt" || filename.Substring(0, 2) == "si")
                    {
                        string langLangPortuguese = "Languages/" + filename.Substring(0, 2) + (filename.Substring(0, 2) == "pt" ? "-rBR" : "-rLK") + ".po";
                        fileText = (TextAsset)Resources.Load(langLangPortuguese, typeof(TextAsset));

                        if (fileText == null)
                        {
                            Kernel.LogError("[TextManager] " + langLangPortuguese + " file not found.");
                            textTable = null;

                            return false;
                        }
                        else
                            Kernel.LogInfo("[TextManager] loading (lang + default region): " + langLangPortuguese);
                    }
                    else
                    {
                        Kernel.LogError("[TextManager] " + langLangRes + " file not found.");
                        textTable = null;
                        return false;
                    }
                }
                else
                    Kernel.LogInfo("[TextManager] loading (lang): " + langLangRes);
            }
            else
                Kernel.LogInfo("[TextManager] loading (lang+region): " + langCompleteRes);

            if (textTable == null)
                textTable = new Hashtable();

            // Reloading replaces every entry from the previous language.
            textTable.Clear();
            StringReader fileReader = new StringReader(fileText.text);

            string msgid = null;
            string msgstr = null;

            string line;
            while ((line = fileReader.ReadLine()) != null)
            {
                if (line.StartsWith("msgid \""))
                {
                    // Removes the `msgid "` prefix and the closing quote: `msgid "Hello"` (13
                    // chars) gives Substring(7, 5), "Hello".
                    msgid = line.Substring(7, line.Length - 8);
                }
                else if (line.StartsWith("msgstr \""))
                    msgstr = line.Substring(8, line.Length - 9);
                else if (msgid != null && msgstr != null)
                {
                    // The pair is stored on the first line that is neither a msgid nor a msgstr,
                    // such as a blank line. Hashtable.Add throws on a repeated msgid.
                    textTable.Add(msgid, msgstr);
                    msgstr = null;
                    msgid = null;
                }
            }
            // The last entry may end the file on its msgstr line, with no blank line after it.
            if (msgid != null && msgstr != null)
                textTable.Add(msgid, msgstr);

            fileReader.Close();

            return true;
        }

        public static string GetText(string key)
        {
            // An empty translation counts as missing, so the key itself is returned.
            if (key != null && textTable != null && textTable.ContainsKey(key))
            {
                string t = (string)textTable[key];
                if (t.Length > 0)
                    key = t;
            }

            return key;
        }
    }
}
