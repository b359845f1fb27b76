/*
 * Provides an abstract base for entities that implements INotifyPropertyChanged through one
 * virtual notify method, which raises PropertyChanged with the name it is given. Every protected
 * and internal alias method below passes its argument straight to notify, so subclass setters may
 * call any of them, and an override of notify sees all of them. The base Id and TimeStamp setters
 * store the value and notify only when it differs. State, HasErrors and Caption store without
 * notifying. A nested static class holds property-name string constants, and the constructor marks
 * each new instance with State.New.
 */
using Infra.Notifications;
using Infra.Type;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Domain.entity
{
    public abstract class BasicEntity : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field of the base Id; a subclass override of Id that keeps its own field leaves
        /// this one at its default.
        /// </summary>
        private int id;
        /// <summary>
        /// Backing field for the base TimeStamp; the setter stores the caller's array reference
        /// without copying it.
        /// </summary>
        private byte[] timeStamp;
        private State state;
        private bool hasErrors;
        string caption;

        /// <summary>
        /// Assigns through the virtual State property, so a subclass override of State receives
        /// this assignment while the object is still being constructed.
        /// </summary>
        protected BasicEntity()
        {
            State = State.New;
        }
        /// <summary>
        /// Raised only by notify; with no subscribers the event is null and notify does nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Single point where PropertyChanged is raised; because it is virtual, a subclass override
        /// intercepts every alias below as well. The null-conditional call skips the raise when no
        /// handler is attached.
        /// </summary>
        protected virtual void notify(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// These aliases differ only in name and all pass propertyName unchanged to notify; none
        /// compares old and new values, so callers must check for a real change themselves.
        /// </summary>
        protected void SendPropertyChanging(string propertyName) => notify(propertyName);
        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name when the argument is
        /// omitted, so calling OnPropertyChanged() inside the setter of a property named Valor
        /// raises "Valor".
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => notify(propertyName);
        protected void onPropertyChanged(string propertyName) => notify(propertyName);
        protected void MarqueAlteracao(string propertyName) => notify(propertyName);
        protected void SendPropertyChanged(string propertyName) => notify(propertyName);
        protected void NotifyPropertyChanged(string propertyName) => notify(propertyName);
        protected void SinalizaModificacao(string propertyName) => notify(propertyName);
        protected void OnPropriedadeAlterada(string propertyName) => notify(propertyName);
        protected void AddModif(string propertyName) => notify(propertyName);
        protected void ajr(string propertyName) => notify(propertyName);
        /// <summary>
        /// Internal rather than protected, so other code in the same assembly can raise a
        /// notification on an entity from outside the class.
        /// </summary>
        internal void PropertyListener(string propertyName) => notify(propertyName);

        /// <summary>
        /// Each constant's value equals its own identifier, e.g. Valor is "Valor", so they can be
        /// passed to notify or compared with PropertyChangedEventArgs.PropertyName as fixed
        /// strings.
        /// </summary>
        public static class ObservacaoDePropriedade
        {
            public const string AlteracaoDeVencimento = "AlteracaoDeVencimento";
            public const string CodigoDoTipoDeDocumento = "CodigoDoTipoDeDocumento";
            public const string DataDoUltimoRecebimento = "DataDoUltimoRecebimento";
            public const string DataEmissao = "DataEmissao";
            public const string DataFluxoDeCaixa = "DataFluxoDeCaixa";
            public const string DataLiquidacao = "DataLiquidacao";
            public const string DataRecebimento = "DataRecebimento";
            public const string DataVencimento = "DataVencimento";
            public const string DiasProtesto = "DiasProtesto";
            public const string DocumentoEmMoedaEstrangeira = "DocumentoEmMoedaEstrangeira";
            public const string EmailDoCliente = "EmailDoCliente";
            public const string Id = "Id";
            public const string IdAnoAgricola = "IdAnoAgricola";
            public const string IdCliente = "IdCliente";
            public const string IdContaContabilCliente = "IdContaContabilCliente";
            public const string IdContaCorrente = "IdContaCorrente";
            public const string IdEmpresa = "IdEmpresa";
            public const string IdFatura = "IdFatura";
            public const string IdMoeda = "IdMoeda";
            public const string IdMovimentacaoFinanceira = "IdMovimentacaoFinanceira";
            public const string IdNotaFiscal = "IdNotaFiscal";
            public const string IdOrigem = "IdOrigem";
            public const string IdPrevisao = "IdPrevisao";
            public const string IdUnidadeDeNegocio = "IdUnidadeDeNegocio";
            public const string IsPrevisao = "IsPrevisao";
            public const string IsProtestar = "IsProtestar";
            public const string IsTitulo = "IsTitulo";
            public const string IsTotal = "IsTotal";
            public const string LancamentoContabil = "LancamentoContabil";
            public const string NfEntrada = "NfEntrada";
            public const string NomeDaEmpresa = "NomeDaEmpresa";
            public const string NomeDaMoeda = "NomeDaMoeda";
            public const string NomeDaSituacaoDoCambio = "NomeDaSituacaoDoCambio";
            public const string NomeDaUnidadeDeNegocio = "NomeDaUnidadeDeNegocio";
            public const string NomeDoAnoAgricola = "NomeDoAnoAgricola";
            public const string NomeDoCliente = "NomeDoCliente";
            public const string NomeECodigoDoCliente = "NomeECodigoDoCliente";
            public const string NomeFantasiaDoCliente = "NomeFantasiaDoCliente";
            public const string NossoNumero = "NossoNumero";
            public const string NumeroDaDotacao = "NumeroDaDotacao";
            public const string NumeroDaLiquidacao = "NumeroDaLiquidacao";
            public const string NumeroDocumento = "NumeroDocumento";
            public const string NumeroParcela = "NumeroParcela";
            public const string NumerosDosContratos = "NumerosDosContratos";
            public const string Observacoes = "Observacoes";
            public const string Origem = "Origem";
            public const string RazaoSocialENomeFantasiaDoCliente = "RazaoSocialENomeFantasiaDoCliente";
            public const string Recebimentos = "Recebimentos";
            public const string SaldoAReceber = "SaldoAReceber";
            public const string SaldoDeAdiantamentos = "SaldoDeAdiantamentos";
            public const string SimboloDaMoeda = "SimboloDaMoeda";
            public const string TimeStamp = "TimeStamp";
            public const string Tipo = "Tipo";
            public const string Valor = "Valor";
            public const string ValorDaMulta = "ValorDaMulta";
            public const string ValorDaMultaAReceber = "ValorDaMultaAReceber";
            public const string ValorDaMultaRecebida = "ValorDaMultaRecebida";
            public const string ValorDaVariacaoCambial = "ValorDaVariacaoCambial";
            public const string ValorDaVariacaoCambialAReceber = "ValorDaVariacaoCambialAReceber";
            public const string ValorDaVariacaoCambialRecebida = "ValorDaVariacaoCambialRecebida";
            public const string ValorDasRetencoes = "ValorDasRetencoes";
            public const string ValorDeOutrosAcrescimos = "ValorDeOutrosAcrescimos";
            public const string ValorDeOutrosAcrescimosAReceber = "ValorDeOutrosAcrescimosAReceber";
            public const string ValorDeOutrosAcrescimosRecebidos = "ValorDeOutrosAcrescimosRecebidos";
            public const string ValorDosDescontos = "ValorDosDescontos";
            public const string ValorDosDescontosAAplicar = "ValorDosDescontosAAplicar";
            public const string ValorDosDescontosAplicados = "ValorDosDescontosAplicados";
            public const string ValorDosJuros = "ValorDosJuros";
            public const string ValorDosJurosAReceber = "ValorDosJurosAReceber";
            public const string ValorDosJurosRecebidos = "ValorDosJurosRecebidos";
            public const string ValorParaRecebimento = "ValorParaRecebimento";
            public const string ValorPrincipal = "ValorPrincipal";
            public const string ValorPrincipalAReceber = "ValorPrincipalAReceber";
            public const string ValorPrincipalRecebido = "ValorPrincipalRecebido";
            public const string ValorRecebido = "ValorRecebido";
            public const string ValorTotalEmMoedaEstrangeira = "ValorTotalEmMoedaEstrangeira";
            public const string Vencimento = "Vencimento";
        }

        /// <summary>
        /// Virtual so mapped subclasses can replace it; this base version raises "Id" only when the
        /// value changes, so assigning 5 twice in a row notifies once.
        /// </summary>
        public  virtual int Id
        {
            get { return id; }
            set {
                if (this.id != value)
                {
                    this.id = value;
                    this.notify(nameof(this.Id));
                }
            }
        }

        public virtual byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                // object.Equals on two arrays compares references, not contents, so assigning a
                // new array with the same bytes counts as a change and notifies, while assigning
                // the same array again does not.
                if (!object.Equals(this.timeStamp, value))
                {
                    this.timeStamp = value;
                    this.notify(nameof( this.TimeStamp));
                }
            }
        }

        /// <summary>
        /// No change check and no notification; the constructor sets it to State.New and later
        /// assignments go unannounced.
        /// </summary>
        public virtual State State
        {
            get
            {
                return state;
            }

            set
            {
                this.state = value;
            }
        }

        /// <summary>
        /// Plain flag with no notification; nothing in this class sets or reads it.
        /// </summary>
        public virtual bool HasErrors
        {
            get
            {
                return hasErrors;
            }

            set
            {
                this.hasErrors = value;
            }
        }

        /// <summary>
        /// Stored without notification, so a bound view is not told when the caption changes.
        /// </summary>
        public virtual string Caption
        {
            get { return caption; }
            set
            {
                this.caption = value;
            }

        }
    }
}
