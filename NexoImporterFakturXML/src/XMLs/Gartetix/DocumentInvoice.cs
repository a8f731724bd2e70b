/*
 * Maps an EDI-style invoice onto nested types for XmlSerializer: DocumentInvoice holds a header, a
 * summary, the parties and the lines, each line wrapping one LineItem. Most members have no
 * XmlElement attribute, so each element name is the property name, and the nested class names
 * never appear in the XML.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Gartetix
{
    /// <summary>
    /// Every field is kept as text: the EDI document takes the dates as they stand and the
    /// converter parses the amounts. Seller and Buyer share one party shape.
    /// </summary>
    [XmlRoot(ElementName = "DocumentInvoice")]
    public class DocumentInvoice
    {
        /// <summary>
        /// The element read here must be named InvoiceHeader. Renaming this property changes which
        /// element is read, while renaming the Naglowek class does not.
        /// </summary>
        public Naglowek InvoiceHeader { get; set; }
        public Podsumowanie InvoiceSummary { get; set; }
        public Strony InvoiceParties { get; set; }
        public Linie InvoiceLines { get; set; }

        public class Naglowek
        {
            public string InvoiceNumber { get; set; }
            public string InvoiceDate { get; set; }
            public string SalesDate { get; set; }
            public string InvoicePaymentDueDate { get; set; }
        }

        public class Podsumowanie
        {
            public string TotalGrossAmount { get; set; }
            public string TotalNetAmount { get; set; }
        }

        public class Strony
        {
            public Strona Seller { get; set; }
            public Strona Buyer { get; set; }
        }

        public class Strona
        {
            public string Name { get; set; }
            public string TaxID { get; set; }
        }

        public class Linie
        {
            /// <summary>
            /// Each Line child of InvoiceLines becomes one entry, with no extra wrapper.
            /// </summary>
            [XmlElement(ElementName = "Line")]
            public List<Linia> Line { get; set; }
        }

        public class Linia
        {
            public Towar LineItem { get; set; }
        }

        public class Towar
        {
            public string SupplierItemCode { get; set; }
            public string ItemDescription { get; set; }
            public string InvoiceQuantity { get; set; }
            public string UnitOfMeasure { get; set; }
            public string InvoiceUnitNetPrice { get; set; }
            public string NetAmount { get; set; }
            public string TaxRate { get; set; }
            /// <summary>
            /// TaxReference wraps a single ReferenceNumber element, which is read as text.
            /// </summary>
            public Referencja TaxReference { get; set; }
        }

        public class Referencja
        {
            public string ReferenceNumber { get; set; }
        }
    }
}
