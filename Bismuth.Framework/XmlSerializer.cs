using System;
using System.IO;

namespace Bismuth.Framework
{
    /// <summary>
    /// Typed wrapper of the XML serializer; the extra types are the derived types it may meet.
    /// </summary>
    public class XmlSerializer<T>
    {
        private readonly System.Xml.Serialization.XmlSerializer _serializer;

        public XmlSerializer(params Type[] extraTypes)
        {
            _serializer = new System.Xml.Serialization.XmlSerializer(typeof(T), extraTypes);
        }

        public T Load(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                return (T)_serializer.Deserialize(stream);
            }
        }

        public void Save(string path, T value)
        {
            using (Stream stream = File.Create(path))
            {
                _serializer.Serialize(stream, value);
            }
        }
    }
}
