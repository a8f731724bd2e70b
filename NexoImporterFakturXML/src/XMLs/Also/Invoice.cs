/*
 * Maps the Also invoice XML, where the same element name repeats with different Type attributes.
 * Most values therefore come back as lists of TypedText pairs rather than named properties. Header
 * holds document references, dates and partners, while CalculationSum and LineItem hold amounts,
 * quantities and product numbers. To get one value, the reader searches a list for the wanted Type
 * and has to handle a missing list or Type itself.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Also
{
    /// <summary>
    /// References, dates, amounts and product numbers repeat and are told apart by their Type
    /// attribute.
    /// </summary>
    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "Header")]
        public Header Header { get; set; }

        [XmlElement(ElementName = "CalculationSum")]
        public List<CalculationSum> CalculationSum { get; set; }

        [XmlElement(ElementName = "LineItem")]
        public List<LineItem> LineItem { get; set; }
    }

    /// <summary>
    /// A value with its Type attribute, e.g. &lt;DateStamp Type="Due"&gt;20240331&lt;/DateStamp&gt;.
    /// </summary>
    public class TypedText
    {
        /// <summary>
        /// Type is filled from the attribute and Text from the element's character content; Type
        /// stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        public string Type { get; set; }

        [XmlText]
        public string Text { get; set; }
    }

    [XmlRoot(ElementName = "Header")]
    public class Header
    {
        [XmlElement(ElementName = "DocumentReference")]
        public List<DocumentReference> DocumentReference { get; set; }

        /// <summary>
        /// Header's DateStamp is a list, while DocumentReference's DateStamp is a single TypedText.
        /// The serializer keeps them apart because each belongs to a different parent element.
        /// </summary>
        [XmlElement(ElementName = "DateStamp")]
        public List<TypedText> DateStamp { get; set; }

        [XmlElement(ElementName = "PartnerDescription")]
        public List<PartnerDescription> PartnerDescription { get; set; }
    }

    [XmlRoot(ElementName = "DocumentReference")]
    public class DocumentReference
    {
        [XmlElement(ElementName = "DocumentNumber")]
        public TypedText DocumentNumber { get; set; }

        [XmlElement(ElementName = "DateStamp")]
        public TypedText DateStamp { get; set; }
    }

    [XmlRoot(ElementName = "PartnerDescription")]
    public class PartnerDescription
    {
        /// <summary>
        /// Type sits on the PartnerDescription element itself, as the attribute that distinguishes
        /// its repeated entries.
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        public string Type { get; set; }

        [XmlElement(ElementName = "PartnerName1")]
        public string PartnerName1 { get; set; }

        [XmlElement(ElementName = "VATRegNumber")]
        public string VATRegNumber { get; set; }

        [XmlElement(ElementName = "PartnerPostalCode")]
        public string PartnerPostalCode { get; set; }

        [XmlElement(ElementName = "PartnerCity")]
        public string PartnerCity { get; set; }

        [XmlElement(ElementName = "PartnerAddress")]
        public string PartnerAddress { get; set; }
    }

    [XmlRoot(ElementName = "CalculationSum")]
    public class CalculationSum
    {
        /// <summary>
        /// Repeated CalculationSum elements are kept apart by this VAT attribute, and each carries
        /// its own typed amounts.
        /// </summary>
        [XmlAttribute(AttributeName = "VAT")]
        public string VAT { get; set; }

        [XmlElement(ElementName = "MonetaryAmount")]
        public List<TypedText> MonetaryAmount { get; set; }
    }

    [XmlRoot(ElementName = "LineItem")]
    public class LineItem
    {
        [XmlElement(ElementName = "ProductNumber")]
        public List<TypedText> ProductNumber { get; set; }

        [XmlElement(ElementName = "ProductDescription")]
        public List<TypedText> ProductDescription { get; set; }

        [XmlElement(ElementName = "Unit")]
        public string Unit { get; set; }

        [XmlElement(ElementName = "CountryOfOrigin")]
        public string CountryOfOrigin { get; set; }

        /// <summary>
        /// On a line, VAT is a plain element rather than an attribute as on CalculationSum. The
        /// XmlElement or XmlAttribute choice must follow the file's form, or the value is silently
        /// left null.
        /// </summary>
        [XmlElement(ElementName = "VAT")]
        public string VAT { get; set; }

        [XmlElement(ElementName = "MonetaryAmount")]
        public List<TypedText> MonetaryAmount { get; set; }

        [XmlElement(ElementName = "Quantity")]
        public List<TypedText> Quantity { get; set; }
    }
}
