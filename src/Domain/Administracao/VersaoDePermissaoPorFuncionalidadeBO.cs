/*
 * Records a version of the per-functionality permission set: when it was made and, optionally, by
 * which user id, with the same only-on-change setters as the other business objects.
 */
using System;

namespace Domain.Administracao
{
    public class VersaoDePermissaoPorFuncionalidadeBO : BasicBO
    {
        public DateTime DataEHora
        {
            get { return dataEHora; }
            set
            {
                // DateTime.Equals compares ticks and ignores Kind.
                if (DateTime.Equals(dataEHora, value))
                    return;
                dataEHora = value;
                alterado(Propriedade.DataEHora);
            }
        }

        private DateTime dataEHora;

        public int? IdUsuario
        {
            get { return idUsuario; }
            set
            {
                if (Nullable.Equals(idUsuario, value))
                    return;
                idUsuario = value;
                alterado(Propriedade.IdUsuario);
            }
        }

        private int? idUsuario;
    }
}
