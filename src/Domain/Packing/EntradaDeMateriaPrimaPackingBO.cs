/*
 * Records a raw material intake at a packing house against a production order, then turns it into
 * a stock entry movement and a matching accounting entry. The related objects are loaded lazily
 * from the repositorio field and cached in private fields: the order, stock item, lavoura, packing
 * house, storage location, session user and agricultural year. Changing IdOrdemDeProducao or the
 * launch date clears the caches derived from it. Call Atualiza or the setters first, then
 * GeraMovimentoDeEstoque, then ContabilizaEntradaEmEstoque with the movement it returned, because
 * the accounting entry copies that movement's value, history and document number.
 */
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using System;
using System.Collections.Generic;
using Infra.TypeExtension;
using DataTransfer.DTO;

namespace Domain.Packing
{
    public class EntradaDeMateriaPrimaPackingBO : BasicBO
    {
        /// <summary>
        /// Lazy caches for the getters below. Null means not loaded yet, so the next read queries
        /// the repository again.
        /// </summary>
        OrdemDeProducaoPackingBO ordemDeProducao;
        ItemDeEstoqueBO itemDeEstoque;
        PlanejamentoAgricola.LavouraBO lavoura;
        Administracao.UsuarioBO usuario;
        PackingHouseBO packing;
        LocalDeArmazenagemBO localDeArmazenagem;
        ContabilidadeGerencial.AnoAgricolaBO anoAgricola;

        protected DateTime _dataDeLancamento;
        /// <summary>
        /// Private backing property behind DataDeLancamento. A real change drops the cached
        /// agricultural year, because that year is looked up by this date.
        /// </summary>
        private DateTime dataDeLancamento
        {
            get { return _dataDeLancamento; }
            set 
            {
                if (!DateTime.Equals(_dataDeLancamento, value))
                {
                    _dataDeLancamento = value;
                    anoAgricola = null;
                    NotifyPropertyChange(nameof(DataDeLancamento));
                    NotifyPropertyChange(nameof(AnoAgricola));
                    NotifyPropertyChange(nameof(dataDeLancamento));
                }
            }
        }

        protected int _idOrdemDeProducao;
        public int IdOrdemDeProducao
        {
            get { return _idOrdemDeProducao; }
            set 
            {
                if (_idOrdemDeProducao != value)
                {
                    _idOrdemDeProducao = value;
                    // The order drives the product, source lavoura and packing house, and the
                    // packing house drives the storage location, so every cache derived from the
                    // order is dropped. The session user and agricultural year do not depend on
                    // the order and stay cached.
                    ordemDeProducao = null;
                    itemDeEstoque = null;
                    lavoura = null;
                    packing = null;
                    localDeArmazenagem = null;
                    NotifyPropertyChange(nameof(OrdemDeProducao));
                    NotifyPropertyChange(nameof(ItemDeEstoque));
                    NotifyPropertyChange(nameof(Lavoura));
                    NotifyPropertyChange(nameof(Packing));
                    NotifyPropertyChange(nameof(LocalDeArmazenagem));
                    NotifyPropertyChange(nameof(IdOrdemDeProducao));
                }
            }
        }

        protected int? _numeroDeContentores;
        public int? NumeroDeContentores
        {
            get { return _numeroDeContentores; }
            set 
            {
                // Binds to object.Equals here: two nulls are equal, and null against 0 is a
                // change.
                if (!Nullable<int>.Equals(_numeroDeContentores, value))
                {
                    _numeroDeContentores = value;
                    NotifyPropertyChange(nameof(NumeroDeContentores));
                }
            }
        }

        protected decimal? _pesoMedioPorContentor;
        public decimal? PesoMedioPorContentor
        {
            get { return _pesoMedioPorContentor; }
            set 
            {
                if (!Decimal.Equals(_pesoMedioPorContentor, value))
                {
                    _pesoMedioPorContentor = value;
                    NotifyPropertyChange(nameof(PesoMedioPorContentor));
                }
            }
        }

        protected int? _pesoLiquidoTotal;
        public int? PesoLiquidoTotal
        {
            get { return _pesoLiquidoTotal; }
            set 
            {
                if (!Nullable<int>.Equals(_pesoLiquidoTotal, value))
                {
                    _pesoLiquidoTotal = value;
                    NotifyPropertyChange(nameof(PesoLiquidoTotal));
                }
            }
        }

        /// <summary>
        /// Data que define o ano agrícola
        /// </summary>
        public DateTime DataDeLancamento
        {
            get { return dataDeLancamento; }
            set 
            {
                // Compares through the getter, then assigns through the private setter, which
                // clears the cached agricultural year. DateTime equality ignores Kind, so the same
                // ticks with a different Kind is not treated as a change.
                if (!DateTime.Equals(DataDeLancamento, value))
                {
                    dataDeLancamento = value;
                    NotifyPropertyChange(nameof(AnoAgricola));
                    NotifyPropertyChange(nameof(DataDeLancamento));
                }
            }
        }

        

        public OrdemDeProducaoPackingBO OrdemDeProducao
        {
            get
            {
                if (ordemDeProducao != null)
                {
                    return ordemDeProducao;
                }

                // Any failure inside the try is replaced by a plain Exception with a fixed
                // message, and the original exception is not kept. This covers the repository
                // throwing and a null result, where the Repositorio assignment then throws. The
                // loaded object keeps its own Repositorio when it already has one.
                try
                {
                    ordemDeProducao = repositorio.OrdemDeProducaoPacking.ConsultaOrdem(IdOrdemDeProducao);
                    ordemDeProducao.Repositorio = ordemDeProducao.Repositorio ?? repositorio;
                    return ordemDeProducao;
                }
                catch (Exception)
                {
                    throw new Exception("Ordem de produção não encontrada!");
                }
            }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (itemDeEstoque != null)
                {
                    return itemDeEstoque;
                }

                try
                {
                    // Reads OrdemDeProducao first, so a missing order surfaces here as "Item de
                    // estoque não encontrado!". A null IdProduto makes .Value throw and gives the
                    // same message.
                    itemDeEstoque = repositorio.ItensDeEstoque.Consulta(OrdemDeProducao.IdProduto.Value);
                    itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;
                    return itemDeEstoque;
                }
                catch (Exception)
                {
                    throw new Exception("Item de estoque não encontrado!");
                }
            }
        }

        public PlanejamentoAgricola.LavouraBO Lavoura
        {
            get
            {
                if (lavoura != null)
                {
                    return lavoura;
                }

                try
                {
                    // A null IdLavouraDeOrigem yields null without a query. A null result is not
                    // cached, so each read of Lavoura evaluates this line again.
                    lavoura = OrdemDeProducao.IdLavouraDeOrigem == null ? null : repositorio.Lavouras.Consulta(OrdemDeProducao.IdLavouraDeOrigem.Value);
                    if (lavoura != null)
                        lavoura.Repositorio = repositorio;
                    return lavoura;
                }
                catch (Exception)
                {
                    throw new Exception("Lavoura não encontrada!");
                }
            }
        }

        public Administracao.UsuarioBO Usuario
        {
            get
            {
                if (usuario != null)
                {
                    return usuario;
                }

                try
                {
                    // Loaded through ConsultaUsuarioDaSessao with no argument taken from this
                    // object, which is why changing the order does not clear this cache.
                    usuario = repositorio.Usuarios.ConsultaUsuarioDaSessao();
                    usuario.Repositorio = repositorio;
                    return usuario;
                }
                catch (Exception)
                {
                    throw new Exception("Usuário não encontrado!");
                }
            }
        }

        public PackingHouseBO Packing
        {
            get
            {
                if (packing != null)
                {
                    return packing;
                }

                try
                {
                    // The packing house comes from the order's IdPackingHouse. A null id fails at
                    // .Value and is reported as not found.
                    packing = repositorio.PackingHouse.ConsultaPackingHouse(OrdemDeProducao.IdPackingHouse.Value);
                    packing.Repositorio = repositorio;
                    return packing;
                }
                catch (Exception)
                {
                    throw new Exception("Packing House não encontrada!");
                }
            }
        }

        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                if (localDeArmazenagem != null)
                {
                    return localDeArmazenagem;
                }

                try
                {
                    // Chained through Packing, so reading this can trigger the order and packing
                    // house lookups first.
                    localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(Packing.IdLocalDeArmazenagem.Value);
                    localDeArmazenagem.Repositorio = repositorio;
                    return localDeArmazenagem;
                }
                catch (Exception)
                {
                    throw new Exception("Local de armazenagem não encontrado!");
                }
            }
        }
        
        public ContabilidadeGerencial.AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null)
                {
                    return anoAgricola;
                }

                try
                {
                    // Looked up by DataDeLancamento; a date change clears this cache through the
                    // private setter.
                    anoAgricola = repositorio.AnosAgricolas.ConsultaAno(DataDeLancamento);
                    anoAgricola.Repositorio = repositorio;
                    return anoAgricola;
                }
                catch (Exception)
                {
                    throw new Exception("Ano agrícola não encontrado!");
                }
            }
        }

        /// <summary>
        /// Copies the intake values, date and TimeStamp through the setters. Id is not copied, so
        /// IdOrigem in the generated entries keeps this object's existing Id.
        /// </summary>
        public void Atualiza(EntradaDeMateriaPrimaPackingDTO entradaDTO)
        {
            this.IdOrdemDeProducao = entradaDTO.IdOrdemDeProducao;
            this.NumeroDeContentores = entradaDTO.NumeroDeContentores;
            this.PesoMedioPorContentor = entradaDTO.PesoMedioPorContentor;
            this.PesoLiquidoTotal = entradaDTO.PesoLiquidoTotal;
            this.DataDeLancamento = entradaDTO.DataDeLancamento;
            this.TimeStamp = entradaDTO.TimeStamp;
        }

        public MovimentoDeEstoqueBO GeraMovimentoDeEstoque()
        {
            // A cost of exactly 0 is rejected before any value is computed, since the movement
            // would otherwise carry no value.
            if (ItemDeEstoque.CustoUnitarioEstimado == 0)
            {
                throw new Exception("Valor unitário para o item de estoque não pode ser 0!");
            }

            var pesoLiquidoTotal = PesoLiquidoTotal;
            var valorUnitarioEstimado = ItemDeEstoque.CustoUnitarioEstimado;

            // PesoLiquidoTotal must be set: when it is null the product is null and .Value throws.
            // Example: 1000 kg at 0.12345 gives 123.45 after rounding to 2 places.
            var valorDoMovimento = decimal.Round((pesoLiquidoTotal * valorUnitarioEstimado.GetValueOrDefault()).Value, 2);
            // Average cost is the rounded value divided by the weight, rounded to 4 places using
            // decimal.Round's default to-even midpoint rule. Example: 123.45 / 1000 = 0.12345,
            // which becomes 0.1234. A zero or negative weight gives 0 instead of dividing.
            var custoMedio = pesoLiquidoTotal > 0 
                           ? decimal.Round(valorDoMovimento / (int) PesoLiquidoTotal, 4) 
                           : decimal.Zero;


            // Building this object reads OrdemDeProducao, Packing, Usuario, ItemDeEstoque, Lavoura
            // and LocalDeArmazenagem, so any failed lookup aborts with that getter's message. The
            // same unit id fills both the volume and measure units, and one volume holds the whole
            // weight as Quantidade. Historico names the lavoura only when the order has one. It
            // formats the weight with the current culture's group separator and is passed to
            // Truncate(150).
            MovimentoDeEstoqueBO movimentoDeEstoque = new MovimentoDeEstoqueBO {
                IdItem = OrdemDeProducao.IdProduto.GetValueOrDefault(),
                IdLocal = Packing.IdLocalDeArmazenagem.GetValueOrDefault(),
                IdUsuario = Usuario.Id,        
                DataEHora = DateTime.Now,
                Natureza = "ENTRADA",
                NumeroDocumento = string.Format("Ordem de Produção {0}", OrdemDeProducao.Id),
                IdLote = null,
                DataReferencia = DataDeLancamento.Date,
                Quantidade = (int)PesoLiquidoTotal,
                NumeroDeVolumes = 1,
                Origem = "Matéria prima packing",
                IdOrigem = Id,
                IdUnidadeDeVolume = ItemDeEstoque.IdUnidade,
                IdUnidadeDeMedida = ItemDeEstoque.IdUnidade,
                Valor = valorDoMovimento,
                CustoMedio = custoMedio,
                Historico = Lavoura == null
                          ? (string.Format(
                                  "RECEPÇÃO DE {0:#,##0} Kg DE {1} EM {2}"
                                , PesoLiquidoTotal
                                , ItemDeEstoque.Nome
                                , LocalDeArmazenagem.Nome
                             )).Truncate(150)
                          : (string.Format(
                                 "RECEPÇÃO DE {0:#,##0} Kg DE {1} DE {2} EM {3}"
                                , PesoLiquidoTotal
                                , ItemDeEstoque.Nome
                                , Lavoura.Descricao
                                , LocalDeArmazenagem.Nome
                             )).Truncate(150)
            };

            return movimentoDeEstoque;
        }

        /// <summary>
        /// Expects the movement that GeraMovimentoDeEstoque returned for this same intake, and
        /// reuses its value, history and document number. The order must have a source lavoura,
        /// because Lavoura.Cultura is read directly and a null Lavoura throws.
        /// </summary>
        public LancamentoContabilBO ContabilizaEntradaEmEstoque(MovimentoDeEstoqueBO movimentoDeEstoque)
        {
            // Checked before the entry is built, so a missing account fails with its own message.
            if (!Lavoura.Cultura.IdContaCulturasEmFormacao.HasValue)
            {
                throw new Exception("Conta contábil de culturas em formação não parametrizada!");
            }

            // Reading AnoAgricola here can trigger the agricultural year query for
            // DataDeLancamento. The company comes from the lavoura, not from the packing house.
            LancamentoContabilBO lancamentoContabil = new LancamentoContabilBO() {
                DataReferencia = DataDeLancamento.Date,
                Historico   = movimentoDeEstoque.Historico,
                NumeroDocumento = movimentoDeEstoque.NumeroDocumento,
                IdAnoAgricola = AnoAgricola.Id,
                IdEmpresa = Lavoura.IdEmpresa,
                IdOrigem = Id,
                Origem = "Entrada de matéria prima packing",
                Valor = movimentoDeEstoque.Valor,
                Repositorio = repositorio
            };

            // Credits the full movement value to the crops-in-formation account of the lavoura's
            // culture.
            LancamentoContabilBO.Partida juncao1 = new LancamentoContabilBO.Partida
                {
                    IdContaContabil = Lavoura.Cultura.IdContaCulturasEmFormacao.Value,
                    ValorCredito = movimentoDeEstoque.Valor
                };

            lancamentoContabil.AdicionaPartida(juncao1);

            // Debits the stock group's account with the same value, so the two partidas balance at
            // movimentoDeEstoque.Valor.
            LancamentoContabilBO.Partida juncao2 = new LancamentoContabilBO.Partida
            {
                IdContaContabil = ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorDebito = movimentoDeEstoque.Valor
            };

            lancamentoContabil.AdicionaPartida(juncao2);
            // Valida is called after both partidas are added and before the entry is returned.
            lancamentoContabil.Valida();
            return lancamentoContabil;
        }
    }
}
