/*
 * Holds a farm's fields (owning company, name, business unit, an int Ativa and state registration)
 * as a BasicBO whose setters store a value and report its column through InformaModificacao only
 * when it differs from the current one. LavouraBO reads IdUnidadeDeNegocio from here when it fills
 * its cost centre.
 */
namespace Domain.PlanejamentoAgricola
{
    public class FazendaBO : BasicBO
    {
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
                    InformaModificacao(Coluna.IdEmpresa);
                }
            }
        }

        private string nome; ///NOT NULL
        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                // String != is ordinal and case-sensitive, so "Boa Vista" to "BOA VISTA" counts as
                // a change, while null to null does not.
                if (nome != value)
                {
                    nome = value;
                    InformaModificacao(Coluna.Nome);
                }
            }
        }

        private int idUnidadeDeNegocio; ///NOT NULL
        public int IdUnidadeDeNegocio
        {
            get
            {
                return idUnidadeDeNegocio;
            }
            set
            {
                if (idUnidadeDeNegocio != value)
                {
                    idUnidadeDeNegocio = value;
                    InformaModificacao(Coluna.IdUnidadeDeNegocio);
                }
            }
        }

        private int ativa; ///NOT NULL
        public int Ativa
        {
            get
            {
                return ativa;
            }
            set
            {
                // Ativa is an int, not a bool, so any change of value, such as 1 to 2, is
                // reported.
                if (ativa != value)
                {
                    ativa = value;
                    InformaModificacao(Coluna.Ativa);
                }
            }
        }

        private string inscricaoEstadual; ///NOT NULL
        public string InscricaoEstadual
        {
            get
            {
                return inscricaoEstadual;
            }
            set
            {
                if (inscricaoEstadual != value)
                {
                    inscricaoEstadual = value;
                    InformaModificacao(Coluna.InscricaoEstadual);
                }
            }
        }
    }
}
