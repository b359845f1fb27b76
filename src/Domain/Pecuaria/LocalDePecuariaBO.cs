/*
 * Represents a livestock location: its company, stock item, business unit, capacity and capacity
 * unit, name and active flag. Each setter returns early when the value is unchanged and otherwise
 * calls Foi with that property's key. Its cost center is looked up from repositorio by a fixed
 * label and this Id on first read, then cached. Atualiza applies a DTO through the setters, so
 * only changed values call Foi.
 */
using DataTransfer.DTO;
using Domain.ContabilidadeGerencial;
using Infra;
using System;

namespace Domain.Pecuaria
{
    public class LocalDePecuariaBO : BasicBO
    {
        /// <summary>
        /// Caches the cost center loaded by CentroDeCusto. No member of this class clears it, so
        /// the first loaded value is kept afterwards.
        /// </summary>
        private CentroDeCustoBO centroDeCusto;

        private int idEmpresa;
        public int IdEmpresa
        {
            get
            {
                return idEmpresa;
            }
            set
            {
                if (idEmpresa == value)
                    return;
                idEmpresa = value;
                this.Foi(Propriedades.IdEmpresa);
            }
        }

        private int idItemDeEstoque;
        public int IdItemDeEstoque
        {
            get
            {
                return idItemDeEstoque;
            }
            set
            {
                if (idItemDeEstoque == value)
                    return;
                idItemDeEstoque = value;
                this.Foi(Propriedades.IdItemDeEstoque);
            }
        }

        private int idUnidadeDeNegocio;
        public int IdUnidadeDeNegocio
        {
            get
            {
                return idUnidadeDeNegocio;
            }
            set
            {
                if (idUnidadeDeNegocio == value)
                    return;
                idUnidadeDeNegocio = value;
                this.Foi(Propriedades.IdUnidadeDeNegocio);
            }
        }

        private int idUnidadeDeMedidaDaCapacidade;
        public int IdUnidadeDeMedidaDaCapacidade
        {
            get
            {
                return idUnidadeDeMedidaDaCapacidade;
            }
            set
            {
                if (idUnidadeDeMedidaDaCapacidade == value)
                    return;
                idUnidadeDeMedidaDaCapacidade = value;
                this.Foi(Propriedades.IdUnidadeDeMedidaDaCapacidade);
            }
        }

        private string nome;
        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                if (nome == value)
                    return;
                nome = value;
                this.Foi(Propriedades.Nome);
            }
        }

        private bool ativo;
        public bool Ativo
        {
            get
            {
                return ativo;
            }
            set
            {
                if (ativo == value)
                    return;
                ativo = value;
                this.Foi(Propriedades.Ativo);
            }
        }

        private int capacidade;
        public int Capacidade
        {
            get
            {
                return capacidade;
            }
            set
            {
                if (capacidade == value)
                    return;
                capacidade = value;
                this.Foi(Propriedades.Capacidade);
            }
        }

        public CentroDeCustoBO CentroDeCusto
        {
            get
            {
                if (centroDeCusto != null)
                    return centroDeCusto;

                // The lookup uses the fixed text "Local de pecuária" together with this location's
                // Id. A null result throws and is not cached.
                centroDeCusto = repositorio.CentrosDeCustos.Consulta("Local de pecuária", Id);
                if (centroDeCusto == null)
                    throw new Exception("Centro de custos não encontrado!");
                // The cost center gets this object's repository so it can reach stored data
                // itself.
                centroDeCusto.Repositorio = repositorio;
                return centroDeCusto;
            }
        }

        /// <summary>
        /// Copies every editable field through its setter. Id is not copied, and TimeStamp is
        /// assigned last.
        /// </summary>
        public void Atualiza(LocalDePecuariaDTO localDTO)
        {
            Ativo = localDTO.Ativo;
            Capacidade = localDTO.Capacidade;
            IdEmpresa = localDTO.IdEmpresa;
            IdItemDeEstoque = localDTO.IdItemDeEstoque;
            IdUnidadeDeMedidaDaCapacidade = localDTO.IdUnidadeDeMedidaDaCapacidade;
            IdUnidadeDeNegocio = localDTO.IdUnidadeDeNegocio;
            Nome = localDTO.Nome;
            TimeStamp = localDTO.TimeStamp;
        }
    }
}
