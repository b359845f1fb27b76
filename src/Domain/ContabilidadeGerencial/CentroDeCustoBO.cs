/*
 * Holds a cost center's fields and calls notify only when a setter receives a different value, so
 * equal assignments raise nothing. The business unit is exposed in two ways: as IdUnidade and as a
 * UnidadeDeNegocio object that is loaded on first read through the shared repositorio. Changing
 * the id drops the cached object, so the next read loads the new unit. Atualiza fills every field
 * from a LocalDePecuariaBO and marks the center as coming from that location.
 */
using Domain.Pecuaria;
using Infra;
using System;

namespace Domain.ContabilidadeGerencial
{
    public class CentroDeCustoBO : BasicBO
    {
        #region propriedades
        
        private int? idUnidade;
        public int? IdUnidade
        {
            get { return idUnidade; }
            set
            {
                // Equal values return before notify, so reassigning the same id neither raises
                // notifications nor drops the cached unit.
                if (idUnidade == value) return;
                idUnidade = value;
                 
                // Both the object and the id are announced as changed, because UnidadeDeNegocio is
                // derived from this id.
                notify(DAL.Constants.CentroDeCusto.UnidadeDeNegocio);
                notify(DAL.Constants.CentroDeCusto.IdUnidade);
                // Clearing the cache makes the next UnidadeDeNegocio read query the repository for
                // the new id; if the id became null, that read returns null instead.
                unidadeDeNegocio = null;

            }
        }

        private UnidadeDeNegocioBO unidadeDeNegocio;
        public UnidadeDeNegocioBO UnidadeDeNegocio
        {
            get
            {
                // A cached unit is returned without a query; only the IdUnidade setter empties
                // this cache.
                if (unidadeDeNegocio != null) return unidadeDeNegocio;
                if (!IdUnidade.HasValue)
                {
                    return null;
                }

                // An id that matches no unit throws below; the field stays null, so a later read
                // queries again.
                unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidade.Value);
                if (unidadeDeNegocio == null)
                {
                    throw new Exception(string.Format("Unidade de negócio {0} não encontrada!", idUnidade.Value));
                }

                // The loaded unit keeps any repository it already had and otherwise receives this
                // object's repository.
                unidadeDeNegocio.Repositorio = unidadeDeNegocio.Repositorio ?? this.repositorio;
                return unidadeDeNegocio;
            }
        }

        private string nome;
        public string Nome
        {
            get { return nome; }
            set
            {
                if (nome == value) return;
                nome = value;

                notify(DAL.Constants.CentroDeCusto.Nome);
            }
        }

        private bool ativo;
        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if (ativo == value) return;
                ativo = value;

                notify(DAL.Constants.CentroDeCusto.Ativo);
            }
        }

        private string tipo;
        public string Tipo
        {
            get { return tipo; }
            set
            {
                if (tipo == value) return;
                tipo = value;

                notify(DAL.Constants.CentroDeCusto.Tipo);
            }
        }

        private int? idUnidadeDeMedida;
        public int? IdUnidadeDeMedida
        {
            get { return idUnidadeDeMedida; }
            set
            {
                if (idUnidadeDeMedida == value) return;
                idUnidadeDeMedida = value;

                notify(DAL.Constants.CentroDeCusto.IdUnidadeDeMedida);
            }
        }

        private decimal? capacidade;
        public decimal? Capacidade
        {
            get { return capacidade; }
            set
            {
                if (capacidade == value) return;
                capacidade = value;

                notify(DAL.Constants.CentroDeCusto.Capacidade);
            }
        }

        private int? idItemDeEstoque;
        public int? IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque == value) return;
                idItemDeEstoque = value;

                notify(DAL.Constants.CentroDeCusto.IdItemDeEstoque);
            }
        }

        private decimal? quantidadeProduzida;
        public decimal? QuantidadeProduzida
        {
            get { return quantidadeProduzida; }
            set
            {
                if (quantidadeProduzida == value) return;
                quantidadeProduzida = value;

                notify(DAL.Constants.CentroDeCusto.QuantidadeProduzida);
            }
        }

        private string periodo;
        public string Periodo
        {
            get { return periodo; }
            set
            {
                if (periodo == value) return;
                periodo = value;

                notify(DAL.Constants.CentroDeCusto.Periodo);
            }
        }

        private string origem;
        public string Origem
        {
            get { return origem; }
            set
            {
                if (origem == value) return;
                origem = value;

                notify(DAL.Constants.CentroDeCusto.Origem);
            }
        }

        private int? idOrigem;
        public int? IdOrigem
        {
            get { return idOrigem; }
            set
            {
                if (idOrigem == value) return;
                idOrigem = value;

                notify(DAL.Constants.CentroDeCusto.IdOrigem);
            }
        }

        private int? idEmpresa;
        public int? IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;

                notify(DAL.Constants.CentroDeCusto.IdEmpresa);
            }
        }

        #endregion

        /// <summary>
        /// Every value goes through the property setters, so only fields that actually change raise
        /// notifications, and a different IdUnidade also clears the cached unit. IdOrigem takes the
        /// location's Id, and Origem and Tipo are fixed texts; together they record which location
        /// produced this cost center. Capacidade is converted with a decimal cast.
        /// </summary>
        public void Atualiza(LocalDePecuariaBO local)
        {
            this.Ativo = local.Ativo;
            this.Capacidade = (decimal)local.Capacidade;
            this.IdItemDeEstoque = local.IdItemDeEstoque;
            this.IdOrigem = local.Id;
            this.IdUnidadeDeMedida = local.IdUnidadeDeMedidaDaCapacidade; 
            this.IdUnidade = local.IdUnidadeDeNegocio;
            this.Nome = local.Nome;
            this.Origem = "Local de pecuária";
            this.Tipo = "Produtivo";
        }
    }
}
