namespace Infra.NFe
{
	public class VerificadorDeVersaoDeNFe
	{
		/// <summary>Verdadeiro para as versões de NF-e que o sistema lê: 2.00, 3.10 e 4.00 (o tipo devolvido por <see cref="NFeDeserializer"/>).</summary>
		public bool IsVersaoSuportada(System.Type tipoDaNFe)
		{
			return tipoDaNFe == typeof(nfe200.TNFeInfNFe)
				|| tipoDaNFe == typeof(nfe310.TNFeInfNFe)
				|| tipoDaNFe == typeof(nfe400.TNFeInfNFe);
		}
	}
}
