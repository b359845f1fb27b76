namespace Infra.Type
{
	/// <summary>Dois objetos emparelhados (por exemplo, um débito e o crédito que o quita).</summary>
	public class Par
	{
		public Par(object primeiro, object segundo)
		{
			Primeiro = primeiro;
			Segundo = segundo;
		}

		public object Primeiro { get; }

		public object Segundo { get; }
	}
}
