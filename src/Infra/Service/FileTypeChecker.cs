using System.IO;
using System.Linq;
using System.Xml;

namespace Infra.Service
{
	/// <summary>Reconhece o tipo de um arquivo pelo conteúdo (assinatura dos primeiros bytes), não pela extensão.</summary>
	public class FileTypeChecker
	{
		private static readonly byte[][] AssinaturasDeImagens =
		{
			new byte[] { 0xFF, 0xD8, 0xFF },                               // JPEG
			new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, // PNG
			new byte[] { 0x47, 0x49, 0x46, 0x38, 0x37, 0x61 },             // GIF87a
			new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 },             // GIF89a
			new byte[] { 0x42, 0x4D },                                     // BMP
			new byte[] { 0x49, 0x49, 0x2A, 0x00 },                         // TIFF (little-endian)
			new byte[] { 0x4D, 0x4D, 0x00, 0x2A }                          // TIFF (big-endian)
		};

		/// <summary>Verdadeiro quando o conteúdo começa por "%PDF".</summary>
		public bool IsPdf(byte[] dados)
		{
			return comecaCom(dados, 0, new byte[] { 0x25, 0x50, 0x44, 0x46 });
		}

		/// <summary>Verdadeiro para JPEG, PNG, GIF, BMP, TIFF e WEBP.</summary>
		public bool IsImage(byte[] dados)
		{
			if (AssinaturasDeImagens.Any(a => comecaCom(dados, 0, a))) return true;
			return comecaCom(dados, 0, new byte[] { 0x52, 0x49, 0x46, 0x46 }) && comecaCom(dados, 8, new byte[] { 0x57, 0x45, 0x42, 0x50 });
		}

		/// <summary>Verdadeiro quando o conteúdo é um documento XML bem formado.</summary>
		public bool IsXml(byte[] dados)
		{
			if (dados == null || dados.Length == 0) return false;
			var configuracao = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			try
			{
				using (var leitor = XmlReader.Create(new MemoryStream(dados), configuracao))
				{
					var temElemento = false;
					while (leitor.Read())
						if (leitor.NodeType == XmlNodeType.Element) temElemento = true;
					return temElemento;
				}
			}
			catch (XmlException)
			{
				return false;
			}
		}

		private static bool comecaCom(byte[] dados, int posicao, byte[] assinatura)
		{
			if (dados == null || dados.Length < posicao + assinatura.Length) return false;
			for (var i = 0; i < assinatura.Length; i++)
				if (dados[posicao + i] != assinatura[i]) return false;
			return true;
		}
	}
}
