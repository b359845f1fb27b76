/*
 * Parses a one-record fuelings XML with FuelingsDeserializer and checks that ids, decimal readings
 * and the nested pointing element reach the typed result.
 */
using Domain.Nuntec;
using Xunit;

namespace Domain.Tests
{
	public class NuntecTests
	{
		[Fact]
		public void C4_63_FuelingsDeserializer_le_os_abastecimentos_do_xml()
		{
			// Hyphenated names such as vehicle-id and fuel-id are expected on VehicleId and
			// FuelId, and decimals use a dot separator.
			string xml = "<fuelings><fueling><id>7</id><odometer>1200.5</odometer><hourmeter>0</hourmeter>"
				+ "<created-at>2024-03-01T10:00:00</created-at><start-at>2024-03-01T09:55:00</start-at>"
				+ "<pointing><fuel-id>DIESEL</fuel-id><amount>80.25</amount></pointing>"
				+ "<operator-id>3</operator-id><station>1</station><vehicle-id>42</vehicle-id><operation-id>9</operation-id></fueling></fuelings>";

			fuelings resultado = new FuelingsDeserializer().Deserialize(xml);

			var abastecimento = Assert.Single(resultado.Itens);
			Assert.Equal(7, abastecimento.Id);
			Assert.Equal(1200.5m, abastecimento.Odometer);
			Assert.Equal(42, abastecimento.VehicleId);
			Assert.Equal("DIESEL", abastecimento.Pointing.FuelId);
			Assert.Equal(80.25m, abastecimento.Pointing.Amount);
		}
	}
}
