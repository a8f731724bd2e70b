using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Also
{
    public class Invoice
    {
    }
}
