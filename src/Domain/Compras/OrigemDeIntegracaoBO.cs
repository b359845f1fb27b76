/*
 * A business object holds integration settings: server connection details, document counts,
 * invoice due-date rules, account and cost-centre ids, an entry type, contractual discounts and
 * two flags. Each property setter first compares the new value with the stored one and returns
 * early when they are equal. Otherwise it stores the value and calls RegistrarMudanca with the
 * property's name, so only real changes are recorded. Cliente is the one lazily loaded member: it
 * is fetched by idCliente through the inherited repositorio, cached, and dropped whenever
 * IdCliente changes. That means a repository must be attached before Cliente is first read.
 * TipoDeEntrada is computed on each read from IdTipoDeEntrada and falls back to a default type.
 */
using System;


using Constants.VO;

using Domain.Financeiro;


namespace Domain.Compras {
    public class OrigemDeIntegracaoBO : BasicBO {
        
        /// <summary>
        /// Defaults to 0 until assigned, so reading Cliente before setting an id queries the
        /// repository for id 0.
        /// </summary>
        int idCliente;

        [DescricaoAmigavel("Cliente")]
        public int IdCliente {
            get => this.idCliente;
            set {
                // Assigning the current id is a no-op: no change is registered and the cached
                // client is kept.
                if (this.idCliente == value)
                    return;

                this.idCliente = value;

                // Cliente is registered as changed along with IdCliente because it is derived from
                // the id, so anything tracking either name sees the update.
                this.RegistrarMudanca(nameof(Cliente));
                this.RegistrarMudanca(nameof(IdCliente));

                // Clearing the cache makes the next Cliente read query the new id; for example,
                // changing the id from 5 to 7 discards client 5 and loads client 7 on next access.
                this.cliente = null;
            }
        }

        /// <summary>
        /// Null means either not yet loaded or invalidated by a change to IdCliente; the getter
        /// treats both the same way.
        /// </summary>
        ClienteFornecedorBO cliente;
        public ClienteFornecedorBO Cliente {
            get {
                // Once loaded, the cached client is returned without touching the repository, so
                // later reads work even if repositorio is unset.
                if (this.cliente != null)
                    return this.cliente;

                // A repository is required only for the first load after construction or
                // invalidation.
                if (this.repositorio == null)
                    throw new Exception("Repositório não encontrado!");

                this.cliente = this.repositorio.ClientesFornecedores.Consulta(this.idCliente);

                // A missing record throws instead of caching null, so a successful read never
                // yields null and a failed one is retried on the next access.
                if (this.cliente == null)
                    throw new Exception($"Cliente {this.idCliente} não encontrado!");

                // The loaded client is given this object's repository only when it has none of its
                // own, so one already set on it is kept.
                this.cliente.Repositorio = this.cliente.Repositorio ?? this.repositorio;
                return this.cliente;
            }
        }

        string nomeDoServidor;

        [DescricaoAmigavel("Nome ou IP do servidor")]
        public string NomeDoServidor {
            get => this.nomeDoServidor;
            set {
                // Ordinal comparison makes a case-only difference, such as "Srv" versus "srv",
                // count as a change; null compared with null counts as equal and records nothing.
                if (string.Equals(this.nomeDoServidor, value, StringComparison.Ordinal))
                    return;

                this.nomeDoServidor = value;

                this.RegistrarMudanca(nameof(NomeDoServidor));
            }
        }

        /// <summary>
        /// No range check is applied, so any int, including 0 or negative values, is stored and
        /// registered.
        /// </summary>
        int porta;

        [DescricaoAmigavel("Porta")]
        public int Porta {
            get => this.porta;
            set {
                if (this.porta == value)
                    return;

                this.porta = value;

                this.RegistrarMudanca(nameof(Porta));
            }
        }

        string nomeDoBancoDeDados;

        [DescricaoAmigavel("Nome do banco de dados")]
        public string NomeDoBancoDeDados {
            get => this.nomeDoBancoDeDados;
            set {
                if (string.Equals(this.nomeDoBancoDeDados, value, StringComparison.Ordinal))
                    return;

                this.nomeDoBancoDeDados = value;

                this.RegistrarMudanca(nameof(NomeDoBancoDeDados));
            }
        }

        string nomeDoUsuario;

        [DescricaoAmigavel("Nome do Usuário")]
        public string NomeDoUsuario {
            get => this.nomeDoUsuario;
            set {
                if (string.Equals(this.nomeDoUsuario, value, StringComparison.Ordinal))
                    return;

                this.nomeDoUsuario = value;

                this.RegistrarMudanca(nameof(NomeDoUsuario));
            }
        }

        string senha;

        [DescricaoAmigavel("Senha do Usuário")]
        public string Senha {
            get => this.senha;
            set {
                // Compared ordinally like the other strings; the value is stored exactly as given.
                if (string.Equals(this.senha, value, StringComparison.Ordinal))
                    return;

                this.senha = value;

                this.RegistrarMudanca(nameof(Senha));
            }
        }

        string nomeDoLinkedServer;

        [DescricaoAmigavel("Nome do Linked Server para o ARR")]
        public string NomeDoLinkedServer {
            get => this.nomeDoLinkedServer;
            set {
                if (string.Equals(this.nomeDoLinkedServer, value, StringComparison.Ordinal))
                    return;

                this.nomeDoLinkedServer = value;

                this.RegistrarMudanca(nameof(NomeDoLinkedServer));
            }
        }

        /// <summary>
        /// This count and the two below take any int without validation; only an unchanged value is
        /// skipped.
        /// </summary>
        int numeroDeOrdensDeServico;

        [DescricaoAmigavel("Número de Ordens de Serviço")]
        public int NumeroDeOrdensDeServico {
            get => this.numeroDeOrdensDeServico;
            set {
                if (this.numeroDeOrdensDeServico == value)
                    return;

                this.numeroDeOrdensDeServico = value;

                this.RegistrarMudanca(nameof(NumeroDeOrdensDeServico));
            }
        }

        int numeroDeOrcamentos;

        [DescricaoAmigavel("Número de Orçamentos")]
        public int NumeroDeOrcamentos {
            get => this.numeroDeOrcamentos;
            set {
                if (this.numeroDeOrcamentos == value)
                    return;

                this.numeroDeOrcamentos = value;

                this.RegistrarMudanca(nameof(NumeroDeOrcamentos));
            }
        }

        int numeroDeTaxasAdm;

        [DescricaoAmigavel("Número de Taxas Administrativas")]
        public int NumeroDeTaxasAdm {
            get => this.numeroDeTaxasAdm;
            set {
                if (this.numeroDeTaxasAdm == value)
                    return;

                this.numeroDeTaxasAdm = value;

                this.RegistrarMudanca(nameof(NumeroDeTaxasAdm));
            }
        }

        /// <summary>
        /// Stored as a plain int with no lower or upper bound enforced here.
        /// </summary>
        int diasVencimentoFaturas;

        [DescricaoAmigavel("Dias para Vencimento de Faturas")]
        public int DiasVencimentoFaturas {
            get => this.diasVencimentoFaturas;
            set {
                if (this.diasVencimentoFaturas == value)
                    return;

                this.diasVencimentoFaturas = value;

                this.RegistrarMudanca(nameof(DiasVencimentoFaturas));
            }
        }

        /// <summary>
        /// Any string is accepted; nothing in this class checks it against a set of allowed
        /// methods.
        /// </summary>
        string metodoDeCalculoVencimentoFaturas;

        [DescricaoAmigavel("Método de Cálculo do Vencimento de Faturas")]
        public string MetodoDeCalculoVencimentoFaturas {
            get => this.metodoDeCalculoVencimentoFaturas;
            set {
                if (string.Equals(this.metodoDeCalculoVencimentoFaturas, value, StringComparison.Ordinal))
                    return;

                this.metodoDeCalculoVencimentoFaturas = value;

                this.RegistrarMudanca(nameof(MetodoDeCalculoVencimentoFaturas));
            }
        }

        int? idContaDebito;

        [DescricaoAmigavel("Conta para Débito de Fatura")]
        public int? IdContaDebito {
            get => this.idContaDebito;
            set {
                // Nullable.Equals treats two nulls as equal and null as different from 0, so
                // clearing a set id (for example 12 to null) registers a change.
                if (Nullable.Equals(this.idContaDebito, value))
                    return;

                this.idContaDebito = value;

                this.RegistrarMudanca(nameof(IdContaDebito));
            }
        }

        int? idContaCreditoFornecedores;

        [DescricaoAmigavel("Conta para Crédito de Fornecedores")]
        public int? IdContaCreditoFornecedores {
            get => this.idContaCreditoFornecedores;
            set {
                if (Nullable.Equals(this.idContaCreditoFornecedores, value))
                    return;

                this.idContaCreditoFornecedores = value;

                this.RegistrarMudanca(nameof(IdContaCreditoFornecedores));
            }
        }

        int? idContaCreditoRebates;

        [DescricaoAmigavel("Conta para Crédito de Rebate")]
        public int? IdContaCreditoRebates {
            get => this.idContaCreditoRebates;
            set {
                if (Nullable.Equals(this.idContaCreditoRebates, value))
                    return;

                this.idContaCreditoRebates = value;

                this.RegistrarMudanca(nameof(IdContaCreditoRebates));
            }
        }

        /// <summary>
        /// This and the other nullable ids below follow the same pattern: null means unset, and
        /// moving between null and a value counts as a change.
        /// </summary>
        int? idCentroDeCustos;
        [DescricaoAmigavel("Centro de Custos Geral")]
        public int? IdCentroDeCustos {
            get => this.idCentroDeCustos;
            set {
                if (Nullable.Equals(this.idCentroDeCustos, value))
                    return;

                this.idCentroDeCustos = value;

                this.RegistrarMudanca(nameof(IdCentroDeCustos));
            }
        }

        int? idUnidadeDeNegocio;

        [DescricaoAmigavel("Centro de Custos Geral")]
        public int? IdUnidadeDeNegocio {
            get => this.idUnidadeDeNegocio;
            set {
                if (Nullable.Equals(this.idUnidadeDeNegocio, value))
                    return;

                this.idUnidadeDeNegocio = value;

                this.RegistrarMudanca(nameof(IdUnidadeDeNegocio));
            }
        }

        int? idContaDebitoValorNaoReembolsavel;

        [DescricaoAmigavel("Conta para Débito para Valor Não Reembolsável")]
        public int? IdContaDebitoValorNaoReembolsavel {
            get => this.idContaDebitoValorNaoReembolsavel;
            set {
                if (Nullable.Equals(this.idContaDebitoValorNaoReembolsavel, value))
                    return;

                this.idContaDebitoValorNaoReembolsavel = value;

                this.RegistrarMudanca(nameof(IdContaDebitoValorNaoReembolsavel));
            }
        }

        int? idCentroDeCustoValorNaoReembolsavel;

        [DescricaoAmigavel("Centro de Custo para Crédito para Valor Não Reembolsável")]
        public int? IdCentroDeCustoValorNaoReembolsavel {
            get => this.idCentroDeCustoValorNaoReembolsavel;
            set {
                if (Nullable.Equals(this.idCentroDeCustoValorNaoReembolsavel, value))
                    return;

                this.idCentroDeCustoValorNaoReembolsavel = value;

                this.RegistrarMudanca(nameof(IdCentroDeCustoValorNaoReembolsavel));
            }
        }

        int? idTipoDeEntrada;

        [DescricaoAmigavel("Tipo de Entrada")]
        [DependenciaNoCallback(nameof(IdTipoDeEntrada))]
        public int? IdTipoDeEntrada {
            get => this.idTipoDeEntrada;
            set {
                if (Nullable.Equals(this.idTipoDeEntrada, value))
                    return;

                // TipoDeEntrada is registered along with the id because its value is computed from
                // it.
                this.idTipoDeEntrada = value;

                this.RegistrarMudanca(nameof(TipoDeEntrada));
                this.RegistrarMudanca(nameof(IdTipoDeEntrada));
            }
        }

        /// <summary>
        /// Resolves in three cases. A null id gives CompraGestaoDeFrotas. An id for which
        /// TipoDeEntradaVO.Tipo returns null also gives CompraGestaoDeFrotas. Any other id gives
        /// the matched type. The property therefore never returns null.
        /// </summary>
        public TipoDeEntradaVO TipoDeEntrada => this.IdTipoDeEntrada == null ? TipoDeEntradaVO.CompraGestaoDeFrotas : TipoDeEntradaVO.Tipo(this.IdTipoDeEntrada.Value) ?? TipoDeEntradaVO.CompraGestaoDeFrotas;

        decimal descontoContratualPecas;

        [DescricaoAmigavel("Desconto Contratual para Peças")]
        public decimal DescontoContratualPecas {
            get => this.descontoContratualPecas;
            set {
                // Decimal.Equals compares numeric value and ignores scale, so replacing 1.0m with
                // 1.00m records no change and keeps the old representation.
                if (Decimal.Equals(this.descontoContratualPecas, value))
                    return;

                this.descontoContratualPecas = value;

                this.RegistrarMudanca(nameof(DescontoContratualPecas));
            }
        }

        decimal descontoContratualServicos;

        [DescricaoAmigavel("Desconto Contratual para Serviços")]
        public decimal DescontoContratualServicos {
            get => this.descontoContratualServicos;
            set {
                if (Decimal.Equals(this.descontoContratualServicos, value))
                    return;

                this.descontoContratualServicos = value;

                this.RegistrarMudanca(nameof(DescontoContratualServicos));
            }
        }

        bool isNotificarFornecedores;

        [DescricaoAmigavel("Notificar Fornecedores em caso de Erro de Integração")]
        public bool IsNotificarFornecedores {
            get => this.isNotificarFornecedores;
            set {
                // Boolean flags register a change only on an actual toggle; repeated assignments
                // of the same value are ignored.
                if (this.isNotificarFornecedores == value)
                    return;

                this.isNotificarFornecedores = value;

                this.RegistrarMudanca(nameof(IsNotificarFornecedores));
            }
        }

        bool isNomearXmlComChaveDeAcesso;

        [DescricaoAmigavel("Nomear XMLs com Chave de Acesso")]
        public bool IsNomearXmlComChaveDeAcesso {
            get => this.isNomearXmlComChaveDeAcesso;
            set {
                // Same toggle-only rule as the flag above: only a switch between true and false is
                // registered.
                if (this.isNomearXmlComChaveDeAcesso == value)
                    return;

                this.isNomearXmlComChaveDeAcesso = value;

                this.RegistrarMudanca(nameof(IsNomearXmlComChaveDeAcesso));
            }
        }
    }
}
