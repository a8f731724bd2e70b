using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Proman
{
    /// <summary>
    /// MainWindow reads this layout as Proman; the converter is written for Gartetix. They are one
    /// layout, so this only renames it. XmlType gives the subclass its own schema type name, which
    /// XmlSerializer requires when a class and its base share a name.
    /// </summary>
    [XmlType(TypeName = "Proman")]
    [XmlRoot(ElementName = "DocumentInvoice")]
    public class DocumentInvoice : Gartetix.DocumentInvoice { }
}
