/*
 * Holds a current account's settings as a change-notifying domain object, loads its company, bank
 * and ledger account on demand, and builds the records that set an opening balance. Each setter
 * compares the new value with the stored one and returns early when they are equal, so Notifica is
 * called only on a real change, together with the names of properties derived from that value. The
 * id setters drop the cached related object, and the Empresa, Banco and ContaContabil getters load
 * it again through repositorio on the next read. Atualiza copies a ContaCorrenteDTO through those
 * setters, ImplantaSaldo builds an opening-balance movement plus its accounting entry, and
 * ProximoVencimentoComCarencia derives a due date from the configured day of month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.ContabilidadeGerencial;
using Constants.VO;
using Infra.TypeExtension;
using DataTransfer.DTO;
namespace Domain.Financeiro
{
    public class ContaCorrenteBO : BasicBO
    {
        private int idEmpresa;
        private int idBanco;
        private int? idContaContabil;
        /// <summary>
        /// Cached related objects, filled on first read by the matching getter and reset to null by
        /// the IdEmpresa, IdBanco and IdContaContabil setters.
        /// </summary>
        private EmpresaBO empresa;
        private BancoBO banco;
        private ContaContabilBO contaContabil;

        /// <summary>
        /// Compared by the Is* properties with exact, case-sensitive literals, so a value in
        /// another case or spelling matches none of them.
        /// </summary>
        private string tipoDeConta;
        private string nome;
        private string numero;
        private string codigoAgencia;
        private string situacao;
        private int? idUnidadeDeNegocio;
        /// <summary>
        /// Day of month for due dates; null or 0 makes ProximoVencimentoComCarencia return its base
        /// date unchanged.
        /// </summary>
        private int? diaDeVencimento;
        private bool possuiCobranca;
        private string codigoDoCedente;
        private string proximoNossoNumero;
        private bool aceite;
        private string instrucoesCaixa;
        private string nomeLogotipoBoleto;
        private bool aceitarRepeticaoDeSequenciaDeRetorno;
        private bool aceitarRepeticaoDeNomeDeRetorno;
        private bool cobrancaRegistrada;
        private string codigoDoConvenioDePagamentos;
        private int numeroDoArquivoDePagamentos;
        private int? idContaCorrenteVinculada;
        private string codigoTransmissaoCobranca;
        private string codigoDaCarteiraDeCobranca;
        private int? idBeneficiarioFinal;
        private string codigoAgenciaBeneficiarioFinal;
        private string numeroContaBeneficiarioFinal;

        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                if (this.idEmpresa == value) return;
                this.idEmpresa = value;
                // The cached company is dropped after the notifications, so the next read of
                // Empresa loads the company for the new id.
                this.Notifica("Empresa");
                this.Notifica("IdEmpresa");
                this.empresa = null;
            }
        }

        public string TipoDeConta
        {
            get { return this.tipoDeConta; }
            set
            {
                // Ordinal comparison makes the check case-sensitive, so a change only in letter
                // case still counts as a change and notifies.
                if (string.Equals(this.tipoDeConta, value, StringComparison.Ordinal)) return;
                this.tipoDeConta = value;
                // The five Is* properties are computed from TipoDeConta and keep no state of their
                // own, so they must be notified here for bound readers to refresh.
                this.Notifica("IsContaDeDinheiro");
                this.Notifica("IsContaMovimento");
                this.Notifica("IsContaDePassivo");
                this.Notifica("IsContaDeAplicacao");
                this.Notifica("IsContaDeCompensacao");
                this.Notifica("TipoDeConta");
            }
        }

        public string Nome
        {
            get { return this.nome; }
            set
            {
                if (string.Equals(this.nome, value, StringComparison.Ordinal)) return;
                this.nome = value;
                this.Notifica("Nome");
            }
        }

        public int IdBanco
        {
            get { return this.idBanco; }
            set
            {
                if (this.idBanco == value) return;
                this.idBanco = value;
                this.Notifica("Banco");
                this.Notifica("IdBanco");
                this.banco = null;
            }
        }

        public string Numero
        {
            get { return this.numero; }
            set
            {
                if (string.Equals(this.numero, value, StringComparison.Ordinal)) return;
                this.numero = value;
                // NumeroContaSemDigitoVerificador, DigitoVerificadorDaConta and
                // DigitoVerificadorDaAgenciaConta are all parsed from Numero on each read, hence
                // these notifications.
                this.Notifica("NumeroContaSemDigitoVerificador");
                this.Notifica("DigitoVerificadorDaConta");
                this.Notifica("DigitoVerificadorDaAgenciaConta");
                this.Notifica("Numero");
            }
        }

        public string CodigoAgencia
        {
            get { return this.codigoAgencia; }
            set
            {
                if (string.Equals(this.codigoAgencia, value, StringComparison.Ordinal)) return;
                this.codigoAgencia = value;
                // Both agency-derived properties are parsed from CodigoAgencia on each read, so
                // they change whenever it does.
                this.Notifica("CodigoAgenciaSemDigitoVerificador");
                this.Notifica("DigitoVerificadorDaAgencia");
                this.Notifica("CodigoAgencia");
            }
        }

        public string Situacao
        {
            get { return this.situacao; }
            set
            {
                if (string.Equals(this.situacao, value, StringComparison.Ordinal)) return;
                this.situacao = value;
                this.Notifica("Situacao");
            }
        }

        public int? IdContaContabil
        {
            get { return this.idContaContabil; }
            set
            {
                if (this.idContaContabil == value) return;
                this.idContaContabil = value;
                this.Notifica("ContaContabil");
                this.Notifica("IdContaContabil");
                // Clearing the cache means ContaContabil reloads on the next read, or returns null
                // when the new id is null.
                this.contaContabil = null;
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                if (this.idUnidadeDeNegocio == value) return;
                this.idUnidadeDeNegocio = value;
                this.Notifica("IdUnidadeDeNegocio");
            }
        }

        public int? DiaDeVencimento
        {
            get { return this.diaDeVencimento; }
            set
            {
                if (this.diaDeVencimento == value) return;
                this.diaDeVencimento = value;
                this.Notifica("DiaDeVencimento");
            }
        }

        public bool PossuiCobranca
        {
            get { return this.possuiCobranca; }
            set
            {
                if (this.possuiCobranca == value) return;
                this.possuiCobranca = value;
                this.Notifica("PossuiCobranca");
            }
        }

        public string CodigoDoCedente
        {
            get { return this.codigoDoCedente; }
            set
            {
                if (string.Equals(this.codigoDoCedente, value, StringComparison.Ordinal)) return;
                this.codigoDoCedente = value;
                this.Notifica("CodigoDoCedente");
            }
        }

        public string ProximoNossoNumero
        {
            get { return this.proximoNossoNumero; }
            set
            {
                if (string.Equals(this.proximoNossoNumero, value, StringComparison.Ordinal)) return;
                this.proximoNossoNumero = value;
                this.Notifica("ProximoNossoNumero");
            }
        }

        public bool Aceite
        {
            get { return this.aceite; }
            set
            {
                if (this.aceite == value) return;
                this.aceite = value;
                this.Notifica("Aceite");
            }
        }

        public string InstrucoesCaixa
        {
            get { return this.instrucoesCaixa; }
            set
            {
                if (string.Equals(this.instrucoesCaixa, value, StringComparison.Ordinal)) return;
                this.instrucoesCaixa = value;
                this.Notifica("InstrucoesCaixa");
            }
        }

        public string NomeLogotipoBoleto
        {
            get { return this.nomeLogotipoBoleto; }
            set
            {
                if (string.Equals(this.nomeLogotipoBoleto, value, StringComparison.Ordinal)) return;
                this.nomeLogotipoBoleto = value;
                this.Notifica("NomeLogotipoBoleto");
            }
        }

        public bool AceitarRepeticaoDeSequenciaDeRetorno
        {
            get { return this.aceitarRepeticaoDeSequenciaDeRetorno; }
            set
            {
                if (this.aceitarRepeticaoDeSequenciaDeRetorno == value) return;
                this.aceitarRepeticaoDeSequenciaDeRetorno = value;
                this.Notifica("AceitarRepeticaoDeSequenciaDeRetorno");
            }
        }

        public bool AceitarRepeticaoDeNomeDeRetorno
        {
            get { return this.aceitarRepeticaoDeNomeDeRetorno; }
            set
            {
                if (this.aceitarRepeticaoDeNomeDeRetorno == value) return;
                this.aceitarRepeticaoDeNomeDeRetorno = value;
                this.Notifica("AceitarRepeticaoDeNomeDeRetorno");
            }
        }

        public bool CobrancaRegistrada
        {
            get { return this.cobrancaRegistrada; }
            set
            {
                if (this.cobrancaRegistrada == value) return;
                this.cobrancaRegistrada = value;
                this.Notifica("CobrancaRegistrada");
            }
        }

        public string CodigoDoConvenioDePagamentos
        {
            get { return this.codigoDoConvenioDePagamentos; }
            set
            {
                if (string.Equals(this.codigoDoConvenioDePagamentos, value, StringComparison.Ordinal)) return;
                this.codigoDoConvenioDePagamentos = value;
                this.Notifica("CodigoDoConvenioDePagamentos");
            }
        }

        public int NumeroDoArquivoDePagamentos
        {
            get { return this.numeroDoArquivoDePagamentos; }
            set
            {
                if (this.numeroDoArquivoDePagamentos == value) return;
                this.numeroDoArquivoDePagamentos = value;
                this.Notifica("NumeroDoArquivoDePagamentos");
            }
        }

        public int? IdContaCorrenteVinculada
        {
            get { return this.idContaCorrenteVinculada; }
            set
            {
                if (this.idContaCorrenteVinculada == value) return;
                this.idContaCorrenteVinculada = value;
                this.Notifica("IdContaCorrenteVinculada");
            }
        }

        public string CodigoTransmissaoCobranca
        {
            get { return this.codigoTransmissaoCobranca; }
            set
            {
                if (string.Equals(this.codigoTransmissaoCobranca, value, StringComparison.Ordinal)) return;
                this.codigoTransmissaoCobranca = value;
                this.Notifica("CodigoTransmissaoCobranca");
            }
        }

        public string CodigoDaCarteiraDeCobranca
        {
            get { return this.codigoDaCarteiraDeCobranca; }
            set
            {
                if (string.Equals(this.codigoDaCarteiraDeCobranca, value, StringComparison.Ordinal)) return;
                this.codigoDaCarteiraDeCobranca = value;
                this.Notifica("CodigoDaCarteiraDeCobranca");
            }
        }

        public int? IdBeneficiarioFinal
        {
            get { return this.idBeneficiarioFinal; }
            set
            {
                if (this.idBeneficiarioFinal == value) return;
                this.idBeneficiarioFinal = value;
                this.Notifica("IdBeneficiarioFinal");
            }
        }

        public string CodigoAgenciaBeneficiarioFinal
        {
            get { return this.codigoAgenciaBeneficiarioFinal; }
            set
            {
                if (string.Equals(this.codigoAgenciaBeneficiarioFinal, value, StringComparison.Ordinal)) return;
                this.codigoAgenciaBeneficiarioFinal = value;
                this.Notifica("CodigoAgenciaBeneficiarioFinal");
            }
        }

        public string NumeroContaBeneficiarioFinal
        {
            get { return this.numeroContaBeneficiarioFinal; }
            set
            {
                if (string.Equals(this.numeroContaBeneficiarioFinal, value, StringComparison.Ordinal)) return;
                this.numeroContaBeneficiarioFinal = value;
                this.Notifica("NumeroContaBeneficiarioFinal");
            }
        }

        public EmpresaBO Empresa
        {
            get
            {
                // Returns the cached company when present; otherwise it needs repositorio and
                // throws when it is absent or the lookup finds nothing.
                if (this.empresa != null) return this.empresa;
                if (this.repositorio == null) throw new Exception("Repositorio não disponível!");
                this.empresa = this.repositorio.Empresas.ConsultaEmpresa(this.idEmpresa);
                if (this.empresa == null) throw new Exception("Empresa não encontrada!");
                // Keeps a repository the loaded company already carries and only falls back to
                // this object's one when it has none.
                this.empresa.Repositorio = this.empresa.Repositorio ?? this.repositorio;
                return this.empresa;
            }
        }

        public BancoBO Banco
        {
            get
            {
                if (this.banco != null) return this.banco;
                // Looked up by idBanco; a missing bank throws with the id in the message, and the
                // result is cached until IdBanco changes.
                this.banco = this.repositorio.Bancos.Consulta(this.idBanco);
                if (this.banco == null) throw new Exception(string.Format("Banco {0} não encontrado!", this.idBanco));
                this.banco.Repositorio = this.repositorio;
                return this.banco;
            }
        }

        public ContaContabilBO ContaContabil
        {
            get
            {
                if (this.contaContabil != null) return this.contaContabil;
                // No ledger account id means no lookup and a null result, while an id that finds
                // nothing throws instead.
                if (!this.idContaContabil.HasValue) return null;
                this.contaContabil = this.repositorio.ContasContabeis.ConsultaConta(this.idContaContabil.Value);
                if (this.contaContabil == null) throw new Exception(string.Format("Conta contábil {0} não encontrada!", this.idContaContabil));
                this.contaContabil.Repositorio = this.repositorio;
                return this.contaContabil;
            }
        }

        public int CodigoAgenciaSemDigitoVerificador
        {
            get
            {
                // Null agency gives 0 rather than an exception.
                if (this.CodigoAgencia == null)
                {
                    return 0;
                }

                // With a hyphen after the first character, only the text before it is converted,
                // e.g. "1234-5" has the hyphen at index 4 and yields the first four characters,
                // "1234"; without one the whole text goes to ToInt.
                int posicaoDoHifen = this.CodigoAgencia.IndexOf("-", StringComparison.Ordinal);
                // A hyphen at index 0 is not treated as a separator, so the whole text, hyphen
                // included, is passed to ToInt.
                if (posicaoDoHifen > 0)
                {
                    return this.CodigoAgencia.Left(posicaoDoHifen).ToInt();
                }

                return this.CodigoAgencia.ToInt();
            }
        }

        public string DigitoVerificadorDaAgencia
        {
            get
            {
                // A single space, not an empty string, is the "no digit" value returned for each
                // case where no digit can be read.
                if (this.CodigoAgencia == null)
                {
                    return " ";
                }

                int posicaoDoHifen = this.CodigoAgencia.IndexOf("-", StringComparison.Ordinal);
                if (posicaoDoHifen <= 0)
                {
                    return " ";
                }

                try
                {
                    // Takes the one character after the hyphen: "1234-5" gives "5". "1234-" has no
                    // such character, so Substring throws ArgumentOutOfRangeException and the
                    // catch returns the space.
                    return this.CodigoAgencia.Substring(posicaoDoHifen + 1, 1);
                }
                catch (Exception)
                {
                    return " ";
                }
            }
        }

        public int NumeroContaSemDigitoVerificador
        {
            get
            {
                if (this.Numero == null)
                {
                    return 0;
                }

                // Same split rule as the agency: "98765-0" converts "98765", and a leading hyphen
                // or none sends the whole text to ToInt.
                int posicaoDoHifen = this.Numero.IndexOf("-", StringComparison.Ordinal);
                if (posicaoDoHifen > 0)
                {
                    return this.Numero.Left(posicaoDoHifen).ToInt();
                }

                return this.Numero.ToInt();
            }
        }

        public string DigitoVerificadorDaConta
        {
            get
            {
                if (this.Numero == null)
                {
                    return " ";
                }

                int posicaoDoHifen = this.Numero.IndexOf("-", StringComparison.Ordinal);
                if (posicaoDoHifen <= 0)
                {
                    return " ";
                }

                try
                {
                    // Only the first character after the hyphen is returned, so "98765-12" yields
                    // "1", unlike DigitoVerificadorDaAgenciaConta, which reads the last character.
                    return this.Numero.Substring(posicaoDoHifen + 1, 1);
                }
                catch (Exception)
                {
                    return " ";
                }
            }
        }

        public string DigitoVerificadorDaAgenciaConta
        {
            get
            {
                // Needs a hyphen anywhere in Numero and a numeric last character; "98765-12" gives
                // "2", while "98765-X" or a number with no hyphen gives a space.
                return this.Numero == null || !this.Numero.Contains("-") || !this.Numero.Right(1).IsNumeric()
                    ? " "
                    : this.Numero.Right(1);
            }
        }

        public bool IsContaDeDinheiro
        {
            // Null TipoDeConta makes this and the other four Is* checks false.
            get { return this.TipoDeConta == "DINHEIRO"; }
        }

        public bool IsContaMovimento
        {
            get { return this.TipoDeConta == "BANCO CONTA MOVIMENTO"; }
        }

        public bool IsContaDePassivo
        {
            get { return this.TipoDeConta == "PASSIVO"; }
        }

        public bool IsContaDeAplicacao
        {
            get { return this.TipoDeConta == "APLICAÇÃO"; }
        }

        public bool IsContaDeCompensacao
        {
            get { return this.TipoDeConta == "COMPENSAÇÃO"; }
        }

        public void Atualiza(ContaCorrenteDTO contaDTO)
        {
            // Going through the setters means only fields whose value really differs raise
            // notifications, and changed ids also drop their cached related objects.
            this.AceitarRepeticaoDeNomeDeRetorno = contaDTO.AceitarRepeticaoDeNomeDeRetorno;
            this.AceitarRepeticaoDeSequenciaDeRetorno = contaDTO.AceitarRepeticaoDeSequenciaDeRetorno;
            this.Aceite = contaDTO.Aceite;
            this.CobrancaRegistrada = contaDTO.CobrancaRegistrada;
            this.CodigoAgencia = contaDTO.CodigoAgencia;
            this.CodigoDaCarteiraDeCobranca = contaDTO.CodigoDaCarteiraDeCobranca;
            this.CodigoDoCedente = contaDTO.CodigoDoCedente;
            this.CodigoDoConvenioDePagamentos = contaDTO.CodigoDoConvenioDePagamentos;
            this.CodigoTransmissaoCobranca = contaDTO.CodigoTransmissaoCobranca;
            this.DiaDeVencimento = contaDTO.DiaDeVencimento;
            this.Id = contaDTO.Id;
            this.IdBanco = contaDTO.IdBanco;
            this.IdContaContabil = contaDTO.IdContaContabil;
            this.IdContaCorrenteVinculada = contaDTO.IdContaCorrenteVinculada;
            this.IdEmpresa = contaDTO.IdEmpresa;
            this.IdUnidadeDeNegocio = contaDTO.IdUnidadeDeNegocio;
            this.InstrucoesCaixa = contaDTO.InstrucoesCaixa;
            this.Nome = contaDTO.Nome;
            this.NomeLogotipoBoleto = contaDTO.NomeLogotipoBoleto;
            this.Numero = contaDTO.Numero;
            this.PossuiCobranca = contaDTO.PossuiCobranca;
            this.ProximoNossoNumero = contaDTO.ProximoNossoNumero;
            this.Situacao = contaDTO.Situacao;
            // Id and TimeStamp are not declared here, so they are assigned directly like any other
            // property.
            this.TimeStamp = contaDTO.TimeStamp;
            this.TipoDeConta = contaDTO.TipoDeConta;
            // The list is cleared before copying, so the authorized users end up exactly as in the
            // DTO rather than merged with the old ones.
            this.IdsUsuariosAutorizados.Clear();
            this.IdsUsuariosAutorizados.AddRange(contaDTO.IdsUsuariosAutorizados);

            // A null BeneficiarioFinal sets all three final-beneficiary fields to null through the
            // null-conditional access.
            this.IdBeneficiarioFinal = contaDTO.BeneficiarioFinal?.Id;
            this.CodigoAgenciaBeneficiarioFinal = contaDTO.BeneficiarioFinal?.CodigoAgencia;
            this.NumeroContaBeneficiarioFinal = contaDTO.BeneficiarioFinal?.NumeroConta;
        }

        public List<object> ImplantaSaldo(ImplantacaoDeSaldoEmContaCorrenteDTO implantacaoDeSaldo, int idAnoAgricola)
        {
            // Looked up by this account's Id; any existing opening-balance movement stops the
            // method with its date in the message, so the balance can be set only once.
            var movDeSaldoInicial = this.repositorio.MovimentacoesFinanceiras.ConsultaMovimentacaoDeSaldoInicial(this.Id);
            if (movDeSaldoInicial != null)
            {
                throw new Exception($"Saldo já implantado em {movDeSaldoInicial.Data:dd/MM/yyyy}!");
            }

            // The movement is built first because the accounting entry copies its date, value,
            // season and nature and listens to its changes.
            movDeSaldoInicial = this.criaMovimentacaoDeImplantacaoDeSaldo(implantacaoDeSaldo, idAnoAgricola);
            movDeSaldoInicial.Repositorio = this.repositorio;
            // This call throws when no ledger account is linked, and the movement just built is
            // then discarded with the exception.
            var lcto = this.criaLancamentoContabilDeImplantacaoDeSaldo(movDeSaldoInicial);
            lcto.Repositorio = this.repositorio;
            // Both objects are returned to the caller in this order, movement first and entry
            // second, and nothing in this method saves either of them.
            return new List<object> { movDeSaldoInicial, lcto };
        }

        /// <summary>
        /// Read-only reference: the list instance stays the same and only its contents change, as
        /// Atualiza does with Clear and AddRange.
        /// </summary>
        public List<int> IdsUsuariosAutorizados { get; } = new List<int>();
        
        public DateTime ProximoVencimentoComCarencia(DateTime dataBase, int diasDeCarencia)
        {
            if (!this.DiaDeVencimento.HasValue ||
                this.DiaDeVencimento == 0)
                return dataBase;

            // The configured day is capped at the month's last day: day 31 in a 30-day month
            // becomes 30, in a 28-day February becomes 28.
            var ultDiaDoMes = MyDate.UltimoDiaDoMes(dataBase.Month, dataBase.Year).Day;

            var diaDeVencimento = this.DiaDeVencimento.Value <= ultDiaDoMes
                ? this.DiaDeVencimento.Value
                : ultDiaDoMes;

            // Built at midnight, so when dataBase carries a time of day, a due date on that same
            // day compares as earlier and is moved to the next month.
            var dataDoVencimento = new DateTime(dataBase.Year, dataBase.Month, diaDeVencimento);

            // A due day already passed in dataBase's month moves to the next month: day 5 with a
            // base on day 20 gives day 5 of the following month.
            if (dataDoVencimento < dataBase)
            {
                dataDoVencimento = this.avancaUmMesNoDiaDeVencimento(dataDoVencimento);
            }

            // Too close a due date is pushed one more month: base on day 10 with due day 30 is 20
            // days away, so a grace of 25 days moves it to the next month, while a grace of 20
            // keeps it.
            if (dataBase.DiferencaEmDias(dataDoVencimento) < diasDeCarencia)
            {
                return this.avancaUmMesNoDiaDeVencimento(dataDoVencimento);
            }

            return dataDoVencimento;
        }

        private DateTime avancaUmMesNoDiaDeVencimento(DateTime data)
        {
            // Starting from day 1 before AddMonths keeps the month step exact whatever the current
            // day is.
            var proximoMes = new DateTime(data.Year, data.Month, 1).AddMonths(1);
            // The configured day is passed again rather than the capped one, so a day capped to 30
            // can return to 31 in the next month. Calls happen only after HasValue was checked.
            return MyDate.GetNewDate(this.DiaDeVencimento.Value, proximoMes.Month, proximoMes.Year);
        }

        private MovimentacaoFinanceiraBO criaMovimentacaoDeImplantacaoDeSaldo(ImplantacaoDeSaldoEmContaCorrenteDTO implantacaoDeSaldo, int idAnoAgricola)
        {
            return new MovimentacaoFinanceiraBO
            {
                Data = implantacaoDeSaldo.Data,
                DataVencimento = implantacaoDeSaldo.Data,
                Descricao = "IMPLANTAÇÃO DE SALDO",
                IdAnoAgricola = idAnoAgricola,
                IdContaCorrente = implantacaoDeSaldo.IdContaCorrente,
                IdEmpresa = this.IdEmpresa,
                IdOperacao = implantacaoDeSaldo.Natureza == "ENTRADA"
                    ? OperacaoFinanceiraVO.Recebimento.Id
                    : OperacaoFinanceiraVO.Pagamento.Id,
                Natureza = implantacaoDeSaldo.Natureza,
                Origem = "Saldo inicial",
                Situacao = "N",
                Valor = implantacaoDeSaldo.Valor
            };
        }

        private LancamentoContabilBO criaLancamentoContabilDeImplantacaoDeSaldo(MovimentacaoFinanceiraBO movimentacaoFinanceira)
        {
            // Checked before anything is built, so an account with no ledger account cannot get an
            // opening balance and ImplantaSaldo fails.
            if (!this.IdContaContabil.HasValue)
                throw new Exception("A conta corrente não possui uma conta contábil associada!");

            var lcto = new LancamentoContabilBO();
            lcto.DataReferencia = movimentacaoFinanceira.Data;
            lcto.Historico = "IMPLANTAÇÃO DE SALDO CONTA " + this.Nome;
            lcto.IdAnoAgricola = movimentacaoFinanceira.IdAnoAgricola;
            lcto.IdEmpresa = this.IdEmpresa;
            lcto.Origem = "Implantação de saldo em c/c";
            lcto.Valor = movimentacaoFinanceira.Valor;
            // Subscribing OrigemChanged ties the entry to later changes of the movement's
            // properties for as long as both objects live.
            movimentacaoFinanceira.PropertyChanged += lcto.OrigemChanged;

            var partida = new LancamentoContabilBO.Partida();
            partida.IdContaContabil = this.IdContaContabil.Value;
            // Credit is set for any nature except "ENTRADA" and debit for any except "SAIDA":
            // "ENTRADA" gives only a debit and "SAIDA" only a credit of the movement's value. Any
            // other text, null included, fills both sides.
            partida.ValorCredito = movimentacaoFinanceira.Natureza != "ENTRADA" ?
                        movimentacaoFinanceira.Valor :
                        (decimal?)null;
            partida.ValorDebito = movimentacaoFinanceira.Natureza != "SAIDA" ?
                        movimentacaoFinanceira.Valor :
                        (decimal?)null;
            // The entry gets just this one partida, on this account's ledger account.
            lcto.AdicionaPartida(partida);

            return lcto;
        }

    }
}
