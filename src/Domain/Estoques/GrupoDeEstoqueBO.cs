/*
 * Holds one editable stock group. Each setter returns early when the value is unchanged and
 * otherwise stores it and calls PropertyHasChanged with the property's name. The account for goods
 * to receive is loaded from the repository on first read and cached; changing its id clears that
 * cache. The two Atualiza overloads copy every field, from a DTO or from another instance, through
 * these same setters.
 */
using System;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;

namespace Domain.Estoques
{
    public class GrupoDeEstoqueBO : BasicBO
    {
        private string nome;
        private string classe;
        private bool ativo;
        private int? idContaOrcamento;
        private int idContaContabil;
        private int? idCustoDespesa;
        private int? idContaMercadoriasAReceber;

        /// <summary>
        /// Cache for ContaDeMercadoriasAReceber. It is null until the first successful lookup and
        /// is reset whenever IdContaMercadoriasAReceber changes.
        /// </summary>
        private ContaContabilBO contaDeMercadoriasAReceber;

        public string Nome
        {
            get
            {
                return this.nome;
            }
            set
            {
                // The comparison is ordinal, so a change of letter case counts as a change: "abc"
                // to "ABC" notifies. Assigning null when the field is already null does nothing.
                if (String.Equals(this.nome, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nome = value;
                this.PropertyHasChanged(nameof(Nome));
            }
        }

        public string Classe
        {
            get
            {
                return this.classe;
            }
            set
            {
                if (String.Equals(this.classe, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.classe = value;
                this.PropertyHasChanged(nameof(Classe));
            }
        }

        public bool Ativo
        {
            get
            {
                return this.ativo;
            }
            set
            {
                if (this.ativo == value)
                {
                    return;
                }
                this.ativo = value;
                this.PropertyHasChanged(nameof(Ativo));
            }
        }

        public int? IdContaOrcamento
        {
            get
            {
                return this.idContaOrcamento;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as different.
                // For example, null to 5 notifies, but null to null does not.
                if (Nullable.Equals(this.idContaOrcamento, value))
                {
                    return;
                }
                this.idContaOrcamento = value;
                this.PropertyHasChanged(nameof(IdContaOrcamento));
            }
        }

        /// <summary>
        /// Unlike the other account ids this one cannot hold null, so a group that never receives
        /// it keeps int's default 0.
        /// </summary>
        public int IdContaContabil
        {
            get
            {
                return this.idContaContabil;
            }
            set
            {
                if (this.idContaContabil == value)
                {
                    return;
                }
                this.idContaContabil = value;
                this.PropertyHasChanged(nameof(IdContaContabil));
            }
        }

        public int? IdCustoDespesa
        {
            get
            {
                return this.idCustoDespesa;
            }
            set
            {
                if (Nullable.Equals(this.idCustoDespesa, value))
                {
                    return;
                }
                this.idCustoDespesa = value;
                this.PropertyHasChanged(nameof(IdCustoDespesa));
            }
        }

        public int? IdContaMercadoriasAReceber
        {
            get
            {
                return this.idContaMercadoriasAReceber;
            }
            set
            {
                if (Nullable.Equals(this.idContaMercadoriasAReceber, value))
                {
                    return;
                }
                this.idContaMercadoriasAReceber = value;
                // The derived ContaDeMercadoriasAReceber is notified along with the id because its
                // value depends on the id. Clearing the cache makes the next read query the
                // account for the new id.
                this.PropertyHasChanged(nameof(ContaDeMercadoriasAReceber));
                this.PropertyHasChanged(nameof(IdContaMercadoriasAReceber));
                this.contaDeMercadoriasAReceber = null;
            }
        }

        public ContaContabilBO ContaDeMercadoriasAReceber
        {
            get
            {
                // With no id set, this returns null without touching the repository.
                if (!this.idContaMercadoriasAReceber.HasValue)
                {
                    return null;
                }
                if (this.contaDeMercadoriasAReceber != null)
                {
                    return this.contaDeMercadoriasAReceber;
                }
                // When the lookup returns null, the cache stays null, so every later read queries
                // the repository again.
                this.contaDeMercadoriasAReceber = this.repositorio.ContasContabeis.ConsultaConta(this.idContaMercadoriasAReceber.Value);
                if (this.contaDeMercadoriasAReceber == null)
                {
                    return null;
                }
                // An account that already carries a repository keeps it; this one is assigned only
                // when it has none.
                this.contaDeMercadoriasAReceber.Repositorio = this.contaDeMercadoriasAReceber.Repositorio ?? this.repositorio;
                return this.contaDeMercadoriasAReceber;
            }
        }

        /// <summary>
        /// Only fields whose values differ from the DTO raise notifications, because the setters
        /// skip equal values. A null grupoDTO throws NullReferenceException on the first line.
        /// </summary>
        public void Atualiza(GrupoDeEstoqueDTO grupoDTO)
        {
            this.Ativo = grupoDTO.Ativo;
            this.Classe = grupoDTO.Classe;
            this.IdContaContabil = grupoDTO.IdContaContabil;
            this.IdContaOrcamento = grupoDTO.IdContaOrcamento;
            this.IdCustoDespesa = grupoDTO.IdCustoDespesa;
            this.IdContaMercadoriasAReceber = grupoDTO.IdContaMercadoriasAReceber;
            this.Nome = grupoDTO.Nome;
            this.TimeStamp = grupoDTO.TimeStamp;
        }

        /// <summary>
        /// The other instance's cached account is not copied. This instance's cache is cleared only
        /// when the incoming IdContaMercadoriasAReceber differs from its own.
        /// </summary>
        public void Atualiza(GrupoDeEstoqueBO grupo)
        {
            this.Ativo = grupo.Ativo;
            this.Classe = grupo.Classe;
            this.IdContaContabil = grupo.IdContaContabil;
            this.IdContaOrcamento = grupo.IdContaOrcamento;
            this.IdCustoDespesa = grupo.IdCustoDespesa;
            this.IdContaMercadoriasAReceber = grupo.IdContaMercadoriasAReceber;
            this.Nome = grupo.Nome;
            this.TimeStamp = grupo.TimeStamp;
        }
    }
}
