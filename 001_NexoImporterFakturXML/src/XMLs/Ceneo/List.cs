using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Ceneo
{
    public class List
    {
    }
}
