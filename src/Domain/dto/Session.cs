/*
 * Holds one client session: its id, last access time, login count, database name, logged-in user,
 * and the client machine's name, IP and Windows user.
 */
using DataTransfer.DTO;
using System;

namespace Domain.dto {
	public class Session {
		 
		public string SessionId { get; set; }
		public DateTime DataEHoraDoUltimoAcesso { get; set; }
		public int NumeroDeLogins { get; set; }
		public string NomeDoBancoDeDados { get; set; }
		public UsuarioDTO Usuario { get; set; } 
		public string NomeDoComputadorCliente { get; set; }
		public string EnderecoIpDoComputadorCliente { get; set; }
		public string NomeDoUsuarioNoWindows { get; set; }
	}
}
