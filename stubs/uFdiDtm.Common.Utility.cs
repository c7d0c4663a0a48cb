// Stand-in for the DTM framework that the frame application supplies: uFdiDtm.Common.Utility.
namespace uFdiDtm.Common.Utility
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;

    /// <summary>
    /// Reads and writes data contracts as XML.
    /// </summary>
    public static class DataContractSerializer<T> where T : class
    {
        /// <summary>
        /// Reads a T from XML; gives null for text that it cannot read.
        /// </summary>
        public static T Deserialize(string xml, IEnumerable<Type> knownTypes)
        {
            try
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
                {
                    return (T)new DataContractSerializer(typeof(T), knownTypes).ReadObject(reader);
                }
            }
            catch (Exception ex) when (ex is SerializationException || ex is XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a T as XML.
        /// </summary>
        public static string Serialize(T value)
        {
            using (StringWriter text = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(text))
                {
                    new DataContractSerializer(typeof(T)).WriteObject(writer, value);
                }

                return text.ToString();
            }
        }
    }
}
