/*
 * Maps a report export whose INVOICES root holds any number of INVOICE elements. Each INVOICE has
 * a HEADER with number, dates, currency, totals and bill-to and ship-to addresses, plus DETAILS
 * with the invoice lines. Everything is bound as text, and [XmlIgnore] properties convert it
 * through Funkcje on each read. Dates use PobierzDate, the amounts use PobierzDecimal_NotNull, and
 * the tax rate uses PobierzDecimal. Because these conversions run only when read, a bad value
 * shows up when its property is accessed, not during deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using zenrilor.PreEncjeERP;

namespace NexoImporterFakturXML.XMLs.OracleReportInvoices
{
    /// <summary>
    /// Every INVOICE of the report is kept, in file order.
    /// </summary>
    [XmlRoot(ElementName = "INVOICES")]
    public class INVOICES
    {
        /// <summary>
        /// An array, so a file without INVOICE leaves it null and the converter rejects it
        /// (a List is always created); the converter reads INVOICE below.
        /// </summary>
        [XmlElement(ElementName = "INVOICE")]
        public INVOICE[] INVOICETablica { get; set; }

        /// <summary>
        /// Each read copies INVOICETablica into a new list, so edits to the result are not kept. It
        /// is null when the array is null.
        /// </summary>
        [XmlIgnore]
        public List<INVOICE> INVOICE => INVOICETablica?.ToList();
    }

    [XmlRoot(ElementName = "INVOICE")]
    public class INVOICE
    {
        [XmlElement(ElementName = "HEADER")]
        public HEADER HEADER { get; set; }

        /// <summary>
        /// Lines sit two levels down, under DETAILS and then INVOICE_LINES, and either level can be
        /// null when its element is absent.
        /// </summary>
        [XmlElement(ElementName = "DETAILS")]
        public DETAILS DETAILS { get; set; }
    }

    /// <summary>
    /// Dates and amounts are read as text. TRX_DATEField throws when the issue date is missing or
    /// unparsable, the due date then gives null, and the amounts read as 0.
    /// </summary>
    [XmlRoot(ElementName = "HEADER")]
    public class HEADER
    {
        [XmlElement(ElementName = "TRX_NUMBER")]
        public string TRX_NUMBER { get; set; }

        [XmlElement(ElementName = "TRX_DATE")]
        public string TRX_DATE { get; set; }

        /// <summary>
        /// .Value on a null PobierzDate result throws InvalidOperationException. Because the
        /// property is recomputed, every later read throws again for the same header.
        /// </summary>
        [XmlIgnore]
        public DateTime TRX_DATEField => Funkcje.PobierzDate(TRX_DATE).Value;

        [XmlElement(ElementName = "TERM_DUE_DATE")]
        public string TERM_DUE_DATE { get; set; }

        [XmlIgnore]
        public DateTime? TERM_DUE_DATEField => Funkcje.PobierzDate(TERM_DUE_DATE);

        [XmlElement(ElementName = "INVOICE_CURRENCY_CODE")]
        public string INVOICE_CURRENCY_CODE { get; set; }

        [XmlElement(ElementName = "TOTAL_ITEM_AMOUNT")]
        public string TOTAL_ITEM_AMOUNT { get; set; }

        /// <summary>
        /// The NotNull variant gives a plain decimal, so an absent total and a real zero both read
        /// as 0 and cannot be told apart here.
        /// </summary>
        [XmlIgnore]
        public decimal TOTAL_ITEM_AMOUNTField => Funkcje.PobierzDecimal_NotNull(TOTAL_ITEM_AMOUNT);

        [XmlElement(ElementName = "TOTAL_INVOICE_AMOUNT")]
        public string TOTAL_INVOICE_AMOUNT { get; set; }

        [XmlIgnore]
        public decimal TOTAL_INVOICE_AMOUNTField => Funkcje.PobierzDecimal_NotNull(TOTAL_INVOICE_AMOUNT);

        [XmlElement(ElementName = "ADDRESS")]
        public ADDRESS ADDRESS { get; set; }
    }

    [XmlRoot(ElementName = "ADDRESS")]
    public class ADDRESS
    {
        /// <summary>
        /// BILL_TO carries TAX_REFERENCE and SHIP_TO does not. Otherwise the two blocks hold the
        /// same address parts under separate element names.
        /// </summary>
        [XmlElement(ElementName = "BILL_TO")]
        public BILL_TO BILL_TO { get; set; }

        [XmlElement(ElementName = "SHIP_TO")]
        public SHIP_TO SHIP_TO { get; set; }
    }

    [XmlRoot(ElementName = "BILL_TO")]
    public class BILL_TO
    {
        [XmlElement(ElementName = "BILL_TO_CUSTOMER_NAME")]
        public string BILL_TO_CUSTOMER_NAME { get; set; }

        [XmlElement(ElementName = "TAX_REFERENCE")]
        public string TAX_REFERENCE { get; set; }

        [XmlElement(ElementName = "BILL_TO_ADDRESS1")]
        public string BILL_TO_ADDRESS1 { get; set; }

        [XmlElement(ElementName = "BILL_TO_POSTAL_CODE")]
        public string BILL_TO_POSTAL_CODE { get; set; }

        [XmlElement(ElementName = "BILL_TO_CITY")]
        public string BILL_TO_CITY { get; set; }

        [XmlElement(ElementName = "BILL_TO_COUNTRY_NAME")]
        public string BILL_TO_COUNTRY_NAME { get; set; }
    }

    [XmlRoot(ElementName = "SHIP_TO")]
    public class SHIP_TO
    {
        [XmlElement(ElementName = "SHIP_TO_CUSTOMER_NAME")]
        public string SHIP_TO_CUSTOMER_NAME { get; set; }

        [XmlElement(ElementName = "SHIP_TO_ADDRESS1")]
        public string SHIP_TO_ADDRESS1 { get; set; }

        [XmlElement(ElementName = "SHIP_TO_POSTAL_CODE")]
        public string SHIP_TO_POSTAL_CODE { get; set; }

        [XmlElement(ElementName = "SHIP_TO_CITY")]
        public string SHIP_TO_CITY { get; set; }

        [XmlElement(ElementName = "SHIP_TO_COUNTRY_NAME")]
        public string SHIP_TO_COUNTRY_NAME { get; set; }
    }

    [XmlRoot(ElementName = "DETAILS")]
    public class DETAILS
    {
        [XmlElement(ElementName = "INVOICE_LINES")]
        public INVOICE_LINES INVOICE_LINES { get; set; }
    }

    [XmlRoot(ElementName = "INVOICE_LINES")]
    public class INVOICE_LINES
    {
        /// <summary>
        /// Each INVOICE_LINE child becomes one entry, in file order.
        /// </summary>
        [XmlElement(ElementName = "INVOICE_LINE")]
        public List<INVOICE_LINE> INVOICE_LINE { get; set; }
    }

    /// <summary>
    /// Quantity, price and amount are read as text; missing or unparsable ones read as 0.
    /// </summary>
    [XmlRoot(ElementName = "INVOICE_LINE")]
    public class INVOICE_LINE
    {
        [XmlElement(ElementName = "DESCRIPTION")]
        public string DESCRIPTION { get; set; }

        [XmlElement(ElementName = "UNIT_OF_MEASURE")]
        public string UNIT_OF_MEASURE { get; set; }

        [XmlElement(ElementName = "QUANTITY_INVOICED")]
        public string QUANTITY_INVOICED { get; set; }

        /// <summary>
        /// Quantity, unit price and extended amount are separate values. Nothing here checks that
        /// EXTENDED_AMOUNTField equals QUANTITY_INVOICEDField times UNIT_SELLING_PRICEField; a line
        /// of 3 at 10 may carry any stored amount, not only 30.
        /// </summary>
        [XmlIgnore]
        public decimal QUANTITY_INVOICEDField => Funkcje.PobierzDecimal_NotNull(QUANTITY_INVOICED);

        [XmlElement(ElementName = "UNIT_SELLING_PRICE")]
        public string UNIT_SELLING_PRICE { get; set; }

        [XmlIgnore]
        public decimal UNIT_SELLING_PRICEField => Funkcje.PobierzDecimal_NotNull(UNIT_SELLING_PRICE);

        [XmlElement(ElementName = "EXTENDED_AMOUNT")]
        public string EXTENDED_AMOUNT { get; set; }

        [XmlIgnore]
        public decimal EXTENDED_AMOUNTField => Funkcje.PobierzDecimal_NotNull(EXTENDED_AMOUNT);

        /// <summary>
        /// ORDER_LINE and TAX_LINE are single optional children that are null when absent, so
        /// reaching the item code or tax rate needs a null check on the parent first.
        /// </summary>
        [XmlElement(ElementName = "ORDER_LINE")]
        public ORDER_LINE ORDER_LINE { get; set; }

        [XmlElement(ElementName = "TAX_LINE")]
        public TAX_LINE TAX_LINE { get; set; }
    }

    [XmlRoot(ElementName = "ORDER_LINE")]
    public class ORDER_LINE
    {
        [XmlElement(ElementName = "ORDERED_ITEM")]
        public string ORDERED_ITEM { get; set; }

        [XmlElement(ElementName = "ITEM_LONG_DESCRIPTION")]
        public string ITEM_LONG_DESCRIPTION { get; set; }
    }

    [XmlRoot(ElementName = "TAX_LINE")]
    public class TAX_LINE
    {
        [XmlElement(ElementName = "TAX_RATE")]
        public string TAX_RATE { get; set; }

        /// <summary>
        /// Unlike the line amounts, the tax rate stays nullable, so a missing rate (null) is kept
        /// apart from a zero rate.
        /// </summary>
        [XmlIgnore]
        public decimal? TAX_RATEField => Funkcje.PobierzDecimal(TAX_RATE);
    }
}
