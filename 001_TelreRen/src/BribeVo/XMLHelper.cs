using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BribeVo
{
	/// <summary>
	/// Klasse:                                             XMLHelper
	/// Beschreibung:                                       Hilfsklasse zum Erstellen eines Katalogs und zum generellen Ausgabe von XML-Dateien in die angegebene Datei
	/// </summary>
	public class XMLHelper
	{
		/// <summary>
		/// Methode:                                            GetObjectFromXML
		/// Beschreibung:                                       Erstellt ein deserialisiertes Objekt aus einer XML-Datei
		/// </summary>
		/// <returns>Object----ISerializable.</returns>
		/// <param name="filename">Path to the file. </param>
		public static T ParseXmlFromFile<T> (string filename) where T : class
		{
			// The file is opened outside the try, so a missing file throws to the caller instead
			// of returning null.
			FileStream fsxml = File.OpenRead (filename); // opens the actual XML file. Throws an exception if this file can not be found
			try {
				// Prepare the xml serializer with the specified type
				XmlSerializer xmlSerializer = new XmlSerializer (typeof(T));
				using (XmlReader reader = XmlReader.Create (fsxml)) {
					// With "as", a root object of another type gives null rather than an
					// exception.
					T res = xmlSerializer.Deserialize (reader) as T;
					return res;
				}
			} catch (Exception) {
				fsxml.Close ();
			} finally {
				fsxml.Close ();
			}

			// Reached when deserialization throws. The caller then gets null and no exception.
			return null;
		}
	}
}
