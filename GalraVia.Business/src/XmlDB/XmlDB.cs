/*
 * Keeps one object of type T mirrored in an XML file. Construction either loads the file into
 * XmlData or writes the given data out, and callers persist later changes with SerializeXMLDB.
 */
using System.IO;
using System.Xml.Serialization;


using NLog;

namespace GalraVia.Business.XmlDB
{
    public class XmlDB<T>
    {
        public T XmlData { get; set; }

        private FileInfo Filename { get; set; }

        private Logger Log { get; set; }

        public XmlDB(T xmlData, FileInfo fileName, Logger logger, bool autoLoad = true)
        {
            this.XmlData = xmlData;
            this.Log = logger;
            this.Filename = fileName;
            // Loads only when the file exists and autoLoad is true; otherwise the given data is
            // written, so autoLoad false overwrites an existing file with it.
            if (fileName.Exists & autoLoad)
            {
                this.DeserializeXMLDB();
            }
            else
            {
                this.SerializeXMLDB();
            }
        }

        public void SerializeXMLDB()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // Creates the parent directory first, which does nothing when it already exists.
            this.Filename.Directory.Create();
            using (TextWriter textWriter = new StreamWriter(this.Filename.FullName))
            {
                serializer.Serialize(textWriter, this.XmlData);
                textWriter.Close();
            }
        }

        public void DeserializeXMLDB()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (TextReader textReader = new StreamReader(this.Filename.FullName))
            {
                // Replaces XmlData wholesale with the file's content.
                this.XmlData = (T)serializer.Deserialize(textReader);
                textReader.Close();
            }
        }
    }
}
