using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace GameLibrary.Data
{
    public class DataFiles
    {

        /// <summary>
        ///  Create a file using a relative path (local path)  path
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="useDefaultPath">if disable then use absolute path</param>
        /// <param name="replaceOldData">if set true then an existing file is replaced</param>
        public static void CreateFile(string fileName, bool useDefaultPath = true, bool replaceOldData = true)
        {
            // Application.dataPath is joined without a separator, so fileName should begin with
            // one.
            string filePath = useDefaultPath ? Application.dataPath + fileName : fileName;

            if( File.Exists(filePath) )
            {
                if( replaceOldData )
                {
                    // The path is already complete, so DeleteFile is told not to prefix it again.
                    DeleteFile( filePath , true);
                }
                else
                {
                    return;
                }
            }

            // FileMode.Create leaves an empty file; the stream is closed straight away so the file
            // is not left locked.
            FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
            fs.Close();
        }


        /// <summary>
        /// get file data 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <param name="useDefaultPath">if disable then use absolute path</param>
        public static void OpenFile(string fileName, out string data, bool useDefaultPath = true)
        {
            // Throws if the file does not exist.
            FileStream fs     = new FileStream(useDefaultPath ? Application.dataPath + fileName :fileName, FileMode.Open);
            using(StreamReader sr = new StreamReader(fs))
            {
                data = sr.ReadToEnd();
                sr.Close();
            }

            fs.Close();
        }

        /// <summary>
        /// load file in XML Format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <param name="useDefaultPath">if disable then use absolute path</param>
        public static void LoadDataInXmlFormat<T>( string fileName, out T data, bool useDefaultPath = true)
        {
            string filePath = useDefaultPath ? Application.dataPath + fileName : fileName;
            FileStream fs = new FileStream( filePath , FileMode.Open);

            XmlSerializer xs = new XmlSerializer(typeof(T));

            XmlReaderSettings settings = new XmlReaderSettings();
            // A null resolver stops external entities and DTDs from being fetched while
            // deserializing.
            settings.XmlResolver = null;
            // The reader closes the file when it is disposed, even when deserializing throws.
            settings.CloseInput = true;
            using (XmlReader reader = XmlReader.Create(fs, settings))
            {
                data = (T)xs.Deserialize(reader);
            }

            fs.Close();
        }

        /// <summary>
        /// write file in XML Format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <param name="useDefaultPath">if disable then use absolute path</param>
        public static void WriteDataInXmlFormat<T>( string fileName, T data, bool useDefaultPath = true)
        {
            string filePath = useDefaultPath ? Application.dataPath + fileName : fileName;
            // FileMode.Create truncates an existing file before the new XML is written.
            FileStream fs = new FileStream( filePath , FileMode.Create);

            XmlSerializer xs = new XmlSerializer(typeof(T));

            xs.Serialize(fs, data);
            fs.Close();
        }


        /// <summary>
        /// write file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="data"></param>
        /// <param name="useDefaultPath">if disable then use absolute path</param>
        public static void SaveFile(string fileName, string data, bool useDefaultPath = true)
        {
            FileStream fs     = new FileStream(useDefaultPath ? Application.dataPath + fileName :fileName, FileMode.Create);
            using(StreamWriter sw = new StreamWriter(fs))
            {
                // WriteLine adds a trailing newline, so OpenFile returns the data with that
                // newline appended.
                sw.WriteLine(data);
                sw.Close();
            }

            fs.Close();

        }

        /// <summary>
        /// delete file 
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="useDefaultPath">if disable then use absolute path</param>
        public static void DeleteFile( string fileName, bool useDefaultPath = true)
        {
            string filePath = useDefaultPath ? Application.dataPath + fileName : fileName;

            if(File.Exists(filePath))
            {
                File.Delete( filePath );
            }
        }



    }
}
