/*
 * Models a crop area with its own fields plus lazily loaded FazendaBO, TalhaoBO, CulturaBO,
 * VariedadeBO, CentroDeCustoBO, AnoAgricolaBO and EmpresaBO, each fetched through repositorio and
 * cached until the matching id setter clears it. Setters store a value and report it through
 * InformaModificacao only on a real change. They also report the derived columns
 * (ProducaoEstimada, Descricao, NomeDaCulturaEVariedade) that depend on it. Descricao and
 * NomeDaCulturaEVariedade build display text from the loaded objects, so reading them can trigger
 * repository queries and their "not found" exceptions. Atualiza copies a LavouraDTO through the
 * setters first, then fills the linked cost centre from the reloaded objects, creating one when
 * the DTO has no id.
 */
using System;
using DataTransfer.DTO;
using static DataTransfer.DTO.EditaLavouraDTO;
using Domain.ContabilidadeGerencial;
using Domain.ControleAgricola;

namespace Domain.PlanejamentoAgricola
{
    /// <summary>
    /// Sempre que acrescentar um novo campo acrescentar também no método Atualiza[nomeDaClasse] e nos métodos ConstráiBO,
    /// ConstróiDTO e ConstróiDTO específico nos mappers.
    /// </summary>
    public class LavouraBO : BasicBO
    {
        /// <summary>
        /// Caches for the related objects: null means not loaded yet, so the getters query
        /// repositorio, and each id setter resets its cache to null so the next read loads the
        /// object for the new id.
        /// </summary>
        private FazendaBO fazenda;
        private TalhaoBO talhao;
        private CulturaBO cultura;
        private VariedadeBO variedade;
        private CentroDeCustoBO centroDeCusto;
        private AnoAgricolaBO anoAgricola;
        private EmpresaBO empresa;

        /// <summary>
        /// Area × Produtividade rounded to two places away from zero: 0.5 and 0.25 give 0.125,
        /// shown as 0.13, where banker's rounding would give 0.12. Nothing is stored, so the Area
        /// and Produtividade setters report this column themselves.
        /// </summary>
        public decimal ProducaoEstimada => Decimal.Round(Area * Produtividade, 2, MidpointRounding.AwayFromZero);

        public string Descricao
        {
            get
            {
                // The farm name comes through Talhao.Fazenda, the plot's own farm, not through
                // IdFazenda, so reading Descricao loads Talhao first and can throw "Talhao não
                // encontrado!".
                var fazenda = string.IsNullOrEmpty(Talhao.Fazenda.Nome)
                    ? string.Empty
                    : Talhao.Fazenda.Nome.Trim().ToUpper();
                if (!string.IsNullOrEmpty(fazenda))
                {
                    // Replace removes every occurrence anywhere in the name, not only a prefix:
                    // "Fazenda Boa Vista" becomes "FAZENDA BOA VISTA", then " BOA VISTA", then
                    // "BOA VISTA" after the Trim.
                    fazenda = fazenda.Replace("FAZENDA", string.Empty);
                    fazenda = fazenda.Replace("FAZ.", string.Empty);
                    fazenda = fazenda.Replace("FAZ ", string.Empty);
                    fazenda = fazenda.Trim();
                }

                var codigoTalhao = string.IsNullOrEmpty(Talhao.Codigo) ? string.Empty : Talhao.Codigo.Trim().ToUpper();
                var nomeTalhao = string.IsNullOrEmpty(Talhao.Nome) ? string.Empty : Talhao.Nome.Trim().ToUpper();
                if (!string.IsNullOrEmpty(nomeTalhao))
                {
                    // The plot code is cut out of the name, then every hyphen goes: code "T01"
                    // with name "T01 - Baixada" leaves "BAIXADA". Hyphens inside the name itself
                    // are removed too.
                    if (!string.IsNullOrEmpty(codigoTalhao)) nomeTalhao = nomeTalhao.Replace(codigoTalhao, string.Empty);
                    nomeTalhao = nomeTalhao.Replace("-", string.Empty);
                    nomeTalhao = nomeTalhao.Trim();
                }

                // With no name left, the plot part is just the code, giving "T01"; otherwise it is
                // "T01 BAIXADA".
                var talhao = string.IsNullOrEmpty(nomeTalhao) ? codigoTalhao : codigoTalhao + " " + nomeTalhao;

                // A zero area yields an empty description, but only after Talhao and its farm were
                // loaded above, so a missing plot still throws.
                if (Area == Decimal.Zero)
                {
                    return string.Empty;
                }
                // The result reads "farm - plot - crop variety - area ha". Area.ToString() follows
                // the current culture, and the swap makes a dot-decimal culture print 120.5 as
                // "120,5 ha". The stored scale shows, so 120.50 prints as "120,50". With no
                // variety, the crop name is followed by a lone space.
                return fazenda + " - " + talhao + " - " + Cultura.Nome + " " +
                           (Variedade == null ? string.Empty : Variedade.Nome) +
                           " - " + (Area.ToString() + " ha").Replace(".", ",");
            }
        }

        public string NomeDaCulturaEVariedade
        {
            get
            {
                // This tests IdVariedade rather than the cache, so a set id whose variety is
                // missing throws "Variedade não encontrada!" from the Variedade getter.
                return IdVariedade == null ? Cultura.Nome : Cultura.Nome + " " + Variedade.Nome;
            }
        }

        /// <summary>
        /// Loads by idFazenda. Any exception from the query, or from setting Repositorio on a null
        /// result, becomes a plain Exception with only the message, so the cause is not kept and
        /// nothing is cached. Talhao, Cultura and Variedade follow the same pattern.
        /// </summary>
        public FazendaBO Fazenda
        {
            get
            {
                if (fazenda != null)
                {
                    return fazenda;
                }

                try
                {
                    fazenda = repositorio.Fazendas.ConsultaFazenda(idFazenda);
                    fazenda.Repositorio = repositorio;
                    return fazenda;
                }
                catch (Exception)
                {
                    throw new Exception("Fazenda não encontrada!");
                }
            }
        }

        public TalhaoBO Talhao
        {
            get
            {
                if (talhao != null)
                {
                    return talhao;
                }

                try
                {
                    talhao = repositorio.Talhoes.ConsultaTalhao(IdTalhao);
                    talhao.Repositorio = repositorio;
                    return talhao;
                }
                catch (Exception)
                {
                    throw new Exception("Talhao não encontrado!");
                }
            }
        }

        public CulturaBO Cultura
        {
            get
            {
                if (cultura != null)
                {
                    return cultura;
                }

                try
                {
                    cultura = repositorio.Culturas.Consulta(IdCultura);
                    cultura.Repositorio = repositorio;
                    return cultura;
                }
                catch (Exception)
                {
                    throw new Exception("Cultura não encontrada!");
                }
            }
        }

        public VariedadeBO Variedade
        {
            get
            {
                if (variedade != null)
                {
                    return variedade;
                }

                // Without an id there is nothing to load: null is returned, and Descricao then
                // prints no variety.
                if (IdVariedade == null)
                {
                    return null;
                }

                try
                {
                    variedade = repositorio.Variedades.ConsultaVariedade(IdVariedade.Value);
                    variedade.Repositorio = repositorio;
                    return variedade;
                }
                catch (Exception)
                {
                    throw new Exception("Variedade não encontrada!");
                }
            }
        }

        /// <summary>
        /// Unlike the getters above, a null result is checked explicitly and reported with the id
        /// in the message, while an exception from the query itself passes through unchanged.
        /// AnoAgricola and Empresa do the same.
        /// </summary>
        public CentroDeCustoBO CentroDeCusto
        {
            get
            {
                if (centroDeCusto != null)
                {
                    return centroDeCusto;
                }

                centroDeCusto = repositorio.CentrosDeCustos.Consulta(idCentroDeCusto);

                if (centroDeCusto == null)
                {
                    throw new Exception(string.Format("Centro de custo {0} não encontrado!",
                        idCentroDeCusto));
                }

                centroDeCusto.Repositorio = repositorio;
                return centroDeCusto;
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                if (anoAgricola != null)
                {
                    return anoAgricola;
                }

                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricola);

                if (anoAgricola == null)
                {
                    throw new Exception(string.Format("Ano agrícola {0} não encontrado!",
                        idAnoAgricola));
                }

                anoAgricola.Repositorio = repositorio;
                return anoAgricola;
            }
        }

        public EmpresaBO Empresa
        {
            get
            {
                if (empresa != null)
                {
                    return empresa;
                }

                empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);

                if (empresa == null)
                {
                    throw new Exception(string.Format("Empresa {0} não encontrada!", idEmpresa));
                }

                // An EmpresaBO that already carries a repository keeps it; every other related
                // object is given this object's repositorio.
                empresa.Repositorio = empresa.Repositorio ?? repositorio;
                return empresa;
            }
        }

        private string safra; ///NOT NULL
        public string Safra
        {
            get
            {
                return safra;
            }
            set
            {
                if (safra != value)
                {
                    safra = value;
                    InformaModificacao(Coluna.Safra);
                }
            }
        }

        private decimal area; ///NOT NULL
        public decimal Area
        {
            get
            {
                return area;
            }
            set
            {
                // Area feeds ProducaoEstimada and Descricao, so those derived columns are reported
                // along with Area itself.
                if (!Equals(area, value))
                {
                    area = value;
                    InformaModificacao(Coluna.ProducaoEstimada);
                    InformaModificacao(Coluna.Descricao);
                    InformaModificacao(Coluna.Area);
                }
            }
        }

        private int ordemDePlantio; ///NOT NULL
        public int OrdemDePlantio
        {
            get
            {
                return ordemDePlantio;
            }
            set
            {
                if (ordemDePlantio != value)
                {
                    ordemDePlantio = value;
                    InformaModificacao(Coluna.OrdemDePlantio);
                }
            }
        }

        private string tipoDeCultura; ///NOT NULL
        public string TipoDeCultura
        {
            get
            {
                return tipoDeCultura;
            }
            set
            {
                if (tipoDeCultura != value)
                {
                    tipoDeCultura = value;
                    InformaModificacao(Coluna.TipoDeCultura);
                }
            }
        }

        private int idCultura; ///NOT NULL
        public int IdCultura
        {
            get
            {
                return idCultura;
            }
            set
            {
                if (idCultura != value)
                {
                    idCultura = value;
                    InformaModificacao(Coluna.Cultura);
                    InformaModificacao(Coluna.Descricao);
                    InformaModificacao(Coluna.NomeDaCulturaEVariedade);
                    InformaModificacao(Coluna.IdCultura);
                    // Clearing the cache makes Cultura reload for the new id; Descricao and
                    // NomeDaCulturaEVariedade were reported because both print the crop name.
                    cultura = null;
                }
            }
        }

        private int? idVariedade; ///NULL
        public int? IdVariedade
        {
            get
            {
                return idVariedade;
            }
            set
            {
                if (!Equals(idVariedade, value))
                {
                    idVariedade = value;
                    InformaModificacao(Coluna.NomeDaCulturaEVariedade);
                    InformaModificacao(Coluna.Variedade);
                    InformaModificacao(Coluna.Descricao);
                    InformaModificacao(Coluna.IdVariedade);
                    // After clearing, Variedade reloads for the new id, or returns null when the
                    // id is null.
                    variedade = null;
                }
            }
        }

        private int populacao; ///NOT NULL
        public int Populacao
        {
            get
            {
                return populacao;
            }
            set
            {
                if (populacao != value)
                {
                    populacao = value;
                    InformaModificacao(Coluna.Populacao);
                }
            }
        }

        private int pms; ///NOT NULL
        public int Pms
        {
            get
            {
                return pms;
            }
            set
            {
                if (pms != value)
                {
                    pms = value;
                    InformaModificacao(Coluna.Pms);
                }
            }
        }

        private int? germinacao; ///NULL
        public int? Germinacao
        {
            get
            {
                return germinacao;
            }
            set
            {
                if (!Equals(germinacao, value))
                {
                    germinacao = value;
                    InformaModificacao(Coluna.Germinacao);
                }
            }
        }

        private decimal coeficienteDeAjuste; ///NOT NULL
        public decimal CoeficienteDeAjuste
        {
            get
            {
                return coeficienteDeAjuste;
            }
            set
            {
                if (!Equals(coeficienteDeAjuste, value))
                {
                    coeficienteDeAjuste = value;
                    InformaModificacao(Coluna.CoeficienteDeAjuste);
                }
            }
        }

        private decimal quantidadeUnitariaDeSementes; ///NOT NULL
        public decimal QuantidadeUnitariaDeSementes
        {
            get
            {
                return quantidadeUnitariaDeSementes;
            }
            set
            {
                if (!Equals(quantidadeUnitariaDeSementes, value))
                {
                    quantidadeUnitariaDeSementes = value;
                    InformaModificacao(Coluna.QuantidadeUnitariaDeSementes);
                }
            }
        }

        private decimal quantidadeTotalDeSementes; ///NOT NULL
        public decimal QuantidadeTotalDeSementes
        {
            get
            {
                return quantidadeTotalDeSementes;
            }
            set
            {
                if (!Equals(quantidadeTotalDeSementes, value))
                {
                    quantidadeTotalDeSementes = value;
                    InformaModificacao(Coluna.QuantidadeTotalDeSementes);
                }
            }
        }

        private decimal produtividade; ///NOT NULL
        public decimal Produtividade
        {
            get
            {
                return produtividade;
            }
            set
            {
                if (!Equals(produtividade, value))
                {
                    produtividade = value;
                    // Produtividade is a factor of ProducaoEstimada, hence the extra report.
                    InformaModificacao(Coluna.ProducaoEstimada);
                    InformaModificacao(Coluna.Produtividade);
                }
            }
        }

        private int idEmpresa; ///NOT NULL
        public int IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                if (idEmpresa != value)
                {
                    idEmpresa = value;
                    InformaModificacao(Coluna.Empresa);
                    InformaModificacao(Coluna.IdEmpresa);
                    empresa = null;
                }
            }
        }

        private bool situacao; ///NOT NULL
        public bool Situacao
        {
            get
            {
                return situacao;
            }
            set
            {
                if (situacao != value)
                {
                    situacao = value;
                    InformaModificacao(Coluna.Situacao);
                }
            }
        }

        private int idFazenda; ///NOT NULL
        public int IdFazenda
        {
            get
            {
                return idFazenda;
            }
            set
            {
                if (idFazenda != value)
                {
                    idFazenda = value;
                    // No Descricao report here: Descricao reads the farm through Talhao, so
                    // changing IdFazenda alone does not alter it.
                    InformaModificacao(Coluna.Fazenda);
                    InformaModificacao(Coluna.IdFazenda);
                    fazenda = null;
                }
            }
        }

        private int idTalhao; ///NOT NULL
        public int IdTalhao
        {
            get
            {
                return idTalhao;
            }
            set
            {
                if (idTalhao != value)
                {
                    idTalhao = value;
                    InformaModificacao(Coluna.Talhao);
                    // Descricao depends on the plot's code, name and farm, all of which change
                    // with the plot.
                    InformaModificacao(Coluna.Descricao);
                    InformaModificacao(Coluna.IdTalhao);
                    talhao = null;
                }
            }
        }

        private decimal percentagemColhida; ///NOT NULL
        public decimal PercentagemColhida
        {
            get
            {
                return percentagemColhida;
            }
            set
            {
                if (!Equals(percentagemColhida, value))
                {
                    percentagemColhida = value;
                    InformaModificacao(Coluna.PercentagemColhida);
                }
            }
        }

        private int idCentroDeCusto; ///NOT NULL
        public int IdCentroDeCusto
        {
            get
            {
                return idCentroDeCusto;
            }
            set
            {
                if (idCentroDeCusto != value)
                {
                    idCentroDeCusto = value;
                    InformaModificacao(Coluna.CentroDeCusto);
                    InformaModificacao(Coluna.IdCentroDeCusto);
                    centroDeCusto = null;
                }
            }
        }

        private int idAnoAgricola; ///NOT NULL
        public int IdAnoAgricola
        {
            get
            {
                return idAnoAgricola;
            }
            set
            {
                if (idAnoAgricola != value)
                {
                    idAnoAgricola = value;
                    InformaModificacao(Coluna.AnoAgricola);
                    InformaModificacao(Coluna.IdAnoAgricola);
                    anoAgricola = null;
                }
            }
        }

        private DateTime? dataDePlantioInicial; ///NULL
        public DateTime? DataDePlantioInicial
        {
            get
            {
                return dataDePlantioInicial;
            }
            set
            {
                if (!Equals(dataDePlantioInicial, value))
                {
                    dataDePlantioInicial = value;
                    InformaModificacao(Coluna.DataDePlantioInicial);
                }
            }
        }

        private DateTime? dataDePlantioFinal; ///NULL
        public DateTime? DataDePlantioFinal
        {
            get
            {
                return dataDePlantioFinal;
            }
            set
            {
                if (!Equals(dataDePlantioFinal, value))
                {
                    dataDePlantioFinal = value;
                    InformaModificacao(Coluna.DataDePlantioFinal);
                }
            }
        }

        private DateTime? dataMedia; ///NULL
        public DateTime? DataMedia
        {
            get
            {
                return dataMedia;
            }
            set
            {
                if (!Equals(dataMedia, value))
                {
                    dataMedia = value;
                    InformaModificacao(Coluna.DataMedia);
                }
            }
        }

        /// <summary>
        /// The DTO values go through the setters first, so changed ids clear their caches and the
        /// lookups below load objects for the new ids. If a lookup throws, the fields already
        /// assigned stay changed.
        /// </summary>
        public void Atualiza(LavouraDTO lavouraDTO)
        {
            Area = lavouraDTO.Area;
            DataDePlantioFinal = lavouraDTO.DataDePlantioFinal;
            DataDePlantioInicial = lavouraDTO.DataDePlantioInicial;
            DataMedia = lavouraDTO.DataMedia;
            Germinacao = lavouraDTO.Germinacao;
            IdAnoAgricola = lavouraDTO.IdAnoAgricola;
            IdCultura = lavouraDTO.IdCultura;
            IdEmpresa = lavouraDTO.IdEmpresa;
            IdFazenda = lavouraDTO.IdFazenda;
            IdTalhao = lavouraDTO.IdTalhao;
            // A variety id of 0 is stored as null, so Variedade, Descricao and
            // NomeDaCulturaEVariedade treat the area as having no variety.
            IdVariedade = lavouraDTO.IdVariedade == 0 ? (int?)null : lavouraDTO.IdVariedade;
            OrdemDePlantio = lavouraDTO.Ordem;
            PercentagemColhida = lavouraDTO.PercentagemColhida;
            Pms = lavouraDTO.Pms;
            Populacao = lavouraDTO.Populacao;
            Produtividade = lavouraDTO.Produtividade;
            QuantidadeTotalDeSementes = lavouraDTO.SementesTotal;
            QuantidadeUnitariaDeSementes = lavouraDTO.Sementes;
            Safra = lavouraDTO.Safra;
            Situacao = lavouraDTO.Situacao;
            TipoDeCultura = lavouraDTO.TipoDeCultura;

            // With IdLavoura 0, a fresh CentroDeCustoBO goes straight into the cache, so the
            // getter below returns it without a query. Otherwise the getter loads the one for
            // idCentroDeCusto, which Atualiza never changes.
            if (lavouraDTO.IdLavoura == 0)
            {
                centroDeCusto = new CentroDeCustoBO { Repositorio = repositorio };
            }

            // The cost centre mirrors the area: Ativo from Situacao, Capacidade from Area.
            CentroDeCusto.Ativo = Situacao;
            CentroDeCusto.Capacidade = Area;
            // The business unit comes from the FazendaBO loaded by IdFazenda, so a missing farm
            // throws "Fazenda não encontrada!" here.
            CentroDeCusto.IdUnidade = Fazenda.IdUnidadeDeNegocio;
            // The unit of measure is not taken from the DTO; it is read from the system parameter
            // on every call.
            CentroDeCusto.IdUnidadeDeMedida =
                repositorio.ParametrosDeSistema.ValorDeParametroAsInt("ID_UNIDADE_DE_MEDIDA_DE_LAVOURA");
            // The name joins AnoFormatado, the plot's CodigoENome, crop and variety, and the area
            // with grouping and at most two decimals in the current culture, followed by the
            // area-unit parameter. An area of 1234.5 prints "1,234.5" under a dot-decimal culture
            // and "1.234,5" under pt-BR.
            CentroDeCusto.Nome = string.Format("{0} - {1} - {2} - {3:#,##0.##} {4}",
                AnoAgricola.AnoFormatado,
                Talhao.CodigoENome,
                NomeDaCulturaEVariedade,
                Area,
                repositorio.ParametrosDeSistema.ValorDeParametro("UNIDADE_DE_AREA"));
            // Every cost centre filled here gets the type "Produtivo".
            CentroDeCusto.Tipo = "Produtivo";
        }
    }
}
