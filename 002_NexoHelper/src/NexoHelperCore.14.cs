using System;
using System.Collections.Concurrent;
using InsERT;
using InsERT.Moria;
using InsERT.Moria.API;
using InsERT.Moria.Asortymenty;
using InsERT.Moria.Dostawcy;
using InsERT.Moria.Dokumenty;
using InsERT.Moria.Dokumenty.Logistyka;
using InsERT.Moria.External.LogInfo;
using InsERT.Moria.DaneDomyslne;
using InsERT.Moria.Logistyka;
using InsERT.Moria.Magazyny;
using InsERT.Moria.ModelDanych;
using InsERT.Moria.Odbiorcy;
using InsERT.Moria.ParametryLogistyki;
using InsERT.Moria.Sfera;
using InsERT.Moria.TransakcjeHandlowe;
using InsERT.Moria.Waluty;
using Convert = System.Convert;
using String = System.String;
using InsERT.Moria.Operators;
using NexoChecker;
using LicencjaMap;
using System.Runtime.CompilerServices;
using InsERT.Moria.PodmiotGospodarczy;
using InsERT.Mox.Dummy;
using InsERT.Moria.Kategorie;
using InsERT.Moria.External.Mapowanie;
using InsERT.Moria.External.DaneZewnetrzne;
using zenrilor.PreEncjeERP;
using InsERT.Mox.Serialization;

namespace NexoHelper
{
    public static partial class NexoHelperCore
    {

    }
}
