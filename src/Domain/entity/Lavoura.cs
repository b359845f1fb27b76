/*
 * Maps one planting record to a LINQ to SQL table and builds display texts from its farm, plot,
 * crop and area values. Each settable property stores a new value only when it differs from the
 * current one, then calls AddModif with its own jr entry. Setters whose value feeds a computed
 * text (Caption, Descricao, DescricaoDoTalhao, CodigoENomeDoTalhao, ProdutividadeEfetiva,
 * SituacaoAsString) also call AddModif for those entries. The computed texts keep no state and are
 * rebuilt on every read, so they always reflect the current field values.
 */
using Constants;
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    /// <summary>
    /// A Table attribute with no Name maps the class to a table named after the class.
    /// </summary>
    [Table]
    public class Lavoura : BasicEntity
    {
        /// <summary>
        /// Backing fields for the three planting dates. Their properties, further down, store each
        /// value with Kind set to Utc.
        /// </summary>
        private DateTime? dataDePlantioInicial;
        private DateTime? dataDePlantioFinal;
        private DateTime? dataMedia;

        private int id;
        /// <summary>
        /// The database generates this key on insert. The early return keeps AddModif from being
        /// called when the same value is assigned again.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id
        {
            get { return this.id; }
            set
            {
                if (this.id == value) return;
                this.id = value;
                this.AddModif(jr.Id);
            }
        }

        private Byte[] timeStamp;
        /// <summary>
        /// IsVersion makes LINQ to SQL compare this row-version value to detect concurrent updates
        /// and refresh it after each write.
        /// </summary>
        [Column(IsVersion = true)]
        public override Byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                // object.Equals on two arrays compares references, so a new array holding the same
                // bytes still counts as a change.
                if (object.Equals(this.timeStamp, value)) return;
                this.timeStamp = value;
                this.AddModif(jr.TimeStamp);
            }
        }

        private int idAnoAgricola;
        [Column]
        public int IdAnoAgricola
        {
            get { return this.idAnoAgricola; }
            set
            {
                if (this.idAnoAgricola == value) return;
                this.idAnoAgricola = value;
                this.AddModif(jr.IdAnoAgricola);
            }
        }

        private string safra;
        [Column]
        public string Safra
        {
            get { return this.safra; }
            set
            {
                if (this.safra == value) return;
                this.safra = value;
                this.AddModif(jr.Safra);
            }
        }

        private int idFazenda;
        [Column]
        public int IdFazenda
        {
            get { return this.idFazenda; }
            set
            {
                if (this.idFazenda == value) return;
                this.idFazenda = value;
                this.AddModif(jr.IdFazenda);
            }
        }

        private int idTalhao;
        [Column]
        public int IdTalhao
        {
            get { return this.idTalhao; }
            set
            {
                if (this.idTalhao == value) return;
                this.idTalhao = value;
                this.AddModif(jr.IdTalhao);
            }
        }

        private int idCentroDeCusto;
        [Column]
        public int IdCentroDeCusto
        {
            get { return this.idCentroDeCusto; }
            set
            {
                if (this.idCentroDeCusto == value) return;
                this.idCentroDeCusto = value;
                this.AddModif(jr.IdCentroDeCusto);
            }
        }

        private decimal area;
        [Column]
        public decimal Area
        {
            get { return this.area; }
            set
            {
                if (this.area == value) return;
                this.area = value;
                // Caption, Descricao and ProdutividadeEfetiva all read Area, so a change calls
                // AddModif for each of them before Area itself.
                this.AddModif(jr.Caption);
                this.AddModif(jr.ProdutividadeEfetiva);
                this.AddModif(jr.Descricao);
                this.AddModif(jr.Area);
            }
        }

        private int ordemDePlantio;
        [Column]
        public int OrdemDePlantio
        {
            get { return this.ordemDePlantio; }
            set
            {
                if (this.ordemDePlantio == value) return;
                this.ordemDePlantio = value;
                this.AddModif(jr.OrdemDePlantio);
            }
        }

        private string tipoDeCultura;
        [Column]
        public string TipoDeCultura
        {
            get { return this.tipoDeCultura; }
            set
            {
                if (this.tipoDeCultura == value) return;
                this.tipoDeCultura = value;
                this.AddModif(jr.TipoDeCultura);
            }
        }

        private int idCultura;
        [Column]
        public int IdCultura
        {
            get { return this.idCultura; }
            set
            {
                if (this.idCultura == value) return;
                this.idCultura = value;
                this.AddModif(jr.IdCultura);
            }
        }

        private int? idVariedade;
        [Column(CanBeNull = true)]
        public int? IdVariedade
        {
            get { return this.idVariedade; }
            set
            {
                if (this.idVariedade == value) return;
                this.idVariedade = value;
                this.AddModif(jr.IdVariedade);
            }
        }

        private int populacao;
        [Column]
        public int Populacao
        {
            get { return this.populacao; }
            set
            {
                if (this.populacao == value) return;
                this.populacao = value;
                this.AddModif(jr.Populacao);
            }
        }

        private int pms;
        [Column]
        public int Pms
        {
            get { return this.pms; }
            set
            {
                if (this.pms == value) return;
                this.pms = value;
                this.AddModif(jr.Pms);
            }
        }

        private int? germinacao;
        [Column(CanBeNull = true)]
        public int? Germinacao
        {
            get { return this.germinacao; }
            set
            {
                if (this.germinacao == value) return;
                this.germinacao = value;
                this.AddModif(jr.Germinacao);
            }
        }

        private decimal coeficienteDeAjuste;
        [Column]
        public decimal CoeficienteDeAjuste
        {
            get { return this.coeficienteDeAjuste; }
            set
            {
                if (this.coeficienteDeAjuste == value) return;
                this.coeficienteDeAjuste = value;
                this.AddModif(jr.CoeficienteDeAjuste);
            }
        }

        private decimal quantidadeUnitariaDeSementes;
        [Column]
        public decimal QuantidadeUnitariaDeSementes
        {
            get { return this.quantidadeUnitariaDeSementes; }
            set
            {
                if (this.quantidadeUnitariaDeSementes == value) return;
                this.quantidadeUnitariaDeSementes = value;
                this.AddModif(jr.QuantidadeUnitariaDeSementes);
            }
        }

        private decimal quantidadeTotalDeSementes;
        [Column]
        public decimal QuantidadeTotalDeSementes
        {
            get { return this.quantidadeTotalDeSementes; }
            set
            {
                if (this.quantidadeTotalDeSementes == value) return;
                this.quantidadeTotalDeSementes = value;
                this.AddModif(jr.QuantidadeTotalDeSementes);
            }
        }

        private decimal produtividade;
        [Column]
        public decimal Produtividade
        {
            get { return this.produtividade; }
            set
            {
                if (this.produtividade == value) return;
                this.produtividade = value;
                this.AddModif(jr.Produtividade);
            }
        }

        private int idEmpresa;
        [Column]
        public int IdEmpresa
        {
            get { return this.idEmpresa; }
            set
            {
                if (this.idEmpresa == value) return;
                this.idEmpresa = value;
                this.AddModif(jr.IdEmpresa);
            }
        }

        private bool situacao;
        /// <summary>
        /// The bool is stored in an int column.
        /// </summary>
        [Column(DbType = "int")]
        public bool Situacao
        {
            get { return this.situacao; }
            set
            {
                if (this.situacao == value) return;
                this.situacao = value;
                // SituacaoAsString is derived from this flag, so its entry is passed to AddModif
                // as well.
                this.AddModif(jr.SituacaoAsString);
                this.AddModif(jr.Situacao);
            }
        }

        private decimal percentagemColhida;
        [Column]
        public decimal PercentagemColhida
        {
            get { return this.percentagemColhida; }
            set
            {
                if (this.percentagemColhida == value) return;
                this.percentagemColhida = value;
                this.AddModif(jr.PercentagemColhida);
            }
        }

        [Column]
        public DateTime? DataDePlantioInicial
        {
            get { return this.dataDePlantioInicial; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // returns early here. Otherwise the clock time is kept as given and only labelled
                // Utc, with no time-zone conversion; null stays null.
                if (this.dataDePlantioInicial == value) return;
                this.dataDePlantioInicial = value != null ? (DateTime?)DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : null;
                this.AddModif(jr.DataDePlantioInicial);
            }
        }

        [Column]
        public DateTime? DataDePlantioFinal
        {
            get { return this.dataDePlantioFinal; }
            set
            {
                // Same Kind-blind comparison and Utc labelling as DataDePlantioInicial.
                if (this.dataDePlantioFinal == value) return;
                this.dataDePlantioFinal = value != null ? (DateTime?)DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : null;
                this.AddModif(jr.DataDePlantioFinal);
            }
        }

        [Column]
        public DateTime? DataMedia
        {
            get { return this.dataMedia; }
            set
            {
                // Same Kind-blind comparison and Utc labelling as the other two dates.
                if (this.dataMedia == value) return;
                this.dataMedia = value != null ? (DateTime?)DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc) : null;
                this.AddModif(jr.DataMedia);
            }
        }

        public override string Caption
        {
            get
            {
                // Example: plot text "T1 Norte", crop "Soja", empty variety, Area 1234.5, unit
                // "ha" gives "T1 Norte - Soja - 1,234.50 ha" in a culture with comma grouping. An
                // empty or null variety adds no extra space. The number format follows the current
                // culture.
                return this.CodigoENomeDoTalhao + " - " + this.NomeDaCultura + (string.IsNullOrEmpty(this.NomeDaVariedade) ? string.Empty : " " + this.NomeDaVariedade) + " - " + this.Area.ToString("#,##0.00") + " " + this.UnidadeDeArea;
            }
        }

        public string SituacaoAsString
        {
            get { return this.Situacao ? "ATIVA" : "INATIVA"; }
        }

        /// <summary>
        /// This field and every property below it lack a Column attribute, so the table mapping
        /// does not read or write them; they only feed the computed texts or hold extra values.
        /// </summary>
        private string codigoDoTalhao;
        public string CodigoDoTalhao
        {
            get { return this.codigoDoTalhao; }
            set
            {
                if (this.codigoDoTalhao == value) return;
                this.codigoDoTalhao = value;
                // Flags every text that reads the plot code: CodigoENomeDoTalhao, Caption and
                // DescricaoDoTalhao through it, and Descricao, which reads the code directly.
                this.AddModif(jr.CodigoENomeDoTalhao);
                this.AddModif(jr.Caption);
                this.AddModif(jr.DescricaoDoTalhao);
                this.AddModif(jr.Descricao);
                this.AddModif(jr.CodigoDoTalhao);
            }
        }

        private string nomeDoTalhao;
        public string NomeDoTalhao
        {
            get { return this.nomeDoTalhao; }
            set
            {
                if (this.nomeDoTalhao == value) return;
                this.nomeDoTalhao = value;
                // The plot name feeds exactly the same texts as the plot code, so the same entries
                // are flagged.
                this.AddModif(jr.CodigoENomeDoTalhao);
                this.AddModif(jr.Caption);
                this.AddModif(jr.DescricaoDoTalhao);
                this.AddModif(jr.Descricao);
                this.AddModif(jr.NomeDoTalhao);
            }
        }

        private string nomeDaFazenda;
        public string NomeDaFazenda
        {
            get { return this.nomeDaFazenda; }
            set
            {
                if (this.nomeDaFazenda == value) return;
                this.nomeDaFazenda = value;
                // Only the two description texts read the farm name; Caption does not, so it is
                // not flagged.
                this.AddModif(jr.DescricaoDoTalhao);
                this.AddModif(jr.Descricao);
                this.AddModif(jr.NomeDaFazenda);
            }
        }

        private string nomeDaCultura;
        public string NomeDaCultura
        {
            get { return this.nomeDaCultura; }
            set
            {
                if (this.nomeDaCultura == value) return;
                this.nomeDaCultura = value;
                // Caption and Descricao both include the crop name.
                this.AddModif(jr.Caption);
                this.AddModif(jr.Descricao);
                this.AddModif(jr.NomeDaCultura);
            }
        }

        private string nomeDaVariedade;
        public string NomeDaVariedade
        {
            get { return this.nomeDaVariedade; }
            set
            {
                if (this.nomeDaVariedade == value) return;
                this.nomeDaVariedade = value;
                // Caption and Descricao both include the variety name.
                this.AddModif(jr.Caption);
                this.AddModif(jr.Descricao);
                this.AddModif(jr.NomeDaVariedade);
            }
        }

        private string unidadeDeArea;
        public string UnidadeDeArea
        {
            get { return this.unidadeDeArea; }
            set
            {
                if (this.unidadeDeArea == value) return;
                this.unidadeDeArea = value;
                // Only Caption shows this unit; Descricao always appends "ha" regardless.
                this.AddModif(jr.Caption);
                this.AddModif(jr.UnidadeDeArea);
            }
        }

        private string nomeDaEmpresa;
        public string NomeDaEmpresa
        {
            get { return this.nomeDaEmpresa; }
            set
            {
                if (this.nomeDaEmpresa == value) return;
                this.nomeDaEmpresa = value;
                this.AddModif(jr.NomeDaEmpresa);
            }
        }

        private int idUnidadeDeNegocio;
        public int IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                if (this.idUnidadeDeNegocio == value) return;
                this.idUnidadeDeNegocio = value;
                this.AddModif(jr.IdUnidadeDeNegocio);
            }
        }

        private string nomeDaUnidadeDeNegocio;
        public string NomeDaUnidadeDeNegocio
        {
            get { return this.nomeDaUnidadeDeNegocio; }
            set
            {
                if (this.nomeDaUnidadeDeNegocio == value) return;
                this.nomeDaUnidadeDeNegocio = value;
                this.AddModif(jr.NomeDaUnidadeDeNegocio);
            }
        }

        private int producao;
        public int Producao
        {
            get { return this.producao; }
            set
            {
                if (this.producao == value) return;
                this.producao = value;
                // ProdutividadeEfetiva is computed from Producao, so its entry is flagged too.
                this.AddModif(jr.ProdutividadeEfetiva);
                this.AddModif(jr.Producao);
            }
        }

        public decimal ProdutividadeEfetiva
        {
            // The zero check on Area prevents a DivideByZeroException. Producao is promoted to
            // decimal, so no integer division occurs. Example: Producao 3000, Area 45 gives
            // 66.666…, rounded to 66.67. Math.Round here rounds midpoints to even.
            get { return this.Producao == 0 || this.Area == 0 ? 0 : Math.Round(this.Producao / this.Area, 2); }
        }

        public string CodigoENomeDoTalhao
        {
            get
            {
                // Without a code the result is empty, even if a plot name exists.
                if (String.IsNullOrEmpty(this.CodigoDoTalhao))
                    return string.Empty;

                if (String.IsNullOrEmpty(this.NomeDoTalhao))
                    return this.CodigoDoTalhao;

                // If the trimmed, upper-cased name already contains the code, the name is returned
                // alone; otherwise the code is prefixed. Example: code "T1", name "Talhão t1"
                // gives "Talhão t1", while name "Norte" gives "T1 Norte". The check is a plain
                // substring test, so code "T1" also matches name "T10 Sul".
                return !this.NomeDoTalhao.Trim().ToUpper().Contains(this.CodigoDoTalhao.Trim().ToUpper())
                    ? String.Format("{0} {1}", this.CodigoDoTalhao, this.NomeDoTalhao)
                    : this.NomeDoTalhao;
            }
        }
        public string DescricaoDoTalhao
        {
            get
            {
                // The farm name is upper-cased before the replacements, so the prefix words match
                // in any case. Each replacement removes every occurrence, not only a leading one.
                string nomeFazenda = string.IsNullOrEmpty(this.NomeDaFazenda) ? string.Empty : this.NomeDaFazenda.Trim().ToUpper();
                if (!string.IsNullOrEmpty(nomeFazenda))
                {
                    // Example: "Fazenda Boa Vista" becomes "FAZENDA BOA VISTA", then " BOA VISTA",
                    // and is trimmed to "BOA VISTA".
                    nomeFazenda = nomeFazenda.Replace("FAZENDA", string.Empty);
                    nomeFazenda = nomeFazenda.Replace("FAZ.", string.Empty);
                    nomeFazenda = nomeFazenda.Replace("FAZ ", string.Empty);
                    nomeFazenda = nomeFazenda.Trim();
                }
                // An empty farm name still leaves the separator, giving " - T1 Norte".
                return string.Format("{0} - {1}", nomeFazenda, this.CodigoENomeDoTalhao);
            }
        }

        public string Descricao
        {
            get
            {
                // Same farm-name stripping as DescricaoDoTalhao. Unlike that text, the plot part
                // here is upper-cased and rebuilt from the code and name.
                string nomeFazenda = string.IsNullOrEmpty(this.NomeDaFazenda) ? string.Empty : this.NomeDaFazenda.Trim().ToUpper();
                if (!string.IsNullOrEmpty(nomeFazenda))
                {
                    nomeFazenda = nomeFazenda.Replace("FAZENDA", string.Empty);
                    nomeFazenda = nomeFazenda.Replace("FAZ.", string.Empty);
                    nomeFazenda = nomeFazenda.Replace("FAZ ", string.Empty);
                    nomeFazenda = nomeFazenda.Trim();
                }

                string codigoDoTalhao = string.IsNullOrEmpty(this.CodigoDoTalhao) ? string.Empty : this.CodigoDoTalhao.Trim().ToUpper();
                string nomeDoTalhao = string.IsNullOrEmpty(this.NomeDoTalhao) ? string.Empty : this.NomeDoTalhao.Trim().ToUpper();
                if (!string.IsNullOrEmpty(nomeDoTalhao))
                {
                    if (!string.IsNullOrEmpty(codigoDoTalhao))
                        nomeDoTalhao = nomeDoTalhao.Replace(codigoDoTalhao, string.Empty);
                    nomeDoTalhao = nomeDoTalhao.Replace("-", string.Empty);
                    nomeDoTalhao = nomeDoTalhao.Trim();
                }

                string codigoENomeDoTalhao = (string.IsNullOrEmpty(nomeDoTalhao)) ? codigoDoTalhao : string.Format("{0} {1}", codigoDoTalhao, nomeDoTalhao);
                // A zero area gives an empty description. Null crop or variety names concatenate
                // as empty text. Area.ToString follows the current culture and keeps the decimal
                // scale; any period is then turned into a comma. Example: 12.50m gives "12,50 ha",
                // and the full text might read "BOA VISTA - T1 NORTE - Soja X - 12,50 ha".
                return this.Area == 0 ? string.Empty : nomeFazenda + " - " + codigoENomeDoTalhao + " - " + this.NomeDaCultura + " " + this.NomeDaVariedade + " - " + (this.Area.ToString() + " ha").Replace(".", ",");
            }
        }
    }
}
