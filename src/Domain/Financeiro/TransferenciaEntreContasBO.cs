/*
 * Models a transfer of money between two current accounts and turns it into two financial
 * movements: an outgoing one on the origin account and an incoming one on the destination account,
 * each with its own accounting entry. Scalar values are set through properties that skip unchanged
 * values and flush the lazy attributes derived from them. Related objects (accounts, agricultural
 * year, transit ledger account, loan contract, movements and entries) are loaded on first read
 * from the shared repositorio and cached in fields. Transfere builds new movements and entries,
 * Atualiza rewrites existing ones from a DTO, and AlteraData moves a stored transfer to another
 * date. In every path a movement is adapted before its accounting entry, because the entry copies
 * its date, history, year, company, document number and value from that movement.
 */
using System;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Infra.TypeExtension;
using Constants.VO;

namespace Domain.Financeiro
{
    /// <summary>
    /// Business object for one transfer. Every lookup goes through the repositorio inherited from
    /// BasicBO, and most loaded objects are handed that same repositorio so their own lookups use
    /// it too.
    /// </summary>
    public class TransferenciaEntreContasBO : BasicBO
    {
        private int id;
        /// <summary>
        /// Cache fields for the lazy getters below. A getter returns its field when it is non-null
        /// and only otherwise queries the repository, so after the first successful read the same
        /// instance is reused. Transfere assigns the movement and entry fields directly instead.
        /// </summary>
        private TipoDeTransferenciaEntreContasVO tipoDeTransferencia;
        private ContaCorrenteBO contaDeOrigem;
        private ContaCorrenteBO contaDeDestino;
        private AnoAgricolaBO anoAgricola;
        private ContaContabilBO contaTransitoria;
        private ContratoDeMutuoBO contratoDeMutuo;
        private MovimentacaoFinanceiraBO movimentacaoFinanceiraDeOrigem;
        private MovimentacaoFinanceiraBO movimentacaoFinanceiraDeDestino;
        private LancamentoContabilBO lancamentoContabilDeOrigem;
        private LancamentoContabilBO lancamentoContabilDeDestino;
        private byte[] timeStamp;
        private DateTime data;
        private DateTime dataVencimento;
        /// <summary>
        /// Raw ids received from the DTO; the objects they identify are resolved lazily through
        /// TipoDeTransferencia, ContaDeOrigem and ContaDeDestino.
        /// </summary>
        private int idTipoDeTransferencia;
        private int idContaDeOrigem;
        private int idContaDeDestino;
        private string numeroDoDocumento;
        private string descricao;
        private decimal valor;

        public override int Id
        {
            get
            {
                return id;
            }
            set
            {
                // Changing the id invalidates everything found through it. The movements are
                // looked up by transfer id and the entries through those movements, so all four
                // are flushed together with Id itself. This is the only setter here that also
                // calls notify.
                if (id == value)
                {
                    return;
                }
                id = value;
                this.FlushLazyAttribute(Attributes.AnoAgricola);
                this.FlushLazyAttribute(Attributes.MovimentacaoFinanceiraDeOrigem);
                this.FlushLazyAttribute(Attributes.LancamentoContabilDeOrigem);
                this.FlushLazyAttribute(Attributes.MovimentacaoFinanceiraDeDestino);
                this.FlushLazyAttribute(Attributes.LancamentoContabilDeDestino);
                this.FlushLazyAttribute(Attributes.Id);
                this.notify("Id");
            }
        }
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // object.Equals on arrays compares references, so assigning a new array counts as
                // a change even when its bytes are identical.
                if (object.Equals(timeStamp, value))
                {
                    return;
                }
                timeStamp = value;
                this.FlushLazyAttribute(Attributes.TimeStamp);
            }
        }
        public DateTime Data
        {
            get { return data; }
            set
            {
                if (DateTime.Equals(data, value))
                {
                    return;
                }
                data = value;
                // AnoAgricola is looked up from Data, so a new date flushes it before the date's
                // own attribute.
                this.FlushLazyAttribute(Attributes.AnoAgricola);
                this.FlushLazyAttribute(Attributes.Data);
            }
        }
        /// <summary>
        /// A value of DateTime.MinValue, the default, is read by the adapta methods as "no due
        /// date", and Data is used in its place.
        /// </summary>
        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set
            {
                if (DateTime.Equals(dataVencimento, value))
                {
                    return;
                }
                dataVencimento = value;
                this.FlushLazyAttribute(Attributes.DataVencimento);
            }
        }
        public int IdTipoDeTransferencia
        {
            get { return idTipoDeTransferencia; }
            set
            {
                if (idTipoDeTransferencia == value)
                {
                    return;
                }
                // The type id drives TipoDeTransferencia, the role of each company in
                // ContratoDeMutuo, and IsPagamentoDeCartao, so all three are flushed when it
                // changes.
                idTipoDeTransferencia = value;
                this.FlushLazyAttribute(Attributes.TipoDeTransferencia);
                this.FlushLazyAttribute(Attributes.ContratoDeMutuo);
                this.FlushLazyAttribute(Attributes.IsPagamentoDeCartao);
                this.FlushLazyAttribute(Attributes.IdTipoDeTransferencia);
            }
        }
        public int IdContaDeOrigem
        {
            get { return idContaDeOrigem; }
            set
            {
                if (idContaDeOrigem == value)
                {
                    return;
                }
                // ContratoDeMutuo takes its companies from the origin account, so a new origin id
                // flushes the contract together with the account.
                idContaDeOrigem = value;
                this.FlushLazyAttribute(Attributes.ContaDeOrigem);
                this.FlushLazyAttribute(Attributes.ContratoDeMutuo);
                this.FlushLazyAttribute(Attributes.IdContaDeOrigem);
            }
        }
        public int IdContaDeDestino
        {
            get { return idContaDeDestino; }
            set
            {
                if (idContaDeDestino == value)
                {
                    return;
                }
                // Same as the origin id: the destination account also feeds ContratoDeMutuo, so
                // both are flushed.
                idContaDeDestino = value;
                this.FlushLazyAttribute(Attributes.ContaDeDestino);
                this.FlushLazyAttribute(Attributes.ContratoDeMutuo);
                this.FlushLazyAttribute(Attributes.IdContaDeDestino);
            }
        }
        public string NumeroDoDocumento
        {
            get { return numeroDoDocumento; }
            set
            {
                // The static String.Equals treats two nulls as equal, so setting null over null
                // does nothing.
                if (String.Equals(numeroDoDocumento, value))
                {
                    return;
                }
                numeroDoDocumento = value;
                this.FlushLazyAttribute(Attributes.NumeroDoDocumento);
            }
        }
        public string Descricao
        {
            get { return descricao; }
            set
            {
                if (String.Equals(descricao, value))
                {
                    return;
                }
                descricao = value;
                this.FlushLazyAttribute(Attributes.Descricao);
            }
        }
        /// <summary>
        /// The amount is copied unchanged into both movements and is the value of every debit and
        /// credit posted in both entries.
        /// </summary>
        public decimal Valor
        {
            get { return valor; }
            set
            {
                if (decimal.Equals(valor, value))
                {
                    return;
                }
                valor = value;
                this.FlushLazyAttribute(Attributes.Valor);
            }
        }
        public TipoDeTransferenciaEntreContasVO TipoDeTransferencia
        {
            get
            {
                if (tipoDeTransferencia != null)
                {
                    return tipoDeTransferencia;
                }
                // Resolves the type through TipoDeTransferenciaEntreContasVO.Tipo. An id with no
                // matching type throws, so every type comparison in this class can throw on a bad
                // id.
                tipoDeTransferencia = TipoDeTransferenciaEntreContasVO.Tipo(this.IdTipoDeTransferencia);
                if (tipoDeTransferencia == null)
                {
                    throw new Exception("Tipo de transferência inexistente!");
                }
                return tipoDeTransferencia;
            }
        }
        public ContaCorrenteBO ContaDeOrigem
        {
            get
            {
                if (contaDeOrigem != null)
                {
                    return contaDeOrigem;
                }
                // Loads the origin account by IdContaDeOrigem and hands it this object's
                // repository.
                contaDeOrigem = repositorio.ContasCorrentes.ConsultaConta(this.IdContaDeOrigem);
                if (contaDeOrigem == null)
                {
                    throw new Exception("Conta de origem não cadastrada ou não autorizada!");
                }
                contaDeOrigem.Repositorio = repositorio;
                // The entries call IdContaContabil.Value on this account. This check turns a
                // missing ledger link into a readable error before that point.
                if (!contaDeOrigem.IdContaContabil.HasValue)
                {
                    throw new Exception("Conta corrente de origem não vinculada a uma conta contábil!");
                }
                return contaDeOrigem;
            }
        }
        public ContaCorrenteBO ContaDeDestino
        {
            get
            {
                if (contaDeDestino != null)
                {
                    return contaDeDestino;
                }
                // Loads the destination account and applies the same two checks as the origin
                // account. The destination entry reads its IdContaContabil.Value the same way.
                contaDeDestino = repositorio.ContasCorrentes.ConsultaConta(this.IdContaDeDestino);
                if (contaDeDestino == null)
                {
                    throw new Exception("Conta de destino não cadastrada ou não autorizada!");
                }
                contaDeDestino.Repositorio = repositorio;
                if (!contaDeDestino.IdContaContabil.HasValue)
                {
                    throw new Exception("Conta corrente de destino não vinculada a uma conta contábil!");
                }
                return contaDeDestino;
            }
        }
        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null)
                {
                    return anoAgricola;
                }
                // Looks up or creates the agricultural year for Data. Unlike the other getters, a
                // null result is returned to the caller instead of raising an error.
                anoAgricola = repositorio.AnosAgricolas.ConsultaOuCriaAno(this.Data);
                if (anoAgricola == null)
                {
                    return null;
                }
                // Keeps any repository the year already carries and only fills one in when it has
                // none.
                anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;
                // An Id of 0 marks a year that has not been stored. It is saved and submitted at
                // once, and the year cache is cleared, so the IdAnoAgricola copied into the
                // movements refers to a stored record. For example, the first transfer dated in a
                // year not yet registered goes through this branch; later reads return the cached
                // instance.
                if (anoAgricola.Id == 0)
                {
                    repositorio.AnosAgricolas.SalvaAno(anoAgricola);
                    repositorio.SubmitChanges();
                    repositorio.AnosAgricolas.LimpaCache();
                }
                return anoAgricola;
            }
        }
        public ContaContabilBO ContaTransitoria
        {
            get
            {
                if (contaTransitoria != null)
                {
                    return contaTransitoria;
                }
                // Reads the ledger account configured under the CONTA_CONTABIL_TRANSFERENCIAS
                // parameter. Most transfer types route their value through this account.
                contaTransitoria = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_TRANSFERENCIAS");
                if (contaTransitoria == null)
                {
                    throw new Exception("Conta transitória não parametrizada!");
                }
                return contaTransitoria;
            }
        }
        public ContratoDeMutuoBO ContratoDeMutuo
        {
            get
            {
                if (contratoDeMutuo != null)
                {
                    return contratoDeMutuo;
                }
                // For Emprestimo the origin company is cedente and the destination company is
                // favorecido; for every other type the roles are reversed. Example: an Emprestimo
                // from company A's account to company B's gives cedente A and favorecido B. The
                // DevolucaoDeEmprestimo that pays it back goes from B to A, so destination A is
                // cedente, origin B is favorecido, and the same contract is found.
                int idEmpresaCedente = this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ? this.ContaDeOrigem.IdEmpresa : this.ContaDeDestino.IdEmpresa;
                int idEmpresaFavorecido = this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ? this.ContaDeDestino.IdEmpresa : this.ContaDeOrigem.IdEmpresa;
                // The corporate names are read only to build the two error messages below.
                string razaoSocialEmpresaCedente = this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ? this.ContaDeOrigem.Empresa.RazaoSocial : this.ContaDeDestino.Empresa.RazaoSocial;
                string razaoSocialEmpresaFavorecido = this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo ? this.ContaDeDestino.Empresa.RazaoSocial : this.ContaDeOrigem.Empresa.RazaoSocial;
                // The contract must exist and be active. Both errors name the companies in
                // cedente-then-favorecido order.
                contratoDeMutuo = repositorio.ContratosDeMutuo.ConsultaContrato(idEmpresaCedente, idEmpresaFavorecido);
                if (contratoDeMutuo == null)
                {
                    throw new Exception("Para esta operação é necessário um contrato de mútuo entre " + razaoSocialEmpresaCedente + " e " + razaoSocialEmpresaFavorecido + "!");
                }
                if (!contratoDeMutuo.Ativo)
                {
                    throw new Exception("O contrato de mútuo entre " + razaoSocialEmpresaCedente + " e " + razaoSocialEmpresaFavorecido + " está inativo!");
                }
                return contratoDeMutuo;
            }
        }
        public MovimentacaoFinanceiraBO MovimentacaoFinanceiraDeOrigem
        {
            get
            {
                if (movimentacaoFinanceiraDeOrigem != null)
                {
                    return movimentacaoFinanceiraDeOrigem;
                }
                // Finds the outgoing movement already stored for this transfer by its id and
                // throws if there is none. That is why Transfere sets the field itself for a new
                // transfer instead of reading this property.
                movimentacaoFinanceiraDeOrigem = repositorio.MovimentacoesFinanceiras.ConsultaOrigemDeTransferencia(id);
                if (movimentacaoFinanceiraDeOrigem == null)
                {
                    throw new Exception("Movimentação financeira de origem não encontrada!");
                }
                movimentacaoFinanceiraDeOrigem.Repositorio = repositorio;
                return movimentacaoFinanceiraDeOrigem;
            }
        }
        public MovimentacaoFinanceiraBO MovimentacaoFinanceiraDeDestino
        {
            get
            {
                if (movimentacaoFinanceiraDeDestino != null)
                {
                    return movimentacaoFinanceiraDeDestino;
                }
                // Same lookup for the incoming movement of this transfer, by the same id.
                movimentacaoFinanceiraDeDestino = repositorio.MovimentacoesFinanceiras.ConsultaDestinoDeTransferencia(id);
                if (movimentacaoFinanceiraDeDestino == null)
                {
                    throw new Exception("Movimentação financeira de destino não encontrada!");
                }
                movimentacaoFinanceiraDeDestino.Repositorio = repositorio;
                return movimentacaoFinanceiraDeDestino;
            }
        }
        public LancamentoContabilBO LancamentoContabilDeOrigem
        {
            get
            {
                if (lancamentoContabilDeOrigem != null)
                {
                    return lancamentoContabilDeOrigem;
                }
                // Reading this first resolves MovimentacaoFinanceiraDeOrigem. It then finds the
                // entry by the origin name "MovimentacaoFinanceira" and that movement's id, the
                // same pair that adaptaLancamentoContabilDeOrigem writes into the entry.
                lancamentoContabilDeOrigem = repositorio.LancamentosContabeis.Consulta("MovimentacaoFinanceira", MovimentacaoFinanceiraDeOrigem.Id);
                if (lancamentoContabilDeOrigem == null)
                {
                    throw new Exception("Lançamento contábil da movimentação financeira de origem não encontrado!");
                }
                lancamentoContabilDeOrigem.Repositorio = repositorio;
                return lancamentoContabilDeOrigem;
            }
        }
        public LancamentoContabilBO LancamentoContabilDeDestino
        {
            get
            {
                if (lancamentoContabilDeDestino != null)
                {
                    return lancamentoContabilDeDestino;
                }
                // Same as the origin entry, but the search goes through the destination movement.
                lancamentoContabilDeDestino = repositorio.LancamentosContabeis.Consulta("MovimentacaoFinanceira", MovimentacaoFinanceiraDeDestino.Id);
                if (lancamentoContabilDeDestino == null)
                {
                    throw new Exception("Lançamento contábil da movimentação financeira de destino não encontrado!");
                }
                lancamentoContabilDeDestino.Repositorio = repositorio;
                return lancamentoContabilDeDestino;
            }
        }
        public bool IsPagamentoDeCartao
        {
            // Reads TipoDeTransferencia, so it throws for an unknown type id just as that getter
            // does.
            get { return this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao; }
        }

        /// <summary>
        /// Builds both sides of a new transfer in a fixed order: origin movement, origin entry,
        /// validation of that entry, then the same three steps for the destination. The fields are
        /// assigned directly, because the lazy getters would search the repository by transfer id
        /// and fail when nothing is stored yet. Nothing here is saved; the built objects stay in
        /// the fields for the caller. If the origin Valida throws, the destination side is never
        /// built.
        /// </summary>
        public void Transfere()
        {
            movimentacaoFinanceiraDeOrigem = new MovimentacaoFinanceiraBO { Repositorio = repositorio };
            lancamentoContabilDeOrigem = new LancamentoContabilBO { Repositorio = repositorio };
            adaptaMovimentacaoDeOrigem();
            adaptaLancamentoContabilDeOrigem();
            lancamentoContabilDeOrigem.Valida();

            movimentacaoFinanceiraDeDestino = new MovimentacaoFinanceiraBO { Repositorio = repositorio };
            lancamentoContabilDeDestino = new LancamentoContabilBO { Repositorio = repositorio };
            adaptaMovimentacaoDeDestino();
            adaptaLancamentoContabilDeDestino();
            lancamentoContabilDeDestino.Valida();
        }
        public void Atualiza(TransferenciaEntreContasDTO transferenciaDTO)
        {
            // The DTO carries no Id, so this object must already hold the transfer's id. Any
            // movement or entry not yet cached is then loaded by it. Values go through the
            // setters, so dependent lazy attributes are flushed before the adapta calls read them.
            this.Data = transferenciaDTO.Data;
            this.DataVencimento = transferenciaDTO.DataVencimento;
            this.Descricao = transferenciaDTO.Descricao;
            // The account ids come from the DTO's two movements, not from fields of the transfer
            // DTO itself.
            this.IdContaDeOrigem = transferenciaDTO.MovimentacaoDeOrigem.IdContaCorrente;
            this.IdContaDeDestino = transferenciaDTO.MovimentacaoDeDestino.IdContaCorrente;
            this.IdTipoDeTransferencia = transferenciaDTO.IdTipoDeTransferencia;
            this.NumeroDoDocumento = transferenciaDTO.NumeroDoDocumento;
            this.TimeStamp = transferenciaDTO.TimeStamp;
            this.Valor = transferenciaDTO.Valor;
            // adaptaMovimentacaoDeOrigem resets Situacao to "N", so the DTO's situation and bank
            // document number must be applied after it, or they would be lost. The entry is
            // adapted last on each side so it copies the movement as finally set.
            this.adaptaMovimentacaoDeOrigem();
            this.MovimentacaoFinanceiraDeOrigem.Situacao = transferenciaDTO.MovimentacaoDeOrigem.Situacao;
            this.MovimentacaoFinanceiraDeOrigem.NumeroDoDocumentoBancario = transferenciaDTO.MovimentacaoDeOrigem.NumeroDoDocumentoBancario;
            this.adaptaLancamentoContabilDeOrigem();
            this.adaptaMovimentacaoDeDestino();
            this.MovimentacaoFinanceiraDeDestino.Situacao = transferenciaDTO.MovimentacaoDeDestino.Situacao;
            this.MovimentacaoFinanceiraDeDestino.NumeroDoDocumentoBancario = transferenciaDTO.MovimentacaoDeDestino.NumeroDoDocumentoBancario;
            this.adaptaLancamentoContabilDeDestino();
        }
        public void AlteraData(DateTime data)
        {
            // Data is set first, which flushes AnoAgricola. Then both movements get the new date,
            // and the transfer and both movements are saved through the repository. The entries'
            // DataReferencia is changed after those saves and is not saved by this method.
            this.Data = data;
            this.MovimentacaoFinanceiraDeOrigem.Data = data;
            this.MovimentacaoFinanceiraDeDestino.Data = data;
            this.repositorio.TransferenciasEntreContas.SalvaTransferencia(this);
            this.MovimentacaoFinanceiraDeOrigem.Salva(false);
            this.MovimentacaoFinanceiraDeDestino.Salva(false);
            this.LancamentoContabilDeOrigem.DataReferencia = data;
            this.LancamentoContabilDeDestino.DataReferencia = data;
        }

        /// <summary>
        /// Fills the outgoing movement from the transfer, whether it was just created or loaded.
        /// Every field it sets is overwritten, including Situacao, which goes back to "N".
        /// </summary>
        private void adaptaMovimentacaoDeOrigem()
        {
            // Attaches the movement's TransferenciaEntreContasChanged handler to this transfer's
            // PropertyChanged event, so property changes this transfer reports reach the movement.
            this.PropertyChanged += this.MovimentacaoFinanceiraDeOrigem.TransferenciaEntreContasChanged;
            this.MovimentacaoFinanceiraDeOrigem.Data = this.Data;
            // Example: when the DTO brings no due date, DataVencimento stays at DateTime.MinValue,
            // so the movement falls due on its own Data.
            this.MovimentacaoFinanceiraDeOrigem.DataVencimento = this.DataVencimento > DateTime.MinValue ? this.DataVencimento : this.Data;
            // Reading AnoAgricola here may save and submit a new agricultural year as a side
            // effect.
            this.MovimentacaoFinanceiraDeOrigem.IdAnoAgricola = this.AnoAgricola.Id;
            this.MovimentacaoFinanceiraDeOrigem.IdContaCorrente = this.ContaDeOrigem.Id;
            this.MovimentacaoFinanceiraDeOrigem.IdEmpresa = this.ContaDeOrigem.IdEmpresa;
            this.MovimentacaoFinanceiraDeOrigem.IdTransferencia = this.Id;
            // The origin side is always an outflow recorded as a Pagamento operation, with the
            // destination company's corporate name as the payee.
            this.MovimentacaoFinanceiraDeOrigem.Natureza = "SAIDA";
            this.MovimentacaoFinanceiraDeOrigem.IdOperacao = OperacaoFinanceiraVO.Pagamento.Id;
            this.MovimentacaoFinanceiraDeOrigem.NomeFavorecido = this.ContaDeDestino.Empresa.RazaoSocial;
            this.MovimentacaoFinanceiraDeOrigem.NumeroDoDocumento = this.NumeroDoDocumento;
            this.MovimentacaoFinanceiraDeOrigem.Situacao = "N";
            this.MovimentacaoFinanceiraDeOrigem.Valor = this.Valor;
            // The text depends on the type. Most branches name the destination account; the
            // inter-company and loan types name the destination company. Example:
            // TransferenciaMesmaEmpresa to an account named CAIXA with Descricao ALUGUEL gives
            // "TRANSFERÊNCIA PARA CAIXA - ALUGUEL".
            if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "TRANSFERÊNCIA PARA " + this.ContaDeDestino.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "TRANSFERÊNCIA PARA " + this.ContaDeDestino.Empresa.RazaoSocial + " - " + this.ContaDeDestino.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "EMPRÉSTIMO A " + this.ContaDeDestino.Empresa.RazaoSocial;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "DEVOLUÇÃO DE EMPRÉSTIMO TOMADO DE " + this.ContaDeDestino.Empresa.RazaoSocial;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "RETIRADA PARA " + this.ContaDeDestino.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "DEPÓSITO EM " + this.ContaDeDestino.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeCheques)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "DEVOLUÇÃO DE CHEQUE(S) DEPOSITADO(S)";
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "APLICAÇÃO FINANCEIRA EM " + this.ContaDeDestino.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "RESGATE DE APLICAÇÃO FINANCEIRA";
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao = "PGTO FATURA " + this.ContaDeDestino.Nome;
            }
            // The user's own description, when present, is appended after a dash. Truncate(150) is
            // applied to the combined text afterwards.
            if (!String.IsNullOrEmpty(this.Descricao))
            {
                this.MovimentacaoFinanceiraDeOrigem.Descricao += " - " + this.Descricao;
            }
            this.MovimentacaoFinanceiraDeOrigem.Descricao = this.MovimentacaoFinanceiraDeOrigem.Descricao.Truncate(150);
        }
        /// <summary>
        /// Mirror of adaptaMovimentacaoDeOrigem for the incoming side. Dates, year, document number
        /// and value are the same, but it uses the destination account and company, is an ENTRADA
        /// recorded as a Recebimento, and names the origin company.
        /// </summary>
        private void adaptaMovimentacaoDeDestino()
        {
            this.PropertyChanged += this.MovimentacaoFinanceiraDeDestino.TransferenciaEntreContasChanged;
            this.MovimentacaoFinanceiraDeDestino.Data = this.Data;
            this.MovimentacaoFinanceiraDeDestino.DataVencimento = this.DataVencimento > DateTime.MinValue ? this.DataVencimento : this.Data;
            this.MovimentacaoFinanceiraDeDestino.IdAnoAgricola = this.AnoAgricola.Id;
            this.MovimentacaoFinanceiraDeDestino.IdContaCorrente = this.ContaDeDestino.Id;
            this.MovimentacaoFinanceiraDeDestino.IdEmpresa = this.ContaDeDestino.IdEmpresa;
            this.MovimentacaoFinanceiraDeDestino.IdTransferencia = this.Id;
            this.MovimentacaoFinanceiraDeDestino.Natureza = "ENTRADA";
            this.MovimentacaoFinanceiraDeDestino.IdOperacao = OperacaoFinanceiraVO.Recebimento.Id;
            this.MovimentacaoFinanceiraDeDestino.NomeFavorecido = this.ContaDeOrigem.Empresa.RazaoSocial;
            this.MovimentacaoFinanceiraDeDestino.NumeroDoDocumento = this.NumeroDoDocumento;
            this.MovimentacaoFinanceiraDeDestino.Situacao = "N";
            this.MovimentacaoFinanceiraDeDestino.Valor = this.Valor;
            // Destination texts name the origin side. Aplicacao uses fixed text here while its
            // origin text names this account; Resgate does the reverse.
            if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "TRANSFERÊNCIA DE " + this.ContaDeOrigem.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "TRANSFERÊNCIA DE " + this.ContaDeOrigem.Empresa.RazaoSocial + " - " + this.ContaDeOrigem.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "EMPRÉSTIMO DE " + this.ContaDeOrigem.Empresa.RazaoSocial;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "DEVOLUÇÃO DE EMPRÉSTIMO CONCEDIDO A " + this.ContaDeOrigem.Empresa.RazaoSocial;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "RETIRADA DE " + this.ContaDeOrigem.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "DEPÓSITO DE " + this.ContaDeOrigem.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeCheques)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "DEVOLUÇÃO DE CHEQUE(S) DEPOSITADO(S) NA CONTA " + this.ContaDeOrigem.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "APLICAÇÃO FINANCEIRA";
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "RESGATE DE APLICAÇÃO FINANCEIRA " + this.ContaDeOrigem.Nome;
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao = "RECEBIDO DE " + this.ContaDeOrigem.Nome;
            }
            if (!String.IsNullOrEmpty(this.Descricao))
            {
                this.MovimentacaoFinanceiraDeDestino.Descricao += " - " + this.Descricao;
            }
            this.MovimentacaoFinanceiraDeDestino.Descricao = this.MovimentacaoFinanceiraDeDestino.Descricao.Truncate(150);
        }
        /// <summary>
        /// Fills the origin entry from the origin movement, so adaptaMovimentacaoDeOrigem must
        /// already have run. The entry's history is the movement description and its value is the
        /// movement value.
        /// </summary>
        private void adaptaLancamentoContabilDeOrigem()
        {
            // Attaches the entry's OrigemChanged handler to the movement's PropertyChanged event,
            // linking entry to movement the same way the movement is linked to the transfer.
            this.MovimentacaoFinanceiraDeOrigem.PropertyChanged += this.LancamentoContabilDeOrigem.OrigemChanged;
            this.LancamentoContabilDeOrigem.DataReferencia = this.MovimentacaoFinanceiraDeOrigem.Data;
            this.LancamentoContabilDeOrigem.Historico = this.MovimentacaoFinanceiraDeOrigem.Descricao;
            this.LancamentoContabilDeOrigem.IdAnoAgricola = this.MovimentacaoFinanceiraDeOrigem.IdAnoAgricola;
            this.LancamentoContabilDeOrigem.IdEmpresa = this.MovimentacaoFinanceiraDeOrigem.IdEmpresa;
            this.LancamentoContabilDeOrigem.IdOrigem = this.MovimentacaoFinanceiraDeOrigem.Id;
            this.LancamentoContabilDeOrigem.NumeroDocumento = this.MovimentacaoFinanceiraDeOrigem.NumeroDoDocumento;
            this.LancamentoContabilDeOrigem.Origem = "MovimentacaoFinanceira";
            this.LancamentoContabilDeOrigem.Valor = this.MovimentacaoFinanceiraDeOrigem.Valor;
            // Existing partidas are cleared first, so adapting a loaded entry again in Atualiza
            // replaces its debits and credits instead of adding more.
            this.LancamentoContabilDeOrigem.Partidas.Clear();
            // Each type posts one debit and one credit of Valor, and every branch credits the
            // origin account's ledger account; only the debit side varies. Most types debit the
            // transit account. Emprestimo debits the contract's cedente account, and
            // DevolucaoDeEmprestimo debits its favorecido account. Example: a 1000
            // TransferenciaMesmaEmpresa posts a 1000 debit to transit and a 1000 credit to the
            // origin ledger account.
            if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                // IdContaContabil.Value cannot be null here, because ContaDeOrigem throws when the
                // account has no ledger link.
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContratoDeMutuo.IdContaContabilCedente, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContratoDeMutuo.IdContaContabilFavorecido, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeCheques)
            {
                this.LancamentoContabilDeOrigem.Debite(this.ContaTransitoria.Id, this.Valor);
                this.LancamentoContabilDeOrigem.Credite(this.ContaDeOrigem.IdContaContabil.Value, this.Valor);
            }
        }
        /// <summary>
        /// Mirror of adaptaLancamentoContabilDeOrigem, built from the destination movement, which
        /// must already be adapted. The same handler wiring and clearing of partidas apply.
        /// </summary>
        private void adaptaLancamentoContabilDeDestino()
        {
            this.MovimentacaoFinanceiraDeDestino.PropertyChanged += this.LancamentoContabilDeDestino.OrigemChanged;
            this.LancamentoContabilDeDestino.DataReferencia = this.MovimentacaoFinanceiraDeDestino.Data;
            this.LancamentoContabilDeDestino.Historico = this.MovimentacaoFinanceiraDeDestino.Descricao;
            this.LancamentoContabilDeDestino.IdAnoAgricola = this.MovimentacaoFinanceiraDeDestino.IdAnoAgricola;
            this.LancamentoContabilDeDestino.IdEmpresa = this.MovimentacaoFinanceiraDeDestino.IdEmpresa;
            this.LancamentoContabilDeDestino.IdOrigem = this.MovimentacaoFinanceiraDeDestino.Id;
            this.LancamentoContabilDeDestino.NumeroDocumento = this.MovimentacaoFinanceiraDeDestino.NumeroDoDocumento;
            this.LancamentoContabilDeDestino.Origem = "MovimentacaoFinanceira";
            this.LancamentoContabilDeDestino.Valor = this.MovimentacaoFinanceiraDeDestino.Valor;
            this.LancamentoContabilDeDestino.Partidas.Clear();
            // Every branch debits the destination account's ledger account. The credit goes to the
            // transit account except for the loan types. Continuing the 1000 example, this entry
            // credits transit 1000, so the transit account's debit from the origin entry and
            // credit from this entry cancel out. Emprestimo credits the favorecido account where
            // the origin debited cedente; DevolucaoDeEmprestimo swaps both accounts.
            if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaMesmaEmpresa)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.TransferenciaEntreEmpresas)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Emprestimo)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContratoDeMutuo.IdContaContabilFavorecido, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeEmprestimo)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContratoDeMutuo.IdContaContabilCedente, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Retirada)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Deposito)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Aplicacao)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.Resgate)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.PagamentoDeCartao)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
            else if (this.TipoDeTransferencia == TipoDeTransferenciaEntreContasVO.DevolucaoDeCheques)
            {
                this.LancamentoContabilDeDestino.Debite(this.ContaDeDestino.IdContaContabil.Value, this.Valor);
                this.LancamentoContabilDeDestino.Credite(this.ContaTransitoria.Id, this.Valor);
            }
        }
    }
}
