namespace Infra.Notifications
{
	/// <summary>Situação de uma entidade: New enquanto ainda não foi gravada.</summary>
	public enum State
	{
		New
	}
}
