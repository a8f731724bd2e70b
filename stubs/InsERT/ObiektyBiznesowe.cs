// Stand-in for the ERP's SDK (InsERT.*), a host program that cannot be had here; not a rebuild.
// Business objects: the common part of everything a manager's Utworz or Znajdz returns. Zapisz
// always succeeds, so the error lists stay empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InsERT.Moria.ModelDanych;
using InsERT.Mox.BusinessObjects;
using InsERT.Mox.Validation;

namespace InsERT.Mox.ObiektyBiznesowe
{
    public interface IObiektBiznesowy : IBusinessObject, IDisposable
    {
    }

    /// <summary>
    /// A business object over one row (Dane); Zapisz stores the row in its table.
    /// </summary>
    public class ObiektBiznesowy<T> : IObiektBiznesowy where T : Encja
    {
        internal Tabela<T> tabela;

        public T Dane { get; internal set; }

        public bool Zapisz()
        {
            tabela.Zapisz(Dane);
            return true;
        }

        public void Dispose()
        {
        }

        public IEnumerable<ITypedDataErrorInfo> InvalidData => Enumerable.Empty<ITypedDataErrorInfo>();

        public UnitOfWork UnitOfWork => new UnitOfWork { Participants = new[] { this } };
    }
}

namespace InsERT.Mox.BusinessObjects
{
    public interface IGetUnitOfWork
    {
        UnitOfWork UnitOfWork { get; }
    }

    public interface IBusinessObject : IGetUnitOfWork
    {
        IEnumerable<ITypedDataErrorInfo> InvalidData { get; }
    }

    public class UnitOfWork
    {
        public IEnumerable Participants { get; internal set; }
    }
}

namespace InsERT.Mox.Validation
{
    public interface ITypedDataErrorInfo
    {
        IEnumerable<IDataError> Errors { get; }
        IEnumerable<IGrouping<IDataError, string>> MemberErrors { get; }
    }

    public interface IDataError
    {
    }
}
