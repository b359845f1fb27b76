/*
 * Builds user preference DTOs that store a named variable's value as text, with one overload each
 * for string, int and DateTime values. The text form is produced here, so code reading a
 * preference must parse it back in the same format.
 */
namespace Domain.Administracao
{
    using System;
    using DataTransfer.DTO;

    public class PreferenciaDeUsuarioFactory
    {
        public PreferenciaDeUsuarioDTO Cria(int idUsuario, string nomeDaVariavel, string valorDaVariavel)
        {
            return new PreferenciaDeUsuarioDTO
            {
                IdUsuario = idUsuario,
                NomeDaVariavel = nomeDaVariavel,
                ValorDaVariavel = valorDaVariavel
            };
        }

        /// <summary>
        /// Convert.ToString uses the current culture; for example, 42 becomes "42".
        /// </summary>
        public PreferenciaDeUsuarioDTO Cria(int idUsuario, string nomeDaVariavel, int valorDaVariavel)
        {
            return new PreferenciaDeUsuarioDTO
            {
                IdUsuario = idUsuario,
                NomeDaVariavel = nomeDaVariavel,
                ValorDaVariavel = Convert.ToString(valorDaVariavel)
            };
        }

        /// <summary>
        /// The time of day is dropped. The day and month are padded to two digits and the year has
        /// four; the "/" in the pattern is replaced by the current culture's date separator.
        /// </summary>
        public PreferenciaDeUsuarioDTO Cria(int idUsuario, string nomeDaVariavel, DateTime valorDaVariavel)
        {
            return new PreferenciaDeUsuarioDTO
            {
                IdUsuario = idUsuario,
                NomeDaVariavel = nomeDaVariavel,
                ValorDaVariavel = valorDaVariavel.ToString("dd/MM/yyyy")
            };
        }
    }
}
