namespace DataTransfer.DTO
{
	public class HierarquiaDeContasDoBudgetDTO
	{
		public class Conta
		{
		}
	}
}
