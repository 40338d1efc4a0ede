// Replaces the XML Safe Save package: plain XmlSerializer files. The original's bool argument turns on
// encryption; the game always passes false, and this stand-in writes and reads plain XML either way.
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace XMLSafeSave {
	public class XmlDataStorage<T> {
		readonly XmlSerializer serializer = new XmlSerializer(typeof(T));

		public void Save(T obj, string path, bool encrypt) {
			using (XmlWriter w = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
				serializer.Serialize(w, obj);
		}

		public T Load(string path, bool encrypt) {
			using (FileStream s = File.OpenRead(path))
				return (T)serializer.Deserialize(s);
		}
	}
}
