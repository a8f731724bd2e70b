// Replacement for the maker's EDI document library (erpLinker_EDI_XML): its enums. The code names
// one value under several names; those names are aliases of one value (the first is written to XML).
namespace erpLinker_EDI_XML
{
    /// <summary>
    /// Document types. Purchase, Receipt and Order also carry the names for which the importer
    /// takes the seller as contractor (incoming documents).
    /// </summary>
    public enum EDocumentType
    {
        Invoice = 1, SalesInvoice = 1, SaleInvoice = 1, Faktura = 1, ZZ = 1,
        Purchase = 2, PurchaseInvoice = 2, FakturaZakupu = 2, FakturaImportuWalutowego = 2, ZZK = 2, CDN_XLwz = 2,
        CustomerOrder = 3, ProFormaInvoice = 3, Proforma = 3, PZ_ZS = 3,
        Order = 4, OrderToSupplier = 4, ZamowienieOdDostawcy = 4, PZ_ZZ = 4, CDN_XLrw = 4,
        Quote = 5, Bill = 5, SalePaidInAdvance = 5, Paragon = 5, ParagonFiskalny = 5, UniversalDocumnet = 5, ZM = 5,
        Release = 6, StockIssueConfirm = 6, WZ = 6,
        Receipt = 7, GoodsReceivedNote = 7, PZ_ZM = 7, CDN_XLpz = 7,
        SalesOrder = 8, ZamowienieOdbiorcy = 8, ZS = 8, CDN_XLzk = 8,
        ZTM = 9,
        MM = 10,
        PosRelease = 11, IO = 11, WEW = 11,
        PosReceipt = 12, II = 12, PW = 12, CDN_XLpw = 12,
        JDN = 13,
        CDN_XLzd = 14
    }

    public enum EDocumentItemType
    {
        ProductLine = 1, Goods = 1,
        ShippingPartialCostLine = 2, Services = 2,
        ShippingTotalCostLine = 3, ShippingCosts = 3, Shipping = 3,
        ProductBundleComponent = 4, Set = 4
    }

    public enum EDocumentVatTransactionType
    {
        Domestic = 0,
        EU_Export = 1,
        EU_Service = 2,
        Export = 3,
        InternalDomesticBuyer = 4,
        InternalDomesticSeller = 5,
        SaleTransactionDelivery = 6,
        B2COSSWithoutMOSS = 7,
        B2COSSWithMOSS = 8, ForeignB2CServices = 8,
        TrilateralSeller = 9,
        PurchaseImport = 10,
        PurchaseImportServiceReceiverTaxpayer = 11,
        PurchaseReturnImport = 12,
        PurchaseDomestic = 13,
        PurchaseReturnInternalProcedure = 14,
        PurchaseReturnReverseCharge = 15,
        PurchaseInternal = 16,
        PurchaseReturnInternal = 17,
        PurchaseReturnInternalIVREK = 18,
        PurchaseTrilateralReceiver = 19
    }
}
