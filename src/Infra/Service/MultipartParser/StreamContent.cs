using System.IO;

namespace Infra.Service.MultipartParser
{
	/// <summary>Um arquivo recebido num formulário multipart: o nome do campo, o nome do arquivo e o seu conteúdo.</summary>
	public class StreamContent
	{
		/// <summary>Nome do campo do formulário que trouxe o arquivo.</summary>
		public string PropertyName { get; set; }

		public string FileName { get; set; }

		public byte[] Data { get; set; }

		/// <summary>Extensão do nome do arquivo, sem o ponto ("pdf"); vazia quando não há.</summary>
		public string FileExtension
		{
			get { return string.IsNullOrEmpty(FileName) ? string.Empty : Path.GetExtension(FileName).TrimStart('.'); }
		}
	}
}
