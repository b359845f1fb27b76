/*
 * Models one cash movement on a checking account and turns it into accounting entries. Each
 * property setter compares the new value with the old one, stores it and raises change
 * notifications through Notifica, including the derived flags. Setters for a related id also drop
 * the cached related object, so ContaCorrente, ClienteFornecedor and Transferencia are reloaded
 * from repositorio on their next read and handed that repository. Atualiza copies a DTO in and
 * Salva persists the movement. MoveParaOutraContaCorrente, Contabiliza and ContabilizaIRPF build
 * or change ledger and IRPF entries without saving them, so the caller must persist what they
 * return.
 */
using Constants;
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.IRPF;
using Domain.Vendas;
using Domain.interfaces;
using Infra;
using Infra.TypeExtension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Financeiro
{
  /// <summary>
  /// Relies on the repositorio field, Notifica and TimeStamp inherited from BasicBO, so a
  /// repository has to be present before any lazy property or operation that queries it is used.
  /// </summary>
  public class MovimentacaoFinanceiraBO : BasicBO
  {
    /// <summary>
    /// Cache behind ContaCorrente; IdContaCorrente's setter clears it whenever the id changes.
    /// </summary>
    private ContaCorrenteBO contaCorrente;
    private int id;
    /// <summary>
    /// Null means the movement is not part of a transfer between accounts; IsTransferencia and
    /// Transferencia both key off this.
    /// </summary>
    private int? idTransferencia;
    /// <summary>
    /// Zero means no client/supplier: ClienteFornecedor returns null without querying, and
    /// VinculaClienteFornecedor only rewrites Descricao when this is above zero.
    /// </summary>
    private int idClienteFornecedor;
    /// <summary>
    /// Cache behind Transferencia, cleared by IdTransferencia's setter so a new id forces a reload.
    /// </summary>
    private TransferenciaEntreContasBO transferencia;
    private ClienteFornecedorBO clienteFornecedor;
    /// <summary>
    /// Filled on first successful lookup by Id and then kept; a lookup that finds nothing is not
    /// cached, so it is repeated on every read.
    /// </summary>
    private AdiantamentoAFornecedorBO adiantamentoAFornecedor;

    private int idContaCorrente;
    private int idEmpresa;
    private DateTime data;
    private DateTime dataVencimento;
    private decimal valor;
    private string descricao;
    private string situacao;
    private int? idConciliacaoDeSaldo;
    private string origem;
    private string natureza;
    private int idOperacao;
    private int idAnoAgricola;
    private string nomeFavorecido;
    private string numeroDoDocumento;
    private string numeroDoDocumentoBancario;
    private int? idContratoDeFinanciamento;
    private int? codigoDoTipoDeDocumento;
    private int? idContratoDeVendaDeGraos;
    /// <summary>
    /// Children whose IdMovimentacaoFinanceira the Id setter rewrites whenever this movement's id
    /// changes.
    /// </summary>
    private List<PagamentoDeTituloBO> pagamentosDeTitulos;
    /// <summary>
    /// Its IdOrigem is rewritten by the Id setter to follow this movement's id.
    /// </summary>
    private LancamentoContabilBO lancamentoContabil;

    /// <summary>
    /// Carries the objects MoveParaOutraContaCorrente changed so the caller can save them;
    /// Pagamentos and Recebimentos stay null unless Origem is "Contas a pagar" or "Contas a
    /// receber" respectively.
    /// </summary>
    public class ResultadoDeMovimentacaoParaOutraContaCorrente
    {
      public LancamentoContabilBO Lancamento { get; set; }
      public IEnumerable<PagamentoDeTituloBO> Pagamentos { get; set; }
      public IEnumerable<RecebimentoDeTituloBO> Recebimentos { get; set; }
    }

    /// <summary>
    /// Besides storing the id, pushes it into LancamentoContabil.IdOrigem and each entry of
    /// PagamentosDeTitulos, keeping those children linked to this movement when the id changes.
    /// </summary>
    public override int Id
    {
      get { return id; }
      set
      {
        var movimentacao = this;

        // Returning early on an equal value skips both the notifications and the rewrite of the
        // children.
        if (id == value) return;

        id = value;

        // AdiantamentoAFornecedor is looked up by Id, so its notification is raised here; the
        // cached advance itself is not cleared.
        movimentacao.Notifica("AdiantamentoAFornecedor");
        movimentacao.Notifica("Id");

        if (LancamentoContabil != null)
        {
          LancamentoContabil.IdOrigem = id;
        }

        // A null payment list is allowed; only the ledger entry is updated in that case.
        if (PagamentosDeTitulos == null) return;

        foreach (var pagamento in PagamentosDeTitulos)
        {
          pagamento.IdMovimentacaoFinanceira = id;
        }
      }
    }

    /// <summary>
    /// Setting a different account id discards the cached ContaCorrente, so the next read queries
    /// the repository for the new id.
    /// </summary>
    public int IdContaCorrente
    {
      get { return idContaCorrente; }
      set
      {
        var movimentacao = this;

        if (idContaCorrente == value) return;

        idContaCorrente = value;

        movimentacao.Notifica("ContaCorrente");
        movimentacao.Notifica("IdContaCorrente");

        contaCorrente = null;
      }
    }

    public int IdEmpresa
    {
      get { return idEmpresa; }
      set
      {
        var movimentacao = this;

        if (idEmpresa == value) return;

        idEmpresa = value;

        movimentacao.Notifica("IdEmpresa");
      }
    }
    public DateTime Data
    {
      get { return data; }
      set
      {
        var movimentacao = this;

        if (DateTime.Equals(data, value)) return;

        data = value;

        movimentacao.Notifica("Data");
      }
    }

    public DateTime DataVencimento
    {
      get { return dataVencimento; }
      set
      {
        var movimentacao = this;

        if (DateTime.Equals(dataVencimento, value)) return;

        dataVencimento = value;

        movimentacao.Notifica("DataVencimento");
      }
    }

    public decimal Valor
    {
      get { return valor; }
      set
      {
        var movimentacao = this;

        if (decimal.Equals(valor, value)) return;

        valor = value;

        movimentacao.Notifica("Valor");
      }
    }
    public string Descricao
    {
      get { return descricao; }
      set
      {
        var movimentacao = this;

        if (string.Equals(descricao, value, StringComparison.Ordinal)) return;

        descricao = value;

        movimentacao.Notifica("Descricao");
      }
    }

    public string Situacao
    {
      get { return situacao; }
      set
      {
        var movimentacao = this;

        if (string.Equals(situacao, value, StringComparison.Ordinal)) return;

        situacao = value;

        movimentacao.Notifica("Situacao");
      }
    }

    /// <summary>
    /// int.Equals on two int? values resolves to the static object.Equals, so two nulls count as
    /// equal and a null against a number does not; the same holds for the other nullable id
    /// setters.
    /// </summary>
    public int? IdConciliacaoDeSaldo
    {
      get { return idConciliacaoDeSaldo; }
      set
      {
        var movimentacao = this;

        if (int.Equals(idConciliacaoDeSaldo, value)) return;

        idConciliacaoDeSaldo = value;

        movimentacao.Notifica("IdConciliacaoDeSaldo");
      }
    }

    /// <summary>
    /// IsAdiantamentoAFornecedor is derived from Origem, so it is notified together with it.
    /// </summary>
    public string Origem
    {
      get { return origem; }
      set
      {
        var movimentacao = this;

        if (string.Equals(origem, value, StringComparison.Ordinal)) return;

        origem = value;

        movimentacao.Notifica("IsAdiantamentoAFornecedor");
        movimentacao.Notifica("Origem");
      }
    }
    /// <summary>
    /// IsEntrada and IsSaida read this value, so both are notified when it changes.
    /// </summary>
    public string Natureza
    {
      get { return natureza; }
      set
      {
        var movimentacao = this;

        if (string.Equals(natureza, value, StringComparison.Ordinal)) return;

        natureza = value;

        movimentacao.Notifica("IsEntrada");
        movimentacao.Notifica("IsSaida");
        movimentacao.Notifica("Natureza");
      }
    }

    /// <summary>
    /// IsAdiantamentoDeCliente and IsLiberacaoDeFinanciamento compare this id with
    /// OperacaoFinanceiraVO values and are notified with it.
    /// </summary>
    public int IdOperacao
    {
      get { return idOperacao; }
      set
      {
        var movimentacao = this;

        if (idOperacao == value) return;

        idOperacao = value;

        movimentacao.Notifica("IsAdiantamentoDeCliente");
        movimentacao.Notifica("IsLiberacaoDeFinanciamento");
        movimentacao.Notifica("IdOperacao");
      }
    }

    public int IdAnoAgricola
    {
      get { return idAnoAgricola; }
      set
      {
        var movimentacao = this;

        if (idAnoAgricola == value) return;

        idAnoAgricola = value;

        movimentacao.Notifica("IdAnoAgricola");
      }
    }

    public string NomeFavorecido
    {
      get { return nomeFavorecido; }
      set
      {
        var movimentacao = this;

        if (string.Equals(nomeFavorecido, value, StringComparison.Ordinal)) return;

        nomeFavorecido = value;

        movimentacao.Notifica("NomeFavorecido");
      }
    }
    public string NumeroDoDocumento
    {
      get { return numeroDoDocumento; }
      set
      {
        var movimentacao = this;

        if (string.Equals(numeroDoDocumento, value, StringComparison.Ordinal)) return;

        numeroDoDocumento = value;

        movimentacao.Notifica("NumeroDoDocumento");
      }
    }

    /// <summary>
    /// Changing the id drops the cached ClienteFornecedor so it is loaded again for the new id.
    /// </summary>
    public int IdClienteFornecedor
    {
      get { return idClienteFornecedor; }
      set
      {
        var movimentacao = this;

        if (idClienteFornecedor == value) return;

        idClienteFornecedor = value;

        movimentacao.Notifica("ClienteFornecedor");
        movimentacao.Notifica("IdClienteFornecedor");

        clienteFornecedor = null;
      }
    }
    public string NumeroDoDocumentoBancario
    {
      get { return numeroDoDocumentoBancario; }
      set
      {
        var movimentacao = this;

        if (string.Equals(numeroDoDocumentoBancario, value, StringComparison.Ordinal)) return;

        numeroDoDocumentoBancario = value;

        movimentacao.Notifica("NumeroDoDocumentoBancario");
      }
    }

    /// <summary>
    /// Changing the id notifies IsTransferencia and drops the cached Transferencia.
    /// </summary>
    public int? IdTransferencia
    {
      get { return idTransferencia; }
      set
      {
        var movimentacao = this;

        if (int.Equals(idTransferencia, value)) return;

        idTransferencia = value;

        movimentacao.Notifica("IsTransferencia");
        movimentacao.Notifica("IdTransferencia");

        transferencia = null;
      }
    }

    public int? IdContratoDeFinanciamento
    {
      get { return idContratoDeFinanciamento; }
      set
      {
        var movimentacao = this;

        if (int.Equals(idContratoDeFinanciamento, value)) return;

        idContratoDeFinanciamento = value;

        movimentacao.Notifica("IdContratoDeFinanciamento");
      }
    }
    public int? CodigoDoTipoDeDocumento
    {
      get { return codigoDoTipoDeDocumento; }
      set
      {
        var movimentacao = this;

        if (int.Equals(codigoDoTipoDeDocumento, value)) return;

        codigoDoTipoDeDocumento = value;

        movimentacao.Notifica("CodigoDoTipoDeDocumento");
      }
    }
    public int? IdContratoDeVendaDeGraos
    {
      get { return idContratoDeVendaDeGraos; }
      set
      {
        var movimentacao = this;

        if (int.Equals(idContratoDeVendaDeGraos, value)) return;

        idContratoDeVendaDeGraos = value;

        movimentacao.Notifica("IdContratoDeVendaDeGraos");
      }
    }
    /// <summary>
    /// Loads lazily by IdContaCorrente, queries even when the id is 0, and throws when the
    /// repository has no such account; once loaded it stays cached until IdContaCorrente changes.
    /// </summary>
    public ContaCorrenteBO ContaCorrente
    {
      get
      {
        if (contaCorrente != null) return contaCorrente;

        contaCorrente = repositorio.ContasCorrentes.ConsultaConta(IdContaCorrente);

        if (contaCorrente == null)
          throw new Exception("Conta corrente não encontrada!");

        contaCorrente.Repositorio = repositorio;

        return contaCorrente;
      }
    }

    /// <summary>
    /// Returns null when IdTransferencia has no value, but throws when an id is set and the
    /// repository cannot find it.
    /// </summary>
    public TransferenciaEntreContasBO Transferencia
    {
      get
      {
        if (transferencia != null) return transferencia;

        if (!idTransferencia.HasValue) return null;

        transferencia = repositorio.TransferenciasEntreContas.Consulta(idTransferencia.Value);

        if (transferencia == null)
          throw new Exception("Transferência não encontrada!");

        transferencia.Repositorio = repositorio;

        return transferencia;
      }
    }

    /// <summary>
    /// List&lt;T&gt; does not override Equals, so the comparison is by reference: assigning a
    /// different list with the same items still notifies, while adding to the current list raises
    /// nothing.
    /// </summary>
    public List<PagamentoDeTituloBO> PagamentosDeTitulos
    {
      get { return pagamentosDeTitulos; }
      set
      {
        var movimentacao = this;

        if (Equals(pagamentosDeTitulos, value)) return;

        pagamentosDeTitulos = value;

        movimentacao.Notifica("PagamentosDeTitulos");
      }
    }

    public LancamentoContabilBO LancamentoContabil
    {
      get { return lancamentoContabil; }
      set
      {
        var movimentacao = this;

        if (Equals(lancamentoContabil, value)) return;

        lancamentoContabil = value;

        movimentacao.Notifica("LancamentoContabil");
      }
    }

    /// <summary>
    /// Keeps a repository already set on the loaded object and only falls back to this movement's
    /// repositorio when it has none.
    /// </summary>
    public ClienteFornecedorBO ClienteFornecedor
    {
      get
      {
        if (clienteFornecedor != null) return clienteFornecedor;

        if (idClienteFornecedor == 0) return null;

        clienteFornecedor = repositorio.ClientesFornecedores.Consulta(idClienteFornecedor);

        // The message includes the id that failed to resolve.
        if (clienteFornecedor == null)
          throw new Exception(string.Format("Cliente/fornecedor {0} não encontrado!", idClienteFornecedor));

        clienteFornecedor.Repositorio = clienteFornecedor.Repositorio ?? repositorio;

        return clienteFornecedor;
      }
    }

    /// <summary>
    /// Looks the advance up by this movement's Id; unlike the other lazy properties it throws when
    /// repositorio is null and returns null, not an exception, when no advance is linked.
    /// </summary>
    public AdiantamentoAFornecedorBO AdiantamentoAFornecedor
    {
      get
      {
        if (adiantamentoAFornecedor != null) return adiantamentoAFornecedor;

        if (repositorio == null) throw new Exception("Falha ao acessar repositório de adiantamentos a fornecedores!");

        adiantamentoAFornecedor = repositorio.AdiantamentosAFornecedores.ConsultaAdiantamentoVinculadoAMovimentacaoFinanceira(Id);

        if (adiantamentoAFornecedor != null) adiantamentoAFornecedor.Repositorio = repositorio;

        return adiantamentoAFornecedor;
      }
    }

    /// <summary>
    /// Comparison is exact and case-sensitive, so a Natureza other than "ENTRADA" or "SAIDA" makes
    /// both IsEntrada and IsSaida false.
    /// </summary>
    public bool IsEntrada
    {
      get { return Natureza == "ENTRADA"; }
    }

    public bool IsSaida
    {
      get { return Natureza == "SAIDA"; }
    }

    public bool IsTransferencia
    {
      get { return IdTransferencia.HasValue; }
    }

    /// <summary>
    /// Origem values the code branches on are "Adiantamento", "Contas a pagar", "Contas a receber"
    /// and null or empty.
    /// </summary>
    public bool IsAdiantamentoAFornecedor
    {
      get { return Origem == "Adiantamento"; }
    }

    public bool IsAdiantamentoDeCliente
    {
      get { return IdOperacao == OperacaoFinanceiraVO.AdiantamentoDeCliente.Id; }
    }

    public bool IsLiberacaoDeFinanciamento
    {
      get { return IdOperacao == OperacaoFinanceiraVO.LiberacaoDeFinanciamento.Id; }
    }

    /// <summary>
    /// Leaves repositorio unset; it must be provided before any repository-backed member is used.
    /// </summary>
    public MovimentacaoFinanceiraBO() { }

    public MovimentacaoFinanceiraBO(Domain.interfaces.IRepositorio repositorio)
    {
      this.repositorio = repositorio;
    }

    /// <summary>
    /// Goes through the setters, so only changed fields notify and changed account, client/supplier
    /// or transfer ids drop their cached objects; Id, the payment list and the ledger entry are not
    /// touched.
    /// </summary>
    public void Atualiza(MovimentacaoFinanceiraDTO movimentacaoDTO)
    {
      CodigoDoTipoDeDocumento = movimentacaoDTO.CodigoDoTipoDeDocumento;
      Data = movimentacaoDTO.Data;
      DataVencimento = movimentacaoDTO.DataVencimento;
      Descricao = movimentacaoDTO.Descricao;
      IdAnoAgricola = movimentacaoDTO.IdAnoAgricola;
      IdClienteFornecedor = movimentacaoDTO.IdClienteFornecedor;
      IdConciliacaoDeSaldo = movimentacaoDTO.IdConciliacaoDeSaldo;
      IdContaCorrente = movimentacaoDTO.IdContaCorrente;
      IdContratoDeFinanciamento = movimentacaoDTO.IdContratoDeFinanciamento;
      IdContratoDeVendaDeGraos = movimentacaoDTO.IdContratoDeVendaDeGraos;
      IdEmpresa = movimentacaoDTO.IdEmpresa;
      IdOperacao = movimentacaoDTO.IdOperacao;
      IdTransferencia = movimentacaoDTO.IdTransferencia;
      Natureza = movimentacaoDTO.Natureza;
      NomeFavorecido = movimentacaoDTO.NomeFavorecido;
      NumeroDoDocumento = movimentacaoDTO.NumeroDoDocumento;
      NumeroDoDocumentoBancario = movimentacaoDTO.NumeroDoDocumentoBancario;
      Origem = movimentacaoDTO.Origem;
      Situacao = movimentacaoDTO.Situacao;
      TimeStamp = movimentacaoDTO.TimeStamp;
      Valor = movimentacaoDTO.Valor;
    }

    /// <summary>
    /// Passing false leaves the pending change for a later SubmitChanges, so several objects can be
    /// committed together.
    /// </summary>
    public void Salva(bool submitChanges)
    {
      repositorio.MovimentacoesFinanceiras.SalvaMovimentacao(this);

      if (submitChanges) repositorio.SubmitChanges();
    }

    /// <summary>
    /// Finds the ledger entry by the origin "Implantação de saldo em c/c" and this Id, copies the
    /// new date and value into it and rewrites only its first line against the current account's
    /// ledger account; the entry is returned unsaved.
    /// </summary>
    public LancamentoContabilBO AtualizaImplantacaoDeSaldo(ImplantacaoDeSaldoEmContaCorrenteDTO implantacaoDeSaldo)
    {
      Data = implantacaoDeSaldo.Data;
      DataVencimento = implantacaoDeSaldo.Data;
      Natureza = implantacaoDeSaldo.Natureza;
      Valor = implantacaoDeSaldo.Valor;

      var lancamento = repositorio.LancamentosContabeis.Consulta("Implantação de saldo em c/c", Id);

      if (lancamento == null)
        throw new Exception("O lançamento contábil correspondente não foi encontrado!");

      lancamento.Repositorio = repositorio;
      lancamento.DataReferencia = implantacaoDeSaldo.Data;
      lancamento.Valor = implantacaoDeSaldo.Valor;

      // Only the first line is touched; First throws if the entry has no lines.
      var partida = lancamento.Partidas.First();

      // For ENTRADA of 500 the line becomes debit 500 and credit null; for SAIDA of 500 it becomes
      // credit 500 and debit null; any other Natureza leaves 500 on both sides.
      partida.ValorCredito = implantacaoDeSaldo.Natureza == "ENTRADA" ? (decimal?)null : implantacaoDeSaldo.Valor;
      partida.ValorDebito = implantacaoDeSaldo.Natureza == "SAIDA" ? (decimal?)null : implantacaoDeSaldo.Valor;

      // IdContaContabil.Value throws when the account has no ledger account configured.
      partida.IdContaContabil = ContaCorrente.IdContaContabil.Value;

      return lancamento;
    }

    /// <summary>
    /// Reassigns the movement, its ledger line on the bank side and any linked title payments or
    /// receipts to idContaDestino, returning the changed objects for the caller to save.
    /// </summary>
    public ResultadoDeMovimentacaoParaOutraContaCorrente MoveParaOutraContaCorrente(int idContaDestino)
    {
      var resultado = new ResultadoDeMovimentacaoParaOutraContaCorrente();

      if (IdContaCorrente == idContaDestino)
        throw new Exception("A movimentação já pertence à conta informada!");

      if (IsTransferencia)
        throw new Exception("Operação não permitida para transferências!");

      // Changing the id first drops the cached account, so ContaCorrente below loads the
      // destination account; a later exception leaves the movement already pointing at the
      // destination.
      IdContaCorrente = idContaDestino;

      // The entry is looked up by the origin "MovimentacaoFinanceira" and this movement's Id.
      resultado.Lancamento = repositorio.LancamentosContabeis.Consulta("MovimentacaoFinanceira", Id);

      if (resultado.Lancamento == null)
        throw new Exception("Lançamento contábil não encontrado!");

      resultado.Lancamento.Repositorio = repositorio;

      // For ENTRADA the bank side is the first debit line; every other Natureza uses the first
      // credit line.
      if (Natureza == "ENTRADA")
      {
        var partidaContabil = resultado.Lancamento.Debitos.FirstOrDefault();
        if (partidaContabil == null)
          throw new Exception("Débito contábil não encontrado!");

        partidaContabil.IdContaContabil = ContaCorrente.IdContaContabil.Value;
      }
      else
      {
        var partidaContabil = resultado.Lancamento.Creditos.FirstOrDefault();
        if (partidaContabil == null)
          throw new Exception("Débito contábil não encontrado!");

        partidaContabil.IdContaContabil = ContaCorrente.IdContaContabil.Value;
      }

      // Only movements created from payables or receivables have settlement records that also
      // store the account and need to follow the move.
      if (Origem == "Contas a pagar")
      {
        resultado.Pagamentos = repositorio.PagamentosDeTitulos.ListaPagamentosDaMovimentacao(Id);

        foreach (var pagamento in resultado.Pagamentos)
        {
          pagamento.Repositorio = repositorio;
          pagamento.IdContaCorrente = idContaDestino;
        }
      }

      if (Origem == "Contas a receber")
      {
        resultado.Recebimentos = repositorio.RecebimentosDeTitulos.ListaRecebimentosDaMovimentacao(Id);

        foreach (var recebimento in resultado.Recebimentos)
        {
          recebimento.Repositorio = repositorio;
          recebimento.IdContaCorrente = idContaDestino;
        }
      }

      return resultado;
    }

    /// <summary>
    /// Refused for advances and for title payments or receipts, whose client/supplier comes from
    /// their own records; assigning the same id is a no-op.
    /// </summary>
    public void VinculaClienteFornecedor(ClienteFornecedorBO clifor)
    {
      if (Origem == "Adiantamento")
        throw new Exception("Operação não permitida para adiantamentos!");

      if (Origem == "Contas a pagar")
        throw new Exception("Operação não permitida para pagamentos de títulos!");

      if (Origem == "Contas a receber")
        throw new Exception("Operação não permitida para recebimentos de títulos!");

      if (IdClienteFornecedor == clifor.Id) return;

      // When a client/supplier was already linked, each occurrence of its name in Descricao is
      // replaced, e.g. "Pagamento a A" becomes "Pagamento a B" when A is replaced by B; with no
      // previous link Descricao is left alone.
      if (IdClienteFornecedor > 0)
      {
        Descricao = Descricao.Replace(ClienteFornecedor.Nome, clifor.Nome);
      }

      IdClienteFornecedor = clifor.Id;
      NomeFavorecido = clifor.Nome;
    }

    /// <summary>
    /// Stores the status and bank document number; any status other than "R" also clears
    /// IdConciliacaoDeSaldo, while "R" keeps the current link.
    /// </summary>
    public void AlteraSituacao(string situacao, string numeroDoDocumentoBancario)
    {
      Situacao = situacao;
      NumeroDoDocumentoBancario = numeroDoDocumentoBancario;

      if (Situacao != "R")
      {
        IdConciliacaoDeSaldo = null;
      }
    }

    /// <summary>
    /// Links the movement to a balance reconciliation of the same checking account and sets the
    /// status to "R"; throws if the reconciliation does not exist or belongs to another account.
    /// </summary>
    public void VinculaConciliacao(int idConciliacao)
    {
      var conciliacao = repositorio.ConciliacoesDeSaldos.ConsultaConciliacao(idConciliacao);

      if (conciliacao == null)
        throw new Exception("Conciliação não encontrada!");

      conciliacao.Repositorio = repositorio;

      if (IdContaCorrente != conciliacao.IdContaCorrente)
        throw new Exception("A conciliação informada pertence a outra conta corrente!");

      IdConciliacaoDeSaldo = idConciliacao;
      Situacao = "R";
    }

    /// <summary>
    /// Builds the ledger entry for this movement: client advances get a fixed two-line entry, every
    /// other operation is built from the DTO. The returned entry is not saved here.
    /// </summary>
    public LancamentoContabilBO Contabiliza(LancamentoContabilDTO lancamentoContabilDTO)
    {
      // Starts from a new entry when the DTO id is 0 or loads the existing one, applies the DTO,
      // then overrides its value with this movement's Valor before recalculating both sides and
      // validating.
      LancamentoContabilBO contabiliza()
      {
        var lancamento = lancamentoContabilDTO.Id == 0 ?
            new LancamentoContabilBO() :
            repositorio.LancamentosContabeis.Consulta(lancamentoContabilDTO.Id);

        if (lancamento == null)
          throw new Exception("Lançamento contábil não encontrado!");

        lancamento.Repositorio = repositorio;
        lancamento.Atualiza(lancamentoContabilDTO);
        // The movement's value wins over whatever value the DTO carried, so the recalculated lines
        // add up to Valor.
        lancamento.Valor = Valor;
        lancamento.RecalculaDebitos();
        lancamento.RecalculaCreditos();
        lancamento.IdOrigem = Id;
        lancamento.Valida();

        return lancamento;
      }

      // Ignores the DTO: removes any existing "MovimentacaoFinanceira" entry for this Id and
      // builds a new one that debits the bank's ledger account and credits the configured
      // client-advance account.
      LancamentoContabilBO contabilizaAdiantamentoDeCliente()
      {
        // The removal is requested before the client and parameter checks below, so those checks
        // can throw after it.
        repositorio.LancamentosContabeis.Exclui("MovimentacaoFinanceira", Id);

        var lancamento = new LancamentoContabilBO
        {
          DataReferencia = Data,
          Historico = Descricao,
          IdAnoAgricola = IdAnoAgricola,
          IdEmpresa = IdEmpresa,
          IdOrigem = Id,
          NumeroDocumento = NumeroDoDocumento,
          Origem = "MovimentacaoFinanceira",
          Repositorio = repositorio,
          Valor = Valor
        };

        var partida = new LancamentoContabilBO.Partida
        {
          IdContaContabil = ContaCorrente.IdContaContabil.Value,
          ValorDebito = Valor
        };

        lancamento.AdicionaPartida(partida);

        if (IdClienteFornecedor == 0)
          throw new Exception("Cliente não informado!");

        // The credit account comes from a configured parameter, not from the client record.
        var contaAdiantamentoDeCliente = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_ADIANTAMENTOS_DE_CLIENTES");

        if (contaAdiantamentoDeCliente == null)
          throw new Exception("Conta contábil de adiantamentos de clientes não encontrada!");

        // The credit line carries the client and, when a grain sale contract is set, links to it
        // with that link type; without a contract both link fields stay null.
        var partida2 = new LancamentoContabilBO.Partida
        {
          IdClienteFornecedor = IdClienteFornecedor,
          IdContaContabil = contaAdiantamentoDeCliente.Id,
          IdVinculo = IdContratoDeVendaDeGraos,
          TipoDeVinculo = IdContratoDeVendaDeGraos == null ? null : "Contrato de venda de grãos",
          ValorCredito = Valor
        };

        lancamento.AdicionaPartida(partida2);

        return lancamento;
      }

      // Only the operation id decides which builder runs.
      return IsAdiantamentoDeCliente ? contabilizaAdiantamentoDeCliente() : contabiliza();
    }

    /// <summary>
    /// Projects an already built ledger entry into an IRPF entry; the path depends on transfer and
    /// Origem, and every path ends by adjusting both sides to the entry's Valor, dropping zero
    /// lines and consolidating.
    /// </summary>
    public LancamentoIRPFBO ContabilizaIRPF(LancamentoContabilBO lancamentoContabil)
    {
      // Mirrors each ledger line one-to-one onto the IRPF account configured for its ledger
      // account, for movements without a title origin and for advances.
      LancamentoIRPFBO projecaoLivroCaixa()
      {
        var lancamento = new LancamentoIRPFBO(repositorio)
        {
          DataReferencia = lancamentoContabil.DataReferencia.Value,
          Historico = lancamentoContabil.Historico,
          IdEmpresa = lancamentoContabil.IdEmpresa,
          IdOrigem = lancamentoContabil.Id,
          NumeroDocumento = lancamentoContabil.NumeroDocumento,
          Valor = lancamentoContabil.Valor.Value
        };

        foreach (var partidaContabil in lancamentoContabil.Partidas)
        {
          // IdContaIRPF.Value below throws for an account without an IRPF account, which the outer
          // catch turns into a null result.
          var conta = repositorio.ContasContabeis.ConsultaConta(partidaContabil.IdContaContabil);

          var partidaIRPF = new LancamentoIRPFBO.Partida
          {
            Historico = partidaContabil.Historico,
            IdClienteFornecedor = IsEntrada && partidaContabil.IsCredito ? IdClienteFornecedor : IsSaida && partidaContabil.IsDebito ? IdClienteFornecedor : (int?)null,
            IdContaIRPF = conta.IdContaIRPF.Value,
            IdImovelRural = partidaContabil.IdImovelRural,
            IdLancamentoProvisao = lancamentoContabil.Id,
            IdPartidaProvisao = partidaContabil.Id,
            ValorDebito = partidaContabil.ValorDebito,
            ValorCredito = partidaContabil.ValorCredito
          };

          lancamento.AdicionaPartida(partidaIRPF);
        }

        lancamento.AjustaCreditos(lancamento.Valor);
        lancamento.AjustaDebitos(lancamento.Valor);
        lancamento.RemovePartidasZeradas();
        lancamento.ConsolidaPartidas();

        return lancamento;
      }

      // Spreads each title payment's principal over the expense lines (debits) of the payable it
      // settles, then adds the ledger entry's extra lines and the bank credit.
      LancamentoIRPFBO contabilizaPagamento()
      {
        var pagamentos = repositorio.PagamentosDeTitulos.ListaPagamentosDaMovimentacao(Id);
        // Several payments can settle the same payable, so ids are deduplicated before the debits
        // are loaded.
        var idsDasContasAPagar = pagamentos.Select(p => p.IdContaAPagar).Distinct().ToList();

        var debitos = repositorio.DebitosDeContasAPagar.ListaDebitosDeContasAPagar(idsDasContasAPagar);

        var debitosPorContaAPagar = debitos.ToLookup(p => p.IdContaAPagar);
        // Property fallback: from the highest-valued debit that has a property; used for lines
        // that carry none.
        var idImovelRural = debitos.OrderByDescending(d => d.Valor).FirstOrDefault(d => d.IdImovelRural.HasValue)?.IdImovelRural;

        var lancamento = new LancamentoIRPFBO(repositorio)
        {
          DataReferencia = lancamentoContabil.DataReferencia.Value,
          Historico = lancamentoContabil.Historico,
          IdEmpresa = lancamentoContabil.IdEmpresa,
          IdOrigem = lancamentoContabil.Id,
          NumeroDocumento = debitos.Any() ? debitos.Select(d => d.NumeroDocumento).Distinct().ToSeparatedString().Truncate(50) : null,
          Valor = lancamentoContabil.Valor.Value
        };

        // A single payment without a financing contract sends all payments down the pro-rating
        // path; only when every payment has a contract are the ledger entry's debits with a
        // client/supplier used instead.
        if (pagamentos.Any(p => !p.IdContratoDeFinanciamento.HasValue))
        {
          foreach (var pagamento in pagamentos)
          {
            var debitosDoPagamento = debitosPorContaAPagar[pagamento.IdContaAPagar].ToList();
            var valorTotalOriginal = debitosDoPagamento.Sum(p => p.Valor);

            foreach (var debito in debitosDoPagamento)
            {
              var partidaIRPF = new LancamentoIRPFBO.Partida
              {
                Historico = debito.Historico,
                IdClienteFornecedor = pagamento.IdFornecedor,
                IdContaIRPF = repositorio.ContasContabeis.ConsultaConta(debito.IdContaContabil).IdContaIRPF.Value,
                IdImovelRural = debito.IdImovelRural,
                IdLancamentoProvisao = debito.IdLancamento,
                IdPartidaProvisao = debito.IdPartida,
                ValorDebito = decimal.Round(debito.Valor / valorTotalOriginal * pagamento.ValorPrincipal, 2)
              };

              lancamento.AdicionaPartida(partidaIRPF);
            }
          }
        }
        else
        {
          if (lancamentoContabil.Debitos.Any(d => d.IdClienteFornecedor > 0))
          {
            foreach (var debito in lancamentoContabil.Debitos.Where(d => d.IdClienteFornecedor > 0).ToList())
            {
              var partidaIRPF = new LancamentoIRPFBO.Partida
              {
                Historico = debito.Historico,
                IdClienteFornecedor = debito.IdClienteFornecedor,
                IdContaIRPF = debito.ContaContabil.IdContaIRPF.GetValueOrDefault(),
                IdImovelRural = debito.IdImovelRural,
                IdLancamentoProvisao = debito.IdLancamento,
                IdPartidaProvisao = debito.Id,
                ValorDebito = debito.ValorDebito
              };

              lancamento.AdicionaPartida(partidaIRPF);
            }
          }
        }

        // Lines that are neither on the bank's ledger account nor tied to a client/supplier are
        // copied as they are, with this movement's client/supplier and the fallback property.
        var partidasCreditos = lancamentoContabil.Partidas.Where(p => p.IdContaContabil != ContaCorrente.IdContaContabil &&
                                                                      p.IdClienteFornecedor.GetValueOrDefault() == 0).ToList();

        if (partidasCreditos.Any())
        {
          foreach (var partidaCredito in partidasCreditos)
          {
            var partidaIRPF = new LancamentoIRPFBO.Partida
            {
              IdClienteFornecedor = IdClienteFornecedor,
              IdContaIRPF = partidaCredito.ContaContabil.IdContaIRPF.Value,
              IdImovelRural = partidaCredito.IdImovelRural ?? idImovelRural,
              IdLancamentoProvisao = lancamentoContabil.Id,
              IdPartidaProvisao = partidaCredito.Id,
              ValorCredito = partidaCredito.ValorCredito,
              ValorDebito = partidaCredito.ValorDebito
            };

            lancamento.AdicionaPartida(partidaIRPF);
          }
        }

        // The bank credit is taken as the first credit equal to the full Valor; if none matches,
        // reading it throws and the outer catch returns null.
        var creditoAutomatico = lancamentoContabil.Creditos.FirstOrDefault(c => c.ValorCredito == Valor);

        var partidaIRPFCredito = new LancamentoIRPFBO.Partida
        {
          IdContaIRPF = creditoAutomatico.ContaContabil.IdContaIRPF.Value,
          IdImovelRural = creditoAutomatico.IdImovelRural ?? idImovelRural,
          IdLancamentoProvisao = lancamentoContabil.Id,
          IdPartidaProvisao = creditoAutomatico.Id,
          ValorCredito = creditoAutomatico.ValorCredito
        };

        lancamento.AdicionaPartida(partidaIRPFCredito);

        // Final balancing against lancamento.Valor, shared by every builder.
        lancamento.AjustaCreditos(lancamento.Valor);
        lancamento.AjustaDebitos(lancamento.Valor);
        lancamento.RemovePartidasZeradas();
        lancamento.ConsolidaPartidas();

        return lancamento;
      }

      // Spreads each title receipt over the revenue lines (credits) of its receivable, adding
      // commercial discounts and invoice retentions, then the other ledger lines and the bank
      // debit.
      LancamentoIRPFBO contabilizaRecebimento()
      {
        var recebimentos = repositorio.RecebimentosDeTitulos.ListaRecebimentosDaMovimentacao(Id);

        var idsDasContasAReceber = recebimentos.Select(p => p.IdContaAReceber).Distinct().ToList();

        var creditos = repositorio.CreditosDeContasAReceber.ListaCreditosDeContasAReceber(idsDasContasAReceber).ToList();
        var creditosPorContaAReceber = creditos.ToLookup(p => p.IdContaAReceber);
        var idImovelRural = creditos.OrderByDescending(c => c.Valor).FirstOrDefault(c => c.IdImovelRural.HasValue)?.IdImovelRural;
        var retencoes = repositorio.Faturas.ListaRetencoesDeMovimentacaoFinanceira(Id);

        // Runs before recebimento.ContaAReceber and its Fatura are read in the loop below.
        repositorio.Associa(recebimentos);
        repositorio.ContasAReceber.CarregaPool(idsDasContasAReceber);

        var lancamento = new LancamentoIRPFBO(repositorio)
        {
          DataReferencia = lancamentoContabil.DataReferencia.Value,
          Historico = lancamentoContabil.Historico,
          IdEmpresa = lancamentoContabil.IdEmpresa,
          IdOrigem = lancamentoContabil.Id,
          NumeroDocumento = creditos.Any() ? creditos.Select(c => c.NumeroDocumento).Distinct().ToSeparatedString().Truncate(50) : null,
          Valor = lancamentoContabil.Valor.Value
        };

        // Discount shares are summed per invoice so one debit per invoice can be added after the
        // loop; the invoices are kept alongside for that step.
        var valoresDescontosPorFatura = new Dictionary<int, decimal>();
        var faturas = new Dictionary<int, FaturaBO>();

        foreach (var recebimento in recebimentos)
        {
          var fatura = recebimento.ContaAReceber.IdFatura == null ? null : recebimento.ContaAReceber.Fatura;

          if (fatura != null && !faturas.ContainsKey(fatura.Id))
            faturas.Add(fatura.Id, fatura);

          var descontoComercialDaFatura = fatura == null ? decimal.Zero : fatura.ValorDescontoComercial;
          // Share of the invoice this receipt covers: a net total of 1000 and a principal of 400
          // give 0.4, so a 50 discount yields 20; no invoice or a zero net total gives 0.
          var coeficiente = fatura == null || fatura.ValorTotalLiquido == decimal.Zero ? decimal.Zero : recebimento.ValorPrincipal / fatura.ValorTotalLiquido;
          var descontoComercialDestaParcela = decimal.Round(descontoComercialDaFatura * coeficiente, 2);
          var creditosDaParcela = creditosPorContaAReceber[recebimento.IdContaAReceber].ToList();
          var valorTotalOriginal = creditosDaParcela.Sum(p => p.Valor);

          if (descontoComercialDestaParcela > decimal.Zero)
          {
            // The entry's value is raised by each discount share so the final adjustments target
            // the gross amount.
            lancamento.Valor += descontoComercialDestaParcela;

            if (valoresDescontosPorFatura.ContainsKey(fatura.Id))
              valoresDescontosPorFatura[fatura.Id] += descontoComercialDestaParcela;
            else
              valoresDescontosPorFatura.Add(fatura.Id, descontoComercialDestaParcela);
          }

          foreach (var credito in creditosDaParcela)
          {
            var conta = repositorio.ContasContabeis.ConsultaConta(credito.IdContaContabil);

            var partidaIRPF = new LancamentoIRPFBO.Partida
            {
              Historico = credito.Historico,
              IdClienteFornecedor = recebimento.ContaAReceber.IdCliente,
              IdContaIRPF = conta.IdContaIRPF.Value,
              IdImovelRural = credito.IdImovelRural,
              IdLancamentoProvisao = credito.IdLancamento,
              IdPartidaProvisao = credito.IdPartida,
              ValorCredito = decimal.Round(credito.Valor / valorTotalOriginal * (recebimento.ValorPrincipal * recebimento.CoeficienteDeRetencao), 2) + descontoComercialDestaParcela
            };

            lancamento.AdicionaPartida(partidaIRPF);
          }
        }

        foreach (var partidaContabil in lancamentoContabil.Partidas)
        {
          // Skips lines tied to a client/supplier and the line whose debit equals the full Valor,
          // which is handled as the bank debit below.
          if ((partidaContabil.IdClienteFornecedor.GetValueOrDefault() != 0) || (partidaContabil.ValorDebito == Valor)) continue;

          var conta = repositorio.ContasContabeis.ConsultaConta(partidaContabil.IdContaContabil);

          var partidaIRPF = new LancamentoIRPFBO.Partida
          {
            IdClienteFornecedor = recebimentos.First().ContaAReceber.IdCliente,
            IdContaIRPF = conta.IdContaIRPF.Value,
            IdImovelRural = creditos.FirstOrDefault()?.IdImovelRural,
            IdLancamentoProvisao = lancamentoContabil.Id,
            IdPartidaProvisao = partidaContabil.Id,
            ValorDebito = partidaContabil.ValorDebito,
            ValorCredito = partidaContabil.ValorCredito
          };

          lancamento.AdicionaPartida(partidaIRPF);
        }

        // The bank debit is the first debit equal to the full Valor; none found makes the next
        // line throw, giving null.
        var debitoAutomatico = lancamentoContabil.Debitos.FirstOrDefault(d => d.ValorDebito == Valor);
        var contaDebitoAutomatico = repositorio.ContasContabeis.ConsultaConta(debitoAutomatico.IdContaContabil);

        var partidaIRPFDebitoAutomatico = new LancamentoIRPFBO.Partida
        {
          IdContaIRPF = contaDebitoAutomatico.IdContaIRPF.Value,
          IdImovelRural = debitoAutomatico.IdImovelRural,
          IdLancamentoProvisao = lancamentoContabil.Id,
          IdPartidaProvisao = debitoAutomatico.Id,
          ValorDebito = debitoAutomatico.ValorDebito
        };

        lancamento.AdicionaPartida(partidaIRPFDebitoAutomatico);

        // For each discounted invoice, finds the debit in the invoice's own ledger entry equal to
        // its full discount and debits that line's IRPF account with the accumulated share;
        // invoices without such an entry, line or IRPF account are skipped.
        foreach (var valorDesconto in valoresDescontosPorFatura)
        {
          FaturaBO fatura;

          if (!faturas.ContainsKey(valorDesconto.Key)) continue;

          fatura = faturas[valorDesconto.Key];

          if (fatura.LancamentoContabil == null) continue;

          var partidaContabilDesconto = fatura.LancamentoContabil.Debitos.FirstOrDefault(d => d.ValorDebito == fatura.ValorDescontoComercial);

          if (partidaContabilDesconto == null) continue;
          if (!partidaContabilDesconto.ContaContabil.IdContaIRPF.HasValue) continue;

          var partidaDescontoComercial = new LancamentoIRPFBO.Partida
          {
            IdContaIRPF = partidaContabilDesconto.ContaContabil.IdContaIRPF.Value,
            IdImovelRural = partidaContabilDesconto.IdImovelRural ?? idImovelRural,
            IdLancamentoProvisao = lancamentoContabil.Id,
            IdPartidaProvisao = partidaContabilDesconto.Id,
            ValorDebito = valorDesconto.Value
          };

          lancamento.AdicionaPartida(partidaDescontoComercial);
        }

        var retencoesPorFatura = retencoes.ToLookup(r => r.IdFatura);

        foreach (var recebimento in recebimentos)
        {
          if (!recebimento.ContaAReceber.IdFatura.HasValue) continue;

          foreach (var retencao in retencoesPorFatura[recebimento.ContaAReceber.IdFatura.Value].ToList())
          {
            var conta = repositorio.ContasContabeis.ConsultaConta(retencao.IdContaContabil);

            var partidaIRPF = new LancamentoIRPFBO.Partida
            {
              Historico = retencao.NomeDoDesconto,
              IdClienteFornecedor = recebimento.ContaAReceber.IdCliente,
              IdContaIRPF = conta.IdContaIRPF.Value,
              IdImovelRural = lancamento.Creditos.First().IdImovelRural,
              IdLancamentoProvisao = 0,
              IdPartidaProvisao = 0,
              ValorDebito = decimal.Round(recebimento.ValorPrincipal / recebimento.ContaAReceber.ValorPrincipal * (recebimento.ContaAReceber.ValorPrincipal / recebimento.ContaAReceber.Fatura.ValorTotalLiquido) * retencao.ValorDaRetencao, 2)
            };

            lancamento.AdicionaPartida(partidaIRPF);
            // Each retention also raises the entry value, keeping debits and the target total in
            // step.
            lancamento.Valor += partidaIRPF.ValorDebito.Value;
          }
        }

        lancamento.AjustaCreditos(lancamento.Valor);
        lancamento.AjustaDebitos(lancamento.Valor);
        lancamento.RemovePartidasZeradas();
        lancamento.ConsolidaPartidas();

        return lancamento;
      }

      // Handles card payments reached through a transfer: splits this outgoing movement over the
      // payments charged to the destination account for the computed due date, scaled by the
      // movement's share; the incoming side yields null.
      LancamentoIRPFBO contabilizaTransferencia()
      {
        if (IsEntrada)
          return null;

        var idContaDeDestino = Transferencia.IdContaDeDestino;

        // Due day of the destination account in the movement's due month, clamped to the month's
        // length: day 31 in a 30-day month becomes day 30.
        var dataCompetencia = new DateTime(DataVencimento.Year, DataVencimento.Month, Math.Min(Transferencia.ContaDeDestino.DiaDeVencimento.Value, DateTime.DaysInMonth(DataVencimento.Year, DataVencimento.Month)));

        var pagamentos = repositorio.MovimentacoesFinanceiras.ListaPagamentosDaContaEVencimento(idContaDeDestino, dataCompetencia).ToList();

        repositorio.Associa(pagamentos);

        // Movements found are split by Origem into plain ones, advances and title payments; other
        // origins are ignored.
        var lancamentos = pagamentos.Where(p => string.IsNullOrEmpty(p.Origem)).ToList();
        var adiantamentos = pagamentos.Where(p => p.Origem == "Adiantamento").ToList();
        var pagamentosDeTitulos = pagamentos.Where(p => p.Origem == "Contas a pagar").ToList();

        var idsLancamentos = lancamentos.Select(p => p.Id).ToList();
        // ToDictionary throws if two ledger entries share an origin id, which the outer catch
        // turns into null.
        var lancamentosContabeis = repositorio.LancamentosContabeis.Lista("MovimentacaoFinanceira", idsLancamentos).ToDictionary(l => l.IdOrigem);

        repositorio.Associa(lancamentosContabeis.Values);

        var idsAdiantamentos = adiantamentos.Select(p => p.Id).ToList();
        var adiantamentosDeFornecedores = idsAdiantamentos.Any() ? repositorio.AdiantamentosAFornecedores.ListaAdiantamentosVinculadosAMovimentacoesFinanceiras(idsAdiantamentos) : new List<AdiantamentoAFornecedorBO>();

        repositorio.Associa(adiantamentosDeFornecedores);

        var idsDosAdiantamentosDeFornecedores = adiantamentosDeFornecedores.Select(a => a.Id).ToList();
        var lancamentosDosAdiantamentos = repositorio.LancamentosContabeis.Lista("Adiantamento", idsDosAdiantamentosDeFornecedores).ToDictionary(l => l.IdOrigem);

        repositorio.Associa(lancamentosDosAdiantamentos.Values);

        var idsMovimentacoes = pagamentosDeTitulos.Select(p => p.Id).ToList();
        var pagamentosDeTitulo = repositorio.PagamentosDeTitulos.ListaPagamentosDasMovimentacoes(idsMovimentacoes);

        repositorio.Associa(pagamentosDeTitulo);

        var contasAPagarId = pagamentosDeTitulo.Select(p => p.IdContaAPagar).Distinct().ToList();
        var debitos = repositorio.DebitosDeContasAPagar.ListaDebitosDeContasAPagar(contasAPagarId);
        var debitosPorContaAPagar = debitos.ToLookup(p => p.IdContaAPagar);
        var idImovelRural = debitos.OrderByDescending(d => d.Valor).FirstOrDefault(d => d.IdImovelRural.HasValue)?.IdImovelRural;

        // Document numbers from plain movements and payable debits, deduplicated by Union before
        // joining.
        var cod1 = lancamentos.Select(m => m.NumeroDoDocumento).ToList();
        var cod2 = debitos.Select(d => d.NumeroDocumento);
        var codigos = cod1.Union(cod2);

        var lancamento = new LancamentoIRPFBO(repositorio)
        {
          DataReferencia = lancamentoContabil.DataReferencia.Value,
          Historico = lancamentoContabil.Historico,
          IdEmpresa = lancamentoContabil.IdEmpresa,
          IdOrigem = lancamentoContabil.Id,
          NumeroDocumento = codigos.ToSeparatedString().Truncate(50),
          Valor = lancamentoContabil.Valor.Value,
          Repositorio = repositorio
        };

        // This movement's share of everything found: 500 over a total of 2000 gives 0.25, applied
        // to every debit below; a zero total makes decimal division throw and the result null.
        var coeficiente = Valor / (lancamentos.Sum(p => p.Valor) + adiantamentosDeFornecedores.Sum(a => a.Valor) + pagamentosDeTitulos.Sum(p => p.Valor));

        foreach (var lancamentoRaiz in lancamentos)
        {
          // A plain movement without its ledger entry aborts the whole projection with null.
          if (!lancamentosContabeis.ContainsKey(lancamentoRaiz.Id))
            return null;

          var contabilidade = lancamentosContabeis[lancamentoRaiz.Id];

          foreach (var debitosDoLancamento in contabilidade.Debitos)
          {
            var partidaIRPF = new LancamentoIRPFBO.Partida
            {
              Historico = contabilidade.Historico,
              IdClienteFornecedor = lancamentoRaiz.idClienteFornecedor,
              IdContaIRPF = debitosDoLancamento.ContaContabil.IdContaIRPF.Value,
              IdImovelRural = debitosDoLancamento.IdImovelRural,
              IdLancamentoProvisao = lancamentoContabil.Id,
              IdPartidaProvisao = debitosDoLancamento.Id,
              ValorDebito = decimal.Round(debitosDoLancamento.ValorDebito.GetValueOrDefault() * coeficiente , 2)
            };

            lancamento.AdicionaPartida(partidaIRPF);
          }
        }

        foreach (var adiantamento in adiantamentosDeFornecedores)
        {
          // Same rule for advances: any advance missing its ledger entry makes the result null.
          if (!lancamentosDosAdiantamentos.ContainsKey(adiantamento.Id))
            return null;

          var contabilidade = lancamentosDosAdiantamentos[adiantamento.Id];

          foreach (var debitosDoLancamento in contabilidade.Debitos)
          {
            var partidaIRPF = new LancamentoIRPFBO.Partida
            {
              Historico = contabilidade.Historico,
              IdClienteFornecedor = adiantamento.ContaDeAdiantamento.IdTitular,
              IdContaIRPF = debitosDoLancamento.ContaContabil.IdContaIRPF.Value,
              IdImovelRural = debitosDoLancamento.IdImovelRural,
              IdLancamentoProvisao = lancamentoContabil.Id,
              IdPartidaProvisao = debitosDoLancamento.Id,
              ValorDebito = decimal.Round(debitosDoLancamento.ValorDebito.GetValueOrDefault() * coeficiente, 2)
            };

            lancamento.AdicionaPartida(partidaIRPF);
          }
        }

        foreach (var pagamentoDeTitulo in pagamentosDeTitulo)
        {
          var debitosDoPagamento = debitosPorContaAPagar[pagamentoDeTitulo.IdContaAPagar].ToList();
          var valorTotalOriginal = debitosDoPagamento.Sum(p => p.Valor);

          foreach (var debito in debitosDoPagamento)
          {
            var partidaIRPF = new LancamentoIRPFBO.Partida
            {
              Historico = debito.HistoricoDoLancamento,
              IdClienteFornecedor = pagamentoDeTitulo.IdFornecedor,
              IdContaIRPF = repositorio.ContasContabeis.ConsultaConta(debito.IdContaContabil).IdContaIRPF.Value,
              IdImovelRural = debito.IdImovelRural,
              IdLancamentoProvisao = debito.IdLancamento,
              IdPartidaProvisao = debito.IdPartida,
              ValorDebito = decimal.Round(debito.Valor / valorTotalOriginal * pagamentoDeTitulo.ValorPrincipal * coeficiente, 2)
            };

            lancamento.AdicionaPartida(partidaIRPF);
          }
        }

        foreach (var partida in lancamentoContabil.Partidas)
        {
          // Copies lines that are neither the full-value debit, nor tied to a client/supplier, nor
          // the full-value credit, attributing them to the first title payment's supplier.
          if (partida.ValorDebito != lancamentoContabil.Valor &&
              partida.IdClienteFornecedor.GetValueOrDefault() == 0 &&
              partida.ValorCredito != Valor)
          {
            var conta = repositorio.ContasContabeis.ConsultaConta(partida.IdContaContabil);

            var partidaIRPF = new LancamentoIRPFBO.Partida
            {
              IdClienteFornecedor = pagamentosDeTitulo.FirstOrDefault()?.IdFornecedor,
              IdContaIRPF = conta.IdContaIRPF.Value,
              IdImovelRural = idImovelRural,
              IdLancamentoProvisao = lancamentoContabil.Id,
              IdPartidaProvisao = partida.Id,
              ValorDebito = partida.ValorDebito,
              ValorCredito = partida.ValorCredito
            };

            lancamento.AdicionaPartida(partidaIRPF);
          }
        }

        // As in the other builders, a missing full-value credit makes the next line throw and the
        // result null.
        var creditoAutomatico = lancamentoContabil.Creditos.FirstOrDefault(c => c.ValorCredito == Valor);

        var conta1 = repositorio.ContasContabeis.ConsultaConta(creditoAutomatico.IdContaContabil);

        var partidaIRPFDebitoAutomatico = new LancamentoIRPFBO.Partida
        {
          IdContaIRPF = conta1.IdContaIRPF.Value,
          IdImovelRural = creditoAutomatico.IdImovelRural,
          IdLancamentoProvisao = lancamentoContabil.Id,
          IdPartidaProvisao = creditoAutomatico.Id,
          ValorCredito = creditoAutomatico.ValorCredito
        };

        lancamento.AdicionaPartida(partidaIRPFDebitoAutomatico);

        lancamento.AjustaCreditos(lancamento.Valor);
        lancamento.AjustaDebitos(lancamento.Valor);
        lancamento.RemovePartidasZeradas();
        lancamento.ConsolidaPartidas();

        return lancamento;
      }

      // Card-payment transfers take precedence over Origem; empty origin and advances use the
      // mirror projection, and an unknown Origem gives null.
      try
      {
        if (IdTransferencia != null && Transferencia.IsPagamentoDeCartao)
        {
          return contabilizaTransferencia();
        }

        if (string.IsNullOrEmpty(Origem))
        {
          return projecaoLivroCaixa();
        }

        switch (Origem)
        {
          case "Adiantamento":
            return projecaoLivroCaixa();
          case "Contas a pagar":
            return contabilizaPagamento();
          case "Contas a receber":
            return contabilizaRecebimento();
          default:
            return null;
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Meant to be attached to a transfer's PropertyChanged; when that transfer's Id changes it is
    /// copied here, which also drops the cached Transferencia so it is reloaded.
    /// </summary>
    public void TransferenciaEntreContasChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName != "Id") return;

      IdTransferencia = (sender as TransferenciaEntreContasBO).Id;
    }

  }
}
