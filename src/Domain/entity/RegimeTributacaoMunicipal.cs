/*
 * Maps a municipal tax regime row (an id, a version stamp and a description) for LINQ to SQL, and
 * each setter calls SinalizaModificacao only when the new value differs from the stored one.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
	/// <summary>
	/// Names the table explicitly; the name matches the class name.
	/// </summary>
	[Table(Name="RegimeTributacaoMunicipal")]
	public class RegimeTributacaoMunicipal : BasicEntity
	{
		#region Fields
		
		int id;
		[Column(IsPrimaryKey=true, IsDbGenerated=true)]
		public override int Id
		{
			get { return this.id; }
			set
			{
				var oldValue = this.id;
				if (oldValue != value)
				{
					this.id = value;
					this.SinalizaModificacao(Property.Id);
				}
			}
		}

		byte[] timeStamp;
		[Column(IsVersion=true)]
		public override byte[] TimeStamp
		{
			get { return this.timeStamp; }
			set
			{
				var oldValue = this.timeStamp;
				// Reference comparison on the array, so a new array with equal bytes still counts
				// as changed.
				if (!object.Equals(oldValue, value))
				{
					this.timeStamp = value;
					this.SinalizaModificacao(Property.TimeStamp);
				}
			}
		}

		string descricao;
		[Column]
		public string Descricao
		{
			get { return this.descricao; }
			set
			{
				var oldValue = this.descricao;
				if (!string.Equals(oldValue, value, StringComparison.Ordinal))
				{
					this.descricao = value;
					this.SinalizaModificacao(Property.Descricao);
				}
			}
		}
		
		#endregion Fields
	}
}
