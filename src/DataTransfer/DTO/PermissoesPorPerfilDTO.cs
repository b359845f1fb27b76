/*
 * Models each profile's permissions as a tree whose nodes nest further Permissao lists.
 * PermissoesDeUltimoNivel flattens that tree into its leaves.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
	public class PermissoesPorPerfilDTO
	{
		public List<Perfil> Perfis { get; set; }

		public class Perfil
		{
			public int Id { get; set; }
			public List<Permissao> Permissoes { get; set; }

			/// <summary>
			/// Always builds a new list. The local function walks depth-first in list order and
			/// skips a null list. It adds a node only when its Permissoes is null or empty, and
			/// descends into it otherwise. For example, [X{Y, Z{}}, W] gives Y, Z, W, and X itself
			/// is never added. A null element throws.
			/// </summary>
			public List<Permissao> PermissoesDeUltimoNivel()
			{
				var ultimoNivel = new List<Permissao>();
				void adiciona(IEnumerable<Permissao> permissoes)
				{
					if (permissoes == null) return;
					foreach (var permissao in permissoes)
					{
						if (permissao.Permissoes == null || !permissao.Permissoes.Any())
							ultimoNivel.Add(permissao);
						else
							adiciona(permissao.Permissoes);
					}
				}
				adiciona(Permissoes);
				return ultimoNivel;
			}
		}

		public class Permissao
		{
			public int IdElementoDeInterface { get; set; }
			public bool? IsPermitido { get; set; }
			public List<Permissao> Permissoes { get; set; }
		}
	}
}
