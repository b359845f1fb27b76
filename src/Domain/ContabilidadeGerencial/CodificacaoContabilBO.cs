/*
 * Holds the accounting coding of an entry (account, cost center, business unit and rural property
 * ids) and turns the account and business unit ids into full objects on demand, through the
 * repositorio inherited from BasicBO. Each id setter skips unchanged values and calls
 * OnPropertyChanged. The two setters that have a backing object also drop the cached object, so
 * the next read loads it again. The DTO constructor copies the four ids through these setters.
 */
using System;

using DataTransfer.DTO;

namespace Domain.ContabilidadeGerencial
{
    public class CodificacaoContabilBO : BasicBO
    {
        private int idContaContabil;
        private int? idCentroDeCusto;
        private int? idUnidadeDeNegocio;
        private ContaContabilBO contaContabil;
        private UnidadeDeNegocioBO unidadeDeNegocio;
        private int? idImovelRural;

        public int IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                // Plain int comparison: assigning the current value raises nothing and keeps the
                // cached account.
                if (idContaContabil == value) return;
                idContaContabil = value;
                // ContaContabil is notified too, because that getter's result depends on this id;
                // the cache is cleared just below.
                OnPropertyChanged("ContaContabil");
                OnPropertyChanged("IdContaContabil");
                contaContabil = null;
            }
        }
        public int? IdCentroDeCusto
        {
            get { return idCentroDeCusto; }
            set
            {
                // Equals on two int? values treats null and null as equal, so null to null is no
                // change.
                if (Equals(idCentroDeCusto, value)) return;
                idCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (Equals(idUnidadeDeNegocio, value)) return;
                idUnidadeDeNegocio = value;
                OnPropertyChanged("UnidadeDeNegocio");
                OnPropertyChanged("IdUnidadeDeNegocio");
                unidadeDeNegocio = null;
            }
        }
        public int? IdImovelRural
        {
            get { return idImovelRural; }
            set
            {
                if (Equals(idImovelRural, value)) return;
                idImovelRural = value;
                OnPropertyChanged("IdImovelRural");
            }
        }
        
        public ContaContabilBO ContaContabil
        {
            get
            {
                // The account is cached after the first successful load and is dropped only when
                // IdContaContabil changes. An id with no matching account throws instead of
                // returning null.
                if (contaContabil != null) return contaContabil;
                contaContabil = repositorio.ContasContabeis.ConsultaConta(idContaContabil);
                if (contaContabil == null) throw new Exception("Conta contábil não encontrada!");
                contaContabil.Repositorio = repositorio;
                return contaContabil;
            }
        }
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                // With no business unit id there is nothing to load, so the getter returns null;
                // unlike ContaContabil, a missing id is not an error.
                if (!idUnidadeDeNegocio.HasValue) return null;
                if (unidadeDeNegocio != null) return unidadeDeNegocio;
                unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocio.Value);
                if (unidadeDeNegocio == null) throw new Exception("Unidade de negócio não encontrada!");
                // A Repositorio the loaded unit already has is kept, and this object's is used
                // only when that one is null. ContaContabil instead always overwrites it.
                unidadeDeNegocio.Repositorio = unidadeDeNegocio.Repositorio ?? repositorio;
                return unidadeDeNegocio;
            }
        }

        public CodificacaoContabilBO()
        {
        }

        public CodificacaoContabilBO(CodificacaoContabilDTO codificacaoDTO)
        {
            // Assignment goes through the setters, so each id that differs from its current value
            // calls OnPropertyChanged; a DTO id equal to the default (0 or null) raises nothing.
            IdCentroDeCusto = codificacaoDTO.IdCentroDeCusto;
            IdContaContabil = codificacaoDTO.IdContaContabil;
            IdImovelRural = codificacaoDTO.IdImovelRural;
            IdUnidadeDeNegocio = codificacaoDTO.IdUnidadeDeNegocio;
        }
    }
}
