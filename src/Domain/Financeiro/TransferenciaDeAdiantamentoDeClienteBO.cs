/*
 * Builds the accounting entries that move a customer advance, either between two customers or
 * between two companies. Plain properties hold the date, companies, customers and amount. The
 * year, the two parameterized accounts and the loan contract are looked up through the repository
 * on first read and cached. Changing the date drops the cached year, and changing either company
 * drops the cached contract, so later reads query again. TransfereAdiantamentoEntreClientes
 * returns one entry. TransfereAdiantamentoEntreEmpresas returns an origin-company entry and then a
 * destination-company entry, and both use the same contract to pick mirrored accounts.
 */
using Domain.ContabilidadeGerencial;
using System;
using System.Collections.Generic;

namespace Domain.Financeiro
{
    public class TransferenciaDeAdiantamentoDeClienteBO : BasicBO
    {
        /// <summary>
        /// These four fields are lazy caches filled by the getters below. Only anoAgricola and
        /// contratoDeMutuo are reset by setters, and the two accounts stay cached for the object's
        /// life.
        /// </summary>
        private AnoAgricolaBO anoAgricola;
        private ContaContabilBO contaDeAdiantamentos;
        private ContaContabilBO contaTransitoria;
        private ContratoDeMutuoBO contratoDeMutuo;
        private DateTime dataReferencia;
        private int idEmpresaDeOrigem;
        private int idEmpresaDeDestino;
        private int idClienteDeOrigem;
        private int idClienteDeDestino;
        private decimal valor;

        public DateTime DataReferencia
        {
            get { return dataReferencia; }
            set
            {
                // The year is looked up by date, so a new date clears the cached year and
                // announces AnoAgricola before DataReferencia.
                if (this.dataReferencia.Equals(value)) return;
                dataReferencia = value;
                anoAgricola = null;
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.AnoAgricola);
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.DataReferencia);
            }
        }
        public int IdEmpresaDeOrigem
        {
            get { return idEmpresaDeOrigem; }
            set
            {
                // The contract is looked up by the pair of companies, so changing either company
                // clears it.
                if (this.idEmpresaDeOrigem == value) return;
                idEmpresaDeOrigem = value;
                contratoDeMutuo = null;
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.ContratoDeMutuo);
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.IdEmpresaDeOrigem);
            }
        }
        public int IdEmpresaDeDestino
        {
            get { return idEmpresaDeDestino; }
            set
            {
                if (this.idEmpresaDeDestino == value) return;
                idEmpresaDeDestino = value;
                contratoDeMutuo = null;
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.ContratoDeMutuo);
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.IdEmpresaDeDestino);
            }
        }
        public int IdClienteDeOrigem
        {
            get { return idClienteDeOrigem; }
            set
            {
                if (this.idClienteDeOrigem == value) return;
                idClienteDeOrigem = value;
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.IdClienteDeOrigem);
            }
        }
        public int IdClienteDeDestino
        {
            get { return idClienteDeDestino; }
            set
            {
                if (this.idClienteDeDestino == value) return;
                idClienteDeDestino = value;
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.IdClienteDeDestino);
            }
        }
        public decimal Valor
        {
            get { return valor; }
            set
            {
                // decimal.Equals ignores scale, so 1.0m to 1.00m is treated as no change and sends
                // no notification.
                if (this.valor.Equals(value)) return;
                valor = value;
                OnPropertyChanged(PropriedadeTransferenciaDeAdiantamento.Valor);
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                // Needs repositorio set before the first read. A missing year throws instead of
                // caching null, and the loaded year gets this repository when it has none.
                if (anoAgricola != null) return anoAgricola;
                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(this.DataReferencia);
                if (anoAgricola == null) throw new Exception("Ano não encontrado!");
                if (anoAgricola.Repositorio == null) anoAgricola.Repositorio = repositorio;
                return anoAgricola;
            }
        }
        public ContaContabilBO ContaDeAdiantamentos
        {
            get
            {
                // Loads the account stored under the named parameter key and throws when no
                // account is set up for it, so entry building fails early.
                if (contaDeAdiantamentos != null) return contaDeAdiantamentos;
                contaDeAdiantamentos = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");
                if (contaDeAdiantamentos == null) throw new Exception("Conta contábil de adiantamentos de clientes não parametrizada!");
                if (contaDeAdiantamentos.Repositorio == null) contaDeAdiantamentos.Repositorio = repositorio;
                return contaDeAdiantamentos;
            }
        }
        public ContaContabilBO ContaTransitoria
        {
            get
            {
                // The transit account is used only when the two companies have no loan contract
                // between them.
                if (contaTransitoria != null) return contaTransitoria;
                contaTransitoria = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS");
                if (contaTransitoria == null) throw new Exception("Conta transitória não parametrizada!");
                if (contaTransitoria.Repositorio == null) contaTransitoria.Repositorio = repositorio;
                return contaTransitoria;
            }
        }
        public ContratoDeMutuoBO ContratoDeMutuo
        {
            get
            {
                // Tries the companies in order (origin, destination) and then reversed. With
                // origin 1 and destination 2 it queries (1,2) and then (2,1). A null result is not
                // cached, so with no contract each read repeats both queries.
                if (contratoDeMutuo != null) return contratoDeMutuo;
                contratoDeMutuo = repositorio.ContratosDeMutuo.ConsultaContrato(IdEmpresaDeOrigem, IdEmpresaDeDestino);
                if (contratoDeMutuo != null)
                {
                    if (contratoDeMutuo.Repositorio == null) contratoDeMutuo.Repositorio = repositorio;
                    return contratoDeMutuo;
                }
                contratoDeMutuo = repositorio.ContratosDeMutuo.ConsultaContrato(IdEmpresaDeDestino, IdEmpresaDeOrigem);
                if (contratoDeMutuo != null)
                {
                    if (contratoDeMutuo.Repositorio == null) contratoDeMutuo.Repositorio = repositorio;
                }
                return contratoDeMutuo;
            }
        }

        /// <summary>
        /// No repository is assigned here, so Repositorio must be set before any lazy getter is
        /// read.
        /// </summary>
        public TransferenciaDeAdiantamentoDeClienteBO() { }
        public TransferenciaDeAdiantamentoDeClienteBO(Domain.interfaces.IRepositorio repositorio, DataTransfer.DTO.TransferenciaDeAdiantamentoDeClienteDTO transferenciaDTO)
        {
            // The repository is set first. Each following assignment goes through its setter,
            // which raises notifications and clears caches that are still empty at this point.
            this.Repositorio = repositorio;
            this.DataReferencia = transferenciaDTO.DataReferencia;
            this.IdClienteDeOrigem = transferenciaDTO.IdClienteDeOrigem;
            this.IdClienteDeDestino = transferenciaDTO.IdClienteDeDestino;
            this.IdEmpresaDeOrigem = transferenciaDTO.IdEmpresaDeOrigem;
            this.IdEmpresaDeDestino = transferenciaDTO.IdEmpresaDeDestino;
            this.Valor = transferenciaDTO.Valor;
        }

        /// <summary>
        /// Builds one balanced entry in the origin company, with both lines on the advances
        /// account. With Valor 1000 it debits origin customer 1000 and credits destination customer
        /// 1000. Reading AnoAgricola or ContaDeAdiantamentos may throw when the year or account is
        /// missing.
        /// </summary>
        public LancamentoContabilBO TransfereAdiantamentoEntreClientes()
        {
            LancamentoContabilBO lancamentoContabil = new LancamentoContabilBO()
            {
                DataReferencia = this.DataReferencia,
                Historico = "TRANSFERÊNCIA DE ADIANTAMENTO ENTRE CLIENTES",
                IdAnoAgricola = AnoAgricola.Id,
                IdEmpresa = IdEmpresaDeOrigem,
                Origem = "Manual",
                Repositorio = repositorio,
                Valor = this.Valor
            };

            LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = this.IdClienteDeOrigem,
                IdContaContabil = ContaDeAdiantamentos.Id,
                ValorDebito = this.Valor
            };
            lancamentoContabil.AdicionaPartida(debito);

            LancamentoContabilBO.Partida credido = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = this.IdClienteDeDestino,
                IdContaContabil = ContaDeAdiantamentos.Id,
                ValorCredito = this.Valor
            };
            lancamentoContabil.AdicionaPartida(credido);
            return lancamentoContabil;
        }

        public List<LancamentoContabilBO> TransfereAdiantamentoEntreEmpresas()
        {
            // The origin entry is built first, so an exception from a lookup there stops the
            // method before the destination entry is built.
            var lancamentoDeOrigem = criaLancamentoDeOrigem();
            var lancamentoDeDestino = criaLancamentoDeDestino();
            return new List<LancamentoContabilBO>() { lancamentoDeOrigem, lancamentoDeDestino };
        }

        private LancamentoContabilBO criaLancamentoDeOrigem()
        {
            LancamentoContabilBO lancamentoContabil = new LancamentoContabilBO()
            {
                DataReferencia = this.DataReferencia,
                Historico = "TRANSFERÊNCIA DE ADIANTAMENTO DE CLIENTE ENTRE EMPRESAS",
                IdAnoAgricola = AnoAgricola.Id,
                IdEmpresa = IdEmpresaDeOrigem,
                Origem = "Manual",
                Repositorio = repositorio,
                Valor = this.Valor
            };

            LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = this.IdClienteDeOrigem,
                IdContaContabil = ContaDeAdiantamentos.Id,
                ValorDebito = this.Valor
            };
            lancamentoContabil.AdicionaPartida(debito);

            // Credit account choice: with no contract, the transit account. If origin is the
            // cedente, the cedente's account, or otherwise the favorecido's. With cedente 1,
            // favorecido 2 and origin 1, this credits IdContaContabilCedente. This line carries no
            // customer.
            LancamentoContabilBO.Partida credido = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = (ContratoDeMutuo == null) ? ContaTransitoria.Id : (ContratoDeMutuo.IdCedente == IdEmpresaDeOrigem) ? ContratoDeMutuo.IdContaContabilCedente : ContratoDeMutuo.IdContaContabilFavorecido,
                ValorCredito = this.Valor
            };
            lancamentoContabil.AdicionaPartida(credido);
            return lancamentoContabil;
        }
        private LancamentoContabilBO criaLancamentoDeDestino()
        {
            LancamentoContabilBO lancamentoContabil = new LancamentoContabilBO()
            {
                DataReferencia = this.DataReferencia,
                Historico = "TRANSFERÊNCIA DE ADIANTAMENTO DE CLIENTE ENTRE EMPRESAS",
                IdAnoAgricola = AnoAgricola.Id,
                IdEmpresa = IdEmpresaDeDestino,
                Origem = "Manual",
                Repositorio = repositorio,
                Valor = this.Valor
            };

            // Mirrors the origin entry's choice so each company books the opposite side of the
            // contract. With cedente 1 and origin 1, destination debits IdContaContabilFavorecido.
            // Without a contract, both entries use the transit account.
            LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = (ContratoDeMutuo == null) ? ContaTransitoria.Id : (ContratoDeMutuo.IdCedente == IdEmpresaDeOrigem) ? ContratoDeMutuo.IdContaContabilFavorecido : ContratoDeMutuo.IdContaContabilCedente,
                ValorDebito = this.Valor
            };
            lancamentoContabil.AdicionaPartida(debito);

            // Gives the advance to the destination customer on the advances account. This balances
            // the debit above with the same Valor.
            LancamentoContabilBO.Partida credido = new LancamentoContabilBO.Partida()
            {
                IdClienteFornecedor = this.IdClienteDeDestino,
                IdContaContabil = ContaDeAdiantamentos.Id,
                ValorCredito = this.Valor
            };
            lancamentoContabil.AdicionaPartida(credido);
            return lancamentoContabil;
        }
    }
}
