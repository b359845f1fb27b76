/*
 * Records that a given profile may use a given interface element, tagged with the version of the
 * permission set it belongs to. The three ids use the same only-on-change setters as the other
 * business objects. Serialization is opt-in, so among the members declared here only the three ids
 * marked JsonProperty go into JSON.
 */
using DataTransfer.DTO;

namespace Domain.Administracao
{
    /// <summary>
    /// With MemberSerialization.OptIn, Json.NET serializes only members that carry JsonProperty;
    /// other members are skipped.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class PermissaoPorFuncionalidadeBO : BasicBO
    {
        [Newtonsoft.Json.JsonProperty]
        public int IdPerfil
        {
            get { return permissao_perfil; }
            set
            {
                if (permissao_perfil == value)
                    return;
                permissao_perfil = value;
                alterado(Propriedade.IdPerfil);
            }
        }

        private int permissao_perfil;

        [Newtonsoft.Json.JsonProperty]
        public int IdElementoDeInterface
        {
            get { return permissao_elementoDeInterface; }
            set
            {
                if (permissao_elementoDeInterface == value)
                    return;
                permissao_elementoDeInterface = value;
                alterado(Propriedade.IdElementoDeInterface);
            }
        }

        private int permissao_elementoDeInterface;

        [Newtonsoft.Json.JsonProperty]
        public int IdVersao
        {
            get { return permissao_idVersao; }
            set
            {
                if (permissao_idVersao == value)
                    return;
                permissao_idVersao = value;
                alterado(Propriedade.IdVersao);
            }
        }

        private int permissao_idVersao;
    }
}
