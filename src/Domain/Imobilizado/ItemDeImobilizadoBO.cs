/*
 * Holds one fixed-asset item as a change-notifying business object: each setter ignores a value
 * equal to the stored one, and otherwise stores it and calls OnPropertyChanged for itself and for
 * any computed property that reads it. The related accounting account, depreciation cost center
 * and owner are loaded lazily from the inherited repositorio by id and cached until that id
 * changes. Items form a tree through Componentes, and AdicionaComponente subscribes each child to
 * the parent's PropertyChanged so that later "Id" or "Repositorio" notifications from the parent
 * are copied into the child. Atualiza overwrites the fields from a DTO and rebuilds the component
 * list, reusing children that already have a nonzero Id. CIAP installment dates are computed on
 * each read from DataDeAquisicao and NumeroParcelasCiap.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Financeiro;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Imobilizado
{
    /// <summary>
    /// Id, TimeStamp, Repositorio, the repositorio field, the PropertyChanged event and
    /// OnPropertyChanged come from BasicBO. The lazy properties below read the repositorio field
    /// directly.
    /// </summary>
    public class ItemDeImobilizadoBO : BasicBO
    {
        #region Fields

        private int idContaContabil;
        private int? idCentroDeCustoDepreciacao;
        private int? idProprietario;
        /// <summary>
        /// These three fields cache the objects that ContaContabil, CentroDeCustoDepreciacao and
        /// Proprietario load on first read. Null means not loaded yet. The setters of
        /// IdContaContabil, IdCentroDeCustoDepreciacao and IdProprietario reset them to null, so
        /// the next read queries the repository for the new id.
        /// </summary>
        private ContaContabilBO contaContabil;
        private CentroDeCustoBO centroDeCustoDepreciacao;
        private ClienteFornecedorBO proprietario;
        private int? idItemPrincipal;
        private int idEmpresa;
        private int idCategoria;
        private string codigo;
        private string codigoDeFrota;
        private string descricao;
        private string marca;
        private string modelo;
        private string numeroDeSerie;
        private string chassi;
        private int anoDeFabricacao;
        private DateTime dataDeAquisicao;
        private DateTime? dataDaReforma;
        private int idUnidadeDeMedida;
        private decimal quantidade;
        private string localizacao;
        private int? idUnidadeDeNegocio;
        private int? idFazenda;
        private decimal valorDeAquisicao;
        private decimal valorAtual;
        private bool ativo;
        private string observacoes;
        private bool consomeCombustivel;
        private string unidadeDeTrabalho;
        private string tipoDeUso;
        private int? potencia;
        private string capacidade;
        private string cor;
        private string placa;
        private string renavam;
        private string adquirido;
        private string cpfCnpj;
        private decimal? valorDeMercado;
        private string frequenciaDeDepreciacao;
        private int? vidaUtil;
        private decimal? taxaDeValorResidual;
        private int? idContaContabilDepreciacao;
        private string relacaoDePosse;
        private int? numeroParcelasCiap;
        private int? idInscricaoEstadual;
        private string funcao;
        private int? idItemDeNotaFiscalDeFornecedor;
        private string descricaoDetalhada;
        private int? codigoNuntec;
        private string tipoDeContratacao;
        private DateTime? dataDeEntrada;
        private int? numeroNotaFiscalDeEntrada;
        private string serieNotaFiscalDeEntrada;
        private DateTime? dataDeSaida;
        private int? numeroNotaFiscalDeSaida;
        private string serieNotaFiscalDeSaida;

        #endregion

        #region Properties

        /// <summary>
        /// The list instance is created once and the property is get-only, but its contents are
        /// mutable. Add and remove children through AdicionaComponente and RemoveComponente,
        /// because those methods also attach and detach the handler that keeps the child in step
        /// with this item; a direct Add on the list skips that subscription.
        /// </summary>
        public List<ItemDeImobilizadoBO> Componentes { get; } = new List<ItemDeImobilizadoBO>();

        public int? IdItemPrincipal
        {
            get => idItemPrincipal;
            set
            {
                // Nullable.Equals treats two nulls as equal and compares values otherwise, so
                // setting null over null, or 5 over 5, returns without notifying anything.
                if (Nullable.Equals(idItemPrincipal, value))
                {
                    return;
                }

                idItemPrincipal = value;

                // IsComponente is computed from this id, so listeners are told about it as well as
                // about the id itself.
                OnPropertyChanged(nameof(IsComponente));
                OnPropertyChanged(nameof(IdItemPrincipal));
            }
        }

        public int IdEmpresa
        {
            get => idEmpresa;
            set
            {
                // Returning early on an equal value means OnPropertyChanged runs only on a real
                // change. The other setters in this class follow the same pattern, which keeps
                // repeated assignments from Atualiza from raising notifications for unchanged
                // fields.
                if (idEmpresa == value)
                {
                    return;
                }

                idEmpresa = value;

                OnPropertyChanged(nameof(IdEmpresa));
            }
        }

        public int IdCategoria
        {
            get => idCategoria;
            set
            {
                if (idCategoria == value)
                {
                    return;
                }

                idCategoria = value;

                OnPropertyChanged(nameof(IdCategoria));
            }
        }

        public string Codigo
        {
            get => codigo;
            set
            {
                // An ordinal comparison is case-sensitive, and null equals null. For example,
                // changing "ABC" to "abc" notifies, while assigning null over null does not. The
                // string setters below use the same guard.
                if (string.Equals(codigo, value, StringComparison.Ordinal))
                {
                    return;
                }

                codigo = value;

                OnPropertyChanged(nameof(Codigo));
            }
        }

        public string CodigoDeFrota
        {
            get => codigoDeFrota;
            set
            {
                if (string.Equals(codigoDeFrota, value, StringComparison.Ordinal))
                {
                    return;
                }

                codigoDeFrota = value;

                OnPropertyChanged(nameof(CodigoDeFrota));
            }
        }

        public string Descricao
        {
            get => descricao;
            set
            {
                if (string.Equals(descricao, value, StringComparison.Ordinal))
                {
                    return;
                }

                descricao = value;

                OnPropertyChanged(nameof(Descricao));
            }
        }

        public string Marca
        {
            get => marca;
            set
            {
                if (string.Equals(marca, value, StringComparison.Ordinal))
                {
                    return;
                }

                marca = value;

                OnPropertyChanged(nameof(Marca));
            }
        }

        public string Modelo
        {
            get => modelo;
            set
            {
                if (string.Equals(modelo, value, StringComparison.Ordinal))
                {
                    return;
                }

                modelo = value;

                OnPropertyChanged(nameof(Modelo));
            }
        }

        public string NumeroDeSerie
        {
            get => numeroDeSerie;
            set
            {
                if (string.Equals(numeroDeSerie, value, StringComparison.Ordinal))
                {
                    return;
                }

                numeroDeSerie = value;

                OnPropertyChanged(nameof(NumeroDeSerie));
            }
        }

        public string Chassi
        {
            get => chassi;
            set
            {
                if (string.Equals(chassi, value, StringComparison.Ordinal))
                {
                    return;
                }

                chassi = value;

                OnPropertyChanged(nameof(Chassi));
            }
        }

        public int AnoDeFabricacao
        {
            get => anoDeFabricacao;
            set
            {
                if (anoDeFabricacao == value)
                {
                    return;
                }

                anoDeFabricacao = value;

                OnPropertyChanged(nameof(AnoDeFabricacao));
            }
        }

        public DateTime DataDeAquisicao
        {
            get => dataDeAquisicao;
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so the same clock time
                // with a different Kind counts as unchanged and raises no notification.
                if (DateTime.Equals(dataDeAquisicao, value))
                {
                    return;
                }

                dataDeAquisicao = value;

                // DataPrimeiraParcelaCiap, DataUltimaParcelaCiap and ParcelasCiap are all computed
                // from this date, so each of them is notified along with the date itself.
                OnPropertyChanged(nameof(DataPrimeiraParcelaCiap));
                OnPropertyChanged(nameof(DataUltimaParcelaCiap));
                OnPropertyChanged(nameof(ParcelasCiap));
                OnPropertyChanged(nameof(DataDeAquisicao));
            }
        }

        /// <summary>
        /// Data que ocorreu a última reforma.
        /// </summary>
        public DateTime? DataDaReforma
        {
            get => dataDaReforma;
            set
            {
                if (Nullable.Equals(dataDaReforma, value))
                {
                    return;
                }

                dataDaReforma = value;

                OnPropertyChanged(nameof(DataDaReforma));
            }
        }

        public int IdContaContabil
        {
            get => idContaContabil;
            set
            {
                if (idContaContabil == value)
                {
                    return;
                }

                idContaContabil = value;
                // Without clearing the cache, ContaContabil would keep returning the account
                // loaded for the previous id.
                contaContabil = null;

                OnPropertyChanged(nameof(ContaContabil));
                OnPropertyChanged(nameof(IdContaContabil));
            }
        }

        public int IdUnidadeDeMedida
        {
            get => idUnidadeDeMedida;
            set
            {
                if (idUnidadeDeMedida == value)
                {
                    return;
                }

                idUnidadeDeMedida = value;

                OnPropertyChanged(nameof(IdUnidadeDeMedida));
            }
        }

        public decimal Quantidade
        {
            get => quantidade;
            set
            {
                // decimal.Equals compares numeric value, not scale, so assigning 1.00 over 1.0
                // counts as no change and raises no notification.
                if (decimal.Equals(quantidade, value))
                {
                    return;
                }

                quantidade = value;

                OnPropertyChanged(nameof(Quantidade));
            }
        }

        public string Localizacao
        {
            get => localizacao;
            set
            {
                if (string.Equals(localizacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                localizacao = value;

                OnPropertyChanged(nameof(Localizacao));
            }
        }

        public int? IdUnidadeDeNegocio
        {
            get => idUnidadeDeNegocio;
            set
            {
                if (Nullable.Equals(idUnidadeDeNegocio, value))
                {
                    return;
                }

                idUnidadeDeNegocio = value;

                OnPropertyChanged(nameof(IdUnidadeDeNegocio));
            }
        }

        public int? IdFazenda
        {
            get => idFazenda;
            set
            {
                if (Nullable.Equals(idFazenda, value))
                {
                    return;
                }

                idFazenda = value;

                OnPropertyChanged(nameof(IdFazenda));
            }
        }

        public decimal ValorDeAquisicao
        {
            get => valorDeAquisicao;
            set
            {
                if (decimal.Equals(valorDeAquisicao, value))
                {
                    return;
                }

                valorDeAquisicao = value;

                OnPropertyChanged(nameof(ValorDeAquisicao));
            }
        }

        public decimal ValorAtual
        {
            get => valorAtual;
            set
            {
                if (decimal.Equals(valorAtual, value))
                {
                    return;
                }

                valorAtual = value;

                OnPropertyChanged(nameof(ValorAtual));
            }
        }

        public bool Ativo 
        { 
            get => ativo; 
            set
            {
                if(ativo == value)
                {
                    return;
                }

                ativo = value;

                OnPropertyChanged(nameof(Ativo));
            } 
        }

        public string Observacoes
        {
            get => observacoes;
            set
            {
                if (string.Equals(observacoes, value, StringComparison.Ordinal))
                {
                    return;
                }

                observacoes = value;

                OnPropertyChanged(nameof(Observacoes));
            }
        }

        public bool ConsomeCombustivel
        {
            get => consomeCombustivel;
            set
            {
                if(consomeCombustivel == value)
                {
                    return;
                }

                consomeCombustivel = value;

                // IsPossuiHorimetroOdometro reads this flag, so its listeners must be told when
                // the flag changes.
                OnPropertyChanged(nameof(IsPossuiHorimetroOdometro));

                OnPropertyChanged(nameof(ConsomeCombustivel));
            }
        }

        public string UnidadeDeTrabalho
        {
            get => unidadeDeTrabalho;
            set
            {
                if (string.Equals(unidadeDeTrabalho, value, StringComparison.Ordinal))
                {
                    return;
                }

                unidadeDeTrabalho = value;

                // A change of unit can flip IsPossuiHorimetroOdometro, for example from "Hora" to
                // "Litro" with fuel consumption on.
                OnPropertyChanged(nameof(IsPossuiHorimetroOdometro));

                OnPropertyChanged(nameof(UnidadeDeTrabalho));
            }
        }

        public string TipoDeUso
        {
            get => tipoDeUso;
            set
            {
                if (string.Equals(tipoDeUso, value, StringComparison.Ordinal))
                {
                    return;
                }

                tipoDeUso = value;

                OnPropertyChanged(nameof(TipoDeUso));
            }
        }

        public int? Potencia
        {
            get => potencia;
            set
            {
                if(Nullable.Equals(potencia, value))
                {
                    return;
                }

                potencia = value;

                OnPropertyChanged(nameof(Potencia));
            }
        }

        public string Capacidade
        {
            get => capacidade;
            set
            {
                if(string.Equals(capacidade, value, StringComparison.Ordinal))
                {
                    return;
                }

                capacidade = value;

                OnPropertyChanged(nameof(Capacidade));
            }
        }

        public string Cor
        {
            get => cor;
            set
            {
                if (string.Equals(cor, value, StringComparison.Ordinal))
                {
                    return;
                }

                cor = value;

                OnPropertyChanged(nameof(Cor));
            }
        }

        public string Placa
        {
            get => placa;
            set
            {
                if (string.Equals(placa, value, StringComparison.Ordinal))
                {
                    return;
                }

                placa = value;

                OnPropertyChanged(nameof(Placa));
            }
        }

        public string Renavam
        {
            get => renavam;
            set
            {
                if (string.Equals(renavam, value, StringComparison.Ordinal))
                {
                    return;
                }

                renavam = value;

                OnPropertyChanged(nameof(Renavam));
            }
        }

        public string Adquirido
        {
            get => adquirido;
            set
            {
                if (string.Equals(adquirido, value, StringComparison.Ordinal))
                {
                    return;
                }

                adquirido = value;

                OnPropertyChanged(nameof(Adquirido));
            }
        }

        public string CpfCnpj
        {
            get => cpfCnpj;
            set
            {
                if (string.Equals(cpfCnpj, value, StringComparison.Ordinal))
                {
                    return;
                }

                cpfCnpj = value;

                OnPropertyChanged(nameof(CpfCnpj));
            }
        }

        public decimal? ValorDeMercado
        {
            get => valorDeMercado;
            set
            {
                if(Nullable.Equals(valorDeMercado, value))
                {
                    return;
                }

                valorDeMercado = value;

                OnPropertyChanged(nameof(ValorDeMercado));
            }
        }

        public string FrequenciaDeDepreciacao
        {
            get => frequenciaDeDepreciacao;
            set
            {
                if (string.Equals(frequenciaDeDepreciacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                frequenciaDeDepreciacao = value;

                // IsDepreciacaoAnual is derived from this string, so it is notified whenever the
                // string changes.
                OnPropertyChanged(nameof(IsDepreciacaoAnual));

                OnPropertyChanged(nameof(FrequenciaDeDepreciacao));
            }
        }

        public int? VidaUtil
        {
            get => vidaUtil;
            set
            {
                if (Nullable.Equals(vidaUtil, value))
                {
                    return;
                }

                vidaUtil = value;

                OnPropertyChanged(nameof(VidaUtil));
            }
        }

        public decimal? TaxaDeValorResidual
        {
            get => taxaDeValorResidual;
            set
            {
                if (Nullable.Equals(taxaDeValorResidual, value))
                {
                    return;
                }

                taxaDeValorResidual = value;

                OnPropertyChanged(nameof(TaxaDeValorResidual));
            }
        }

        public int? IdContaContabilDepreciacao
        {
            get => idContaContabilDepreciacao;
            set
            {
                if (Nullable.Equals(idContaContabilDepreciacao, value))
                {
                    return;
                }

                idContaContabilDepreciacao = value;

                OnPropertyChanged(nameof(IdContaContabilDepreciacao));
            }
        }

        public int? IdCentroDeCustoDepreciacao
        {
            get => idCentroDeCustoDepreciacao;
            set
            {
                if (Nullable.Equals(idCentroDeCustoDepreciacao, value))
                {
                    return;
                }

                idCentroDeCustoDepreciacao = value;
                // Clearing the cached cost center makes CentroDeCustoDepreciacao reload it, or
                // return null when the new id is null.
                centroDeCustoDepreciacao = null;

                OnPropertyChanged(nameof(CentroDeCustoDepreciacao));
                OnPropertyChanged(nameof(IdCentroDeCustoDepreciacao));
            }
        }

        public string RelacaoDePosse
        {
            get => relacaoDePosse;
            set
            {
                if (string.Equals(relacaoDePosse, value, StringComparison.Ordinal))
                {
                    return;
                }

                relacaoDePosse = value;

                OnPropertyChanged(nameof(RelacaoDePosse));
            }
        }

        /// <summary>
        /// Número de parcelas restantes.
        /// </summary>
        public int? NumeroParcelasCiap
        {
            get => numeroParcelasCiap;
            set
            {
                if (Nullable.Equals(numeroParcelasCiap, value))
                {
                    return;
                }

                numeroParcelasCiap = value;

                // All three CIAP projections return null while the count is null, so setting or
                // clearing the count changes them and they are notified first.
                OnPropertyChanged(nameof(DataPrimeiraParcelaCiap));
                OnPropertyChanged(nameof(DataUltimaParcelaCiap));
                OnPropertyChanged(nameof(ParcelasCiap));
                OnPropertyChanged(nameof(NumeroParcelasCiap));
            }
        }

        public int? IdInscricaoEstadual
        {
            get => idInscricaoEstadual;
            set
            {
                if (Nullable.Equals(idInscricaoEstadual, value))
                {
                    return;
                }

                idInscricaoEstadual = value;

                OnPropertyChanged(nameof(IdInscricaoEstadual));
            }
        }

        public string Funcao
        {
            get => funcao;
            set
            {
                if (string.Equals(funcao, value, StringComparison.Ordinal))
                {
                    return;
                }

                funcao = value;

                OnPropertyChanged(nameof(Funcao));
            }
        }

        public int? IdItemDeNotaFiscalDeFornecedor
        {
            get => idItemDeNotaFiscalDeFornecedor;
            set
            {
                if (Nullable.Equals(idItemDeNotaFiscalDeFornecedor, value))
                {
                    return;
                }

                idItemDeNotaFiscalDeFornecedor = value;

                OnPropertyChanged(nameof(IdItemDeNotaFiscalDeFornecedor));
            }
        }

        public string DescricaoDetalhada
        {
            get => descricaoDetalhada;
            set
            {
                if (string.Equals(descricaoDetalhada, value, StringComparison.Ordinal))
                {
                    return;
                }

                descricaoDetalhada = value;

                OnPropertyChanged(nameof(DescricaoDetalhada));
            }
        }

        public int? CodigoNuntec
        {
            get => codigoNuntec;
            set
            {
                if (Nullable.Equals(codigoNuntec, value))
                {
                    return;
                }

                codigoNuntec = value;

                OnPropertyChanged(nameof(CodigoNuntec));
            }
        }

        public string TipoDeContratacao
        {
            get => tipoDeContratacao;
            set
            {
                if (string.Equals(tipoDeContratacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                tipoDeContratacao = value;

                OnPropertyChanged(nameof(TipoDeContratacao));
            }
        }

        public int? IdProprietario
        {
            get => idProprietario;
            set
            {
                if (Nullable.Equals(idProprietario, value))
                {
                    return;
                }

                idProprietario = value;
                // Clearing the cached owner makes Proprietario query again for the new id, or
                // return null when the id has been cleared.
                proprietario = null;

                OnPropertyChanged(nameof(Proprietario));
                OnPropertyChanged(nameof(IdProprietario));
            }
        }

        public DateTime? DataDeEntrada
        {
            get => dataDeEntrada;
            set
            {
                if (Nullable.Equals(dataDeEntrada, value))
                {
                    return;
                }

                dataDeEntrada = value;

                OnPropertyChanged(nameof(DataDeEntrada));
            }
        }

        public int? NumeroNotaFiscalDeEntrada
        {
            get => numeroNotaFiscalDeEntrada;
            set
            {
                if (Nullable.Equals(numeroNotaFiscalDeEntrada, value))
                {
                    return;
                }

                numeroNotaFiscalDeEntrada = value;

                OnPropertyChanged(nameof(NumeroNotaFiscalDeEntrada));
            }
        }

        public string SerieNotaFiscalDeEntrada
        {
            get => serieNotaFiscalDeEntrada;
            set
            {
                if (string.Equals(serieNotaFiscalDeEntrada, value, StringComparison.Ordinal))
                {
                    return;
                }

                serieNotaFiscalDeEntrada = value;

                OnPropertyChanged(nameof(SerieNotaFiscalDeEntrada));
            }
        }

        public DateTime? DataDeSaida
        {
            get => dataDeSaida;
            set
            {
                if (Nullable.Equals(dataDeSaida, value))
                {
                    return;
                }

                dataDeSaida = value;

                OnPropertyChanged(nameof(DataDeSaida));
            }
        }

        public int? NumeroNotaFiscalDeSaida
        {
            get => numeroNotaFiscalDeSaida;
            set
            {
                if (Nullable.Equals(numeroNotaFiscalDeSaida, value))
                {
                    return;
                }

                numeroNotaFiscalDeSaida = value;

                OnPropertyChanged(nameof(NumeroNotaFiscalDeSaida));
            }
        }

        public string SerieNotaFiscalDeSaida
        {
            get => serieNotaFiscalDeSaida;
            set
            {
                if (string.Equals(serieNotaFiscalDeSaida, value, StringComparison.Ordinal))
                {
                    return;
                }

                serieNotaFiscalDeSaida = value;

                OnPropertyChanged(nameof(SerieNotaFiscalDeSaida));
            }
        }

        /// <summary>
        /// True whenever a parent id is set, including a parent id of 0, which AdicionaComponente
        /// assigns to a new child of an unsaved parent.
        /// </summary>
        public bool IsComponente => IdItemPrincipal.HasValue;

        /// <summary>
        /// The unit must match exactly and case-sensitively. For example, "Km" with fuel
        /// consumption on gives true, "km" gives false, and "Hora" with fuel consumption off gives
        /// false.
        /// </summary>
        public bool IsPossuiHorimetroOdometro => ConsomeCombustivel && (UnidadeDeTrabalho == "Hora" || UnidadeDeTrabalho == "Km");

        /// <summary>
        /// The match is exact and case-sensitive, so "anual" or "Anual " gives false.
        /// </summary>
        public bool IsDepreciacaoAnual => FrequenciaDeDepreciacao == "Anual";

        /// <summary>
        /// Primeira parcela do CIAP: fim do mês seguinte ao da aquisição.
        /// </summary>
        public DateTime? DataPrimeiraParcelaCiap
        {
            get
            {
                // With no installment count there is no schedule, so this date, the last date and
                // the list below are all null.
                if (!NumeroParcelasCiap.HasValue)
                    return null;
                else
                {
                    var data = MyDate.UltimoDiaDoMes(DataDeAquisicao.Month, DataDeAquisicao.Year);
                    // The step of adding a day, then a month, then subtracting a day turns the
                    // last day of a month into the last day of the next month. For example, 30
                    // April becomes 1 May, then 1 June, then 31 May. Calling AddMonths(1) on 30
                    // April directly would stop at 30 May.
                    return data.AddDays(1).AddMonths(1).AddDays(-1);
                }
            }
        }

        /// <summary>
        /// Última parcela do CIAP conforme o número de parcelas.
        /// </summary>
        public DateTime? DataUltimaParcelaCiap
        {
            get
            {
                if (!NumeroParcelasCiap.HasValue)
                    return null;
                else
                {
                    // Starting from day 1 keeps AddMonths from clipping the day. For example,
                    // adding a month to 31 January lands on 28 or 29 February, and later months
                    // would then stay on that shorter day.
                    var dataPrimeiraParcela = new DateTime(DataPrimeiraParcelaCiap.Value.Year, DataPrimeiraParcelaCiap.Value.Month, 1);
                    // Installment n falls n-1 months after the first one. Example: acquisition in
                    // March with 48 installments gives a first date of 30 April, 1 April plus 47
                    // months is 1 March four years later, and the last date is the end of that
                    // March. A count of 1 returns the month of the first installment; a count of 0
                    // returns the acquisition month.
                    var dataUltimaParcela = dataPrimeiraParcela.AddMonths(NumeroParcelasCiap.Value - 1);

                    return MyDate.UltimoDiaDoMes(dataUltimaParcela.Month, dataUltimaParcela.Year);
                }
            }
        }

        /// <summary>
        /// Lista de parcelas de CIAP com base no número de parcelas.
        /// </summary>
        public List<Tuple<int, DateTime>> ParcelasCiap
        {
            get
            {
                if (!NumeroParcelasCiap.HasValue)
                    return null;
                else
                {
                    // A new list is built on every read, so changes made to a returned list are
                    // not kept. A count of 0 or less yields an empty list.
                    var lista = new List<Tuple<int, DateTime>>();
                    var data = DataPrimeiraParcelaCiap.Value;

                    for (var x = 1; x <= NumeroParcelasCiap.Value; x++)
                    {
                        // Installments are numbered from 1 and paired with their due date, so the
                        // tuple (1, end of the month after acquisition) comes first.
                        var tupla = new Tuple<int, DateTime>(x, data);
                        lista.Add(tupla);

                        // This uses the same month-end step as DataPrimeiraParcelaCiap, so each
                        // due date stays on the last day of its month. Example: 30 April, 31 May,
                        // 30 June, 31 July.
                        data = data.AddDays(1).AddMonths(1).AddDays(-1);
                    }

                    return lista;
                }
            }
        }

        public ContaContabilBO ContaContabil
        {
            get
            {
                if(contaContabil != null)
                {
                    return contaContabil;
                }

                // The throw runs before the assignment, so when the account is not found the cache
                // stays null and the next read queries again.
                contaContabil = repositorio.ContasContabeis.ConsultaConta(idContaContabil) ?? throw new Exception("Conta contábil não encontrada!");
                // The loaded account receives this item's repository, replacing whatever
                // repository it held.
                contaContabil.Repositorio = repositorio;
                return contaContabil;
            }
        }

        public CentroDeCustoBO CentroDeCustoDepreciacao
        {
            get
            {
                if (centroDeCustoDepreciacao != null)
                {
                    return centroDeCustoDepreciacao;
                }

                // A null id returns null without touching the repository, so an item with no
                // depreciation cost center works even without a repository.
                if (!idCentroDeCustoDepreciacao.HasValue)
                {
                    return null;
                }

                // The repository check comes after the cache and null-id checks, so a missing
                // repository only matters when a load is actually needed.
                if (repositorio == null)
                {
                    throw new Exception("Falha ao acessar o repositório de centros de custos!");
                }

                // The result is stored before being returned, so later reads return the same
                // object until IdCentroDeCustoDepreciacao changes.
                centroDeCustoDepreciacao = repositorio.CentrosDeCustos.Consulta(idCentroDeCustoDepreciacao.Value);
                centroDeCustoDepreciacao.Repositorio = repositorio;

                return centroDeCustoDepreciacao;
            }
        }

        public ClienteFornecedorBO Proprietario
        {
            get
            {
                if (proprietario != null)
                {
                    return proprietario;
                }

                // No owner id means no owner, so null is returned before the repository is
                // checked.
                if (!idProprietario.HasValue)
                {
                    return null;
                }

                if (repositorio == null)
                {
                    throw new Exception("Falha ao acessar o repositório do item de imobilizado!");
                }

                // A missing owner throws and leaves the cache empty, so the message includes the
                // id that was looked up.
                proprietario = repositorio.ClientesFornecedores.Consulta(idProprietario.Value) ?? throw new Exception($"Fornecedor {idProprietario} não encontrado!");
                // An owner that already carries its own repository keeps it; only an owner without
                // one receives this item's repository.
                proprietario.Repositorio = proprietario.Repositorio ?? repositorio;
                return proprietario;
            }
        }

        #endregion

        #region Methods

        public void AdicionaComponente(ItemDeImobilizadoBO componente)
        {
            // Only a child with Id 0 takes this item's Id as its parent id here, and a child with
            // a nonzero Id keeps whatever parent id it already has. If this item also has Id 0,
            // the child gets 0 at first; the subscription below is what lets it pick up a later
            // Id.
            if (componente.Id == 0)
            {
                componente.IdItemPrincipal = Id;
            }

            // A child that already has a repository keeps it; otherwise it inherits this item's
            // repository.
            componente.Repositorio = componente.Repositorio ?? repositorio;

            // From here on, every PropertyChanged raised by this item reaches the child's
            // ItemPrincipalChanged. Adding the same child twice puts it in the list twice and
            // subscribes the handler twice.
            PropertyChanged += new PropertyChangedEventHandler(componente.ItemPrincipalChanged);

            // The child is appended at the end, so Componentes keeps insertion order.
            Componentes.Add(componente);
        }

        public void AdicionaComponentes(IEnumerable<ItemDeImobilizadoBO> componentes)
        {
            // Each child goes through AdicionaComponente, so it receives the same parent id,
            // repository and subscription as one added singly.
            foreach (var componente in componentes)
            {
                AdicionaComponente(componente);
            }
        }

        public void RemoveComponente(ItemDeImobilizadoBO componente)
        {
            // A new delegate built for the same method and target compares equal to the one added
            // earlier, so this removes one matching subscription. Removing a child that was never
            // added changes nothing.
            PropertyChanged -= new PropertyChangedEventHandler(componente.ItemPrincipalChanged);

            Componentes.Remove(componente);
        }

        public void RemoveComponentes()
        {
            // ToList takes a snapshot first, because RemoveComponente changes Componentes, and
            // changing a List<T> while a foreach enumerates it throws InvalidOperationException.
            foreach (var componente in Componentes.ToList())
            {
                RemoveComponente(componente);
            }
        }

        public void Atualiza(ItemDeImobilizadoDTO itemDTO)
        {
            // Each value goes through its setter, so only changed fields notify, and the cached
            // account, cost center and owner are dropped only when their ids differ. Id is not
            // copied from the DTO, while TimeStamp is.
            Adquirido = itemDTO.Adquirido;
            AnoDeFabricacao = itemDTO.AnoDeFabricacao;
            Ativo = itemDTO.Ativo;
            Capacidade = itemDTO.Capacidade;
            Chassi = itemDTO.Chassi;
            Codigo = itemDTO.Codigo;
            CodigoDeFrota = itemDTO.CodigoDeFrota;
            CodigoNuntec = itemDTO.CodigoNuntec;
            ConsomeCombustivel = itemDTO.ConsomeCombustivel;
            Cor = itemDTO.Cor;
            CpfCnpj = itemDTO.CpfCnpj;
            DataDaReforma = itemDTO.DataDaReforma;
            DataDeAquisicao = itemDTO.DataDeAquisicao;
            DataDeEntrada = itemDTO.DataDeEntrada;
            DataDeSaida = itemDTO.DataDeSaida;
            Descricao = itemDTO.Descricao;
            DescricaoDetalhada = itemDTO.DescricaoDetalhada;
            FrequenciaDeDepreciacao = itemDTO.FrequenciaDeDepreciacao;
            Funcao = itemDTO.Funcao;
            IdCategoria = itemDTO.IdCategoria;
            IdCentroDeCustoDepreciacao = itemDTO.IdCentroDeCustoDepreciacao;
            IdContaContabil = itemDTO.IdContaContabil;
            IdContaContabilDepreciacao = itemDTO.IdContaContabilDepreciacao;
            IdEmpresa = itemDTO.IdEmpresa;
            IdFazenda = itemDTO.IdFazenda;
            IdInscricaoEstadual = itemDTO.IdInscricaoEstadual;
            IdItemDeNotaFiscalDeFornecedor = itemDTO.IdItemDeNotaFiscalDeFornecedor;
            // For a child with Id 0, this copied parent id is overwritten later when the parent's
            // AdicionaComponente assigns its own Id.
            IdItemPrincipal = itemDTO.IdItemPrincipal;
            IdProprietario = itemDTO.IdProprietario;
            IdUnidadeDeMedida = itemDTO.IdUnidadeDeMedida;
            IdUnidadeDeNegocio = itemDTO.IdUnidadeDeNegocio;
            Localizacao = itemDTO.Localizacao;
            Marca = itemDTO.Marca;
            Modelo = itemDTO.Modelo;
            NumeroDeSerie = itemDTO.NumeroDeSerie;
            NumeroNotaFiscalDeEntrada = itemDTO.NumeroNotaFiscalDeEntrada;
            NumeroNotaFiscalDeSaida = itemDTO.NumeroNotaFiscalDeSaida;
            NumeroParcelasCiap = itemDTO.NumeroParcelasCiap;
            Observacoes = itemDTO.Observacoes;
            Placa = itemDTO.Placa;
            Potencia = itemDTO.Potencia;
            Quantidade = itemDTO.Quantidade;
            RelacaoDePosse = itemDTO.RelacaoDePosse;
            Renavam = itemDTO.Renavam;
            SerieNotaFiscalDeEntrada = itemDTO.SerieNotaFiscalDeEntrada;
            SerieNotaFiscalDeSaida = itemDTO.SerieNotaFiscalDeSaida;
            TaxaDeValorResidual = itemDTO.TaxaDeValorResidual;
            TimeStamp = itemDTO.TimeStamp;
            TipoDeUso = itemDTO.TipoDeUso;
            TipoDeContratacao = itemDTO.TipoDeContratacao;
            UnidadeDeTrabalho = itemDTO.UnidadeDeTrabalho;
            ValorAtual = itemDTO.ValorAtual;
            ValorDeAquisicao = itemDTO.ValorDeAquisicao;
            ValorDeMercado = itemDTO.ValorDeMercado;
            VidaUtil = itemDTO.VidaUtil;

            // Persisted children are indexed by Id before the list is cleared, so they can be
            // reused below. Children with Id 0 are left out and are therefore discarded. Two
            // children sharing a nonzero Id make ToDictionary throw ArgumentException before
            // anything is removed.
            var componentes = Componentes.Where(c => c.Id != 0).ToDictionary(c => c.Id);

            // Every current child is detached and unsubscribed, and the list is rebuilt below from
            // the DTO.
            RemoveComponentes();

            // A null component list leaves the item with no children, because all existing ones
            // were already removed.
            if(itemDTO.Componentes == null)
            {
                return;
            }
            foreach (var componenteDto in itemDTO.Componentes)
            {
                // A DTO child whose Id matches an existing child updates that same object, keeping
                // its cached data and repository. Any other DTO child, including one with Id 0,
                // becomes a fresh object.
                var componente = componentes.ContainsKey(componenteDto.Id) ? componentes[componenteDto.Id] : new ItemDeImobilizadoBO();

                // This call recurses, so nested components in the DTO are rebuilt the same way at
                // each level before the child is attached here.
                componente.Atualiza(componenteDto);

                // Attaching after the update means this item's parent id and repository rules are
                // applied last.
                AdicionaComponente(componente);
            }
        }

        public void ItemPrincipalChanged(object sender, PropertyChangedEventArgs e)
        {
            // The names arriving here come from this item's parent, through the subscription made
            // in AdicionaComponente. Property names other than "Id" and "Repositorio" are ignored.
            switch (e.PropertyName)
            {
                case "Id":
                    // The as-cast gives null when the sender is not an item, and .Id then throws
                    // NullReferenceException. When the sender is the parent, its new Id becomes
                    // this child's parent id, which also notifies IsComponente.
                    IdItemPrincipal = (sender as ItemDeImobilizadoBO).Id;
                    break;
                case "Repositorio":
                    // The field is assigned directly rather than through the Repositorio property,
                    // so the lazy loaders of this child use the parent's new repository from their
                    // next load.
                    repositorio = (sender as ItemDeImobilizadoBO).Repositorio;
                    break;
            }
        }

        #endregion
    }
}
