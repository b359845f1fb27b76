/*
 * Represents a system user as a change-tracked business object: name, password, active flag,
 * e-mail, manager id, purchasing limit and profile id. Perfil loads the user's PerfilBO from the
 * repository on first read and keeps it until IdPerfil changes, which clears the cached profile.
 * Atualiza copies a UsuarioDTO through the setters, so only the fields that differ are recorded as
 * changed.
 */
using System;

namespace Domain.Administracao
{
    using DataTransfer.DTO;

    public class UsuarioBO : BasicBO
    {
        public string Nome
        {
            get { return nome; }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                alterado(Propriedade.Nome);
            }
        }

        private string nome;

        public string Senha
        {
            get { return senha; }
            set
            {
                // The password is stored exactly as given; nothing here transforms it.
                if (String.Equals(senha, value, StringComparison.Ordinal))
                    return;
                senha = value;
                alterado(Propriedade.Senha);
            }
        }

        private string senha;

        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if (ativo == value)
                    return;
                ativo = value;
                alterado(Propriedade.Ativo);
            }
        }

        private bool ativo;

        public int IdPerfil
        {
            get { return idPerfil; }
            set
            {
                if (idPerfil == value)
                    return;
                idPerfil = value;
                // Both Perfil and IdPerfil are reported, and the cached profile is dropped so that
                // the next Perfil read loads the new one. Without this reset, Perfil would keep
                // returning the old profile.
                alterado(Propriedade.Perfil);
                alterado(Propriedade.IdPerfil);
                perfil = null;
            }
        }

        private int idPerfil;
        private PerfilBO perfil;

        public string Email
        {
            get { return email; }
            set
            {
                if (String.Equals(email, value, StringComparison.Ordinal))
                    return;
                email = value;
                alterado(Propriedade.Email);
            }
        }

        private string email;

        public int? IdUsuarioGestor
        {
            get { return idUsuarioGestor; }
            set
            {
                if (Nullable.Equals(idUsuarioGestor, value))
                    return;
                idUsuarioGestor = value;
                alterado(Propriedade.IdUsuarioGestor);
            }
        }

        private int? idUsuarioGestor;

        public decimal ValorAlcadaCompras
        {
            get { return valorAlcadaCompras; }
            set
            {
                // decimal.Equals ignores scale, so 1.0m to 1.00m counts as unchanged.
                if (decimal.Equals(valorAlcadaCompras, value))
                    return;
                valorAlcadaCompras = value;
                alterado(Propriedade.ValorAlcadaCompras);
            }
        }

        private decimal valorAlcadaCompras;

        /// <summary>
        /// Lazy load: the profile is fetched once per IdPerfil and then reused. If the lookup
        /// returns null, an Exception is thrown and nothing is cached, so the next read queries
        /// again. The loaded profile is given this user's repository before it is returned.
        /// </summary>
        public PerfilBO Perfil
        {
            get
            {
                if (perfil != null)
                    return perfil;

                perfil = repositorio.Perfis.ConsultaPerfil(idPerfil);

                if (perfil == null)
                {
                    throw new Exception("Perfil não encontrado!");
                }

                perfil.Repositorio = repositorio;
                return perfil;
            }
        }

        public void Atualiza(UsuarioDTO usuarioDTO)
        {
            this.Ativo = usuarioDTO.Ativo;
            this.Email = usuarioDTO.Email;
            // When the DTO has the same IdPerfil, the setter returns early and the cached profile
            // is kept.
            this.IdPerfil = usuarioDTO.IdPerfil;
            this.IdUsuarioGestor = usuarioDTO.IdUsuarioGestor;
            this.Nome = usuarioDTO.Nome;
            this.Senha = usuarioDTO.Senha;
            // Unlike ArquivoBO.Atualiza, this also copies TimeStamp; Id is not touched.
            this.TimeStamp = usuarioDTO.TimeStamp;
            this.ValorAlcadaCompras = usuarioDTO.ValorAlcadaCompras;
        }

        /// <summary>
        /// Goes through the Senha setter, so setting the current password again records no change.
        /// </summary>
        public void AlteraSenha(string senha)
        {
            this.Senha = senha;
        }
    }
}
