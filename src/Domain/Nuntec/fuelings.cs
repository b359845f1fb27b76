/*
 * Defines the XmlSerializer shape of a fuelings document. Repeated fueling children sit directly
 * under the root with no wrapper element and fill Itens. Each one carries integer ids, decimal
 * odometer and hourmeter values, two timestamps, and a nested pointing with a fuel id and an
 * amount.
 */
namespace Domain.Nuntec
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "fuelings")]
    public class fuelings
    {
        [XmlElement("fueling")]
        public List<fueling> Itens { get; set; }

        public class fueling
        {
            [XmlElement("id")]
            public int Id { get; set; }

            [XmlElement("odometer")]
            public decimal Odometer { get; set; }

            [XmlElement("hourmeter")]
            public decimal Hourmeter { get; set; }

            /// <summary>
            /// XmlSerializer reads DateTime elements in xs:dateTime form, so other text formats
            /// make deserialization fail. An absent element leaves the default value.
            /// </summary>
            [XmlElement("created-at")]
            public DateTime CreatedAt { get; set; }

            [XmlElement("start-at")]
            public DateTime StartAt { get; set; }

            [XmlElement("pointing")]
            public pointing Pointing { get; set; }

            [XmlElement("operator-id")]
            public int OperatorId { get; set; }

            [XmlElement("station")]
            public int Station { get; set; }

            [XmlElement("vehicle-id")]
            public int VehicleId { get; set; }

            [XmlElement("operation-id")]
            public int OperationId { get; set; }
        }

        public class pointing
        {
            /// <summary>
            /// FuelId stays a string, so unlike Amount it is not parsed as a number.
            /// </summary>
            [XmlElement("fuel-id")]
            public string FuelId { get; set; }

            [XmlElement("amount")]
            public decimal Amount { get; set; }
        }
    }
}
