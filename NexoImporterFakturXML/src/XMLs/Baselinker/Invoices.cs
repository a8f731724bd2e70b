using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace NexoImporterFakturXML.XMLs.Baselinker
{
    /// <summary>
    /// Several invoices in one file.
    /// </summary>
    [XmlRoot(ElementName = "Invoices")]
    public class Invoices
    {
        /// <summary>
        /// An array, so a file without Invoice leaves it null and the converter rejects it
        /// (a List is always created); the converter reads Invoice below.
        /// </summary>
        [XmlElement(ElementName = "Invoice")]
        public Invoice[] InvoiceTablica { get; set; }

        [XmlIgnore]
        public List<Invoice> Invoice => InvoiceTablica?.ToList();
    }

    /// <summary>
    /// Dates stay text. Amounts are kept as text; each ...Field reads its text with a dot or comma
    /// separator and gives 0 when it is empty or unreadable.
    /// </summary>
    [XmlRoot(ElementName = "Invoice")]
    public class Invoice
    {
        [XmlElement(ElementName = "Invoice_number")]
        public string Invoice_number { get; set; }

        [XmlElement(ElementName = "Date_invoice")]
        public string Date_invoice { get; set; }

        [XmlElement(ElementName = "Date_sell")]
        public string Date_sell { get; set; }

        [XmlElement(ElementName = "Currency")]
        public string Currency { get; set; }

        [XmlElement(ElementName = "Payment")]
        public string Payment { get; set; }

        [XmlElement(ElementName = "Total_price_brutto")]
        public string Total_price_brutto { get; set; }

        [XmlIgnore]
        public decimal Total_price_bruttoField => decimal.TryParse(Total_price_brutto?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "Total_price_netto")]
        public string Total_price_netto { get; set; }

        [XmlIgnore]
        public decimal Total_price_nettoField => decimal.TryParse(Total_price_netto?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "Client_information")]
        public Client_information Client_information { get; set; }

        [XmlElement(ElementName = "Items")]
        public Items Items { get; set; }
    }

    /// <summary>
    /// The customer, who becomes the buyer.
    /// </summary>
    [XmlRoot(ElementName = "Client_information")]
    public class Client_information
    {
        [XmlElement(ElementName = "Invoice_fullname")]
        public string Invoice_fullname { get; set; }

        [XmlElement(ElementName = "Invoice_nip")]
        public string Invoice_nip { get; set; }

        [XmlElement(ElementName = "Invoice_address")]
        public string Invoice_address { get; set; }

        [XmlElement(ElementName = "Invoice_postcode")]
        public string Invoice_postcode { get; set; }

        [XmlElement(ElementName = "Invoice_city")]
        public string Invoice_city { get; set; }

        [XmlElement(ElementName = "Invoice_country")]
        public string Invoice_country { get; set; }
    }

    /// <summary>
    /// The price is gross. Price and quantity are kept as text like the invoice amounts.
    /// </summary>
    [XmlRoot(ElementName = "Item")]
    public class Item
    {
        [XmlElement(ElementName = "Item_name")]
        public string Item_name { get; set; }

        [XmlElement(ElementName = "Item_sku")]
        public string Item_sku { get; set; }

        [XmlElement(ElementName = "Item_tax_rate")]
        public string Item_tax_rate { get; set; }

        [XmlElement(ElementName = "Item_price_brutto")]
        public string Item_price_brutto { get; set; }

        [XmlIgnore]
        public decimal Item_price_bruttoField => decimal.TryParse(Item_price_brutto?.Replace(".", ","), out decimal wynik) ? wynik : 0;

        [XmlElement(ElementName = "Item_quantity")]
        public string Item_quantity { get; set; }

        [XmlIgnore]
        public decimal Item_quantityField => decimal.TryParse(Item_quantity?.Replace(".", ","), out decimal wynik) ? wynik : 0;
    }

    [XmlRoot(ElementName = "Items")]
    public class Items
    {
        [XmlElement(ElementName = "Item")]
        public List<Item> Item { get; set; }
    }
}
