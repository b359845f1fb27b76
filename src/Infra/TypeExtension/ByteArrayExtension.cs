namespace Infra.TypeExtension
{
	public static class ByteArrayExtension
	{
		/// <summary>
		/// Os últimos 4 bytes (big-endian, como o rowversion/timestamp do SQL Server) como inteiro, para comparar versões
		/// de um registro; 0 quando não há bytes.
		/// </summary>
		public static int ConvertToInt(this byte[] bytes)
		{
			if (bytes == null || bytes.Length == 0) return 0;
			var valor = 0;
			for (var i = System.Math.Max(0, bytes.Length - 4); i < bytes.Length; i++)
				valor = unchecked((valor << 8) | bytes[i]);
			return valor;
		}
	}
}
