/*
 * Deserializes a TextAsset's text into a T with XmlSerializer. A null asset is logged and returns
 * null, while malformed XML makes Deserialize throw to the caller.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace App.Model
{
    public class XMLParser
    {
        public static T LoadFromXml<T> (TextAsset xml) where T : class
        {
            if (xml == null)
            {
                Debug.LogError("Can not file xml file!! .... ");
                return null;
            }

            var serializer = new XmlSerializer(typeof(T));
            var settings = new XmlReaderSettings();
            // With no resolver the reader does not fetch external resources the document refers
            // to.
            settings.XmlResolver = null;
            var stringReader = new StringReader(xml.text);
            using (var reader = XmlReader.Create(stringReader, settings))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
