/*
 * Describes one shipment of a production order from a packing house of origin to a destination
 * warehouse, with the issue date, the driver id and the vehicle plate. Every property follows one
 * pattern: compare, store, then pass the property name to LegacyNotifyPropertyChanged, so a value
 * reassigned unchanged is never reported. Atualiza loads the whole state from an
 * ExpedicaoPackingDTO, including the base Id and TimeStamp, which makes it the way to refresh an
 * instance from stored data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Linq.Mapping;
using Constants;
using DataTransfer.DTO;

namespace Domain.Packing
{
    public class ExpedicaoPackingBO : BasicBO
    {
        private int idOrdemDeProducao;
        public int IdOrdemDeProducao
        {
            get { return idOrdemDeProducao; }
            set
            {
                if (idOrdemDeProducao != value)
                {
                    idOrdemDeProducao = value;
                    LegacyNotifyPropertyChanged("IdOrdemDeProducao");
                }
            }
        }

        private DateTime dataDeEmissao;
        public DateTime DataDeEmissao
        {
            get { return dataDeEmissao; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // counts as equal and raises no notification.
                if (dataDeEmissao != value)
                {
                    dataDeEmissao = value;
                    LegacyNotifyPropertyChanged("DataDeEmissao");
                }
            }
        }

        private int idPackingHouseDeOrigem;
        public int IdPackingHouseDeOrigem
        {
            get { return idPackingHouseDeOrigem; }
            set
            {
                if (idPackingHouseDeOrigem != value)
                {
                    idPackingHouseDeOrigem = value;
                    LegacyNotifyPropertyChanged("IdPackingHouseDeOrigem");
                }
            }
        }

        private int idArmazemDeDestino;
        public int IdArmazemDeDestino
        {
            get { return idArmazemDeDestino; }
            set
            {
                if (idArmazemDeDestino != value)
                {
                    idArmazemDeDestino = value;
                    LegacyNotifyPropertyChanged("IdArmazemDeDestino");
                }
            }
        }

        private int idMotorista;
        public int IdMotorista
        {
            get { return idMotorista; }
            set
            {
                if (idMotorista != value)
                {
                    idMotorista = value;
                    LegacyNotifyPropertyChanged("IdMotorista");
                }
            }
        }

        private string placaDoVeiculo;
        public string PlacaDoVeiculo
        {
            get { return placaDoVeiculo; }
            set
            {
                // The plate is kept exactly as given; because the comparison is ordinal, a
                // difference only in letter case or spacing still counts as a change.
                if (placaDoVeiculo != value)
                {
                    placaDoVeiculo = value;
                    LegacyNotifyPropertyChanged("PlacaDoVeiculo");
                }
            }
        }

        /// <summary>
        /// Copies the base fields Id and TimeStamp before the shipment data; each assignment goes
        /// through its setter, so only the fields that differ from the DTO notify.
        /// </summary>
        public void Atualiza(ExpedicaoPackingDTO expedicaoDTO)
        {
            Id = expedicaoDTO.Id;
            TimeStamp = expedicaoDTO.TimeStamp;
            IdOrdemDeProducao = expedicaoDTO.IdOrdemDeProducao;
            DataDeEmissao = expedicaoDTO.DataDeEmissao;
            IdPackingHouseDeOrigem = expedicaoDTO.IdPackingHouseDeOrigem;
            IdArmazemDeDestino = expedicaoDTO.IdArmazemDeDestino;
            IdMotorista = expedicaoDTO.IdMotorista;
            PlacaDoVeiculo = expedicaoDTO.PlacaDoVeiculo;
        }
    }
}
