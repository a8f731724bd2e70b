/*
 * Maps a TAS receipt XML whose single NEW_TA carries the invoice ID, a date, the payment
 * description, the sale total, the head office party, and repeated ART_SALE and VAT entries.
 * ARTICLE.SzVatPrintCode is the key that links a sale line to the VAT entry carrying the same
 * code. Most fields are text. The total and the entered quantities, however, are decimal
 * properties that XmlSerializer parses itself, so those elements must hold dot-decimal numbers or
 * the whole file fails to deserialize.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.Makro
{
    [XmlRoot(ElementName = "INVOICE_ID")]
    public class INVOICE_ID
    {
        [XmlElement(ElementName = "SzInvoiceID")]
        public string SzInvoiceID { get; set; }
    }

    [XmlRoot(ElementName = "PAYMENT")]
    public class PAYMENT
    {
        [XmlElement(ElementName = "SzPayDesc")]
        public string SzPayDesc { get; set; }
    }

    [XmlRoot(ElementName = "MEDIA")]
    public class MEDIA
    {
        /// <summary>
        /// Only one PAYMENT is bound. Its SzPayDesc is the payment description, kept as text.
        /// </summary>
        [XmlElement(ElementName = "PAYMENT")]
        public PAYMENT PAYMENT { get; set; }
    }

    /// <summary>
    /// SzDate is yyyyMMdd text, parsed by the converter.
    /// </summary>
    [XmlRoot(ElementName = "HEADER")]
    public class HEADER
    {
        [XmlElement(ElementName = "SzDate")]
        public string SzDate { get; set; }
    }

    [XmlRoot(ElementName = "TOTAL")]
    public class TOTAL
    {
        /// <summary>
        /// Parsed by XmlSerializer with a dot separator; a missing element reads as 0.
        /// </summary>
        [XmlElement(ElementName = "DTotalSale")]
        public decimal DTotalSaleField { get; set; }
    }

    [XmlRoot(ElementName = "HEADOFFICE")]
    public class HEADOFFICE
    {
        /// <summary>
        /// The head office fields are the party's address description, tax number, zip code, city
        /// and street, each kept as text.
        /// </summary>
        [XmlElement(ElementName = "SzHeadOfficePartyAddressDescription")]
        public string SzHeadOfficePartyAddressDescription { get; set; }
        [XmlElement(ElementName = "SzHeadOfficeCompanyTaxNmbr")]
        public string SzHeadOfficeCompanyTaxNmbr { get; set; }
        [XmlElement(ElementName = "SzHeadOfficePartyAddressPostalLocationZipCode")]
        public string SzHeadOfficePartyAddressPostalLocationZipCode { get; set; }
        [XmlElement(ElementName = "SzHeadOfficePartyAddressCityName")]
        public string SzHeadOfficePartyAddressCityName { get; set; }
        [XmlElement(ElementName = "SzHeadOfficePartyAddressStreetName")]
        public string SzHeadOfficePartyAddressStreetName { get; set; }
    }

    [XmlRoot(ElementName = "EXT_STORE")]
    public class EXT_STORE
    {
        [XmlElement(ElementName = "HEADOFFICE")]
        public HEADOFFICE HEADOFFICE { get; set; }
    }

    [XmlRoot(ElementName = "ARTICLE")]
    public class ARTICLE
    {
        [XmlElement(ElementName = "SzItemID")]
        public string SzItemID { get; set; }
        [XmlElement(ElementName = "SzDescription")]
        public string SzDescription { get; set; }
        /// <summary>
        /// Key into NEW_TA.VAT: the VAT entry whose SzVatPrintCode holds the same text gives the
        /// rate for this article.
        /// </summary>
        [XmlElement(ElementName = "SzVatPrintCode")]
        public string SzVatPrintCode { get; set; }
        [XmlElement(ElementName = "SzDesc1")]
        public string SzDesc1 { get; set; }
    }

    [XmlRoot(ElementName = "ART_SALE")]
    public class ART_SALE
    {
        [XmlElement(ElementName = "ARTICLE")]
        public ARTICLE ARTICLE { get; set; }
        /// <summary>
        /// DFinalMUPrice stays text, so a blank or oddly formatted price does not stop
        /// deserialization; DFinalMUPriceField turns it into a number.
        /// </summary>
        [XmlElement(ElementName = "DFinalMUPrice")]
        public string DFinalMUPrice { get; set; }

        /// <summary>
        /// DFinalMUPrice parsed as a number; 0 when blank or not a number.
        /// </summary>
        [XmlIgnore]
        public decimal DFinalMUPriceField => Funkcje.PobierzDecimal(DFinalMUPrice) ?? 0;

        [XmlElement(ElementName = "EanSingle")]
        public string EanSingle { get; set; }
        [XmlElement(ElementName = "CnCode")]
        public string CnCode { get; set; }

        /// <summary>
        /// Parsed by XmlSerializer with a dot separator; a missing element reads as 0.
        /// </summary>
        [XmlElement(ElementName = "DQuantityEntry")]
        public decimal DQuantityEntryField { get; set; }
    }

    /// <summary>
    /// One VAT rate of the receipt, looked up by its print code.
    /// </summary>
    [XmlRoot(ElementName = "VAT")]
    public class VAT
    {
        [XmlElement(ElementName = "SzVatPrintCode")]
        public string SzVatPrintCode { get; set; }
        [XmlElement(ElementName = "DVatValue")]
        public string DVatValue { get; set; }
    }

    /// <summary>
    /// ART_SALE and VAT elements repeat directly under NEW_TA, with no wrapper element.
    /// </summary>
    [XmlRoot(ElementName = "NEW_TA")]
    public class NEW_TA
    {
        [XmlElement(ElementName = "INVOICE_ID")]
        public INVOICE_ID INVOICE_ID { get; set; }
        [XmlElement(ElementName = "HEADER")]
        public HEADER HEADER { get; set; }
        [XmlElement(ElementName = "MEDIA")]
        public MEDIA MEDIA { get; set; }
        [XmlElement(ElementName = "TOTAL")]
        public TOTAL TOTAL { get; set; }
        [XmlElement(ElementName = "EXT_STORE")]
        public EXT_STORE EXT_STORE { get; set; }
        /// <summary>
        /// Every ART_SALE child of NEW_TA in file order, one entry per sale line. The same article
        /// appearing twice stays as two entries.
        /// </summary>
        [XmlElement(ElementName = "ART_SALE")]
        public List<ART_SALE> ART_SALE { get; set; }
        [XmlElement(ElementName = "VAT")]
        public List<VAT> VAT { get; set; }
    }

    [XmlRoot(ElementName = "TAS")]
    public class TAS
    {
        /// <summary>
        /// TAS holds exactly one NEW_TA; if that element is missing, the whole receipt body is
        /// null.
        /// </summary>
        [XmlElement(ElementName = "NEW_TA")]
        public NEW_TA NEW_TA { get; set; }
    }
}
