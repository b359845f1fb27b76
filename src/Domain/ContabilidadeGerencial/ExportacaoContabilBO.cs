/*
 * Stores the seven values of one export record (a company id, a run date, the start and end dates
 * of a period, a system name, an entry count and a total) on top of BasicBO. Each setter returns
 * early when the new value equals the stored one, so OnPropertyChanged runs only on a real change.
 * Atualiza is the bulk entry point: it pushes every value of an ExportacaoContabilDTO through
 * those setters, so a refresh with identical data makes no calls at all.
 */
using DataTransfer.DTO;
using System;

namespace Domain.ContabilidadeGerencial
{
    public class ExportacaoContabilBO : BasicBO
    {
        #region Membros

        private int idEmpresa;
        private DateTime dataDeRealizacao;
        private DateTime dataInicial;
        private DateTime dataFinal;
        private string sistemaDeContabilidade;
        private int numeroDeLancamentos;
        private decimal valorTotal;

        #endregion

        #region Propriedades

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) { return; }
                idEmpresa = value;
                OnPropertyChanged(Jr.IdEmpresa);
            }
        }

        public DateTime DataDeRealizacao
        {
            get { return dataDeRealizacao; }
            set
            {
                // DateTime.Equals compares ticks only, so two values at the same instant but with
                // a different Kind count as equal and do not reach OnPropertyChanged.
                if (DateTime.Equals(dataDeRealizacao, value)) { return; }
                dataDeRealizacao = value;
                OnPropertyChanged(Jr.DataDeRealizacao);
            }
        }

        public DateTime DataInicial
        {
            get { return dataInicial; }
            set
            {
                if (DateTime.Equals(dataInicial, value)) { return; }
                dataInicial = value;
                OnPropertyChanged(Jr.DataInicial);
            }
        }

        public DateTime DataFinal
        {
            get { return dataFinal; }
            set
            {
                if (DateTime.Equals(dataFinal, value)) { return; }
                dataFinal = value;
                OnPropertyChanged(Jr.DataFinal);
            }
        }

        public string SistemaDeContabilidade
        {
            get { return sistemaDeContabilidade; }
            set
            {
                // Ordinal comparison: null and null count as equal, but null and an empty string
                // do not, so switching between them does trigger the call.
                if (string.Equals(sistemaDeContabilidade, value)) { return; }
                sistemaDeContabilidade = value;
                OnPropertyChanged(Jr.SistemaDeContabilidade);
            }
        }

        public int NumeroDeLancamentos
        {
            get { return numeroDeLancamentos; }
            set
            {
                if (numeroDeLancamentos == value) { return; }
                numeroDeLancamentos = value;
                OnPropertyChanged(Jr.NumeroDeLancamentos);
            }
        }

        public decimal ValorTotal
        {
            get { return valorTotal; }
            set
            {
                if (decimal.Equals(valorTotal, value)) { return; }
                valorTotal = value;
                OnPropertyChanged(Jr.ValorTotal);
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Atualiza os dados do BO utilizando a camada de serviço como intermediária.
        /// </summary>
        public void Atualiza(ExportacaoContabilDTO exportacaoDTO)
        {
            // Each assignment goes through its setter, so unchanged values are skipped; TimeStamp
            // is not among the copied values. A null DTO throws NullReferenceException here,
            // before any property has changed.
            DataDeRealizacao = exportacaoDTO.DataDeRealizacao;
            DataFinal = exportacaoDTO.DataFinal;
            DataInicial = exportacaoDTO.DataInicial;
            IdEmpresa = exportacaoDTO.IdEmpresa;
            NumeroDeLancamentos = exportacaoDTO.NumeroDeLancamentos;
            SistemaDeContabilidade = exportacaoDTO.SistemaDeContabilidade;
            ValorTotal = exportacaoDTO.ValorTotal;
        }
        #endregion
    }
}
