/*
 * Maps an invoice XML with upper-case Polish element names onto objects for XmlSerializer. FAKTURA
 * carries the header, the totals and both parties as flat siblings, and POZYCJE holds the repeated
 * POZYCJA lines. Every value is a string, so the load never fails on a number or date format. Any
 * parsing, including the choice of decimal separator, falls to the consumer of these objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Hasta
{
    [XmlRoot(ElementName = "POZYCJA")]
    public class POZYCJA
    {
        /// <summary>
        /// Each line carries both a product code and an EAN, read as given. Either may be null when
        /// its element is absent.
        /// </summary>
        [XmlElement(ElementName = "FAKTURAS_KOD")]
        public string FAKTURAS_KOD { get; set; }
        [XmlElement(ElementName = "FAKTURAS_EAN")]
        public string FAKTURAS_EAN { get; set; }
        [XmlElement(ElementName = "FAKTURAS_NAZWA")]
        public string FAKTURAS_NAZWA { get; set; }
        [XmlElement(ElementName = "FAKTURAS_SWWPKWIU")]
        public string FAKTURAS_SWWPKWIU { get; set; }
        [XmlElement(ElementName = "FAKTURAS_JM")]
        public string FAKTURAS_JM { get; set; }
        [XmlElement(ElementName = "FAKTURAS_ILOSC")]
        public string FAKTURAS_ILOSC { get; set; }
        [XmlElement(ElementName = "FAKTURAS_CENANETTO")]
        public string FAKTURAS_CENANETTO { get; set; }
        /// <summary>
        /// The VAT rate and the net and gross values are text, and nothing here checks that gross
        /// follows from net and rate.
        /// </summary>
        [XmlElement(ElementName = "FAKTURAS_VAT")]
        public string FAKTURAS_VAT { get; set; }
        [XmlElement(ElementName = "FAKTURAS_WARTOSCNETTO")]
        public string FAKTURAS_WARTOSCNETTO { get; set; }
        [XmlElement(ElementName = "FAKTURAS_WARTOSCBRUTTO")]
        public string FAKTURAS_WARTOSCBRUTTO { get; set; }
    }

    [XmlRoot(ElementName = "POZYCJE")]
    public class POZYCJE
    {
        /// <summary>
        /// Each POZYCJA child of POZYCJE is one list entry, in document order.
        /// </summary>
        [XmlElement(ElementName = "POZYCJA")]
        public List<POZYCJA> POZYCJA { get; set; }
    }

    /// <summary>
    /// The header, seller and buyer fields sit flat in the root; every field is kept as text.
    /// </summary>
    [XmlRoot(ElementName = "FAKTURA")]
    public class FAKTURA
    {
        [XmlElement(ElementName = "FAKTURA_NR")]
        public string FAKTURA_NR { get; set; }
        [XmlElement(ElementName = "FAKTURA_DATAWYSTAWIENIA")]
        public string FAKTURA_DATAWYSTAWIENIA { get; set; }
        [XmlElement(ElementName = "FAKTURA_DATASPRZEDAZY")]
        public string FAKTURA_DATASPRZEDAZY { get; set; }
        [XmlElement(ElementName = "FAKTURA_TERMINPLATNOSCI")]
        public string FAKTURA_TERMINPLATNOSCI { get; set; }
        /// <summary>
        /// The document totals are text as written, for example "123.45" or "123,45".
        /// </summary>
        [XmlElement(ElementName = "FAKTURA_WARTOSCNETTO")]
        public string FAKTURA_WARTOSCNETTO { get; set; }
        [XmlElement(ElementName = "FAKTURA_WARTOSCBRUTTO")]
        public string FAKTURA_WARTOSCBRUTTO { get; set; }
        [XmlElement(ElementName = "FAKTURA_SPRZEDAWCA_NAZWA")]
        public string FAKTURA_SPRZEDAWCA_NAZWA { get; set; }
        [XmlElement(ElementName = "FAKTURA_SPRZEDAWCA_NIP")]
        public string FAKTURA_SPRZEDAWCA_NIP { get; set; }
        /// <summary>
        /// Street and building number come as separate elements, so a consumer that wants one
        /// address line has to join them.
        /// </summary>
        [XmlElement(ElementName = "FAKTURA_SPRZEDAWCA_ULICA")]
        public string FAKTURA_SPRZEDAWCA_ULICA { get; set; }
        [XmlElement(ElementName = "FAKTURA_SPRZEDAWCA_NRBUDYNKU")]
        public string FAKTURA_SPRZEDAWCA_NRBUDYNKU { get; set; }
        /// <summary>
        /// The seller's postal code and city also arrive as separate elements.
        /// </summary>
        [XmlElement(ElementName = "FAKTURA_SPRZEDAWCA_KOD")]
        public string FAKTURA_SPRZEDAWCA_KOD { get; set; }
        [XmlElement(ElementName = "FAKTURA_SPRZEDAWCA_MIASTO")]
        public string FAKTURA_SPRZEDAWCA_MIASTO { get; set; }
        /// <summary>
        /// The ODBIORCA fields repeat the seller's layout for the other party.
        /// </summary>
        [XmlElement(ElementName = "FAKTURA_ODBIORCA_NAZWA")]
        public string FAKTURA_ODBIORCA_NAZWA { get; set; }
        [XmlElement(ElementName = "FAKTURA_ODBIORCA_NIP")]
        public string FAKTURA_ODBIORCA_NIP { get; set; }
        [XmlElement(ElementName = "FAKTURA_ODBIORCA_ULICA")]
        public string FAKTURA_ODBIORCA_ULICA { get; set; }
        [XmlElement(ElementName = "FAKTURA_ODBIORCA_NRBUDYNKU")]
        public string FAKTURA_ODBIORCA_NRBUDYNKU { get; set; }
        [XmlElement(ElementName = "FAKTURA_ODBIORCA_KOD")]
        public string FAKTURA_ODBIORCA_KOD { get; set; }
        [XmlElement(ElementName = "FAKTURA_ODBIORCA_MIASTO")]
        public string FAKTURA_ODBIORCA_MIASTO { get; set; }
        [XmlElement(ElementName = "POZYCJE")]
        public POZYCJE POZYCJE { get; set; }
    }
}
