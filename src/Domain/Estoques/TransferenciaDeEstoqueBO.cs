/*
 * Models the transfer of a quantity of one stock item, and optionally one lot, from one storage
 * place to another. Id setters notify and clear the matching cached object; getters load the
 * places, item and lot from the repository on first read. Valida gathers every broken rule into
 * one exception. CriaMovimentos returns an exit and an entry movement valued from the origin
 * balance. TransfereEstoque adds the same pair to stock cards, recalculates them and returns the
 * resulting events. Neither of those two methods calls Valida, so a caller that needs its checks
 * must run it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain.ContabilidadeGerencial;
using Domain.Evento;
using DataTransfer.DTO;
using Domain.Administracao;

namespace Domain.Estoques
{
    public class TransferenciaDeEstoqueBO : BasicBO
    {
        private DateTime dataReferencia;
        private int? idLote;
        private int idLocalDeOrigem;
        private int idLocalDeDestino;
        private int idItemDeEstoque;
        private decimal quantidade;
        private string numeroDocumento;

        /// <summary>
        /// Caches for the getters below. Each stays null until first read and is reset by its id
        /// setter.
        /// </summary>
        private LocalDeArmazenagemBO localDeOrigem;
        private LocalDeArmazenagemBO localDeDestino;
        private ItemDeEstoqueBO itemDeEstoque;
        private LoteDeEstoqueBO lote;

        public DateTime DataReferencia
        {
            get
            {
                return this.dataReferencia;
            }
            set
            {
                // DateTime.Equals compares ticks only. Two values with the same ticks but a
                // different Kind count as equal and raise no notification.
                if (DateTime.Equals(this.dataReferencia, value))
                {
                    return;
                }
                this.dataReferencia = value;
                this.PropertyHasChanged(nameof(DataReferencia));
            }
        }

        public int IdLocalDeOrigem
        {
            get
            {
                return this.idLocalDeOrigem;
            }
            set
            {
                if (this.idLocalDeOrigem == value)
                {
                    return;
                }
                this.idLocalDeOrigem = value;
                // The derived LocalDeOrigem is notified together with the id, and its cache is
                // dropped so the next read loads the new place. IdLocalDeDestino, IdItemDeEstoque
                // and IdLote follow the same pattern.
                this.PropertyHasChanged(nameof(LocalDeOrigem));
                this.PropertyHasChanged(nameof(IdLocalDeOrigem));
                this.localDeOrigem = null;
            }
        }

        public int IdLocalDeDestino
        {
            get
            {
                return this.idLocalDeDestino;
            }
            set
            {
                if (this.idLocalDeDestino == value)
                {
                    return;
                }
                this.idLocalDeDestino = value;
                this.PropertyHasChanged(nameof(LocalDeDestino));
                this.PropertyHasChanged(nameof(IdLocalDeDestino));
                this.localDeDestino = null;
            }
        }

        public int IdItemDeEstoque
        {
            get
            {
                return this.idItemDeEstoque;
            }
            set
            {
                if (this.idItemDeEstoque == value)
                {
                    return;
                }
                this.idItemDeEstoque = value;
                this.PropertyHasChanged(nameof(ItemDeEstoque));
                this.PropertyHasChanged(nameof(IdItemDeEstoque));
                this.itemDeEstoque = null;
            }
        }

        public int? IdLote
        {
            get
            {
                return this.idLote;
            }
            set
            {
                if (Nullable.Equals(this.idLote, value))
                {
                    return;
                }
                this.idLote = value;
                this.PropertyHasChanged(nameof(Lote));
                this.PropertyHasChanged(nameof(IdLote));
                this.lote = null;
            }
        }

        public decimal Quantidade
        {
            get
            {
                return this.quantidade;
            }
            set
            {
                // Decimal equality is by numeric value, so changing 1.0 to 1.00 raises no
                // notification even though the scale differs.
                if (Decimal.Equals(this.quantidade, value))
                {
                    return;
                }
                this.quantidade = value;
                this.PropertyHasChanged(nameof(Quantidade));
            }
        }

        public string NumeroDocumento
        {
            get
            {
                return this.numeroDocumento;
            }
            set
            {
                if (String.Equals(this.numeroDocumento, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.numeroDocumento = value;
                this.PropertyHasChanged(nameof(NumeroDocumento));
            }
        }

        public bool IsPermiteTransferenciasEntreEmpresas
        {
            get
            {
                // This parameter is read from the repository on every access and is not cached.
                return this.repositorio.ParametrosDeSistema.ValorDeParametroAsBool("PERMITE_TRANSFERENCIAS_ENTRE_EMPRESAS");
            }
        }

        public LocalDeArmazenagemBO LocalDeOrigem
        {
            get
            {
                if (this.localDeOrigem != null)
                {
                    return this.localDeOrigem;
                }
                // Unlike the optional accounts in other classes, a missing place throws here
                // instead of returning null. The same holds for LocalDeDestino and ItemDeEstoque.
                this.localDeOrigem = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeOrigem);
                if (this.localDeOrigem == null)
                {
                    throw new Exception("Local de origem não encontrado!");
                }
                // The repository is assigned even if the loaded place already has one. Lote, by
                // contrast, keeps an existing repository.
                this.localDeOrigem.Repositorio = this.repositorio;
                return this.localDeOrigem;
            }
        }

        public LocalDeArmazenagemBO LocalDeDestino
        {
            get
            {
                if (this.localDeDestino != null)
                {
                    return this.localDeDestino;
                }
                this.localDeDestino = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeDestino);
                if (this.localDeDestino == null)
                {
                    throw new Exception("Local de destino não encontrado!");
                }
                this.localDeDestino.Repositorio = this.repositorio;
                return this.localDeDestino;
            }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                if (this.itemDeEstoque != null)
                {
                    return this.itemDeEstoque;
                }
                this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItemDeEstoque);
                if (this.itemDeEstoque == null)
                {
                    throw new Exception("Item de estoque não encontrado!");
                }
                this.itemDeEstoque.Repositorio = this.repositorio;
                return this.itemDeEstoque;
            }
        }

        public LoteDeEstoqueBO Lote
        {
            get
            {
                if (this.lote != null)
                {
                    return this.lote;
                }
                // With no lot id this returns null and caches nothing.
                if (this.idLote == null)
                {
                    return null;
                }
                this.lote = this.repositorio.LotesDeEstoque.ConsultaLote(this.idLote.Value);
                // The lot keeps its own repository when it has one; otherwise it receives this
                // one.
                this.lote.Repositorio = this.lote.Repositorio ?? this.repositorio;
                return this.lote;
            }
        }

        public void Atualiza(TransferenciaDeEstoqueDTO dto)
        {
            this.DataReferencia = dto.DataReferencia;
            this.IdItemDeEstoque = dto.IdItemDeEstoque;
            this.IdLocalDeDestino = dto.IdLocalDeDestino;
            this.IdLocalDeOrigem = dto.IdLocalDeOrigem;
            this.NumeroDocumento = dto.NumeroDocumento;
            // A null dto.Lote sets IdLote to null, which clears any cached lot.
            this.IdLote = dto.Lote?.Id;
            this.Quantidade = dto.Quantidade;
            this.TimeStamp = dto.TimeStamp;
        }

        /// <summary>
        /// Every failing rule appends one line, and one Exception carrying all the lines is thrown
        /// at the end. When every rule passes, nothing is thrown.
        /// </summary>
        public void Valida()
        {
            StringBuilder msg = new StringBuilder();

            if (this.IdLocalDeOrigem == 0)
            {
                msg.AppendLine("Local de origem não informado!");
            }
            if (this.IdLocalDeDestino == 0)
            {
                msg.AppendLine("Local de destino não informado!");
            }
            // When both ids are 0 this line is added as well, so three messages result.
            if (this.IdLocalDeDestino == this.IdLocalDeOrigem)
            {
                msg.AppendLine("Local de destino igual ao de origem!");
            }
            // The parameter is checked first. When it is true, short-circuit evaluation skips
            // loading either place. When it is false, both places are loaded, and a missing place
            // throws from its getter instead of adding a line here.
            if ((!this.IsPermiteTransferenciasEntreEmpresas) && (this.LocalDeDestino.IdEmpresa != this.LocalDeOrigem.IdEmpresa))
            {
                msg.AppendLine("Transferência entre empresas não permitida!");
            }
            if (this.IdItemDeEstoque == 0)
            {
                msg.AppendLine("Item de estoque não informado!");
            }
            // A lot is required only for items with ControlarEstoquePorLote set. Lote is null
            // whenever IdLote is null.
            if (this.ItemDeEstoque != null && this.ItemDeEstoque.ControlarEstoquePorLote && this.Lote == null)
            {
                msg.AppendLine("Lote não informado!");
            }
            // DateTime.MinValue is default(DateTime), so a date that was never set fails this
            // check.
            if (this.DataReferencia <= DateTime.MinValue)
            {
                msg.AppendLine("Data de referência não informada!");
            }
            // Both zero and negative quantities are rejected.
            if (this.Quantidade <= 0)
            {
                msg.AppendLine("Quantidade inválida!");
            }

            if (msg.Length > 0)
            {
                throw new Exception(msg.ToString());
            }
        }

        public List<MovimentoDeEstoqueBO> CriaMovimentos()
        {
            // The origin balance is looked up for the item and lot at the reference date. With no
            // balance, the average cost and the exit value are both 0.
            var saldo = this.repositorio.SaldosDeEstoque.ConsultaSaldo(this.IdLocalDeOrigem,
                this.IdItemDeEstoque, this.Lote?.Id, this.DataReferencia);
            var custoMedio = (saldo == null) ? 0 : saldo.CustoMedio;
            var idUsuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao().Id;
            // The value takes the balance's whole Valor when the full balance quantity is moved,
            // so no rounding remainder is left at the origin. Otherwise it is quantity times
            // average cost, rounded to 2 decimals. decimal.Round defaults to banker's rounding.
            // For example, with a balance of 10 units worth 100.01 and an average cost of 10.001,
            // moving 10 gives 100.01, and moving 3 gives Round(30.003) = 30.00.
            var movimentoDeSaida = new MovimentoDeEstoqueBO
            {
                CustoMedio = custoMedio,
                DataEHora = DateTime.Now,
                DataReferencia = this.DataReferencia,
                Historico = "TRANSFERÊNCIA PARA " + this.LocalDeDestino.Nome,
                IdItem = this.IdItemDeEstoque,
                IdLocal = this.IdLocalDeOrigem,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = this.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = this.ItemDeEstoque.IdUnidade,
                IdUsuario = idUsuario,
                Multiplo = 1,
                Natureza = "SAIDA",
                NumeroDeVolumes = this.Quantidade,
                NumeroDocumento = this.NumeroDocumento,
                IdLote = this.Lote?.Id,
                Origem = "Transferência",
                Quantidade = this.Quantidade,
                Valor = (saldo != null && this.Quantidade == saldo.Quantidade) ? saldo.Valor : decimal.Round(this.Quantidade * custoMedio, 2)
            };
            // The entry copies the exit's cost, value and DataEHora, so both sides match exactly.
            // Both movements share IdOrigem = this.Id.
            var movimentoDeEntrada = new MovimentoDeEstoqueBO
            {
                CustoMedio = movimentoDeSaida.CustoMedio,
                DataEHora = movimentoDeSaida.DataEHora,
                DataReferencia = this.DataReferencia,
                Historico = "TRANSFERÊNCIA DE " + this.LocalDeOrigem.Nome,
                IdItem = this.IdItemDeEstoque,
                IdLocal = this.IdLocalDeDestino,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = this.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = this.ItemDeEstoque.IdUnidade,
                IdUsuario = idUsuario,
                Multiplo = 1,
                Natureza = "ENTRADA",
                NumeroDeVolumes = this.Quantidade,
                NumeroDocumento = this.NumeroDocumento,
                IdLote = this.Lote?.Id,
                Origem = "Transferência",
                Quantidade = this.Quantidade,
                Valor = movimentoDeSaida.Valor
            };
            // The list is always two items, exit first, and neither movement is saved here.
            return new List<MovimentoDeEstoqueBO>
            { movimentoDeSaida, movimentoDeEntrada };
        }

        /// <summary>
        /// Mutates the list passed in. It appends an exit item to the origin card and an entry item
        /// to the destination card, creating and adding that card if it is missing. It then
        /// recalculates both cards and returns their combined events.
        /// </summary>
        public List<EventoBO> TransfereEstoque(List<FichaDeEstoqueBO> fichasDeEstoque)
        {
            var usuario = this.repositorio.Usuarios.ConsultaUsuarioDaSessao();
            // Cards are matched by place alone, and the first match wins.
            var fichaDeOrigem = fichasDeEstoque.FirstOrDefault(f => f.IdLocalDeArmazenagem == this.IdLocalDeOrigem);
            if (fichaDeOrigem == null)
            {
                throw new Exception("Ficha de estoque do local de origem não encontrada!");
            }
            // The exit value is 0 when the card's initial value is 0, the whole initial value when
            // the full initial quantity is moved, and otherwise quantity times the initial average
            // cost, unrounded. For example, with 8 units worth 40 at an average cost of 5, moving
            // 3 gives 15 and moving 8 gives 40.
            var valorDaSaida = (fichaDeOrigem.ValorInicial == 0) ? 0 :
                (fichaDeOrigem.QuantidadeInicial == this.Quantidade) ? fichaDeOrigem.ValorInicial : this.Quantidade * fichaDeOrigem.CustoMedioInicial;
            var itemOrigem = new FichaDeEstoqueBO.Item
            {
                DataEHora = DateTime.Now,
                DataReferencia = DataReferencia,
                Historico = "TRANSFERÊNCIA PARA " + this.LocalDeDestino.Nome,
                IdItemDeEstoque = this.IdItemDeEstoque,
                IdLote = this.IdLote,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = this.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = this.ItemDeEstoque.IdUnidade,
                IdUsuario = usuario.Id,
                Multiplo = 1,
                Natureza = "SAIDA",
                NumeroDeVolumes = 1,
                NumeroDocumento = this.NumeroDocumento,
                Origem = "Transferência",
                QuantidadeMovimento = this.Quantidade,
                Repositorio = this.repositorio,
                ValorMovimento = valorDaSaida
            };
            fichaDeOrigem.Itens.Add(itemOrigem);

            var fichaDeDestino = fichasDeEstoque.FirstOrDefault(f => f.IdLocalDeArmazenagem == this.idLocalDeDestino);
            if (fichaDeDestino == null)
            {
                // A new destination card starts at the reference date, with an empty item list and
                // the same lot.
                fichaDeDestino = new FichaDeEstoqueBO
                {
                    DataInicial = DataReferencia,
                    IdItemDeEstoque = this.IdItemDeEstoque,
                    IdLocalDeArmazenagem = this.IdLocalDeDestino,
                    IdLote = this.IdLote,
                    Itens = new List<FichaDeEstoqueBO.Item>(),
                    Repositorio = this.repositorio

                };
                fichasDeEstoque.Add(fichaDeDestino);
            }
            var itemDestino = new FichaDeEstoqueBO.Item
            {
                DataEHora = DateTime.Now,
                DataReferencia = DataReferencia,
                Historico = "TRANSFERÊNCIA DE " + this.LocalDeOrigem.Nome,
                IdItemDeEstoque = this.IdItemDeEstoque,
                IdLote = this.IdLote,
                IdOrigem = this.Id,
                IdUnidadeDeMedida = this.ItemDeEstoque.IdUnidade,
                IdUnidadeDeVolume = this.ItemDeEstoque.IdUnidade,
                IdUsuario = usuario.Id,
                Multiplo = 1,
                Natureza = "ENTRADA",
                NumeroDeVolumes = 1,
                NumeroDocumento = this.NumeroDocumento,
                Origem = "Transferência",
                QuantidadeMovimento = this.Quantidade,
                Repositorio = this.repositorio,
                ValorMovimento = valorDaSaida
            };
            fichaDeDestino.Itens.Add(itemDestino);

            var msg = new StringBuilder();
            var eventos = new List<EventoBO>();

            try
            {
                var novosEventos = fichaDeOrigem.Recalcula();
                if (novosEventos.Any())
                {
                    eventos.AddRange(novosEventos);
                }
                itemDestino.ValorMovimento = itemOrigem.ValorMovimento;
                novosEventos = fichaDeDestino.Recalcula();
                if (novosEventos.Any())
                {
                    eventos.AddRange(novosEventos);
                }
            }
            catch (Exception ex)
            {
                // Any exception from Recalcula is reduced to its message and rethrown as a plain
                // Exception, which loses the original type and stack trace. Events gathered before
                // the failure are discarded, and the items already added to the cards remain
                // there.
                msg.AppendLine(ex.Message);
            }

            if (msg.Length > 0)
            {
                throw new Exception(msg.ToString());
            }

            // An empty list is returned when neither recalculation produced events.
            return eventos;
        }
    }
}
