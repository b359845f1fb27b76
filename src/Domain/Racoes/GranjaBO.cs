/*
 * Models a farm record as a business object whose setters skip unchanged values and call Notifica
 * for the changed property and for any property derived from it. Related data is loaded from the
 * repository on first read and then cached: the storage location comes from its optional id, and
 * the cost centers come from the farm id, which also yields the main cost center. Changing Id or
 * IdLocalDeArmazenagem drops the matching caches, so the next read loads them again.
 */
using Domain.ContabilidadeGerencial;
using Domain.Estoques;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Racoes
{
    public class GranjaBO : BasicBO
    {
        public override int Id
        {
            get { return this.id; }
            set
            {
                if (id == value)
                    return;
                id = value;
                // Both cost-center caches were loaded for the old Id, so they are cleared here;
                // otherwise the farm would keep returning another farm's centers.
                centrosDeCustos = null;
                centroDeCustoPrincipal = null;
                Notifica(nameof(CentrosDeCustos));
                Notifica(nameof(CentroDeCustosPrincipal));
                Notifica(nameof(Id));
            }
        }

        public override byte[] TimeStamp
        {
            get { return this.timeStamp; }
            set
            {
                // object.Equals on arrays compares references, so assigning a new array with the
                // same bytes still counts as a change and notifies.
                if (object.Equals(timeStamp, value)) return;
                timeStamp = value;
                Notifica(nameof(TimeStamp));
            }
        }

        public string Nome
        {
            get { return this.nome; }
            set
            {
                if (string.Equals(nome, value, StringComparison.Ordinal)) return;
                nome = value;
                Notifica(nameof(Nome));
            }
        }

        public int IdUnidadeDeNegocio
        {
            get { return this.idUnidadeDeNegocio; }
            set
            {
                if (idUnidadeDeNegocio == value) return;
                idUnidadeDeNegocio = value;
                Notifica(nameof(IdUnidadeDeNegocio));
            }
        }

        public int? IdLocalDeArmazenagem
        {
            get { return this.idLocalDeArmazenagem; }
            set
            {
                if (idLocalDeArmazenagem == value) return;
                idLocalDeArmazenagem = value;
                localDeArmazenagem = null;
                Notifica(nameof(LocalDeArmazenagem));
                Notifica(nameof(IdLocalDeArmazenagem));
            }
        }

        public string Situacao
        {
            get { return this.situacao; }
            set
            {
                if (string.Equals(situacao, value, StringComparison.Ordinal)) return;
                situacao = value;
                // IsAtiva is computed from Situacao, so its change is signalled along with
                // Situacao.
                Notifica(nameof(IsAtiva));
                Notifica(nameof(Situacao));
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive: "ativa", "Ativa " and null all give false.
        /// </summary>
        public bool IsAtiva =>Situacao == "Ativa";

        public LocalDeArmazenagemBO LocalDeArmazenagem
        {
            get
            {
                if (localDeArmazenagem != null)
                    return localDeArmazenagem;
                // A null id means the farm has no location, and the getter returns null instead of
                // failing; an id the repository cannot resolve throws.
                if (IdLocalDeArmazenagem == null)
                    return null;
                this.localDeArmazenagem = repositorio.LocaisDeArmazenagem.ConsultaLocal(IdLocalDeArmazenagem.Value);
                if (localDeArmazenagem == null)
                    throw new Exception("Local de armazenagem não encontrado!");
                // Passing the repository on lets the loaded location resolve its own lazily loaded
                // properties.
                localDeArmazenagem.Repositorio = repositorio;
                return localDeArmazenagem;
            }
        }

        public List<CentroDeCustoBO> CentrosDeCustos
        {
            get
            {
                // The cached list is returned as is, so every caller shares the same instance
                // until Id changes.
                if (centrosDeCustos != null)
                    return centrosDeCustos;
                if (repositorio == null)
                    throw new Exception("Falha ao acessar o repósitorio de centros de custos!");
                this.centrosDeCustos = repositorio.Granjas.ListaCentrosDeCustos(Id);
                repositorio.Associa(centrosDeCustos);
                return centrosDeCustos;
            }
        }

        public CentroDeCustoBO CentroDeCustosPrincipal
        {
            get
            {
                if (centroDeCustoPrincipal != null)
                    return centroDeCustoPrincipal;
                // Takes the first center in list order that is linked to a business unit. If
                // several qualify, the order the repository returns decides. The inventory's
                // Contabiliza reads IdUnidade.Value from this center.
                centroDeCustoPrincipal = CentrosDeCustos.FirstOrDefault(c => c.IdUnidade.HasValue);
                if(centroDeCustoPrincipal == null)
                    throw new Exception("A granja não possui um centro de custos relacionado a uma unidade de negócios!");
                return centroDeCustoPrincipal;
            }
        }

        private int? idLocalDeArmazenagem;
        private LocalDeArmazenagemBO localDeArmazenagem;
        private List<CentroDeCustoBO> centrosDeCustos;
        private CentroDeCustoBO centroDeCustoPrincipal;
        private int id;
        private byte[] timeStamp;
        private string nome;
        private int idUnidadeDeNegocio;
        private string situacao;
    }
}
