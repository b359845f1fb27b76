/*
 * Models permissions as a tree of features. Each Funcionalidade holds its own Permissoes and child
 * features, and PermissoesDeUltimoNivel gathers the permissions of the leaf features only.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataTransfer.DTO
{
	public class PermissoesPorFuncionalidadeDTO
	{
		public List<Funcionalidade> Permissoes { get; set; }

		public class Funcionalidade
		{
			public int IdElemento { get; set; }
			public List<Permissao> Permissoes { get; set; }
			public List<Funcionalidade> Funcionalidades { get; set; }

			/// <summary>
			/// A feature with no children returns its own Permissoes: the same list instance, or a
			/// new empty one if that list is null. A feature with children ignores its own list and
			/// concatenates its children's leaf results in order. For example, children A with two
			/// permissions and B with a null list give two permissions. A null child throws, and a
			/// cyclic tree recurses until the stack overflows.
			/// </summary>
			public List<Permissao> PermissoesDeUltimoNivel()
			{
				if (Funcionalidades == null || !Funcionalidades.Any())
					return Permissoes ?? new List<Permissao>();
				return Funcionalidades.SelectMany(f => f.PermissoesDeUltimoNivel()).ToList();
			}
		}

		public class Permissao
		{
			public int IdElemento { get; set; }
			public int IdPerfil { get; set; }
			public bool? IsPermitido { get; set; }
		}
	}
}
