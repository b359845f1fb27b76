/*
 * Models an account on BasicBO with an optional holder id, a name, a company id, a ledger account
 * id and an active flag. It also holds a lazily loaded ClienteFornecedorBO for the holder. Setters
 * store only changed values and call ln. Changing IdTitular also drops the cached Fornecedor, so
 * the next read loads it again through repositorio.ClientesFornecedores. DataDaUltimaBaixa queries
 * repositorio.AdiantamentosAFornecedores with base.Id on every read. Atualiza copies DTO values
 * through the setters.
 */
using DataTransfer.DTO;
using System;

namespace Domain.Financeiro
{
    public class ContaDeAdiantamentoBO : BasicBO
    {
        private int? idTitular;
        /// <summary>
        /// Cache behind Fornecedor; it is null until the first successful read and again after
        /// IdTitular changes.
        /// </summary>
        private ClienteFornecedorBO fornecedor;
        private string nome;
        private int idEmpresa;
        private int idContaContabil;
        private bool ativa;

        public int? IdTitular
        {
            get
            {
                return this.idTitular;
            }
            set
            {
                if (this.idTitular == value)
                {
                    return;
                }
                this.idTitular = value;
                // Both the Fornecedor and the IdTitular members are passed to ln, because the
                // object read through Fornecedor depends on this id.
                ln(jr.Fornecedor);
                ln(jr.IdTitular);
                // Fornecedor returns a cached object without checking it against idTitular.
                // Without clearing the cache, changing the holder from 3 to 7 would still return
                // holder 3.
                this.fornecedor = null;
            }
        }

        public string Nome
        {
            get
            {
                return this.nome;
            }
            set
            {
                if (string.Equals(this.nome, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nome = value;
                ln(jr.Nome);
            }
        }

        public int IdEmpresa
        {
            get
            {
                return this.idEmpresa;
            }
            set
            {
                if (this.idEmpresa == value)
                {
                    return;
                }
                this.idEmpresa = value;
                ln(jr.IdEmpresa);
            }
        }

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
                ln(jr.IdContaContabil);
            }
        }

        public bool Ativa
        {
            get
            {
                return this.ativa;
            }
            set
            {
                if (this.ativa == value)
                {
                    return;
                }
                this.ativa = value;
                ln(jr.Ativa);
            }
        }

        public ClienteFornecedorBO Fornecedor
        {
            get
            {
                // A cached supplier is returned as is, so each successful lookup happens once
                // until IdTitular changes.
                if (this.fornecedor != null)
                {
                    return this.fornecedor;
                }
                if (!this.idTitular.HasValue)
                {
                    // A null IdTitular throws instead of returning null, so callers must set a
                    // holder before reading Fornecedor.
                    throw new Exception("Fornecedor não determinado!");
                }
                this.fornecedor = this.repositorio.ClientesFornecedores.Consulta(this.idTitular.Value);
                // A failed lookup throws and leaves the cache null, so a later read queries again.
                if (this.fornecedor == null)
                {
                    throw new Exception("Fornecedor não encontrado!");
                }
                // The loaded object keeps its own repositorio when it has one, and otherwise takes
                // this instance's.
                this.fornecedor.Repositorio = (this.fornecedor.Repositorio ?? this.repositorio);
                return this.fornecedor;
            }
        }

        public DateTime? DataDaUltimaBaixa
        {
            get
            {
                // Nothing is cached here. Every read runs ConsultaUltimaBaixa with base.Id, and
                // ?.Data yields null when no record comes back.
                if (this.repositorio == null)
                {
                    throw new Exception("Falha no acesso ao repositório de contas de adiantamento!");
                }
                return this.repositorio.AdiantamentosAFornecedores.ConsultaUltimaBaixa(base.Id)?.Data;
            }
        }

        /// <summary>
        /// Nome is not copied, so it keeps its current value. Assigning IdTitular through its
        /// setter clears the cached Fornecedor only when the DTO brings a different holder.
        /// </summary>
        public void Atualiza(ContaDeAdiantamentoDTO contaDTO)
        {
            Ativa = contaDTO.Ativa;
            IdContaContabil = contaDTO.IdContaContabil;
            IdEmpresa = contaDTO.IdEmpresa;
            IdTitular = contaDTO.IdTitular;
            // TimeStamp is copied as the final step.
            TimeStamp = contaDTO.TimeStamp;
        }
    }
}
