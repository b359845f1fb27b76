/*
 * Reuses every member of RetiradaDeMaterialDTO unchanged and adds nothing of its own.
 */
namespace DataTransfer.DTO
{
	public class DevolucaoDeMaterialDTO : RetiradaDeMaterialDTO
	{
	}
}
