/*
 * Records one movement of a fixed-asset item and turns it into a balanced accounting entry. Each
 * setter stores a new value only when it differs, then calls ln with the affected jr members.
 * IdItem and IdAnoAgricola also drop their cached lookups, so ItemDeImobilizado and AnoAgricola
 * reload from repositorio on the next read. Referencia and Contabiliza read those lookups, so
 * repositorio must be set and the referenced rows must exist before either one is used.
 */
namespace Domain.Imobilizado
{
    using ContabilidadeGerencial;
    using System;

    public class MovimentoDeImobilizadoBO : BasicBO
    {
        private int idItem;
        private int? idAnoAgricola;
        /// <summary>
        /// Cached item for idItem. The first read of ItemDeImobilizado fills it, and a change to
        /// IdItem resets it to null.
        /// </summary>
        private ItemDeImobilizadoBO itemDeImobilizado;
        private AnoAgricolaBO anoAgricola;
        private int idTipo;
        private int idUsuario;
        private DateTime? dataDeReferencia;
        private DateTime dataDoMovimento;
        private decimal valor;
        public int IdItem
        {
            get => idItem;
            set
            {
                MovimentoDeImobilizadoBO bo = this;
                // An unchanged id returns here, so ln is not called and the cached item stays
                // valid.
                if (idItem == value)
                {
                    return;
                }
                idItem = value;
                // Referencia is listed too because its format depends on the item's
                // IsDepreciacaoAnual flag.
                bo.ln(jr.ItemDeImobilizado);
                bo.ln(jr.Referencia);
                bo.ln(jr.IdItem);
                // Dropping the cache makes the next ItemDeImobilizado read query the new id
                // instead of returning the old item.
                itemDeImobilizado = null;
            }
        }

        public int IdTipo
        {
            get => idTipo;
            set
            {
                MovimentoDeImobilizadoBO bo = this;
                if (idTipo == value)
                {
                    return;
                }
                idTipo = value;
                bo.ln(jr.IdTipo);
            }
        }

        public int IdUsuario
        {
            get => idUsuario;
            set
            {
                MovimentoDeImobilizadoBO bo = this;
                if (idUsuario == value)
                {
                    return;
                }
                idUsuario = value;
                bo.ln(jr.IdUsuario);
            }
        }
        public int? IdAnoAgricola
        {
            get => idAnoAgricola;
            set
            {
                MovimentoDeImobilizadoBO bo = this;
                if (idAnoAgricola == value)
                {
                    return;
                }
                idAnoAgricola = value;
                bo.ln(jr.AnoAgricola);
                bo.ln(jr.Referencia);
                bo.ln(jr.IdAnoAgricola);
                // Cleared for the same reason as itemDeImobilizado. The next AnoAgricola read
                // loads the new year, or returns null if the id is now null.
                anoAgricola = null;
            }
        }
        public DateTime? DataDeReferencia
        {
            get => dataDeReferencia;
            set
            {
                MovimentoDeImobilizadoBO bo = this;
                if (dataDeReferencia == value)
                {
                    return;
                }
                dataDeReferencia = value;
                bo.ln(jr.Referencia);
                bo.ln(jr.DataDeReferencia);
            }
        }

        public DateTime DataDoMovimento
        {
            get => dataDoMovimento;
            set
            {
                MovimentoDeImobilizadoBO bo = this;
                if (dataDoMovimento == value)
                {
                    return;
                }
                dataDoMovimento = value;
                bo.ln(jr.DataDoMovimento);
            }
        }
        public decimal Valor
        {
            get => valor;
            set
            {
                MovimentoDeImobilizadoBO bo = this;
                if (valor == value)
                {
                    return;
                }
                valor = value;
                bo.ln(jr.Valor);
            }
        }
        public string Referencia
        {
            get
            {
                // Items without annual depreciation are referenced by month, so DataDeReferencia
                // must be set for them or .Value throws InvalidOperationException. Annual items
                // need a non-null AnoAgricola instead.
                if (!ItemDeImobilizado.IsDepreciacaoAnual)
                {
                    // In a custom format "/" is the current culture's date separator. Under a
                    // culture whose separator is a slash, a reference in March gives "03/"
                    // followed by the four-digit year.
                    return DataDeReferencia.Value.ToString("MM/yyyy");
                }
                return AnoAgricola.AnoFormatado;
            }
        }

        public ItemDeImobilizadoBO ItemDeImobilizado
        {
            get
            {
                if (itemDeImobilizado != null) { return itemDeImobilizado; }
                if (repositorio == null) { throw new Exception("Falha ao acessar repositório do imobilizado!"); }
                itemDeImobilizado = repositorio.ItensDoImobilizado.Consulta(idItem);
                if (itemDeImobilizado == null) { throw new Exception($"Item de imobilizado {idItem} não encontrado!"); }
                itemDeImobilizado.Repositorio = repositorio;
                return itemDeImobilizado;
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null) { return anoAgricola; }
                // A null id is not an error here: the property returns null without touching
                // repositorio, and callers must handle that.
                if (idAnoAgricola == null) { return null; }
                if (repositorio == null) { throw new Exception("Falha ao acessar repositório de anos!"); }
                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricola.Value);
                if (anoAgricola == null) { throw new Exception("Ano agrícola não encontrado!"); }
                anoAgricola.Repositorio = repositorio;
                return anoAgricola;
            }
        }

        public LancamentoContabilBO Contabiliza()
        {
            // With no year id, the year is looked up from DataDeReferencia. A movement with
            // neither value set throws InvalidOperationException on .Value before the null check
            // below.
            AnoAgricolaBO ano = IdAnoAgricola != null ? AnoAgricola : repositorio.AnosAgricolas.ConsultaAno(DataDeReferencia.Value);
            if (ano == null) { throw new Exception("Ano não encontrado!"); }
            // The entry is dated by DataDoMovimento and points back to this movement through
            // IdOrigem = Id. Its history holds Descricao, CodigoDeFrota (empty when null) and
            // Referencia, upper-cased with the current culture.
            LancamentoContabilBO lancamento = new LancamentoContabilBO
            {
                DataReferencia = DataDoMovimento,
                Historico = $"DEPRECIAÇÃO {ItemDeImobilizado.Descricao} {ItemDeImobilizado.CodigoDeFrota ?? string.Empty} - REF.{Referencia}".ToUpper(),
                IdAnoAgricola = ano.Id,
                IdEmpresa = ItemDeImobilizado.IdEmpresa,
                IdOrigem = Id,
                Origem = "Depreciação",
                Repositorio = repositorio,
                Valor = Valor
            };
            // Debit side: the full Valor goes to the item's depreciation account and cost center.
            // IdContaContabilDepreciacao.Value throws InvalidOperationException when that id is
            // null, and a null CentroDeCustoDepreciacao leaves the business unit null.
            LancamentoContabilBO.Partida debito = new LancamentoContabilBO.Partida
            {
                IdCentroDeCustos = ItemDeImobilizado.IdCentroDeCustoDepreciacao,
                IdUnidadeDeNegocios = ItemDeImobilizado.CentroDeCustoDepreciacao?.IdUnidade,
                IdContaContabil = ItemDeImobilizado.IdContaContabilDepreciacao.Value,
                ValorDebito = Valor
            };
            lancamento.AdicionaPartida(debito);
            // Credit side: the same Valor against the item's own account, so the two sides match.
            // For example, Valor 1500.00 gives one debit of 1500.00 and one credit of 1500.00.
            LancamentoContabilBO.Partida credito = new LancamentoContabilBO.Partida
            {
                IdContaContabil = ItemDeImobilizado.IdContaContabil,
                ValorCredito = Valor
            };
            lancamento.AdicionaPartida(credito);
            // Valida runs only after both partidas are added, so it checks the complete entry.
            lancamento.Valida();
            return lancamento;
        }
    }
}
