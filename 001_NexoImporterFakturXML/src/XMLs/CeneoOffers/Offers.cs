using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.CeneoOffers
{
    public class Offers
    {
    }
}
