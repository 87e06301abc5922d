/*
 * Stores a list of coordinates and serializes it as XML element text. WriteXml writes the
 * coordinates' ISO strings joined with no separator, and ReadXml reads that text back through
 * ParseIsoString.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;

namespace TALROVEX.Utils
{
    [Serializable]
    public class CoordinateList : List<Coordinate>, IXmlSerializable
    {
        public CoordinateList()
        {
        }

        #region IXmlSerialisable Members

        XmlSchema IXmlSerializable.GetSchema( )
        {
            // eats nasty warnings
            return null;
        }

        void IXmlSerializable.ReadXml( XmlReader reader )
        {
            try
            {
                string latLonString = reader.ReadElementContentAsString().Trim();
                ParseIsoString(latLonString);
            }
            catch
            {
                // Any read or parse failure is replaced by this general exception, so the original
                // exception's type and message are lost.
                throw new Exception("CoordinateList.ReadXml: Error parsing coordinate list");
            }
        }

        void IXmlSerializable.WriteXml( XmlWriter writer )
        {
            writer.WriteString((this.ToString()));
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach(Coordinate c in this)
                sb.Append(c.ToString("ISO"));
            return sb.ToString();
        }

        public void ParseIsoString(string isoStr)
        {
            // Clears the list first, then parses each piece before the last '/' with its '/' added
            // back. Text after the final '/' is dropped. For example, "A/B/" splits into "A", "B"
            // and "", giving two coordinates parsed from "A/" and "B/".
            string[] splitter = isoStr.Split('/');
            Clear();
            for(int i = 1; i < splitter.Length; i++)
            {
                Coordinate coor = new Coordinate();
                coor.ParseIsoString(splitter[i - 1] + "/");
                Add(coor);
            }
        }

        #endregion
    }
}
