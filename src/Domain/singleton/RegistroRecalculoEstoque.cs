/*
 * Keeps a process-wide set of database names, normalised by trimming and upper-casing with the
 * current culture, which callers register, remove and query. All three methods are marked
 * Synchronized, which on static methods locks on the type object, so they run one at a time
 * against the shared dictionary.
 */
using System.Collections.Generic;

namespace Domain.singleton
{
    public static class RegistroRecalculoEstoque
    {
        /// <summary>
        /// Used as a set: key and value are the same normalised name, so " base1 " and "BASE1"
        /// share one entry.
        /// </summary>
        static readonly Dictionary<string, string> bancosDeDados = new Dictionary<string, string>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static void Registra(string nomeDoBancoDeDados)
        {
            if (nomeDoBancoDeDados == null)
            {
                return;
            }
            string normalizado = nomeDoBancoDeDados.Trim().ToUpper();
            if (normalizado.Length == 0)
            {
                return;
            }
            // Registering a name already present does nothing, so repeated calls never reach Add
            // with a duplicate key, which would throw.
            if (bancosDeDados.ContainsKey(normalizado) == false)
            {
                bancosDeDados.Add(normalizado, normalizado);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static void Remove(string nomeDoBancoDeDados)
        {
            if (nomeDoBancoDeDados == null)
            {
                return;
            }
            string normalizado = nomeDoBancoDeDados.Trim().ToUpper();
            if (normalizado.Length == 0)
            {
                return;
            }
            if (bancosDeDados.ContainsKey(normalizado))
            {
                bancosDeDados.Remove(normalizado);
            }
        }

        /// <summary>
        /// Null or blank input always yields false, consistent with Registra, which never stores
        /// such names.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static bool Contem(string nomeDoBancoDeDados)
        {
            if (nomeDoBancoDeDados == null)
            {
                return false;
            }
            string normalizado = nomeDoBancoDeDados.Trim().ToUpper();
            if (normalizado.Length == 0)
            {
                return false;
            }
            return bancosDeDados.ContainsKey(normalizado);
        }
    }
}
