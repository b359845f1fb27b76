/*
 * Models a packing production order and builds the stock movements for packing one pallet:
 * outgoing movements for packaging materials and for the raw product, and an incoming movement for
 * the finished product. Each movement is dated at DataDeLancamento and placed at the packing
 * house's storage location. Packing and MateriaPrima lazily load and cache related objects through
 * the shared repositorio, and the IdPackingHouse and IdProduto setters drop those caches so the
 * next read reloads them. Atualiza fills the order from a DTO; the stock methods only create and
 * return movement objects.
 */
using DataTransfer.DTO;
using Domain.Estoques;
using Domain.interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Packing
{
    public class OrdemDeProducaoPackingBO : BasicBO
    {
        private DateTime dataDeLancamento;
        private int? idPackingHouse;
        /// <summary>
        /// Cache behind Packing; null means not loaded yet. IdPackingHouse clears it.
        /// </summary>
        private PackingHouseBO packing;
        /// <summary>
        /// Cache behind MateriaPrima; IdProduto clears it.
        /// </summary>
        private ItemDeEstoqueBO itemDeEstoque;
        private int? idLavouraDeOrigem;
        private int? idCliente;
        private int? idProduto;
        private int? idFichaTecnica1;
        private int? idFichaTecnica2;
        private int? idFichaTecnica3;
        private int? idImportador;
        private string nomeImportador;
        private List<int> idsNotasFiscaisDeSaida;

        /// <summary>
        /// A new id invalidates the cached packing house and also raises Packing, so listeners of
        /// Packing know to re-read it, which loads it from the new id.
        /// </summary>
        public int? IdPackingHouse
        {
            get => idPackingHouse;
            set
            {
                if (idPackingHouse == value)
                    return;
                idPackingHouse = value;
                packing = null;
                OnPropertyChanged(nameof(Packing));
                OnPropertyChanged(nameof(IdPackingHouse));
            }
        }

        public int? IdLavouraDeOrigem
        {
            get => idLavouraDeOrigem;
            set
            {
                if (idLavouraDeOrigem == value)
                    return;
                idLavouraDeOrigem = value;
                OnPropertyChanged(nameof(IdLavouraDeOrigem));
            }
        }

        /// <summary>
        /// EmbalamentoProprio is derived from IdCliente, so its notification is raised here too.
        /// </summary>
        public int? IdCliente
        {
            get => idCliente;
            set
            {
                if (idCliente == value)
                    return;
                idCliente = value;
                OnPropertyChanged(nameof(EmbalamentoProprio));
                OnPropertyChanged(nameof(IdCliente));
            }
        }

        /// <summary>
        /// A new product id invalidates the cached raw material and raises MateriaPrima, in the
        /// same way as IdPackingHouse does for Packing.
        /// </summary>
        public int? IdProduto
        {
            get => idProduto;
            set
            {
                if (idProduto == value)
                    return;
                idProduto = value;
                itemDeEstoque = null;
                OnPropertyChanged(nameof(MateriaPrima));
                OnPropertyChanged(nameof(IdProduto));
            }
        }

        public int? IdFichaTecnica1
        {
            get => idFichaTecnica1;
            set
            {
                if (idFichaTecnica1 == value)
                    return;
                idFichaTecnica1 = value;
                OnPropertyChanged(nameof(IdFichaTecnica1));
            }
        }

        public int? IdFichaTecnica2
        {
            get => idFichaTecnica2;
            set
            {
                if (idFichaTecnica2 == value)
                    return;
                idFichaTecnica2 = value;
                OnPropertyChanged(nameof(IdFichaTecnica2));
            }
        }

        public int? IdFichaTecnica3
        {
            get => idFichaTecnica3;
            set
            {
                if (idFichaTecnica3 == value)
                    return;
                idFichaTecnica3 = value;
                OnPropertyChanged(nameof(IdFichaTecnica3));
            }
        }

        public int? IdImportador
        {
            get => idImportador;
            set
            {
                if (idImportador == value)
                    return;
                idImportador = value;
                OnPropertyChanged(nameof(IdImportador));
            }
        }

        public string NomeImportador
        {
            get => nomeImportador;
            set
            {
                if (nomeImportador == value)
                    return;
                nomeImportador = value;
                OnPropertyChanged(nameof(NomeImportador));
            }
        }

        public DateTime DataDeLancamento
        {
            get => dataDeLancamento;
            set
            {
                if (dataDeLancamento == value)
                    return;
                dataDeLancamento = value;
                OnPropertyChanged(nameof(DataDeLancamento));
            }
        }

        /// <summary>
        /// Compares by reference: assigning another list with the same ids still raises a change,
        /// while editing the current list in place raises none.
        /// </summary>
        public List<int> IdsNotasFiscaisDeSaida
        {
            get => idsNotasFiscaisDeSaida;
            set
            {
                if (idsNotasFiscaisDeSaida == value)
                    return;
                idsNotasFiscaisDeSaida = value;
                OnPropertyChanged(nameof(IdsNotasFiscaisDeSaida));
            }
        }

        /// <summary>
        /// True exactly when no client is set.
        /// </summary>
        public bool EmbalamentoProprio => IdCliente == null;

        /// <summary>
        /// Loaded once from the repository and then cached. With IdPackingHouse null, .Value throws
        /// InvalidOperationException; an id with no record throws with the id in the message. A
        /// loaded packing house that has no repository of its own receives this order's.
        /// </summary>
        public PackingHouseBO Packing
        {
            get
            {
                if (packing != null)
                    return packing;
                packing = repositorio.PackingHouse.ConsultaPackingHouse(IdPackingHouse.Value);
                if (packing == null)
                    throw new Exception($"Packing {IdPackingHouse.Value} não encontrado");
                packing.Repositorio = packing.Repositorio ?? repositorio;
                return packing;
            }
        }

        /// <summary>
        /// Same lazy-load, cache and repository hand-off as Packing, keyed by IdProduto against
        /// stock items.
        /// </summary>
        public ItemDeEstoqueBO MateriaPrima
        {
            get
            {
                if (itemDeEstoque != null)
                    return itemDeEstoque;
                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(IdProduto.Value);
                if (itemDeEstoque == null)
                    throw new Exception($"Item de estoque {IdProduto.Value} não encontrado");
                itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;
                return itemDeEstoque;
            }
        }

        /// <summary>
        /// Id is copied first, then each scalar, and setters raise only for changed values.
        /// IdPackingHouse and IdProduto clear their caches when they change, so loading a different
        /// order leaves no packing house or raw material from the previous one cached.
        /// </summary>
        public void Atualiza(OrdemDeProducaoPackingDTO ordemDTO)
        {
            Id = ordemDTO.Id;
            IdPackingHouse = ordemDTO.IdPackingHouse;
            IdLavouraDeOrigem = ordemDTO.IdLavouraDeOrigem;
            IdCliente = ordemDTO.IdCliente;
            IdProduto = ordemDTO.IdProduto;
            IdFichaTecnica1 = ordemDTO.IdFichaTecnica1;
            IdFichaTecnica2 = ordemDTO.IdFichaTecnica2;
            IdFichaTecnica3 = ordemDTO.IdFichaTecnica3;
            IdImportador = ordemDTO.IdImportador;
            NomeImportador = ordemDTO.NomeImportador;
            DataDeLancamento = ordemDTO.DataDeLancamento;
            TimeStamp = ordemDTO.TimeStamp;
            // A new list is assigned before it is filled, so the setter sees a new reference and
            // always raises IdsNotasFiscaisDeSaida, and the Adds that follow raise nothing.
            IdsNotasFiscaisDeSaida = new List<int>();
            foreach (var notaDTO in ordemDTO.NotasFiscaisDeSaida)
            {
                IdsNotasFiscaisDeSaida.Add(notaDTO.IdNotaFiscalDeSaida);
            }
        }

        /// <summary>
        /// Builds one outgoing movement per line of the pallet's technical sheet, drawing on
        /// balances at the packing house's storage location. Lines are not merged: an item listed
        /// twice yields two movements, each costed against the same balance.
        /// </summary>
        public List<MovimentoDeEstoqueBO> BaixaEstoqueDeEmbalagens(PalletDaProducaoPackingBO pallet)
        {
            var movimentos = new List<MovimentoDeEstoqueBO>();
            // Distinct ids let a single balance query cover the whole sheet. Keying by IdItem
            // requires at most one balance per item in the result, because ToDictionary throws on
            // duplicate keys.
            var listaDeItens = pallet.FichaTecnica.Itens.Select(i => i.IdItemDeEstoque).Distinct().ToList();
            var dictSaldos = repositorio.SaldosDeEstoque.ListaSaldosAtuaisDoLocal(Packing.IdLocalDeArmazenagem.Value,
                listaDeItens).ToDictionary(s => s.IdItem);
            foreach (var item in pallet.FichaTecnica.Itens)
            {
                // An item with no balance row aborts the whole call, so no movements are returned
                // for any line.
                if (!dictSaldos.ContainsKey(item.IdItemDeEstoque))
                    throw new Exception($"Não há estoque suficiente de {item.ItemDeEstoque.Nome} {item.IdItemDeEstoque}!");
                var saldo = dictSaldos[item.IdItemDeEstoque];
                // Total consumption is boxes times the per-box quantity from the sheet, rounded to
                // cents: 40 boxes × 0.125 gives 5.00, and 33 × 0.0333 = 1.0989 gives 1.10.
                var quantidadeDeSaida = Math.Round(pallet.Caixas * item.Quantidade, 2);
                // NumeroDeVolumes carries the per-box quantity while Quantidade carries the total.
                // DataEHora is the current clock time, and DataReferencia is the order's launch
                // date.
                var movimentoDeEstoque = new MovimentoDeEstoqueBO
                {
                    DataEHora = DateTime.Now,
                    DataReferencia = DataDeLancamento,
                    Historico = $"EMBALAMENTO DE {pallet.Caixas} CAIXAS DE {pallet.FichaTecnica.Produto.Nome} - PALLET {pallet.NumeroDoPallet}",
                    IdItem = item.IdItemDeEstoque,
                    IdLocal = Packing.IdLocalDeArmazenagem.Value,
                    IdOrigem = pallet.Id,
                    IdUnidadeDeVolume = item.ItemDeEstoque.IdUnidade,
                    IdUnidadeDeMedida = item.ItemDeEstoque.IdUnidade,
                    IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                    Multiplo = 1M,
                    Natureza = "SAIDA",
                    NumeroDeVolumes = item.Quantidade,
                    NumeroDocumento = $"Pallet {pallet.NumeroDoPallet}",
                    Origem = "Pallet de produção packing",
                    Quantidade = quantidadeDeSaida,
                    Repositorio = repositorio,
                };
                // A null balance produces a movement with zero cost and zero value.
                if (saldo == null)
                {
                    movimentoDeEstoque.CustoMedio = 0m;
                    movimentoDeEstoque.Valor = 0m;
                }
                else if (movimentoDeEstoque.Quantidade == saldo.Quantidade && movimentoDeEstoque.Quantidade != 0m)
                {
                    // When the exit takes the entire nonzero balance, it carries the balance's
                    // stored value, so the value left is exactly zero, and the average cost is
                    // derived back from it: 7 units worth 10.00 give Valor 10.00 and CustoMedio
                    // 1.4286. The nonzero check keeps this division from dividing by zero.
                    movimentoDeEstoque.Valor = saldo.Valor;
                    movimentoDeEstoque.CustoMedio = Math.Round(movimentoDeEstoque.Valor / movimentoDeEstoque.Quantidade, 4);
                }
                else
                {
                    // A partial exit is priced at the balance's average cost and rounded to cents:
                    // 4 units at 2.5720 give 10.288, stored as 10.29.
                    movimentoDeEstoque.CustoMedio = saldo.CustoMedio;
                    movimentoDeEstoque.Valor = Math.Round(movimentoDeEstoque.Quantidade * movimentoDeEstoque.CustoMedio, 2);
                }
                movimentos.Add(movimentoDeEstoque);
            }
            return movimentos;
        }

        /// <summary>
        /// Builds one outgoing movement of the order's raw product covering the pallet's whole
        /// volume, counted as a single volume. Unlike the packaging method, a missing balance does
        /// not throw; it falls into the zero-cost branch.
        /// </summary>
        public MovimentoDeEstoqueBO BaixaEstoqueDeMateriaPrima(PalletDaProducaoPackingBO pallet)
        {
            var saldo = repositorio.SaldosDeEstoque.ConsultaSaldoAtual(Packing.IdLocalDeArmazenagem.Value, IdProduto.Value, null);
            var movimentoDeEstoque = new MovimentoDeEstoqueBO
            {
                DataEHora = DateTime.Now,
                DataReferencia = DataDeLancamento,
                Historico = $"EMBALAMENTO DE {pallet.Caixas} CAIXAS DE {pallet.FichaTecnica.Produto.Nome} - PALLET {pallet.NumeroDoPallet}",
                IdItem = IdProduto.Value,
                IdLocal = Packing.IdLocalDeArmazenagem.Value,
                IdOrigem = pallet.Id,
                IdUnidadeDeVolume = MateriaPrima.IdUnidade,
                IdUnidadeDeMedida = MateriaPrima.IdUnidade,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1M,
                Natureza = "SAIDA",
                NumeroDeVolumes = 1M,
                NumeroDocumento = $"Pallet {pallet.NumeroDoPallet}",
                Origem = "Pallet de produção packing",
                Quantidade = pallet.Volume,
                Repositorio = repositorio,
            };
            // Same three-way costing as for packaging lines, applied to pallet.Volume as the
            // quantity.
            if (saldo == null)
            {
                movimentoDeEstoque.CustoMedio = 0m;
                movimentoDeEstoque.Valor = 0m;
            }
            else if (movimentoDeEstoque.Quantidade == saldo.Quantidade && movimentoDeEstoque.Quantidade != 0m)
            {
                movimentoDeEstoque.Valor = saldo.Valor;
                movimentoDeEstoque.CustoMedio = Math.Round(movimentoDeEstoque.Valor / movimentoDeEstoque.Quantidade, 4);
            }
            else
            {
                movimentoDeEstoque.CustoMedio = saldo.CustoMedio;
                movimentoDeEstoque.Valor = Math.Round(movimentoDeEstoque.Quantidade * movimentoDeEstoque.CustoMedio, 2);
            }
            return movimentoDeEstoque;
        }

        /// <summary>
        /// Builds the incoming movement of the sheet's finished product for the pallet volume. Its
        /// value is whatever the caller passes in, and the average cost is derived from it, rounded
        /// to four places: 1234.56 over a volume of 480 gives 2.5720. A zero volume gives zero cost
        /// instead of dividing.
        /// </summary>
        public MovimentoDeEstoqueBO GeraEstoqueDeProdutoAcabado(PalletDaProducaoPackingBO pallet, decimal valorDeSaida)
        {
            return new MovimentoDeEstoqueBO
            {
                DataEHora = DateTime.Now,
                DataReferencia = DataDeLancamento,
                Historico = $"EMBALAMENTO DE {pallet.Caixas} CAIXAS DE {pallet.FichaTecnica.Produto.Nome} - PALLET {pallet.NumeroDoPallet}",
                IdItem = pallet.FichaTecnica.IdProduto,
                IdLocal = Packing.IdLocalDeArmazenagem.Value,
                IdOrigem = pallet.Id,
                IdUnidadeDeVolume = pallet.FichaTecnica.Produto.IdUnidade,
                IdUnidadeDeMedida = pallet.FichaTecnica.Produto.IdUnidade,
                IdUsuario = repositorio.Usuarios.ConsultaUsuarioDaSessao().Id,
                Multiplo = 1M,
                Natureza = "ENTRADA",
                NumeroDeVolumes = 1M,
                NumeroDocumento = $"Pallet {pallet.NumeroDoPallet}",
                Origem = "Pallet de produção packing",
                Quantidade = pallet.Volume,
                Valor = valorDeSaida,
                CustoMedio = pallet.Volume == 0 ? 0m : Math.Round(valorDeSaida / pallet.Volume, 4),
                Repositorio = repositorio,
            };
        }

        /// <summary>
        /// Returns an accounting entry that carries only this order's Id as its origin, an origin
        /// label and the repository; no amounts or accounts are set here.
        /// </summary>
        public ContabilidadeGerencial.LancamentoContabilBO ContabilizaSaidasDeEmbalagens()
        {
            return new ContabilidadeGerencial.LancamentoContabilBO
            {
                IdOrigem = Id,
                Origem = "Baixa de Estoque NF Saída",
                Repositorio = repositorio,
            };
        }
    }
}
