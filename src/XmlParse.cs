using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Loads and saves one xml file under Resources: "xml/ach" is Resources/xml/ach.xml beside the game's data.
/// </summary>
public class XmlParse {
    private string path;

    public XmlParse(string path) {
        this.path = Path.Combine(Application.dataPath, "Resources", path + ".xml");
    }

    public T Load<T>() {
        using (var stream = File.OpenRead(path)) {
            return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }

    public void Save(object obj) {
        using (var stream = File.Create(path)) {
            new XmlSerializer(obj.GetType()).Serialize(stream, obj);
        }
    }
}
