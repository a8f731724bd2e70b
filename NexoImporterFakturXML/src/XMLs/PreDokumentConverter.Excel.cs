/*
 * Turns a DataTable read from a spreadsheet into an ErpLinkerDocuments holding exactly one
 * EDocument, with each non-empty row becoming one line item of that document. Document-level
 * fields such as type, numbers, dates, currency, summary totals and the buyer, delivery, payer and
 * seller addresses come from optional named columns on every row. A non-blank cell overwrites what
 * an earlier row set, so the last non-blank value wins. Item fields are gathered per row into
 * locals, turned into a DocumentItem, and parsed with PobierzDecimal and PobierzDate. Missing
 * columns and most bad header cells are skipped quietly, but a failing quantity or item price
 * parse aborts the whole conversion, and parties left empty are replaced by null at the end.
 */
using erpLinker_EDI_XML;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace NexoImporterFakturXML.XMLs
{
    public static partial class PreDokumentConverter
    {


        /// <summary>
        /// Reads the table in one pass. Row order matters in two ways: for document-level fields, a
        /// later non-blank cell replaces an earlier one, and items are added in row order. Columns
        /// are found with DataColumnCollection.IndexOf, which returns -1 for an absent column, so a
        /// sheet may carry any subset of the recognised columns.
        /// </summary>
        public static ErpLinkerDocuments ConvertExcel(DataTable dTable)
        {
            // The wrapper list gets a single document right away and nothing later adds another,
            // so callers receive exactly one document even when every row is empty or skipped.
            ErpLinkerDocuments erpDocs = new ErpLinkerDocuments();
            erpDocs.Documents = new List<EDocument>();

            var newDoc = new EDocument();
            erpDocs.Documents.Add(newDoc);

            // Shipping and the four address objects are created before the loop because the column
            // handlers below write into their properties with no null checks; the ones that stay
            // empty are pruned after the loop.
            newDoc.Shipping = new Shipping();
            newDoc.Buyer = new AddressData();
            newDoc.DeliveryAddress = new AddressData();
            newDoc.Payer = new AddressData();
            newDoc.Seller = new AddressData();

            for (int x = 0; x < dTable.Rows.Count; x++)
            {
                // This outer catch covers the whole row. If a step outside the per-column guards
                // throws, such as the quantity or a price parse, the error is rethrown, so the
                // sheet gives no document instead of one with a missing or half-filled item.
                try
                {
                    // Rows that RowIsEmpy reports as empty are skipped entirely: they add no item
                    // and change no header field.
                    if (RowIsEmpy(dTable.Rows[x])) continue;

                    // An absent column, a blank cell or unrecognised text leaves Type as it was. A
                    // DBNull cell becomes an empty string through ToString, which the whitespace
                    // test filters out.
                    try { if (dTable.Columns.IndexOf("DocumentType") >= 0) { var str = dTable.Rows[x]["DocumentType"]?.ToString();
                            if (!string.IsNullOrWhiteSpace(str))
                            {
                                // Lower-casing and removing spaces lets variants match. For
                                // example, "Faktura Sprzedazy" becomes "fakturasprzedazy" and "FS"
                                // becomes "fs", and both give SalesInvoice. Only space characters
                                // are removed, so a tab or other stray character inside the text
                                // prevents a match.
                                string _str = str.ToLower().Replace(" ", "");

                                // Branches accept English names, numeric codes, short symbols and,
                                // for several kinds, Polish words. The first matching branch wins,
                                // and no accepted value appears in two branches.
                                if (_str == "salesinvoice" || _str == "invoice" || _str == "1" || _str == "fs" || _str == "fakturasprzedazy") newDoc.Type = EDocumentType.SalesInvoice;
                                else if (_str == "purchaseinvoice" || _str == "purchase" || _str == "2" || _str == "fz" || _str == "fakturazakupu") newDoc.Type = EDocumentType.PurchaseInvoice;
                                else if (_str == "receipt" || _str == "5" || _str == "pa" || _str == "paragon" || _str == "pai") newDoc.Type = EDocumentType.Bill;
                                else if (_str == "order" || _str == "3" || _str == "zk" || _str == "zamowienie" || _str == "zam" || _str == "zamówienie") newDoc.Type = EDocumentType.CustomerOrder;
                                else if (_str == "ordertosupplier" || _str == "4" || _str == "zd" || _str == "zamowieniedodostawcy") newDoc.Type = EDocumentType.OrderToSupplier;
                                else if (_str == "proforma" || _str == "pro forma" || _str == "8" || _str == "fp") newDoc.Type = EDocumentType.ProFormaInvoice;
                                else if (_str == "grn" || _str == "goodsreceivednote" || _str == "7" || _str == "pz") newDoc.Type = EDocumentType.GoodsReceivedNote;
                                else if (_str == "ci" || _str == "sci" || _str == "stockissueconfirm" || _str == "6" || _str == "wz") newDoc.Type = EDocumentType.StockIssueConfirm;
                                else if (_str == "io" || _str == "internaloutbound" || _str == "rw" || _str == "11") newDoc.Type = EDocumentType.IO;
                                else if (_str == "ii" || _str == "internalinbound" || _str == "pw" || _str == "12") newDoc.Type = EDocumentType.II;
                            }
                        }
                    } catch (Exception) { }
                    // int.TryParse leaves Number unchanged, without an error, for text that is not
                    // a whole number. For example, "12" sets 12, but "12.0" or "FV/12" leave the
                    // earlier value untouched.
                    try { if (dTable.Columns.IndexOf("Number") >= 0) { if (int.TryParse(dTable.Rows[x]["Number"]?.ToString(), out int nr)) newDoc.Number = nr; } } catch (Exception) { }
                    // Plain text header fields all follow this pattern: the value is copied as-is
                    // only when the column exists and the cell is not blank, so a blank cell in a
                    // later row never erases an earlier value.
                    try { if (dTable.Columns.IndexOf("NumberFull") >= 0) { var str = dTable.Rows[x]["NumberFull"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.NumberFull = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("NumberExternal") >= 0) { var str = dTable.Rows[x]["NumberExternal"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.NumberExternal = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("VatTransactionType") >= 0) {
                            var str = dTable.Rows[x]["VatTransactionType"]?.ToString(); 
                            if (!string.IsNullOrWhiteSpace(str))
                            {
                                // GetTransakcjaHandlowa turns the text into the enum value. If it
                                // throws, the surrounding catch leaves VatTransactionType as it
                                // was.
                                newDoc.VatTransactionType = GetTransakcjaHandlowa(str);
                            }
                        } } catch (Exception) { }
                    // VAT_OSS is read after VatTransactionType, so within one row an affirmative
                    // flag overrides the transaction type just set. A negative or unrecognised
                    // flag such as "no" or "0" changes nothing, so it does not clear an earlier
                    // ForeignB2CServices.
                    try { if (dTable.Columns.IndexOf("VAT_OSS") >= 0) { var str = dTable.Rows[x]["VAT_OSS"]?.ToString(); 
                            if (!string.IsNullOrWhiteSpace(str)) 
                            {
                                // Trimming and lower-casing let values such as " Yes " or "TAK"
                                // match the accepted affirmative tokens.
                                str = str.Trim().ToLower();
                                if (str == "1" || str == "true" || str == "tak" || str == "yes" || str == "y" || str == "t")
                                {
                                    newDoc.VatTransactionType = EDocumentVatTransactionType.ForeignB2CServices;
                                }
                            }
                        } } catch (Exception) { }
                    // The OSS country and information fields are copied as text regardless of the
                    // VAT_OSS flag, so they are stored even when the flag is absent or negative.
                    try { if (dTable.Columns.IndexOf("VAT_OSS_ShippingStartCountry") >= 0) { var str = dTable.Rows[x]["VAT_OSS_ShippingStartCountry"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.VAT_OSS_ShippingStartCountry = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("VAT_OSS_ShippingDeliveryCountry") >= 0) { var str = dTable.Rows[x]["VAT_OSS_ShippingDeliveryCountry"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.VAT_OSS_ShippingDeliveryCountry = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("VAT_OSS_AdditionalInformation") >= 0) { var str = dTable.Rows[x]["VAT_OSS_AdditionalInformation"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.VAT_OSS_AdditionalInformation = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Subtitle") >= 0) { var str = dTable.Rows[x]["Subtitle"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Subtitle = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Category") >= 0) { var str = dTable.Rows[x]["Category"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Category = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Warehouse") >= 0) { var str = dTable.Rows[x]["Warehouse"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Warehouse = str; } } catch (Exception) { }
                    // Dates are stored as the cell's text without parsing. For a DateTime cell,
                    // that text is what DateTime.ToString gives under the current culture, so its
                    // format can differ between machines.
                    try { if (dTable.Columns.IndexOf("CreationDate") >= 0) { var str = dTable.Rows[x]["CreationDate"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.CreationDate = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryDate") >= 0) { var str = dTable.Rows[x]["DeliveryDate"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryDate = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Currency") >= 0) { var str = dTable.Rows[x]["Currency"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Currency = str; } } catch (Exception) { }
                    // The rate goes through PobierzDecimalNullable rather than PobierzDecimal. Any
                    // exception from it is swallowed here, leaving CurrencyExchangeRate unchanged.
                    try { if (dTable.Columns.IndexOf("CurrencyRate") >= 0) { var str = dTable.Rows[x]["CurrencyRate"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.CurrencyExchangeRate = PobierzDecimalNullable(str); } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("PaymentTypeName") >= 0) { var str = dTable.Rows[x]["PaymentTypeName"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.PaymentTypeName = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("PaymentDueDate") >= 0) { var str = dTable.Rows[x]["PaymentDueDate"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.PaymentDueDate = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Description") >= 0) { var str = dTable.Rows[x]["Description"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Description = str; } } catch (Exception) { }
                    // Carrier data goes onto the Shipping object created before the loop.
                    try { if (dTable.Columns.IndexOf("Carrier") >= 0) { var str = dTable.Rows[x]["Carrier"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Shipping.Carrier = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("CarrierTrackingCode") >= 0) { var str = dTable.Rows[x]["CarrierTrackingCode"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Shipping.TrackingCode = str; } } catch (Exception) { }
                    // Summary totals use PobierzDecimal like item prices do, but here a parse
                    // error is swallowed by the per-column catch. A bad total is therefore just
                    // skipped, while a bad item price aborts the import.
                    try { if (dTable.Columns.IndexOf("Summary_Subtotal") >= 0) { var str = dTable.Rows[x]["Summary_Subtotal"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Summary.Subtotal = PobierzDecimal(str, "Summary_Subtotal"); } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Summary_TotalWithTax") >= 0) { var str = dTable.Rows[x]["Summary_TotalWithTax"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Summary.TotalWithTax = PobierzDecimal(str, "Summary_TotalWithTax"); } } catch (Exception) { }
                    // Buyer columns carry the Buyer_ prefix, and the DeliveryAddress, Payer and
                    // Seller blocks reuse the same suffixes with their own prefixes. Supporting a
                    // new address field means adding a line to each block that should read it.
                    try { if (dTable.Columns.IndexOf("Buyer_CompanyName") >= 0) { var str = dTable.Rows[x]["Buyer_CompanyName"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.CompanyName = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_TaxID") >= 0) { var str = dTable.Rows[x]["Buyer_TaxID"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.TaxID = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_Reference") >= 0) { var str = dTable.Rows[x]["Buyer_Reference"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.Reference = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_Street") >= 0) { var str = dTable.Rows[x]["Buyer_Street"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.Street = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_StreetNumber") >= 0) { var str = dTable.Rows[x]["Buyer_StreetNumber"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.StreetNumber = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_City") >= 0) { var str = dTable.Rows[x]["Buyer_City"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.City = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_PostCode") >= 0) { var str = dTable.Rows[x]["Buyer_PostCode"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.PostCode = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_Country") >= 0) { var str = dTable.Rows[x]["Buyer_Country"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.Country = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_Email") >= 0) { var str = dTable.Rows[x]["Buyer_Email"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.Email = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Buyer_Phone") >= 0) { var str = dTable.Rows[x]["Buyer_Phone"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Buyer.Phone = str; } } catch (Exception) { }

                    // Unlike the other three parties, DeliveryAddress has no Reference column.
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_CompanyName") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_CompanyName"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.CompanyName = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_TaxID") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_TaxID"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.TaxID = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_Street") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_Street"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.Street = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_StreetNumber") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_StreetNumber"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.StreetNumber = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_City") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_City"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.City = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_PostCode") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_PostCode"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.PostCode = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_Country") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_Country"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.Country = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_Email") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_Email"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.Email = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("DeliveryAddress_Phone") >= 0) { var str = dTable.Rows[x]["DeliveryAddress_Phone"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.DeliveryAddress.Phone = str; } } catch (Exception) { }

                    // The Payer block mirrors the Buyer block field for field, including
                    // Reference.
                    try { if (dTable.Columns.IndexOf("Payer_CompanyName") >= 0) { var str = dTable.Rows[x]["Payer_CompanyName"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.CompanyName = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_TaxID") >= 0) { var str = dTable.Rows[x]["Payer_TaxID"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.TaxID = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_Reference") >= 0) { var str = dTable.Rows[x]["Payer_Reference"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.Reference = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_Street") >= 0) { var str = dTable.Rows[x]["Payer_Street"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.Street = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_StreetNumber") >= 0) { var str = dTable.Rows[x]["Payer_StreetNumber"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.StreetNumber = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_City") >= 0) { var str = dTable.Rows[x]["Payer_City"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.City = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_PostCode") >= 0) { var str = dTable.Rows[x]["Payer_PostCode"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.PostCode = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_Country") >= 0) { var str = dTable.Rows[x]["Payer_Country"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.Country = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_Email") >= 0) { var str = dTable.Rows[x]["Payer_Email"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.Email = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Payer_Phone") >= 0) { var str = dTable.Rows[x]["Payer_Phone"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Payer.Phone = str; } } catch (Exception) { }

                    // The Seller block is read like the Buyer and Payer blocks; if nothing lands
                    // in it, it is nulled after the loop.
                    try { if (dTable.Columns.IndexOf("Seller_CompanyName") >= 0) { var str = dTable.Rows[x]["Seller_CompanyName"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.CompanyName = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_TaxID") >= 0) { var str = dTable.Rows[x]["Seller_TaxID"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.TaxID = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_Reference") >= 0) { var str = dTable.Rows[x]["Seller_Reference"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.Reference = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_Street") >= 0) { var str = dTable.Rows[x]["Seller_Street"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.Street = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_StreetNumber") >= 0) { var str = dTable.Rows[x]["Seller_StreetNumber"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.StreetNumber = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_City") >= 0) { var str = dTable.Rows[x]["Seller_City"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.City = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_PostCode") >= 0) { var str = dTable.Rows[x]["Seller_PostCode"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.PostCode = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_Country") >= 0) { var str = dTable.Rows[x]["Seller_Country"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.Country = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_Email") >= 0) { var str = dTable.Rows[x]["Seller_Email"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.Email = str; } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Seller_Phone") >= 0) { var str = dTable.Rows[x]["Seller_Phone"]?.ToString(); if (!string.IsNullOrWhiteSpace(str)) newDoc.Seller.Phone = str; } } catch (Exception) { }



                    // Item values start fresh for every row, unlike the document fields, so an
                    // item never inherits anything from the row before it.
                    string sku = null;
                    string ean = null;
                    string itemName = null;
                    string itemUM = null;
                    // The "1" default applies only when the sheet has no Quantity column at all;
                    // if the column exists, its cell replaces the default even when it is empty.
                    string itemQuantity = "1";
                    string itemUnitPrice = null;
                    string itemUnitPriceWithTax = null;
                    string itemTaxRate = null;
                    string itemTaxCode = null;
                    string itemAmount = null;
                    string itemAmountWithTax = null;
                    string itemType = null;
                    string itemDescription = null;
                    string codeCN = null;
                    string codeGTU = null;
                    string itemSerialNumber = null;
                    string itemDescription_SeriesDescription = null;
                    DateTime? itemExpirationDate = null;


                    // Item columns are copied without a blank test, so an empty cell gives an
                    // empty string (DBNull.ToString returns "") rather than null. The price, tax
                    // code and type checks below use IsNullOrWhiteSpace to treat both alike.
                    try { if (dTable.Columns.IndexOf("SKU") >= 0) { sku = dTable.Rows[x]["SKU"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("EAN") >= 0) { ean = dTable.Rows[x]["EAN"]?.ToString();  } } catch (Exception) { }

                    // CN and GTU codes are copied as raw text with no format check.
                    try { if (dTable.Columns.IndexOf("CodeCN") >= 0) { codeCN = dTable.Rows[x]["CodeCN"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("CodeGTU") >= 0) { codeGTU = dTable.Rows[x]["CodeGTU"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Name") >= 0) { itemName = dTable.Rows[x]["Name"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("UnitOfMeasure") >= 0) { itemUM = dTable.Rows[x]["UnitOfMeasure"]?.ToString();  } } catch (Exception) { }
                    // An empty Quantity cell leaves an empty string here, and that string is
                    // passed to PobierzDecimal when the item is built.
                    try { if (dTable.Columns.IndexOf("Quantity") >= 0) { itemQuantity = dTable.Rows[x]["Quantity"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("UnitPrice") >= 0) { itemUnitPrice = dTable.Rows[x]["UnitPrice"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("UnitPriceWithTax") >= 0) { itemUnitPriceWithTax = dTable.Rows[x]["UnitPriceWithTax"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("TaxRate") >= 0) { itemTaxRate = dTable.Rows[x]["TaxRate"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("TaxCode") >= 0) { itemTaxCode = dTable.Rows[x]["TaxCode"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("Amount") >= 0) { itemAmount = dTable.Rows[x]["Amount"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("AmountWithTax") >= 0) { itemAmountWithTax = dTable.Rows[x]["AmountWithTax"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("ItemType") >= 0) { itemType = dTable.Rows[x]["ItemType"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("ItemDescription") >= 0) { itemDescription = dTable.Rows[x]["ItemDescription"]?.ToString();  } } catch (Exception) { }
                    // Serial number and series description belong to the item, so a sheet that
                    // lists one row per serial number produces one item per row.
                    try { if (dTable.Columns.IndexOf("SerialNumber") >= 0) { itemSerialNumber = dTable.Rows[x]["SerialNumber"]?.ToString();  } } catch (Exception) { }
                    try { if (dTable.Columns.IndexOf("SeriesDescription") >= 0) { itemDescription_SeriesDescription = dTable.Rows[x]["SeriesDescription"]?.ToString();  } } catch (Exception) { }
                    // The expiration date is the only item field parsed at read time. The test is
                    // IsNullOrEmpty, so a whitespace-only cell still reaches PobierzDate. If
                    // PobierzDate throws, the catch swallows the error and the item has no date.
                    try { if (dTable.Columns.IndexOf("ExpirationDate") >= 0) {
                            string s = dTable.Rows[x]["ExpirationDate"]?.ToString();
                            if (!String.IsNullOrEmpty(s))
                            {
                                itemExpirationDate = zenrilor.PreEncjeERP.Funkcje.PobierzDate(s);
                            }
                        }
                    } catch (Exception) { }


                    // Quantity's PobierzDecimal call runs inside the object initializer, before
                    // Add. A bad quantity therefore throws before this row's item enters the list.
                    newDoc.Items.Add(new DocumentItem()
                    {
                        SKU = sku,
                        EAN = ean,
                        Name = itemName,
                        UnitOfMeasure = itemUM,
                        Quantity = PobierzDecimal(itemQuantity, "Quantity"),
                        TaxCode = itemTaxRate,
                        
                        Description = itemDescription,
                        CodeCN = codeCN,
                        CodeGTU = codeGTU,
                        SerialNumber = itemSerialNumber,
                        SeriesDescription =  itemDescription_SeriesDescription,
                        ExpirationDate = itemExpirationDate
                    });

                    if (!String.IsNullOrWhiteSpace(itemTaxCode))
                    {
                        // This and the following updates reach this row's item through
                        // Items.Last(), which relies on Add having placed the new item at the end
                        // of Items.
                        newDoc.Items.Last().TaxCode = itemTaxCode;
                    }
                    // Prices and amounts are set only when present. A non-numeric value throws in
                    // PobierzDecimal, and the outer catch passes the error on.
                    if (!String.IsNullOrWhiteSpace(itemUnitPrice))
                    {
                        newDoc.Items.Last().UnitPrice = PobierzDecimal(itemUnitPrice, "UnitPrice");
                    }
                    if (!String.IsNullOrWhiteSpace(itemUnitPriceWithTax))
                    {
                        // Net and gross unit prices and amounts are stored independently; nothing
                        // here derives one from another or checks that they agree.
                        newDoc.Items.Last().UnitPriceWithTax = PobierzDecimal(itemUnitPriceWithTax, "UnitPriceWithTax");
                    }
                    if (!String.IsNullOrWhiteSpace(itemAmount))
                    {
                        newDoc.Items.Last().Amount = PobierzDecimal(itemAmount, "Amount");
                    }
                    if (!String.IsNullOrWhiteSpace(itemAmountWithTax))
                    {
                        newDoc.Items.Last().AmountWithTax = PobierzDecimal(itemAmountWithTax, "AmountWithTax");
                    }
                    if (!String.IsNullOrWhiteSpace(itemType))
                    {
                        // The item type is normalised the same way as DocumentType: "Usługa"
                        // becomes "usługa" and "Shipping Costs" becomes "shippingcosts".
                        string _str = itemType.ToLower().Replace(" ", "");


                        // Text that matches no branch, such as "product", leaves Type at whatever
                        // value a new DocumentItem starts with.
                        if (_str == "goods" || _str == "good" || _str == "1" || _str == "g" || _str == "towar" || _str == "tw") newDoc.Items.Last().Type = EDocumentItemType.Goods;
                        else if (_str == "services" || _str == "service" || _str == "2" || _str == "s" || _str == "us" || _str == "usl" || _str == "usluga" || _str == "usługa") newDoc.Items.Last().Type = EDocumentItemType.Services;
                        else if (_str == "shippingcosts" || _str == "shipping" || _str == "3" || _str == "shipp" || _str == "delivery" || _str == "wysylka" || _str == "wysyłka" || _str == "dostawa") newDoc.Items.Last().Type = EDocumentItemType.ShippingCosts;
                        else if (_str == "set" || _str == "package" || _str == "4" || _str == "komplet" || _str == "kpl" || _str == "zestaw") newDoc.Items.Last().Type = EDocumentItemType.Set;

                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            // Parties and the delivery address that received no data are set to null so the
            // import does not get empty address records. The null-conditional guard makes this a
            // no-op for a party that is already null.
            if (newDoc.Buyer?.IsEmpty() ?? false) newDoc.Buyer = null;
            if (newDoc.Payer?.IsEmpty() ?? false) newDoc.Payer = null;
            if (newDoc.Seller?.IsEmpty() ?? false) newDoc.Seller = null;
            if (newDoc.DeliveryAddress?.IsEmpty() ?? false) newDoc.DeliveryAddress = null;

            // The wrapper is returned with its single document even when no row produced an item.
            return erpDocs;
        }

    }
}
