/*
 * Represents one movement on a supplier-advance account, either an advance of cash, fuel or other
 * resources, or a write-off ("Baixa"), and derives the records that follow from it: an accounting
 * entry, a cash movement, a fuel stock outflow and an IRPF entry. State is loaded from DTOs
 * through the Atualiza overloads. The advance account, current account and stock item are loaded
 * lazily from repositorio and cached until their id changes. BaixaEstoqueDeCombustivel stores
 * CustoMedio, which the fuel accounting paths read afterwards. ContabilizaIRPF takes an entry
 * already built by the accounting methods and links each of its partidas back to that entry's ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Constants.VO;
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using Domain.IRPF;

namespace Domain.Financeiro
{
    /// <summary>
    /// Every property setter follows one pattern. It returns without notifying when the new value
    /// equals the stored one; otherwise it stores the value and raises OnPropertyChanged. The
    /// setters of the three foreign-key ids also notify for the related object and drop its cached
    /// instance, so the next read of that object queries repositorio again.
    /// </summary>
    public class AdiantamentoAFornecedorBO : BasicBO
    {
        int idContaDeAdiantamento;
        public int IdContaDeAdiantamento
        {
            get { return idContaDeAdiantamento; }
            set
            {
                if (idContaDeAdiantamento == value)
                    return;

                idContaDeAdiantamento = value;
                OnPropertyChanged(() => ContaDeAdiantamento);
                OnPropertyChanged(() => IdContaDeAdiantamento);

                contaDeAdiantamento = null; // limpa o cache
            }
        }

        string natureza;
        public string Natureza
        {
            get { return natureza; }
            set
            {
                // Ordinal comparison is case-sensitive, so a change in letter case alone counts as
                // a change. This matches the exact "CREDITO" test in CriaMovimentacaoFinanceira.
                if (String.Equals(natureza, value, StringComparison.Ordinal))
                    return;

                natureza = value;
                OnPropertyChanged(() => Natureza);
            }
        }

        DateTime data;
        public DateTime Data
        {
            get { return data; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so a value that differs
                // just in Kind raises no notification and is not stored.
                if (DateTime.Equals(data, value))
                    return;

                data = value;
                OnPropertyChanged(() => Data);
            }
        }

        string historico;
        public string Historico
        {
            get { return historico; }
            set
            {
                if (String.Equals(historico, value, StringComparison.Ordinal))
                    return;

                historico = value;
                OnPropertyChanged(() => Historico);
            }
        }

        decimal valor;
        public decimal Valor
        {
            get { return valor; }
            set
            {
                // Decimal equality ignores scale: 10.0m and 10.00m are equal. A change of scale
                // alone is therefore not stored, and the previous representation is kept.
                if (Decimal.Equals(valor, value))
                    return;

                valor = value;
                OnPropertyChanged(() => Valor);
            }
        }

        string numeroDocumento;
        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (String.Equals(numeroDocumento, value, StringComparison.Ordinal))
                    return;

                numeroDocumento = value;
                OnPropertyChanged(() => NumeroDocumento);
            }
        }

        string tipo;
        /// <summary>
        /// Tipo chooses the accounting path. The switches match "Dinheiro", "Combustível", "Outros"
        /// and "Baixa" exactly, accent included. Any other text makes ContabilizaAdiantamento build
        /// an entry with no partidas.
        /// </summary>
        public string Tipo
        {
            get { return tipo; }
            set
            {
                if (String.Equals(tipo, value, StringComparison.Ordinal))
                    return;

                tipo = value;
                OnPropertyChanged(() => Tipo);
            }
        }

        int? idLocalArmazenagem;
        /// <summary>
        /// BaixaEstoqueDeCombustivel reads this id, and IdItemDeEstoque, with .Value. It throws
        /// InvalidOperationException when either one is null.
        /// </summary>
        public int? IdLocalArmazenagem
        {
            get { return idLocalArmazenagem; }
            set
            {
                if (Nullable<int>.Equals(idLocalArmazenagem, value))
                    return;

                idLocalArmazenagem = value;
                OnPropertyChanged(() => IdLocalArmazenagem);
            }
        }

        int? idItemDeEstoque;
        public int? IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (Nullable<int>.Equals(idItemDeEstoque, value))
                    return;

                idItemDeEstoque = value;
                OnPropertyChanged(() => ItemDeEstoque);
                OnPropertyChanged(() => IdItemDeEstoque);

                itemDeEstoque = null; // limpa o cache
            }
        }

        decimal quantidade;
        /// <summary>
        /// The fuel stock outflow value and the stock credit in both fuel accounting paths are each
        /// Quantidade multiplied by CustoMedio and rounded to two places. For the same CustoMedio
        /// the two amounts therefore agree.
        /// </summary>
        public decimal Quantidade
        {
            get { return quantidade; }
            set
            {
                if (Decimal.Equals(quantidade, value))
                    return;

                quantidade = value;
                OnPropertyChanged(() => Quantidade);
            }
        }

        decimal precoUnitario;
        public decimal PrecoUnitario
        {
            get { return precoUnitario; }
            set
            {
                if (Decimal.Equals(precoUnitario, value))
                    return;

                precoUnitario = value;
                OnPropertyChanged(() => PrecoUnitario);
            }
        }

        int? idContaCorrente;
        /// <summary>
        /// When this is null, the ContaCorrente getter returns null and CriaMovimentacaoFinanceira
        /// throws.
        /// </summary>
        public int? IdContaCorrente
        {
            get { return idContaCorrente; }
            set
            {
                if (Nullable<int>.Equals(idContaCorrente, value))
                    return;

                idContaCorrente = value;
                OnPropertyChanged(() => ContaCorrente);
                OnPropertyChanged(() => IdContaCorrente);

                contaCorrente = null; // limpa o cache
            }
        }

        int idAnoAgricola;
        public int IdAnoAgricola
        {
            get { return idAnoAgricola; }
            set
            {
                if (idAnoAgricola == value)
                    return;

                idAnoAgricola = value;
                OnPropertyChanged(() => IdAnoAgricola);
            }
        }

        int? idMovimentacaoFinanceira;
        public int? IdMovimentacaoFinanceira
        {
            get { return idMovimentacaoFinanceira; }
            set
            {
                if (Nullable<int>.Equals(idMovimentacaoFinanceira, value))
                    return;

                idMovimentacaoFinanceira = value;
                OnPropertyChanged(() => IdMovimentacaoFinanceira);
            }
        }

        decimal custoMedio;
        /// <summary>
        /// Neither Atualiza overload sets this; BaixaEstoqueDeCombustivel does, from the current
        /// stock balance. If a fuel accounting path runs before it on a fresh object, CustoMedio is
        /// zero, the stock credit is zero and the whole of Valor goes to the revenue partida.
        /// </summary>
        public decimal CustoMedio
        {
            get { return custoMedio; }
            set
            {
                if (Decimal.Equals(custoMedio, value))
                    return;

                custoMedio = value;
                OnPropertyChanged(() => CustoMedio);
            }
        }

        int idUsuario;
        public int IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (idUsuario == value)
                    return;

                idUsuario = value;
                OnPropertyChanged(() => IdUsuario);
            }
        }

        DateTime dataEHora;
        /// <summary>
        /// Passed to the stock outflow as its time stamp. The write-off overload of Atualiza fills
        /// it with DateTime.Now.
        /// </summary>
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                if (DateTime.Equals(dataEHora, value))
                    return;

                dataEHora = value;
                OnPropertyChanged(() => DataEHora);
            }
        }

        string origemDaBaixa;
        /// <summary>
        /// Neither Atualiza overload sets this. In ContabilizaIRPF, a "Baixa" with a null
        /// OrigemDaBaixa maps the accounting partidas one by one. Any non-null value selects the
        /// mapping built from the advance's compensated payments.
        /// </summary>
        public string OrigemDaBaixa
        {
            get { return origemDaBaixa; }
            set
            {
                if (String.Equals(origemDaBaixa, value, StringComparison.Ordinal))
                    return;

                origemDaBaixa = value;
                OnPropertyChanged(() => OrigemDaBaixa);
            }
        }

        int? idOrigemDaBaixa;
        public int? IdOrigemDaBaixa
        {
            get { return idOrigemDaBaixa; }
            set
            {
                if (Nullable<int>.Equals(idOrigemDaBaixa, value))
                    return;

                idOrigemDaBaixa = value;
                OnPropertyChanged(() => IdOrigemDaBaixa);
            }
        }

        int? idUnidadeDeNegocio;
        /// <summary>
        /// Every advance path puts this on the debit of the advance account. The revenue credit for
        /// a fuel difference uses the system default unit instead.
        /// </summary>
        public int? IdUnidadeDeNegocio
        {
            get { return idUnidadeDeNegocio; }
            set
            {
                if (Nullable<int>.Equals(idUnidadeDeNegocio, value))
                    return;

                idUnidadeDeNegocio = value;
                OnPropertyChanged(() => IdUnidadeDeNegocio);
            }
        }

        decimal valorCredito;
        public decimal ValorCredito
        {
            get { return valorCredito; }
            set
            {
                if (Decimal.Equals(valorCredito, value))
                    return;

                valorCredito = value;
                OnPropertyChanged(() => ValorCredito);
            }
        }

        decimal valorDebito;
        public decimal ValorDebito
        {
            get { return valorDebito; }
            set
            {
                if (Decimal.Equals(valorDebito, value))
                    return;

                valorDebito = value;
                OnPropertyChanged(() => ValorDebito);
            }
        }

        decimal saldo;
        public decimal Saldo
        {
            get { return saldo; }
            set
            {
                if (Decimal.Equals(saldo, value))
                    return;

                saldo = value;
                OnPropertyChanged(() => Saldo);
            }
        }

        int? idImovelRural;
        /// <summary>
        /// The cash advance debit carries this. So do the IRPF partidas built in the advance paths,
        /// but only when their account is a result account. The fuel debit does not carry it.
        /// </summary>
        public int? IdImovelRural
        {
            get { return idImovelRural; }
            set
            {
                if (Nullable<int>.Equals(idImovelRural, value))
                    return;

                idImovelRural = value;
                OnPropertyChanged(() => IdImovelRural);
            }
        }

        int? idOrdemDeCompra;
        public int? IdOrdemDeCompra
        {
            get { return idOrdemDeCompra; }
            set
            {
                if (Nullable<int>.Equals(idOrdemDeCompra, value))
                    return;

                idOrdemDeCompra = value;
                OnPropertyChanged(() => IdOrdemDeCompra);
            }
        }

        int? idAbastecimentoDeCombustivel;
        public int? IdAbastecimentoDeCombustivel 
        {
            get { return idAbastecimentoDeCombustivel; } 
            set 
            {
                // Lifted == on int? gives the same result as the Nullable.Equals calls in the
                // other setters: two nulls are equal, and null is not equal to any number.
                if (idAbastecimentoDeCombustivel == value)
                    return;

                idAbastecimentoDeCombustivel = value;
                OnPropertyChanged(() => IdAbastecimentoDeCombustivel);
            } 
        }

        ContaDeAdiantamentoBO contaDeAdiantamento;
        /// <summary>
        /// Loaded lazily by idContaDeAdiantamento and cached. An unknown id throws instead of
        /// returning null, so every method that reads this getter fails early when the id is unset
        /// or wrong. A failed lookup leaves the cache empty, so the next read queries again.
        /// Assigning repositorio lets the loaded account's own members query the same store.
        /// </summary>
        public ContaDeAdiantamentoBO ContaDeAdiantamento 
        {
            get
            {
                if (contaDeAdiantamento != null)
                    return contaDeAdiantamento;

                contaDeAdiantamento = repositorio.ContasDeAdiantamento.Consulta(idContaDeAdiantamento);

                if (contaDeAdiantamento == null)
                    throw new Exception("Conta de adiantamento não encontrada!");

                contaDeAdiantamento.Repositorio = repositorio;
                return contaDeAdiantamento;
            } 
        }

        ContaCorrenteBO contaCorrente;
        /// <summary>
        /// Unlike ContaDeAdiantamento, a null id returns null without querying or caching anything.
        /// Only a set id that the repository cannot find throws.
        /// </summary>
        public ContaCorrenteBO ContaCorrente
        {
            get
            {
                if (contaCorrente != null)
                    return contaCorrente;

                if (!idContaCorrente.HasValue)
                    return null;

                contaCorrente = repositorio.ContasCorrentes.ConsultaConta(idContaCorrente.Value);

                if (contaCorrente == null)
                    throw new Exception("Conta corrente não encontrada!");

                contaCorrente.Repositorio = repositorio;
                return contaCorrente;
            }
        }

        ItemDeEstoqueBO itemDeEstoque;
        /// <summary>
        /// Same rule as ContaCorrente: a null id gives null and an unknown id throws. The fuel
        /// paths dereference the result, so they need IdItemDeEstoque to be set.
        /// </summary>
        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (itemDeEstoque != null)
                    return itemDeEstoque;

                if (!idItemDeEstoque.HasValue)
                    return null;

                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque.Value);

                if (itemDeEstoque == null)
                    throw new Exception("Item de estoque não encontrado!");

                itemDeEstoque.Repositorio = repositorio;
                return itemDeEstoque;
            }
        }

        /// <summary>
        /// Turns this object into a write-off of the advance: Natureza is fixed to "CREDITO" and
        /// Tipo to "Baixa". DataEHora takes the local clock at call time rather than a DTO value.
        /// Fields the DTO does not carry keep whatever they held: the current account, stock item,
        /// quantities and OrigemDaBaixa.
        /// </summary>
        public void Atualiza(BaixaDeAdiantamentoAFornecedorDTO baixa)
        {
            Data = baixa.Data;
            DataEHora = DateTime.Now;
            Historico = baixa.Historico;
            IdAnoAgricola = baixa.IdAnoAgricola;
            IdContaDeAdiantamento = baixa.IdContaDeAdiantamento;
            IdUsuario = baixa.IdUsuario;
            Natureza = "CREDITO";
            Tipo = "Baixa";
            Valor = baixa.Valor;
        }

        /// <summary>
        /// Copies every field the DTO carries, including Natureza, Tipo and TimeStamp.
        /// IdOrdemDeCompra becomes null when the DTO has no OrdemDeCompra. Going through the
        /// setters clears a cached related object whenever its id changes. CustoMedio and
        /// OrigemDaBaixa are left untouched.
        /// </summary>
        public void Atualiza(AdiantamentoAFornecedorDTO adiantamentoDTO)
        {
            Data = adiantamentoDTO.Data;
            DataEHora = adiantamentoDTO.DataEHora;
            Historico = adiantamentoDTO.Historico;
            IdAnoAgricola = adiantamentoDTO.IdAnoAgricola;
            IdContaCorrente = adiantamentoDTO.IdContaCorrente;
            IdContaDeAdiantamento = adiantamentoDTO.IdContaDeAdiantamento;
            IdImovelRural = adiantamentoDTO.IdImovelRural;
            IdItemDeEstoque = adiantamentoDTO.IdItemDeEstoque;
            IdLocalArmazenagem = adiantamentoDTO.IdLocalArmazenagem;
            IdMovimentacaoFinanceira = adiantamentoDTO.IdMovimentacaoFinanceira;
            IdOrdemDeCompra = adiantamentoDTO.OrdemDeCompra?.Id;
            IdUnidadeDeNegocio = adiantamentoDTO.IdUnidadeDeNegocio;
            IdUsuario = adiantamentoDTO.IdUsuario;
            Natureza = adiantamentoDTO.Natureza;
            NumeroDocumento = adiantamentoDTO.NumeroDocumento;
            PrecoUnitario = adiantamentoDTO.PrecoUnitario;
            Quantidade = adiantamentoDTO.Quantidade;
            TimeStamp = adiantamentoDTO.TimeStamp;
            Tipo = adiantamentoDTO.Tipo;
            Valor = adiantamentoDTO.Valor;
        }

        /// <summary>
        /// Blocks movements dated before the account's last write-off. Example: with the last
        /// write-off on 10/03, a Data of 05/03 passes only if the session user's profile allows it,
        /// while a Data of 10/03 passes because the test is &gt;=. With no write-off on record, any
        /// date passes. The session user is queried only when the date is earlier.
        /// </summary>
        public void VerificaDataDaUltimaBaixa()
        {
            var dataDaUltimaBaixa = ContaDeAdiantamento.DataDaUltimaBaixa;

            if (dataDaUltimaBaixa == null)
                return;

            if (this.Data >= dataDaUltimaBaixa)
                return;

            var usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
            usuario.Repositorio = repositorio;

            if (usuario.Perfil.IsPermitidoMovimentarAdiantamentosEmDataAnteriorAUltimaBaixa)
                return;

            // The message shows the blocking date as day/month/year.
            throw new Exception(String.Format("Movimentação anterior a {0:dd/MM/yyyy} não permitida!", dataDaUltimaBaixa));
        }

        /// <summary>
        /// Builds the accounting entry for an advance. The header is shared by all kinds, and
        /// reading ContaDeAdiantamento here fails early when the account is missing. The partidas
        /// come from the local function that Tipo selects, and Valida runs on the finished entry
        /// before it is returned. Only the "Outros" path reads classificacao.
        /// </summary>
        public LancamentoContabilBO ContabilizaAdiantamento(ClassificacaoContabilDTO classificacao)
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = Data,
                Historico = Historico,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = ContaDeAdiantamento.IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = NumeroDocumento,
                Origem = "Adiantamento",
                Valor = Valor,
                Repositorio = repositorio,
            };

            // Cash advance: debits the advance account for Valor, tagged with the account holder
            // (0 when there is none), the business unit and the rural property. Credits the same
            // Valor to the current account's ledger account. IdContaCorrente must be set and that
            // account's IdContaContabil filled, because both are dereferenced.
            void criaPartidasDeAdiantamentoEmDinheiro()
            {
                var debito = new LancamentoContabilBO.Partida();
                debito.IdClienteFornecedor = ContaDeAdiantamento.IdTitular.GetValueOrDefault();
                debito.IdUnidadeDeNegocios = IdUnidadeDeNegocio;
                debito.IdContaContabil = ContaDeAdiantamento.IdContaContabil;
                debito.IdImovelRural = IdImovelRural;
                debito.ValorDebito = Valor;

                lancamento.AdicionaPartida(debito);

                var credito = new LancamentoContabilBO.Partida();
                credito.IdContaContabil = ContaCorrente.IdContaContabil.Value;
                credito.ValorCredito = Valor;

                lancamento.AdicionaPartida(credito);
            } /* criaPartidasDeAdiantamentoEmDinheiro() */

            // Fuel advance: the debit is as in the cash case but without the rural property. The
            // stock group's ledger account is credited at Quantidade × CustoMedio, rounded.
            // Example: 100 × 5.4321 = 543.21; with Valor 600, the difference of 56.79 is credited
            // to revenue, so debits and credits both total 600. A Valor below the stock cost gives
            // a negative difference, posted as a negative credit.
            void criaPartidasDeAdiantamentoEmCombustivel()
            {
                var debito = new LancamentoContabilBO.Partida();
                debito.IdClienteFornecedor = ContaDeAdiantamento.IdTitular.GetValueOrDefault();
                debito.IdUnidadeDeNegocios = IdUnidadeDeNegocio;
                debito.IdContaContabil = ContaDeAdiantamento.IdContaContabil;
                debito.ValorDebito = Valor;

                lancamento.AdicionaPartida(debito);

                var credito = new LancamentoContabilBO.Partida();
                credito.IdContaContabil = ItemDeEstoque.GrupoDeEstoque.IdContaContabil;
                // Decimal.Round without a mode uses banker's rounding, so 2.345 becomes 2.34 and
                // 2.355 becomes 2.36.
                credito.ValorCredito = Decimal.Round(Quantidade * CustoMedio, 2);

                lancamento.AdicionaPartida(credito);

                var diferenca = Valor - credito.ValorCredito;

                // When the stock cost equals Valor, the entry already balances and no system
                // parameter is read.
                if (diferenca == 0)
                    return;

                var idUnidadeDeNegocioDefault = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT");

                // A zero result is treated as an unconfigured parameter. The unit is loaded only
                // to prove that it exists; the partida stores just its id.
                if (idUnidadeDeNegocioDefault == 0)
                    throw new Exception("Unidade de negócio padrão não parametrizada!");

                var unidadeDeNegocioDefault = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocioDefault);

                if (unidadeDeNegocioDefault == null)
                    throw new Exception("Unidade de negócio padrão não encontrada!");

                var parametro = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS");

                if (parametro == null)
                    throw new Exception("Conta contábil para crédito da receita não encontrada!");

                credito = new LancamentoContabilBO.Partida();
                credito.IdUnidadeDeNegocios = idUnidadeDeNegocioDefault;
                credito.IdContaContabil = parametro.Id;
                credito.ValorCredito = diferenca;

                lancamento.AdicionaPartida(credito);
            } /* criaPartidasDeAdiantamentoEmCombustivel() */

            // Other resources: one debit for Valor on the advance account, then one credit per
            // classification item. Each credit carries the item's own cost centre, supplier,
            // account, business unit and rural property. This function does not compare the item
            // total with Valor. An item without IdContaContabil throws on .Value.
            void criaPartidasDeAdiantamentoEmOutrosRecursos()
            {
                var debito = new LancamentoContabilBO.Partida();

                debito.IdClienteFornecedor = ContaDeAdiantamento.IdTitular.GetValueOrDefault();
                debito.IdUnidadeDeNegocios = IdUnidadeDeNegocio;
                debito.IdContaContabil = ContaDeAdiantamento.IdContaContabil;
                debito.ValorDebito = Valor;

                lancamento.AdicionaPartida(debito);

                // The debit is added before this check, but the exception discards the whole
                // entry, so no partly built entry is returned.
                if (classificacao == null || classificacao.Itens == null || !classificacao.Itens.Any())
                    throw new Exception("Conta de crédito não informada!");

                foreach (var item in classificacao.Itens)
                {
                    var credito = new LancamentoContabilBO.Partida();

                    credito.IdCentroDeCustos = item.IdCentroDeCustos;
                    credito.IdClienteFornecedor = item.IdClienteFornecedor;
                    credito.IdContaContabil = item.IdContaContabil.Value;
                    credito.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                    credito.IdImovelRural = item.IdImovelRural;
                    credito.ValorCredito = item.Valor;

                    lancamento.AdicionaPartida(credito);
                }
            } /* criaPartidasDeAdiantamentoEmOutrosRecursos() */

            // An unmatched Tipo, "Baixa" included, leaves the entry without partidas, and it still
            // goes to Valida.
            switch (Tipo)
            {
                case "Dinheiro":
                    criaPartidasDeAdiantamentoEmDinheiro();
                    break;

                case "Combustível":
                    criaPartidasDeAdiantamentoEmCombustivel();
                    break;

                case "Outros":
                    criaPartidasDeAdiantamentoEmOutrosRecursos();
                    break;
            }

            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Builds the same partidas as the fuel path of ContabilizaAdiantamento, but without
        /// looking at Tipo. It expects CustoMedio to have been set by BaixaEstoqueDeCombustivel.
        /// When the stock cost equals Valor, it validates and returns before reading any system
        /// parameter.
        /// </summary>
        public LancamentoContabilBO ContabilizaAdiantamentoEmCombustivel()
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = Data,
                Historico = Historico,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = ContaDeAdiantamento.IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = NumeroDocumento,
                Origem = "Adiantamento",
                Valor = Valor,
                Repositorio = repositorio,
            };

            var debito = new LancamentoContabilBO.Partida();
            debito.IdClienteFornecedor = ContaDeAdiantamento.IdTitular.GetValueOrDefault();
            debito.IdUnidadeDeNegocios = IdUnidadeDeNegocio;
            debito.IdContaContabil = ContaDeAdiantamento.IdContaContabil;
            debito.ValorDebito = Valor;

            lancamento.AdicionaPartida(debito);

            var credito = new LancamentoContabilBO.Partida();
            credito.IdContaContabil = ItemDeEstoque.GrupoDeEstoque.IdContaContabil;
            credito.ValorCredito = Decimal.Round(Quantidade * CustoMedio, 2);

            lancamento.AdicionaPartida(credito);

            var diferenca = Valor - credito.ValorCredito;

            if (diferenca == 0)
            {
                lancamento.Valida();
                return lancamento;
            }

            var idUnidadeDeNegocioDefault = repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_NEGOCIO_DEFAULT");

            if (idUnidadeDeNegocioDefault == 0)
                throw new Exception("Unidade de negócio padrão não parametrizada!");

            var unidadeDeNegocioDefault = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocioDefault);

            if (unidadeDeNegocioDefault == null)
                throw new Exception("Unidade de negócio padrão não encontrada!");

            var parametro = repositorio.ContasContabeis.ConsultaContaParametrizada("CONTA_CONTABIL_RECEITA_ADIANTAMENTOS");

            if (parametro == null)
                throw new Exception("Conta contábil para crédito da receita não encontrada!");

            credito = new LancamentoContabilBO.Partida();
            credito.IdUnidadeDeNegocios = idUnidadeDeNegocioDefault;
            credito.IdContaContabil = parametro.Id;
            credito.ValorCredito = diferenca;

            lancamento.AdicionaPartida(credito);

            lancamento.Valida();
            return lancamento;
        }

        /// <summary>
        /// Builds the write-off entry, the mirror image of an advance. Each classification item
        /// gives one debit and must name an account. One credit goes to the advance account for
        /// Valor, tagged with the account holder. Example: items of 300 and 200 with Valor 500 give
        /// debits of 300 and 200 against a 500 credit.
        /// </summary>
        public LancamentoContabilBO ContabilizaBaixa(ClassificacaoContabilDTO classificacao)
        {
            var lancamento = new LancamentoContabilBO
            {
                DataReferencia = Data,
                Historico = Historico,
                IdAnoAgricola = IdAnoAgricola,
                IdEmpresa = ContaDeAdiantamento.IdEmpresa,
                IdOrigem = Id,
                NumeroDocumento = NumeroDocumento,
                Origem = "Adiantamento",
                Valor = Valor,
                Repositorio = repositorio,
            };

            // classificacao and its Itens are dereferenced without a null check here, unlike the
            // "Outros" path.
            foreach (var item in classificacao.Itens)
            {
                if (!item.IdContaContabil.HasValue)
                    throw new Exception("Conta de débito não informada!");

                var debito = new LancamentoContabilBO.Partida();

                debito.IdCentroDeCustos = item.IdCentroDeCustos;
                debito.IdContaContabil = item.IdContaContabil.Value;
                debito.IdUnidadeDeNegocios = item.IdUnidadeDeNegocio;
                debito.IdImovelRural = item.IdImovelRural;
                debito.ValorDebito = item.Valor;

                lancamento.AdicionaPartida(debito);
            }

            var credito = new LancamentoContabilBO.Partida();

            // IdTitular is read with .Value, so an advance account without a holder throws at this
            // point.
            credito.IdClienteFornecedor = ContaDeAdiantamento.IdTitular.Value;
            credito.IdContaContabil = ContaDeAdiantamento.IdContaContabil;
            credito.ValorCredito = Valor;

            lancamento.AdicionaPartida(credito);

            return lancamento;
        }

        /// <summary>
        /// Builds, without saving, the cash movement that pairs with an advance or write-off.
        /// Natureza "CREDITO" becomes an incoming receipt; any other value, null included, becomes
        /// an outgoing payment. Both the date and the due date are Data. The company comes from the
        /// current account, and the payee name from the advance account's supplier.
        /// </summary>
        public MovimentacaoFinanceiraBO CriaMovimentacaoFinanceira()
        {
            if (!IdContaCorrente.HasValue)
                throw new Exception("Conta corrente não informada!");

            var movimentacaoFinanceira = new MovimentacaoFinanceiraBO
            {
                IdEmpresa = ContaCorrente.IdEmpresa,
                IdContaCorrente = IdContaCorrente.Value,
                Data = Data,
                DataVencimento = Data,
                IdAnoAgricola = IdAnoAgricola,
                NomeFavorecido = ContaDeAdiantamento.Fornecedor.Nome,
                IdClienteFornecedor = ContaDeAdiantamento.IdTitular.GetValueOrDefault(),
                Natureza = Natureza == "CREDITO" ? "ENTRADA" : "SAIDA",
                IdOperacao = Natureza == "CREDITO" ? OperacaoFinanceiraVO.Recebimento.Id : OperacaoFinanceiraVO.Pagamento.Id,
                NumeroDoDocumento = NumeroDocumento,
                Valor = Valor,
                Descricao = Historico,
                Situacao = "N",
                Origem = "Adiantamento",
                Repositorio = repositorio,
            };

            return movimentacaoFinanceira;
        }

        /// <summary>
        /// Prepares, without saving, the stock outflow for a fuel advance, priced at the item's
        /// current average cost at the storage location. When no balance exists, a new
        /// SaldoDeEstoqueBO supplies the cost. As a side effect the method stores that cost in
        /// CustoMedio, so the movement value and the later stock credit use the same rounded
        /// Quantidade × cost.
        /// </summary>
        public MovimentoDeEstoqueBO BaixaEstoqueDeCombustivel()
        {
            // Both ids are read with .Value, so a null in either one throws before any query runs.
            var saldoDeEstoque = repositorio.SaldosDeEstoque.ConsultaSaldoAtual(idLocalArmazenagem.Value, idItemDeEstoque.Value);

            if (saldoDeEstoque == null)
                saldoDeEstoque = new SaldoDeEstoqueBO();

            CustoMedio = saldoDeEstoque.CustoMedio;

            var movimento = new MovimentoDeEstoqueBO
            {
                IdItem = idItemDeEstoque.Value,
                IdLocal = idLocalArmazenagem.Value,
                IdUsuario = IdUsuario,
                Natureza = "SAIDA",
                NumeroDocumento = NumeroDocumento,
                DataEHora = DataEHora,
                DataReferencia = Data,
                Quantidade = Quantidade,
                NumeroDeVolumes = Quantidade,
                CustoMedio = saldoDeEstoque.CustoMedio,
                Historico = Historico,
                Valor = Decimal.Round(Quantidade * saldoDeEstoque.CustoMedio, 2),
                Origem = "Adiantamento",
                IdOrigem = Id,
                IdUnidadeDeMedida = ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = ItemDeEstoque.IdUnidade,
                Multiplo = Decimal.One,
            };

            return movimento;
        }

        /// <summary>
        /// Mirrors an accounting entry into an IRPF entry. The header comes from the accounting
        /// entry. Each partida links back to the accounting entry and partida it came from, so
        /// lancamentoContabil is expected to carry its ids already. Returns null when
        /// DataReferencia is missing, and also when anything in the body throws.
        /// </summary>
        public LancamentoIRPFBO ContabilizaIRPF(LancamentoContabilBO lancamentoContabil)
        {
            try
            {
                if (!lancamentoContabil.DataReferencia.HasValue)
                    return null;

                var lancamentoIRPF = new LancamentoIRPFBO(repositorio)
                {
                    DataReferencia = lancamentoContabil.DataReferencia.Value,
                    Historico = lancamentoContabil.Historico,
                    IdEmpresa = lancamentoContabil.IdEmpresa,
                    IdOrigem = lancamentoContabil.Id,
                    NumeroDocumento = lancamentoContabil.NumeroDocumento,
                    Valor = lancamentoContabil.Valor.Value,
                };

                // All three advance functions map the same way: one IRPF partida per accounting
                // partida, copying debit and credit and tagging the advance account's holder. The
                // advance's rural property is kept only when the IRPF account is a result account.
                // conta.Repositorio is replaced only when it is empty.
                void criaPartidasDeAdiantamentoEmDinheiro()
                {
                    foreach (var partida in lancamentoContabil.Partidas)
                    {
                        var conta = repositorio.ContasContabeis.ConsultaConta(partida.IdContaContabil);
                        conta.Repositorio = conta.Repositorio ?? repositorio;

                        var p = new LancamentoIRPFBO.Partida
                        {
                            Historico = partida.Historico,
                            IdClienteFornecedor = ContaDeAdiantamento.IdTitular,
                            IdContaIRPF = conta.IdContaIRPF.Value,
                            IdImovelRural = (conta.ContaIrpf.IsResultado ? IdImovelRural : null),
                            IdLancamentoProvisao = lancamentoContabil.Id,
                            IdPartidaProvisao = partida.Id,
                            ValorDebito = partida.ValorDebito,
                            ValorCredito = partida.ValorCredito,
                        };

                        lancamentoIRPF.AdicionaPartida(p);
                    }
                }

                void criaPartidasDeAdiantamentoEmCombustivel()
                {
                    foreach (var partida in lancamentoContabil.Partidas)
                    {
                        var conta = repositorio.ContasContabeis.ConsultaConta(partida.IdContaContabil);
                        conta.Repositorio = conta.Repositorio ?? repositorio;

                        var p = new LancamentoIRPFBO.Partida
                        {
                            Historico = partida.Historico,
                            IdClienteFornecedor = ContaDeAdiantamento.IdTitular,
                            IdContaIRPF = conta.IdContaIRPF.Value,
                            IdImovelRural = (conta.ContaIrpf.IsResultado ? IdImovelRural : null),
                            IdLancamentoProvisao = lancamentoContabil.Id,
                            IdPartidaProvisao = partida.Id,
                            ValorDebito = partida.ValorDebito,
                            ValorCredito = partida.ValorCredito,
                        };

                        lancamentoIRPF.AdicionaPartida(p);
                    }
                }

                void criaPartidasDeAdiantamentoEmOutrosRecursos()
                {
                    foreach (var partida in lancamentoContabil.Partidas)
                    {
                        var conta = repositorio.ContasContabeis.ConsultaConta(partida.IdContaContabil);
                        conta.Repositorio = conta.Repositorio ?? repositorio;

                        var p = new LancamentoIRPFBO.Partida
                        {
                            Historico = partida.Historico,
                            IdClienteFornecedor = ContaDeAdiantamento.IdTitular,
                            IdContaIRPF = conta.IdContaIRPF.Value,
                            IdImovelRural = (conta.ContaIrpf.IsResultado ? IdImovelRural : null),
                            IdLancamentoProvisao = lancamentoContabil.Id,
                            IdPartidaProvisao = partida.Id,
                            ValorDebito = partida.ValorDebito,
                            ValorCredito = partida.ValorCredito,
                        };

                        lancamentoIRPF.AdicionaPartida(p);
                    }
                }

                // Cash write-off: rebuilds the expense side from the bills this advance settled.
                // Each compensation payment's ValorPrincipal is spread over the debits of the paid
                // bill in proportion to their values. Example: debits of 300 and 700 (total 1000)
                // with a principal of 400 give 120 and 280. Each share is rounded on its own, so
                // the shares can differ from the principal by cents.
                void criaPartidasDeBaixaEmDinheiro()
                {
                    var pagamentos = repositorio.PagamentosDeTitulos.ListaCompensacoesDoAdiantamento(Id);
                    // Distinct ids mean the debits of a bill paid by several compensations are
                    // fetched once; the lookup then serves each payment.
                    var contasAPagar = pagamentos.Select(p => p.IdContaAPagar).Distinct().ToList();

                    var debitos = repositorio.DebitosDeContasAPagar.ListaDebitosDeContasAPagar(contasAPagar).ToList();
                    var lookupPorIdContaAPagar = debitos.ToLookup(p => p.IdContaAPagar);

                    // Takes the rural property of the largest debit that has one. Example: debits
                    // of 500 with no property, 300 with property 7 and 200 with property 9 give 7.
                    // The result is null when no debit has a property.
                    var idImovelRural = debitos.OrderByDescending(d => d.Valor).FirstOrDefault(d => d.IdImovelRural.HasValue)?.IdImovelRural;

                    foreach (var pagamento in pagamentos)
                    {
                        var debitosDaContaAPagar = lookupPorIdContaAPagar[pagamento.IdContaAPagar].ToList();
                        var total = debitosDaContaAPagar.Sum(p => p.Valor);

                        foreach (var debito in debitosDaContaAPagar)
                        {
                            var conta = repositorio.ContasContabeis.ConsultaConta(debito.IdContaContabil);
                            conta.Repositorio = repositorio;

                            var p = new LancamentoIRPFBO.Partida
                            {
                                Historico = debito.Historico,
                                IdClienteFornecedor = ContaDeAdiantamento.IdTitular,
                                IdContaIRPF = conta.IdContaIRPF.Value,
                                IdImovelRural = (conta.ContaIrpf.IsResultado ? debito.IdImovelRural : null),
                                IdLancamentoProvisao = debito.IdLancamento,
                                IdPartidaProvisao = debito.IdPartida,
                                ValorDebito = Decimal.Round(debito.Valor / total * pagamento.ValorPrincipal, 2),
                            };

                            lancamentoIRPF.AdicionaPartida(p);
                        }
                    }

                    // Passes on the accounting partidas that are neither tied to a supplier nor
                    // the credit equal to Valor, tagging them with the property chosen above. A
                    // zero supplier id counts as no supplier.
                    foreach (var partida in lancamentoContabil.Partidas)
                    {
                        if (partida.IdClienteFornecedor.HasValue && partida.IdClienteFornecedor != 0)
                            continue;

                        if (partida.ValorCredito.HasValue && partida.ValorCredito.Value == Valor)
                            continue;

                        var conta = repositorio.ContasContabeis.ConsultaConta(partida.IdContaContabil);

                        var p = new LancamentoIRPFBO.Partida
                        {
                            IdClienteFornecedor = ContaDeAdiantamento.IdTitular,
                            IdContaIRPF = conta.IdContaIRPF.Value,
                            IdImovelRural = idImovelRural,
                            IdLancamentoProvisao = lancamentoContabil.Id,
                            IdPartidaProvisao = partida.Id,
                            ValorDebito = partida.ValorDebito,
                            ValorCredito = partida.ValorCredito,
                        };

                        lancamentoIRPF.AdicionaPartida(p);
                    }

                    // IR do banco, juros, desconto de títulos, etc...

                    var creditos = lancamentoContabil.Creditos.FirstOrDefault(c =>
                   {
                       if (c.ValorCredito.HasValue)
                           return (c.ValorCredito.Value == Valor);

                       return false;
                   });

                    // The first credit equal to Valor becomes a single IRPF credit with its own
                    // supplier and property. If no credit matches, creditos is null, this line
                    // throws and the outer catch returns null for the whole entry.
                    var conta_banco = repositorio.ContasContabeis.ConsultaConta(creditos.IdContaContabil);

                    var p2 = new LancamentoIRPFBO.Partida
                    {
                        IdClienteFornecedor = creditos.IdClienteFornecedor,
                        IdContaIRPF = conta_banco.IdContaIRPF.Value,
                        IdImovelRural = creditos.IdImovelRural,
                        IdLancamentoProvisao = lancamentoContabil.Id,
                        IdPartidaProvisao = creditos.Id,
                        ValorCredito = creditos.ValorCredito,
                    };

                    lancamentoIRPF.AdicionaPartida(p2);



                } /* criaPartidasDeBaixaEmDinheiro() */

                // A "Baixa" with no OrigemDaBaixa reuses the per-partida mapping; with an origin
                // it uses the compensation path. Any other Tipo adds no partidas before the
                // adjustments run.
                switch (Tipo)
                {
                    case "Dinheiro":
                        criaPartidasDeAdiantamentoEmDinheiro();
                        break;

                    case "Combustível":
                        criaPartidasDeAdiantamentoEmCombustivel();
                        break;

                    case "Outros":
                        criaPartidasDeAdiantamentoEmOutrosRecursos();
                        break;

                    case "Baixa":

                        if (OrigemDaBaixa == null)
                            criaPartidasDeAdiantamentoEmCombustivel();
                        else
                            criaPartidasDeBaixaEmDinheiro();

                        break;
                }

                // Both adjustments receive the entry's own Valor and run after all partidas are
                // added, credits first.
                lancamentoIRPF.AjustaCreditos(lancamentoIRPF.Valor);
                lancamentoIRPF.AjustaDebitos(lancamentoIRPF.Valor);

                return lancamentoIRPF;
            }
            catch
            {
                // Every exception ends here as a null result, including those from repository
                // calls. That is the same value returned for a missing DataReferencia, so callers
                // cannot tell the two cases apart.
                return null;
            }
        }
    }
}
