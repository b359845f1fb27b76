/*
 * Describes a record on BasicBO with a code, name, type, category and active flag. It also carries
 * a set of optional ledger account ids, a debit and a credit for each of several cases named by
 * the properties, plus a credit-only one. Each setter compares with the stored value, returns on a
 * match, and otherwise stores the value and calls ln with its jr member. Only the two tributo ids
 * have matching ContaContabilBO properties. Their setters call ln for both the account and the id
 * and drop the cached account, and the getters load it lazily from repositorio.ContasContabeis.
 * Atualiza copies every stored value and TimeStamp from a DTO through these setters.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using System;

namespace Domain.Financeiro
{
    public class EventoDeFolhaDePagamentoBO : BasicBO
    {
        /// <summary>
        /// A null id means no account is set; the tributo getters then return null without querying
        /// the repository.
        /// </summary>
        private int? idContaDebitoTributo;
        private int? idContaCreditoTributo;
        /// <summary>
        /// Accounts are cached on first read and stay in use only until the matching id setter
        /// clears them. Nothing else resets them.
        /// </summary>
        private ContaContabilBO contaDebitoTributo;
        private ContaContabilBO contaCreditoTributo;
        /// <summary>
        /// The text fields below are compared ordinally in their setters, so a change that only
        /// alters letter case still counts.
        /// </summary>
        private string codigo;
        private string nome;
        private string tipo;
        private string categoria;
        private bool isAtivo;
        /// <summary>
        /// This id has only a credit side. Like the ids that follow, it is a plain nullable int
        /// with no cached account, so reading it never touches the repository.
        /// </summary>
        private int? idContaCreditoLiquidoAPagar;
        private int? idContaDebitoSalarioMensal;
        private int? idContaDebitoDecimoTerceiro;
        private int? idContaDebitoProLabore;
        private int? idContaDebitoAdtoSalario;
        private int? idContaDebitoAdtoDecimoTerceiro;
        private int? idContaDebitoFerias;
        private int? idContaDebitoRescisao;
        private int? idContaDebitoAutonomos;
        private int? idContaCreditoSalarioMensal;
        private int? idContaCreditoDecimoTerceiro;
        private int? idContaCreditoProLabore;
        private int? idContaCreditoAdtoSalario;
        private int? idContaCreditoAdtoDecimoTerceiro;
        private int? idContaCreditoFerias;
        private int? idContaCreditoRescisao;
        private int? idContaCreditoAutonomos;

        public string Codigo
        {
            get
            {
                return this.codigo;
            }
            set
            {
                // Ordinal comparison: "A1" over "a1" stores the value and calls ln, while the same
                // string returns early.
                if (string.Equals(this.codigo, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.codigo = value;
                ln(jr.Codigo);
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
                // A null name over a null name returns early, but null over "" is a change.
                if (string.Equals(this.nome, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.nome = value;
                ln(jr.Nome);
            }
        }

        public string Tipo
        {
            get
            {
                return this.tipo;
            }
            set
            {
                // Tipo is free text here; the setter accepts any string, including null, without
                // checking it.
                if (string.Equals(this.tipo, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.tipo = value;
                ln(jr.Tipo);
            }
        }

        public string Categoria
        {
            get
            {
                return this.categoria;
            }
            set
            {
                // Categoria also accepts any string; the only rule in the setter is skipping an
                // equal value.
                if (string.Equals(this.categoria, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.categoria = value;
                ln(jr.Categoria);
            }
        }

        public bool IsAtivo
        {
            get
            {
                return this.isAtivo;
            }
            set
            {
                // A bool can only differ by flipping, so ln runs when IsAtivo moves between true
                // and false.
                if (this.isAtivo == value)
                {
                    return;
                }
                this.isAtivo = value;
                ln(jr.IsAtivo);
            }
        }

        public int? IdContaCreditoLiquidoAPagar
        {
            get
            {
                return this.idContaCreditoLiquidoAPagar;
            }
            set
            {
                // Lifted == on int?: null over null returns early, while null over 12 stores null
                // and calls ln.
                if (this.idContaCreditoLiquidoAPagar == value)
                {
                    return;
                }
                this.idContaCreditoLiquidoAPagar = value;
                ln(jr.IdContaCreditoLiquidoAPagar);
            }
        }

        public int? IdContaDebitoSalarioMensal
        {
            get
            {
                return this.idContaDebitoSalarioMensal;
            }
            set
            {
                // Same pattern as the credit ids: store on change, then ln with the matching jr
                // member, with no cache to clear.
                if (this.idContaDebitoSalarioMensal == value)
                {
                    return;
                }
                this.idContaDebitoSalarioMensal = value;
                ln(jr.IdContaDebitoSalarioMensal);
            }
        }

        public int? IdContaDebitoDecimoTerceiro
        {
            get
            {
                return this.idContaDebitoDecimoTerceiro;
            }
            set
            {
                if (this.idContaDebitoDecimoTerceiro == value)
                {
                    return;
                }
                this.idContaDebitoDecimoTerceiro = value;
                ln(jr.IdContaDebitoDecimoTerceiro);
            }
        }

        public int? IdContaDebitoProLabore
        {
            get
            {
                return this.idContaDebitoProLabore;
            }
            set
            {
                // Setting 7 over a stored 7 returns before ln; setting 8 stores it and calls ln
                // once.
                if (this.idContaDebitoProLabore == value)
                {
                    return;
                }
                this.idContaDebitoProLabore = value;
                ln(jr.IdContaDebitoProLabore);
            }
        }

        public int? IdContaDebitoAdtoSalario
        {
            get
            {
                return this.idContaDebitoAdtoSalario;
            }
            set
            {
                if (this.idContaDebitoAdtoSalario == value)
                {
                    return;
                }
                this.idContaDebitoAdtoSalario = value;
                ln(jr.IdContaDebitoAdtoSalario);
            }
        }

        public int? IdContaDebitoAdtoDecimoTerceiro
        {
            get
            {
                return this.idContaDebitoAdtoDecimoTerceiro;
            }
            set
            {
                if (this.idContaDebitoAdtoDecimoTerceiro == value)
                {
                    return;
                }
                this.idContaDebitoAdtoDecimoTerceiro = value;
                ln(jr.IdContaDebitoAdtoDecimoTerceiro);
            }
        }

        public int? IdContaDebitoFerias
        {
            get
            {
                return this.idContaDebitoFerias;
            }
            set
            {
                // No account object depends on this id, so unlike IdContaDebitoTributo nothing is
                // cleared here.
                if (this.idContaDebitoFerias == value)
                {
                    return;
                }
                this.idContaDebitoFerias = value;
                ln(jr.IdContaDebitoFerias);
            }
        }

        public int? IdContaDebitoRescisao
        {
            get
            {
                return this.idContaDebitoRescisao;
            }
            set
            {
                if (this.idContaDebitoRescisao == value)
                {
                    return;
                }
                this.idContaDebitoRescisao = value;
                ln(jr.IdContaDebitoRescisao);
            }
        }

        public int? IdContaDebitoAutonomos
        {
            get
            {
                return this.idContaDebitoAutonomos;
            }
            set
            {
                if (this.idContaDebitoAutonomos == value)
                {
                    return;
                }
                this.idContaDebitoAutonomos = value;
                ln(jr.IdContaDebitoAutonomos);
            }
        }

        public int? IdContaDebitoTributo
        {
            get
            {
                return this.idContaDebitoTributo;
            }
            set
            {
                // An equal id returns before the cache is touched, so a loaded account survives
                // re-setting the same id.
                if (this.idContaDebitoTributo == value)
                {
                    return;
                }
                this.idContaDebitoTributo = value;
                // Both ContaDebitoTributo and IdContaDebitoTributo go to ln, because the account
                // read depends on this id.
                ln(jr.ContaDebitoTributo);
                ln(jr.IdContaDebitoTributo);
                // Dropping the cache makes the next ContaDebitoTributo read query the new id.
                // Without it, changing the id from 4 to 9 would still return account 4.
                this.contaDebitoTributo = null;
            }
        }

        public int? IdContaCreditoSalarioMensal
        {
            get
            {
                return this.idContaCreditoSalarioMensal;
            }
            set
            {
                // Plain credit id setter: no cache depends on it, so only the field and ln are
                // involved.
                if (this.idContaCreditoSalarioMensal == value)
                {
                    return;
                }
                this.idContaCreditoSalarioMensal = value;
                ln(jr.IdContaCreditoSalarioMensal);
            }
        }

        public int? IdContaCreditoDecimoTerceiro
        {
            get
            {
                return this.idContaCreditoDecimoTerceiro;
            }
            set
            {
                if (this.idContaCreditoDecimoTerceiro == value)
                {
                    return;
                }
                this.idContaCreditoDecimoTerceiro = value;
                ln(jr.IdContaCreditoDecimoTerceiro);
            }
        }

        public int? IdContaCreditoProLabore
        {
            get
            {
                return this.idContaCreditoProLabore;
            }
            set
            {
                if (this.idContaCreditoProLabore == value)
                {
                    return;
                }
                this.idContaCreditoProLabore = value;
                ln(jr.IdContaCreditoProLabore);
            }
        }

        public int? IdContaCreditoAdtoSalario
        {
            get
            {
                return this.idContaCreditoAdtoSalario;
            }
            set
            {
                // Same as the other credit ids; null is a valid value meaning no account.
                if (this.idContaCreditoAdtoSalario == value)
                {
                    return;
                }
                this.idContaCreditoAdtoSalario = value;
                ln(jr.IdContaCreditoAdtoSalario);
            }
        }

        public int? IdContaCreditoAdtoDecimoTerceiro
        {
            get
            {
                return this.idContaCreditoAdtoDecimoTerceiro;
            }
            set
            {
                if (this.idContaCreditoAdtoDecimoTerceiro == value)
                {
                    return;
                }
                this.idContaCreditoAdtoDecimoTerceiro = value;
                ln(jr.IdContaCreditoAdtoDecimoTerceiro);
            }
        }

        public int? IdContaCreditoFerias
        {
            get
            {
                return this.idContaCreditoFerias;
            }
            set
            {
                if (this.idContaCreditoFerias == value)
                {
                    return;
                }
                this.idContaCreditoFerias = value;
                ln(jr.IdContaCreditoFerias);
            }
        }

        public int? IdContaCreditoRescisao
        {
            get
            {
                return this.idContaCreditoRescisao;
            }
            set
            {
                if (this.idContaCreditoRescisao == value)
                {
                    return;
                }
                this.idContaCreditoRescisao = value;
                ln(jr.IdContaCreditoRescisao);
            }
        }

        public int? IdContaCreditoAutonomos
        {
            get
            {
                return this.idContaCreditoAutonomos;
            }
            set
            {
                // The last of the plain credit ids; its handling matches
                // IdContaCreditoSalarioMensal above.
                if (this.idContaCreditoAutonomos == value)
                {
                    return;
                }
                this.idContaCreditoAutonomos = value;
                ln(jr.IdContaCreditoAutonomos);
            }
        }

        public int? IdContaCreditoTributo
        {
            get
            {
                return this.idContaCreditoTributo;
            }
            set
            {
                // As in the debit tributo setter, an unchanged id keeps the cached credit account.
                if (this.idContaCreditoTributo == value)
                {
                    return;
                }
                this.idContaCreditoTributo = value;
                ln(jr.ContaCreditoTributo);
                ln(jr.IdContaCreditoTributo);
                // Clearing forces ContaCreditoTributo to reload for the new id on its next read;
                // setting the id to null makes that read return null.
                this.contaCreditoTributo = null;
            }
        }

        public ContaContabilBO ContaDebitoTributo
        {
            get
            {
                // The cached account is returned without comparing its id, which is why
                // IdContaDebitoTributo must clear it on change.
                if (this.contaDebitoTributo != null)
                {
                    return this.contaDebitoTributo;
                }
                if (!this.idContaDebitoTributo.HasValue)
                {
                    // No id means no account, so null is returned without using repositorio.
                    // ContaDeAdiantamentoBO.Fornecedor throws in the same case.
                    return null;
                }
                // repositorio is dereferenced directly here, so it must be set before reading this
                // property whenever an id is present and nothing is cached.
                this.contaDebitoTributo = this.repositorio.ContasContabeis.ConsultaConta(this.idContaDebitoTributo.Value);
                if (this.contaDebitoTributo == null)
                {
                    // When the lookup finds nothing, nothing is cached, so each later read queries
                    // again until an account exists.
                    return null;
                }
                // The loaded account keeps its own repositorio if it has one; otherwise it takes
                // this instance's.
                this.contaDebitoTributo.Repositorio = (this.contaDebitoTributo.Repositorio ?? this.repositorio);
                return this.contaDebitoTributo;
            }
        }

        public ContaContabilBO ContaCreditoTributo
        {
            get
            {
                // The credit-side getter mirrors ContaDebitoTributo: cache first, then the id
                // check, then one lookup.
                if (this.contaCreditoTributo != null)
                {
                    return this.contaCreditoTributo;
                }
                if (!this.idContaCreditoTributo.HasValue)
                {
                    return null;
                }
                // This is the same ConsultaConta call as the debit side, but it uses
                // idContaCreditoTributo.
                this.contaCreditoTributo = this.repositorio.ContasContabeis.ConsultaConta(this.idContaCreditoTributo.Value);
                if (this.contaCreditoTributo == null)
                {
                    // A missing account yields null rather than an exception, and the cache stays
                    // empty.
                    return null;
                }
                this.contaCreditoTributo.Repositorio = (this.contaCreditoTributo.Repositorio ?? this.repositorio);
                return this.contaCreditoTributo;
            }
        }

        /// <summary>
        /// Every stored value is overwritten from the DTO, so a null id in the DTO clears the
        /// matching id here. Each setter still skips unchanged values, so ln runs only for the
        /// fields that differ. A null DTO throws on the first line.
        /// </summary>
        public void Atualiza(EventoDeFolhaDePagamentoDTO eventoDTO)
        {
            Categoria = eventoDTO.Categoria;
            Codigo = eventoDTO.Codigo;
            IdContaCreditoAdtoDecimoTerceiro = eventoDTO.IdContaCreditoAdtoDecimoTerceiro;
            IdContaCreditoAdtoSalario = eventoDTO.IdContaCreditoAdtoSalario;
            IdContaCreditoAutonomos = eventoDTO.IdContaCreditoAutonomos;
            IdContaCreditoDecimoTerceiro = eventoDTO.IdContaCreditoDecimoTerceiro;
            IdContaCreditoFerias = eventoDTO.IdContaCreditoFerias;
            IdContaCreditoLiquidoAPagar = eventoDTO.IdContaCreditoLiquidoAPagar;
            IdContaCreditoProLabore = eventoDTO.IdContaCreditoProLabore;
            IdContaCreditoRescisao = eventoDTO.IdContaCreditoRescisao;
            IdContaCreditoSalarioMensal = eventoDTO.IdContaCreditoSalarioMensal;
            // Going through the setter clears the cached credit account when the id differs, so
            // ContaCreditoTributo reflects the DTO afterwards.
            IdContaCreditoTributo = eventoDTO.IdContaCreditoTributo;
            IdContaDebitoAdtoDecimoTerceiro = eventoDTO.IdContaDebitoAdtoDecimoTerceiro;
            IdContaDebitoAdtoSalario = eventoDTO.IdContaDebitoAdtoSalario;
            IdContaDebitoAutonomos = eventoDTO.IdContaDebitoAutonomos;
            IdContaDebitoDecimoTerceiro = eventoDTO.IdContaDebitoDecimoTerceiro;
            IdContaDebitoFerias = eventoDTO.IdContaDebitoFerias;
            IdContaDebitoProLabore = eventoDTO.IdContaDebitoProLabore;
            IdContaDebitoRescisao = eventoDTO.IdContaDebitoRescisao;
            IdContaDebitoSalarioMensal = eventoDTO.IdContaDebitoSalarioMensal;
            // Likewise, the cached debit account is cleared only if the DTO brings a different id.
            IdContaDebitoTributo = eventoDTO.IdContaDebitoTributo;
            IsAtivo = eventoDTO.IsAtivo;
            Nome = eventoDTO.Nome;
            Tipo = eventoDTO.Tipo;
            // TimeStamp is copied from the DTO as the final step, after all the compared setters
            // above.
            TimeStamp = eventoDTO.TimeStamp;
        }
    }
}
