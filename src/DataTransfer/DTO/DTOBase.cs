/*
 * Declares an empty abstract base class marked as a data contract.
 */
using System.Runtime.Serialization;

namespace DataTransfer.DTO
{
	[DataContract]
	public abstract class DTOBase
	{
	}
}
