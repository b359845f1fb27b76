/*
 * Holds one event record: who created a business object, when, its origin, class and serialized
 * data, and when it was processed. Every setter returns early on an equal value and otherwise
 * stores it and raises OnPropertyChanged with the matching Fields key, so notifications fire only
 * on real changes.
 */
using System;
using Domain.selectable;
using Newtonsoft.Json;
using DataTransfer.DTO.annotation;
using Domain.interfaces;
using DataTransfer.DTO;

namespace Domain.Evento {
	/// <summary>
	/// Registro gerencial de criação de algum objeto de negócio, que serve para que apenas administradores possam verificar o que aconteceu no sistema.
	/// </summary>
	public class EventoBO : BasicBO {

		private int id;					[IdGerenciador]
		public override int Id { get { return id; } 														set { if (id == value)			return; id = value;						OnPropertyChanged(Fields.Id); } }
		/// <summary>
		/// object.Equals on arrays compares references, so assigning a new array with identical
		/// bytes still counts as a change and raises the notification.
		/// </summary>
		private byte[] timeStamp;				[TimeStamp]
		public override byte[] TimeStamp { get { return timeStamp; } 											set { if (object.Equals(timeStamp, value))			return; timeStamp = value;						OnPropertyChanged(Fields.TimeStamp); } }
		private DateTime dataEHoraDaCriacao;				[DataHoraDaCriacao] 	
		public DateTime DataEHoraDaCriacao { get { return dataEHoraDaCriacao; } 											set { if (DateTime.Equals(dataEHoraDaCriacao, value))			return; dataEHoraDaCriacao = value;						OnPropertyChanged(Fields.DataEHoraDaCriacao); } }
		private int idUsuario;					[IdUsuario] 
		public int IdUsuario { get { return idUsuario; } 														set { if (idUsuario == value)			return; idUsuario = value;						OnPropertyChanged(Fields.IdUsuario); } }
		/// <summary>
		/// Ordinal comparison is case-sensitive, so changing only letter case, for example "a" to
		/// "A", stores the value and notifies.
		/// </summary>
		private string origem;				[Descricao] 	
		public string Origem { get { return origem; } 														set { if (string.Equals(origem, value, StringComparison.Ordinal))			return; origem = value;						OnPropertyChanged(Fields.Origem); } }
		private int idOrigem;					[Descricao] 	
		public int IdOrigem { get { return idOrigem; } 														set { if (idOrigem == value)			return; idOrigem = value;						OnPropertyChanged(Fields.IdOrigem); } }
		private string classe;				[Descricao] 	
		public string Classe { get { return classe; } 												set { if (string.Equals(classe, value, StringComparison.Ordinal))			return; classe = value;						OnPropertyChanged(Fields.Classe); } }
		private string dados;				[Descricao(JsonTypeDB.TEXT)] 	
		public string Dados { get { return dados; } 												set { if (string.Equals(dados, value, StringComparison.Ordinal))			return; dados = value;						OnPropertyChanged(Fields.Dados); } }
		/// <summary>
		/// Nullable.Equals treats two nulls as equal, so setting null over null does not notify,
		/// while going from null to a value does.
		/// </summary>
		private DateTime? dataEHoraDoProcessamento;			[DataHoraDoProcessamento] 	[ConvertEmptyStrToNull]
		public DateTime? DataEHoraDoProcessamento { get { return dataEHoraDoProcessamento; } 									set { if (Nullable.Equals(dataEHoraDoProcessamento, value))			return; dataEHoraDoProcessamento = value;						OnPropertyChanged(Fields.DataEHoraDoProcessamento); } }
	}
}
