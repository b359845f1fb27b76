/*
 * Records a technical loss of a stock item at a storage location, optionally within a lot. It
 * turns that loss into an outgoing stock movement and then into an accounting entry. Setters call
 * ln only when a value really changes. The id setters also clear the cached object, so the lazy
 * getters reload it from repositorio on the next read. Atualiza fills the record from a DTO item.
 * BaixaEstoque checks the balance at Data and builds the movement. Contabiliza needs that
 * movement, because it posts the movement's value as a debit to the given account and a credit to
 * the item's stock group account.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using System;

namespace Domain.Estoques
{
    public class QuebraTecnicaBO : BasicBO
    {
        private int idItemDeEstoque;

        private int idLocalDeArmazenagem;

        private int? idLote;

        private ItemDeEstoqueBO itemDeEstoque;

        private LocalDeArmazenagemBO localDeArmazenagem;

        private LoteDeEstoqueBO lote;

        private DateTime data;

        private decimal percentagem;

        private decimal quantidade;

        public DateTime Data
        {
            get => data;
            set
            {
                if (DateTime.Equals(data, value))
                    return;
                data = value;
                this.ln(jr.Data);
            }
        }

        public int IdItemDeEstoque
        {
            get => this.idItemDeEstoque;
            set
            {
                if (this.idItemDeEstoque == value)
                    return;
                this.idItemDeEstoque = value;
                // Both the object and the id members are passed to ln. Clearing the cached item
                // makes the next ItemDeEstoque read look up the new id instead of returning the
                // old object.
                this.ln(jr.ItemDeEstoque);
                this.ln(jr.IdItemDeEstoque);
                this.itemDeEstoque = null;
            }
        }

        public int IdLocalDeArmazenagem
        {
            get => this.idLocalDeArmazenagem;
            set
            {
                if (this.idLocalDeArmazenagem == value)
                    return;
                this.idLocalDeArmazenagem = value;
                this.ln(jr.LocalDeArmazenagem);
                this.ln(jr.IdLocalDeArmazenagem);
                this.localDeArmazenagem = null;
            }
        }

        public int? IdLote
        {
            get => this.idLote;
            set
            {
                if (Nullable.Equals(this.idLote, value))
                    return;
                this.idLote = value;
                this.ln(jr.Lote);
                this.ln(jr.IdLote);
                this.lote = null;
            }
        }

        public decimal Percentagem
        {
            get => percentagem;
            set
            {
                if (decimal.Equals(percentagem, value))
                    return;
                percentagem = value;
                this.ln(jr.Percentagem);
            }
        }

        public decimal Quantidade
        {
            get => quantidade;
            set
            {
                if (decimal.Equals(quantidade, value))
                    return;
                quantidade = value;
                this.ln(jr.Quantidade);
            }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                ItemDeEstoqueBO itemDeEstoqueBO = this.itemDeEstoque;
                if (itemDeEstoqueBO != null)
                    return itemDeEstoqueBO;
                // The lookup uses the stored id. A missing item throws with that id in the
                // message, and nothing is cached in that case.
                this.itemDeEstoque = this.repositorio.ItensDeEstoque.Consulta(this.idItemDeEstoque);
                if (this.itemDeEstoque == null)
                    throw new Exception(string.Format("Item de estoque {0} não encontrado!", (object)this.idItemDeEstoque));
                // The loaded item keeps its own repositorio if it has one and otherwise shares
                // this one.
                this.itemDeEstoque.Repositorio = this.itemDeEstoque.Repositorio ?? this.repositorio;
                return this.itemDeEstoque;
            }
        }

        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                LocalDeArmazenagemBO armazenagemBo = this.localDeArmazenagem;
                if (armazenagemBo != null)
                    return armazenagemBo;
                this.localDeArmazenagem = this.repositorio.LocaisDeArmazenagem.ConsultaLocal(this.idLocalDeArmazenagem);
                if (this.localDeArmazenagem == null)
                    throw new Exception(string.Format("Local de armazenagem {0} não encontrado!", (object)this.idLocalDeArmazenagem));
                this.localDeArmazenagem.Repositorio = this.localDeArmazenagem.Repositorio ?? this.repositorio;
                return this.localDeArmazenagem;
            }
        }

        public LoteDeEstoqueBO Lote
        {
            get
            {
                LoteDeEstoqueBO loteDeEstoqueBo = this.lote;
                if (loteDeEstoqueBo != null)
                    return loteDeEstoqueBo;
                // With no lot id the getter returns null without caching anything, so each read
                // checks idLote again.
                if (!this.idLote.HasValue)
                    return null;
                this.lote = this.repositorio.LotesDeEstoque.ConsultaLote(this.idLote.Value);
                this.lote.Repositorio = this.lote.Repositorio ?? this.repositorio;
                return this.lote;
            }
        }

        public void Atualiza(LancamentoDeQuebrasTecnicasDTO.Item dto, DateTime data, int idItemDeEstoque)
        {
            this.Data = data;
            this.IdItemDeEstoque = idItemDeEstoque;
            this.IdLocalDeArmazenagem = dto.IdLocalDeArmazenagem;
            // A DTO without a lot leaves IdLote null, which makes Lote return null.
            this.IdLote = dto.Lote?.Id;
            this.Percentagem = dto.PercentagemQuebra;
            this.Quantidade = dto.QuantidadeQuebra;
        }

        public MovimentoDeEstoqueBO BaixaEstoque()
        {
            // Yields an empty string without a lot, or ", LOTE " plus the lot number, for
            // appending to the history text.
            string numeroDoLote()
            {
                if (this.Lote == null)
                    return string.Empty;
                return ", LOTE " + this.Lote.Numero;
            }

            // The balance is read for this location, item and lot as of Data, not as of the
            // current time.
            SaldoDeEstoqueBO saldoDeEstoqueBo = this.repositorio.SaldosDeEstoque.ConsultaSaldo(this.IdLocalDeArmazenagem, this.IdItemDeEstoque, this.Lote?.Id, this.Data);
            // The test is strictly less-than, so the whole balance can be taken. With a balance of
            // 10, a quantity of 10 passes and 10.5 throws.
            if (saldoDeEstoqueBo.Quantidade < this.Quantidade)
                throw new Exception("Estoque insuficiente em " + this.LocalDeArmazenagem.Nome + "!");
            MovimentoDeEstoqueBO movimentoDeEstoqueBo = new MovimentoDeEstoqueBO();
            movimentoDeEstoqueBo.CustoMedio = saldoDeEstoqueBo.CustoMedio;
            // DataEHora records when the movement was built, while DataReferencia keeps the loss
            // date.
            movimentoDeEstoqueBo.DataEHora = DateTime.Now;
            movimentoDeEstoqueBo.DataReferencia = this.Data;
            // Reading the ItemDeEstoque property here loads the itemDeEstoque field, which is then
            // read directly below. Moving the unit lines above this one would let them see an
            // unloaded field.
            movimentoDeEstoqueBo.Historico = "QUEBRA TÉCNICA DE " + this.ItemDeEstoque.Nome + ", " + this.LocalDeArmazenagem.Nome + numeroDoLote();
            movimentoDeEstoqueBo.IdItem = this.IdItemDeEstoque;
            movimentoDeEstoqueBo.IdLocal = this.IdLocalDeArmazenagem;
            movimentoDeEstoqueBo.IdOrigem = this.Id;
            movimentoDeEstoqueBo.IdUnidadeDeMedida = this.itemDeEstoque.IdUnidade;
            // Volume and measure share the item's unit, with Multiplo 1, so NumeroDeVolumes equals
            // Quantidade.
            movimentoDeEstoqueBo.IdUnidadeDeVolume = this.itemDeEstoque.IdUnidade;
            movimentoDeEstoqueBo.IdUsuario = UsuarioDaSessao.Id;
            movimentoDeEstoqueBo.Multiplo = Decimal.One;
            movimentoDeEstoqueBo.Natureza = "SAIDA";
            movimentoDeEstoqueBo.NumeroDeVolumes = this.Quantidade;
            movimentoDeEstoqueBo.IdLote = this.Lote?.Id;
            movimentoDeEstoqueBo.Origem = "Quebra técnica";
            movimentoDeEstoqueBo.Quantidade = this.Quantidade;
            movimentoDeEstoqueBo.Repositorio = this.repositorio;
            // Taking the entire balance copies its value, so no rounding residue is left. Example:
            // with a balance of 3 units worth 10.00 and an average cost of 3.3333, taking 2 gives
            // Round(6.6666, 2) = 6.67, while taking all 3 gives exactly 10.00.
            movimentoDeEstoqueBo.Valor = this.Quantidade == saldoDeEstoqueBo.Quantidade ? saldoDeEstoqueBo.Valor : Decimal.Round(this.Quantidade * saldoDeEstoqueBo.CustoMedio, 2);
            return movimentoDeEstoqueBo;
        }

        /// <summary>
        /// The movement should come from BaixaEstoque, since its Valor and Historico are reused.
        /// The entry's company is taken from the storage location.
        /// </summary>
        public LancamentoContabilBO Contabiliza(
          int idAnoAgricola,
          int idContaContabil,
          int idCentroDeCusto,
          int? idUnidadeDeNegocio,
          MovimentoDeEstoqueBO movimentoDeEstoque)
        {
            LancamentoContabilBO lancamentoContabilBo = new LancamentoContabilBO()
            {
                DataReferencia = new DateTime?(this.Data),
                Historico = movimentoDeEstoque.Historico,
                IdAnoAgricola = idAnoAgricola,
                IdEmpresa = this.LocalDeArmazenagem.IdEmpresa,
                IdOrigem = this.Id,
                Origem = "Quebra técnica",
                Repositorio = this.repositorio,
                Valor = new decimal?(movimentoDeEstoque.Valor)
            };
            // The debit side carries the caller's account, cost center and optional business unit.
            LancamentoContabilBO.Partida partida = new LancamentoContabilBO.Partida()
            {
                IdCentroDeCustos = new int?(idCentroDeCusto),
                IdUnidadeDeNegocios = idUnidadeDeNegocio,
                IdContaContabil = idContaContabil,
                ValorDebito = new decimal?(movimentoDeEstoque.Valor)
            };
            lancamentoContabilBo.AdicionaPartida(partida);
            // The credit uses the item's stock group account for the same value, so the two
            // entries balance before Valida runs.
            LancamentoContabilBO.Partida lancamentoContabilBoPartida = new LancamentoContabilBO.Partida()
            {
                IdContaContabil = this.ItemDeEstoque.GrupoDeEstoque.IdContaContabil,
                ValorCredito = new decimal?(movimentoDeEstoque.Valor)
            };
            lancamentoContabilBo.AdicionaPartida(lancamentoContabilBoPartida);
            lancamentoContabilBo.Valida();
            return lancamentoContabilBo;
        }
    }
}
