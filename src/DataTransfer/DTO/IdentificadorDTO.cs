/*
 * Bundles a Guid, an int Id and a byte array; the only constructor requires all three.
 */
using System;

namespace DataTransfer.DTO
{
	public class IdentificadorDTO
	{
		public IdentificadorDTO(Guid uid, int id, byte[] timeStamp)
		{
			Uid = uid;
			Id = id;
			// Stores the caller's array reference, not a copy, so later changes to that array show
			// here.
			TimeStamp = timeStamp;
		}

		public Guid Uid { get; set; }
		public int Id { get; set; }
		public byte[] TimeStamp { get; set; }
	}
}
