/*
 * Holds one batch record's company id, batch number, receipt date, protocol number and status,
 * each raising a change notification only when its value really changes. Atualiza copies all of
 * these, plus the TimeStamp, from a transfer object through the same setters.
 */
namespace Domain.Servicos
{
	public class LoteDeRPSBO : BasicBO
	{
		private int idEmpresa;
		public int IdEmpresa
		{
			get
			{
				return idEmpresa;
			}
			set
			{
				// The equality guard keeps listeners from hearing about assignments that leave the
				// value unchanged, such as Atualiza writing back identical data.
				if (idEmpresa == value) return;
				idEmpresa = value;
				onpropertychanged(nameof(IdEmpresa));
			}
		}
		private int numeroDoLote;
		public int NumeroDoLote
		{
			get
			{
				return numeroDoLote;
			}
			set
			{
				if (numeroDoLote == value) return;
				numeroDoLote = value;
				onpropertychanged(nameof(NumeroDoLote));
			}
		}
		private System.DateTime? dataRecebimento;
		public System.DateTime? DataRecebimento
		{
			get
			{
				return dataRecebimento;
			}
			set
			{
				if (dataRecebimento == value) return;
				dataRecebimento = value;
				onpropertychanged(nameof(DataRecebimento));
			}
		}
		private string numeroProtocolo;
		public string NumeroProtocolo
		{
			get
			{
				return numeroProtocolo;
			}
			set
			{
				if (numeroProtocolo == value) return;
				numeroProtocolo = value;
				onpropertychanged(nameof(NumeroProtocolo));
			}
		}
		private int situacao;
		public int Situacao
		{
			get
			{
				return situacao;
			}
			set
			{
				if (situacao == value) return;
				situacao = value;
				onpropertychanged(nameof(Situacao));
			}
		}
		/// <summary>
		/// Goes through the public setters instead of the fields, so only the properties whose
		/// incoming value differs raise a notification.
		/// </summary>
		public void Atualiza(DataTransfer.DTO.LoteDeRPSDTO loteDTO)
		{
			DataRecebimento = loteDTO.DataRecebimento;
			IdEmpresa = loteDTO.IdEmpresa;
			NumeroDoLote = loteDTO.NumeroDoLote;
			NumeroProtocolo = loteDTO.NumeroProtocolo;
			Situacao = loteDTO.Situacao;
			TimeStamp = loteDTO.TimeStamp;
		}
	}
}
