/*
 * Loads an NF-e XML stream into an XDocument with DTD processing prohibited and no resolver. It
 * finds the first infNFe element at any depth, so nfeProc, NFe or a bare infNFe all work. It
 * chooses the class for that layout from the versao attribute and deserializes only that element.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Infra.NFe
{
	/// <summary>
	/// Lê o XML de uma NF-e (nfeProc, NFe ou só infNFe) e devolve o grupo infNFe da versão do arquivo:
	/// nfe200.TNFeInfNFe, nfe310.TNFeInfNFe ou nfe400.TNFeInfNFe.
	/// </summary>
	public class NFeDeserializer
	{
		private const string NamespaceDaNFe = "http://www.portalfiscal.inf.br/nfe";

		public object Deserialize(Stream xml)
		{
			XDocument documento;
			using (var leitor = XmlReader.Create(xml, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
				documento = XDocument.Load(leitor);

			var infNFe = documento.Descendants().FirstOrDefault(e => e.Name.LocalName == "infNFe");
			if (infNFe == null) throw new InvalidOperationException("O XML não contém o grupo infNFe de uma NF-e.");

			var versao = (string)infNFe.Attribute("versao");
			System.Type tipo;
			switch (versao)
			{
				case "2.00": tipo = typeof(nfe200.TNFeInfNFe); break;
				case "3.10": tipo = typeof(nfe310.TNFeInfNFe); break;
				case "4.00": tipo = typeof(nfe400.TNFeInfNFe); break;
				default: throw new NotSupportedException("Versão " + versao + " de NF-e não suportada.");
			}

			// The root override lets XmlSerializer read infNFe, normally a nested element, as the
			// root of its own reader. The namespace must match the file's, or the element is not
			// recognized.
			var serializador = new XmlSerializer(tipo, new XmlRootAttribute("infNFe") { Namespace = NamespaceDaNFe });
			using (var leitor = infNFe.CreateReader())
				return serializador.Deserialize(leitor);
		}
	}
}
