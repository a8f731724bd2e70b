/*
 * Describes a flat XML document for XmlSerializer, whose root holds one Nag header and the Poz
 * lines side by side. Every value is a string, so no number or date format can fail the load.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.PdmSuw
{
    /// <summary>
    /// XmlRoot here applies only when Nag is read on its own; inside DocumentElement the element
    /// name comes from the property attribute.
    /// </summary>
    [XmlRoot(ElementName = "Nag")]
    public class Nag
    {
        [XmlElement(ElementName = "Nr")]
        public string Nr { get; set; }
        [XmlElement(ElementName = "Dat_w")]
        public string Dat_w { get; set; }
        [XmlElement(ElementName = "Dat_pl")]
        public string Dat_pl { get; set; }
        [XmlElement(ElementName = "War_n")]
        public string War_n { get; set; }
    }

    [XmlRoot(ElementName = "Poz")]
    public class Poz
    {
        [XmlElement(ElementName = "Indeks")]
        public string Indeks { get; set; }
        [XmlElement(ElementName = "Nazwa")]
        public string Nazwa { get; set; }
        [XmlElement(ElementName = "Cn")]
        public string Cn { get; set; }
        [XmlElement(ElementName = "Gtu")]
        public string Gtu { get; set; }
        [XmlElement(ElementName = "Vat")]
        public string Vat { get; set; }
        [XmlElement(ElementName = "Cenadet")]
        public string Cenadet { get; set; }
        [XmlElement(ElementName = "Cena")]
        public string Cena { get; set; }
        [XmlElement(ElementName = "Ilosc")]
        public string Ilosc { get; set; }
    }

    /// <summary>
    /// One header Nag followed by the Poz lines, all directly under the root. Every field is
    /// kept as text.
    /// </summary>
    [XmlRoot(ElementName = "DocumentElement")]
    public class DocumentElement
    {
        [XmlElement(ElementName = "Nag")]
        public Nag Nag { get; set; }
        /// <summary>
        /// Poz elements sit directly under the root without a wrapper, which is why XmlElement is
        /// used; each one becomes a list entry in file order.
        /// </summary>
        [XmlElement(ElementName = "Poz")]
        public List<Poz> Poz { get; set; }
    }
}
