using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Firmatec
{
    /// <summary>
    /// The converter maps this layout field for field like Wapro, so it reuses the Wapro classes.
    /// Only the root differs: with Wapro's root every such file would be taken by Wapro, which is
    /// tried first.
    /// </summary>
    [XmlRoot(ElementName = "Firmatec")]
    public class Firmatec : Wapro.Wapro
    {
    }
}
