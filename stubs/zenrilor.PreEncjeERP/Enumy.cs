// Replacement for the maker's document-model library (zenrilor.PreEncjeERP): its enums.
// The code names one value under several names; those names are aliases of one value, so that
// every switch keeps distinct labels and every path joins up.
namespace zenrilor.PreEncjeERP
{
    /// <summary>
    /// Document types. One row of aliases per value; the first name is the one written to XML.
    /// Values 1-14 are the kinds NexoHelperCore.UtworzDokument creates; 8 (purchase VAT invoice)
    /// is the default type.
    /// </summary>
    public enum ETypDokumentu_HandloMag
    {
        WZ_ = 0,
        FakturaVAT = 1, Faktura_VAT_Sprzedazy = 1, Faktura_Sprzedaz_VAT = 1, erpLinker_DS_FS = 1,
        ParagonVAT = 2, Paragon = 2, PA = 2, erpLinker_DS_PARO = 2,
        ParagonImienny = 3, erpLinker_DS_PA = 3,
        ParagonVATZaliczkowy = 4, Rezerwacja = 4, Rachunek = 4,
        FakturaMarza = 5, Zamowienie_Od_Klienta = 5, ZamowienieOdKlienta = 5, ZamowienieOdbiorcy = 5, ZK = 5, erpLinker_DS_ZK = 5,
        FakturaProForma = 6, Oferta_Sprzedazy = 6, Proforma = 6, RO = 6, erpLinker_DS_ZK_Termin = 6,
        WydanieZewnetrzne = 7, Wydanie_Zewnetrzne = 7, erpLinker_DW_WZ = 7,
        FakturaVATZakupu = 8, Faktura_VAT_Zakupu = 8, Faktura = 8, Faktura_Zakup_VAT_WPrzyjeciu = 8, WZ = 8, erpLinker_DZ_PZ = 8,
        PrzyjeciaZewnetrzne = 9, Przyjecie_Zewnetrzne = 9, PZ = 9, ZP = 9, erpLinker_DZ_PZ_Zewn = 9,
        PrzyjeciaZewnetrzneZVAT = 10, Zwrot_Od_Klienta = 10, ZS = 10,
        WydaniaZewnetrzneZVAT = 11, Zwrot_Do_Dostawcy = 11,
        ZamowienieDoDostawcy = 12, Zamowienie_Do_Dostawcy = 12, ZamowienieOdDostawcy = 12, ZD = 12, erpLinker_DZ_ZO = 12,
        PrzychodWewnetrzny = 13, erpLinker_DW_PW = 13,
        RozchodWewnetrzny = 14, erpLinker_DW_RW = 14,
        ParagonFiskalny = 15,
        ParagonInformacyjny = 16,
        ProformaBezWplywu = 17,
        FakturaImportuWalutowego = 18,
        Faktura_SprzedazPrzyszla = 19,
        UmowaSprzedazyNaDostawy = 20,
        PzPw = 21,
        PoleceniePobraniaMagazyn = 22,
        PoleceniePobraniaMagazynPrzedsiebiorstwo = 23,
        Zapotrzebowanie = 24,
        PZ_ZamowieniaDoDostawcow = 25,
        FZ = 26,
        ZF = 27,
        ZM = 28,
        ZN = 29,
        RH = 30,
        RK = 31,
        KZ = 32,
        ZW = 33,
        DM = 34,
        DP = 35,
        PC = 36,
        PR = 37,
        KOR_PZ = 38,
        PZMMwew = 39,
        PZMMzewn = 40,
        WydanieMMwew = 41,
        WydanieMMzewn = 42,
        WydanieMMPrzedwstepneWewn = 43,
        WydanieMMPrzedwstepneZewn = 44
    }

    /// <summary>
    /// Kind of a log line; the report window colours errors, warnings and successes.
    /// </summary>
    public enum ERodzajInfo
    {
        Informacja = 0, Info = 0,
        Sukces = 1,
        Ostrzezenie = 2, Warning = 2,
        Blad = 3, Error = 3,
        Bold = 4, Rozpoczecie = 4
    }

    public enum ERodzajCenyTowaru
    {
        Netto = 0,
        CenaNetto = 1,
        Detaliczna = 2,
        Opis = 3,
        Sprzedazy = 4,
        SprzedazyNetto = 5,
        Zakupu = 6
    }

    /// <summary>
    /// VAT transaction kinds. Krajowa is the plain domestic sale.
    /// </summary>
    public enum ERodzajTransakcjiVAT
    {
        Sprzedaz = 0, Krajowa = 0,
        ExportUslug = 1,
        ExportTowarow = 2,
        Uslugi = 3,
        Import = 4,
        ImportUslug = 5,
        Wewnatrz = 6,
        PosrednikWewnatrz = 7,
        PosrednikWewnatrzSz = 8,
        PosrednictwoTrojstrona = 9,
        ImportZachet = 10,
        ImportUslugiUsluga = 11,
        ImportZachetOut = 12,
        Zakup = 13,
        ZakupUslugi = 14,
        ZakupImport = 15,
        ZakupWewnatrz = 16,
        ZakupUslugiZagraniczne = 17,
        ZakupWewnatrzSzComp = 18,
        A13TrojstronnaNabycie = 19
    }
}
