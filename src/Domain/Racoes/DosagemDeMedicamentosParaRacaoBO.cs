/*
 * Holds one medicine dosing record for a feed batch, together with its dosed-medicine lines, and
 * keeps the two in step. Each scalar setter raises a change notification only when the value
 * really changes. Atualiza loads the record from a DTO, drops every existing line and rebuilds
 * them, attaching each through AdicionaMedicamentoDosado. Attaching subscribes the line's
 * DosagemChanged to the parent's PropertyChanged, so later "Id" and "Repositorio" changes on the
 * parent flow down to every line. Removing a line must undo that subscription, which
 * RemoveMedicamentoDosado does before taking the line out of the list.
 */
using Constants;
using DataTransfer.DTO;
using Domain.interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Racoes
{
    public class DosagemDeMedicamentosParaRacaoBO : BasicBO
    {
        /// <summary>
        /// These three are plain fields, so writing them, including in Atualiza, raises no change
        /// notification, unlike the properties below.
        /// </summary>
        public int IdBatelada;
        public int IdRacao;
        public int IdGranja;

        private int idPrescricao;
        private decimal quantidadeDeRacaoDaBatelada;
        private int? idUsuario;
        private DateTime? dataEHora;

        public int IdPrescricao
        {
            get { return idPrescricao; }
            set
            {
                if (idPrescricao == value) return;
                idPrescricao = value;
                NotifyPropertyChanged("IdPrescricao");
            }
        }

        public decimal QuantidadeDeRacaoDaBatelada
        {
            get { return quantidadeDeRacaoDaBatelada; }
            set
            {
                // decimal.Equals compares by value, so changing 1.0 to 1.00 counts as no change
                // and raises nothing.
                if (decimal.Equals(quantidadeDeRacaoDaBatelada, value)) return;
                quantidadeDeRacaoDaBatelada = value;
                NotifyPropertyChanged("QuantidadeDeRacaoDaBatelada");
            }
        }

        public int? IdUsuario
        {
            get { return idUsuario; }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against a value as
                // different, so null to 5 notifies but null to null does not.
                if (Nullable.Equals(idUsuario, value)) return;
                idUsuario = value;
                NotifyPropertyChanged("IdUsuario");
            }
        }

        public DateTime? DataEHora
        {
            get { return dataEHora; }
            set
            {
                if (Nullable.Equals(dataEHora, value)) return;
                dataEHora = value;
                NotifyPropertyChanged("DataEHora");
            }
        }

        /// <summary>
        /// The reference is read-only but the list is mutable; go through the add and remove
        /// methods so each line's event subscription stays paired with its presence in the list.
        /// </summary>
        public List<MedicamentoDosadoBO> MedicamentosDosados { get; } = new List<MedicamentoDosadoBO>();

        public void AdicionaMedicamentoDosado(MedicamentoDosadoBO medicamentoDosado)
        {
            MedicamentosDosados.Add(medicamentoDosado);
            // Overwrites whatever IdDosagem the line already had with this record's current Id.
            medicamentoDosado.IdDosagem = this.Id;
            medicamentoDosado.Repositorio = this.repositorio;
            // Adding the same instance twice stores it twice and subscribes its handler twice.
            PropertyChanged += medicamentoDosado.DosagemChanged;
        }

        public void AdicionaMedicamentosDosados(IEnumerable<MedicamentoDosadoBO> medicamentosDosados)
        {
            foreach (var medicamentoDosado in medicamentosDosados) AdicionaMedicamentoDosado(medicamentoDosado);
        }

        public void RemoveMedicamentoDosado(MedicamentoDosadoBO medicamentoDosado)
        {
            // Unsubscribing first means a dropped line stops following the parent's Id and
            // repository.
            PropertyChanged -= medicamentoDosado.DosagemChanged;
            MedicamentosDosados.Remove(medicamentoDosado);
        }

        public void RemoveMedicamentosDosados()
        {
            // ToList snapshots the lines first, because removing from the list while enumerating
            // it directly would throw InvalidOperationException.
            foreach (var o in MedicamentosDosados.ToList()) RemoveMedicamentoDosado(o);
        }

        public void Atualiza(DosagemDeMedicamentosParaRacaoDTO dosagemDTO)
        {
            // Log is optional: with no Log, both DataEHora and IdUsuario become null. Batelada,
            // Granja, Prescricao and Racao are dereferenced without checks, so the DTO must carry
            // them.
            DataEHora = dosagemDTO.Log?.DataEHora;
            IdBatelada = dosagemDTO.Batelada.Id;
            IdGranja = dosagemDTO.Granja.Id;
            IdPrescricao = dosagemDTO.Prescricao.Id;
            IdRacao = dosagemDTO.Racao.Id;
            IdUsuario = dosagemDTO.Log?.IdUsuario;
            QuantidadeDeRacaoDaBatelada = dosagemDTO.Batelada.QuantidadeDeRacao;
            this.TimeStamp = dosagemDTO.TimeStamp;

            // Clearing first unsubscribes the old lines, and the rebuilt list then mirrors the DTO
            // exactly, with no merge by Id.
            RemoveMedicamentosDosados();
            foreach (var medicamentoDosadoDTO in dosagemDTO.MedicamentosDosados)
            {
                var medicamentoDosado = new MedicamentoDosadoBO
                {
                    DoseMgPorKgPV = medicamentoDosadoDTO.DoseMgPorKgPV,
                    Id = medicamentoDosadoDTO.Id,
                    IdDosagem = medicamentoDosadoDTO.IdDosagem,
                    IdMedicamento = medicamentoDosadoDTO.Medicamento.Id,
                    InclusaoKgPorTon = medicamentoDosadoDTO.InclusaoKgPorTon,
                    InclusaoKgTotal = medicamentoDosadoDTO.InclusaoKgTotal,
                    InclusaoEfetivaKgTotal = medicamentoDosadoDTO.InclusaoEfetivaKgTotal,
                };
                // Attaching resets IdDosagem to this record's Id: a DTO line with IdDosagem 7,
                // loaded into a record whose Id is 9, ends with IdDosagem 9.
                AdicionaMedicamentoDosado(medicamentoDosado);
            }
        }

        public class MedicamentoDosadoBO : BasicBO
        {
            private int idDosagem;
            private int idMedicamento;
            private decimal doseMgPorKgPV;
            private decimal inclusaoKgPorTon;
            private decimal inclusaoKgTotal;
            private decimal inclusaoEfetivaKgTotal;

            public int IdDosagem
            {
                get { return idDosagem; }
                set
                {
                    if (idDosagem == value) return;
                    idDosagem = value;
                    NotifyPropertyChanged("IdDosagem");
                }
            }

            public int IdMedicamento
            {
                get { return idMedicamento; }
                set
                {
                    if (idMedicamento == value) return;
                    idMedicamento = value;
                    NotifyPropertyChanged("IdMedicamento");
                }
            }

            public decimal DoseMgPorKgPV
            {
                get { return doseMgPorKgPV; }
                set
                {
                    if (decimal.Equals(doseMgPorKgPV, value)) return;
                    doseMgPorKgPV = value;
                    NotifyPropertyChanged("DoseMgPorKgPV");
                }
            }

            public decimal InclusaoKgPorTon
            {
                get { return inclusaoKgPorTon; }
                set
                {
                    if (decimal.Equals(inclusaoKgPorTon, value)) return;
                    inclusaoKgPorTon = value;
                    NotifyPropertyChanged("InclusaoKgPorTon");
                }
            }

            public decimal InclusaoKgTotal
            {
                get { return inclusaoKgTotal; }
                set
                {
                    if (decimal.Equals(inclusaoKgTotal, value)) return;
                    inclusaoKgTotal = value;
                    NotifyPropertyChanged("InclusaoKgTotal");
                }
            }

            public decimal InclusaoEfetivaKgTotal
            {
                get { return inclusaoEfetivaKgTotal; }
                set
                {
                    if (decimal.Equals(inclusaoEfetivaKgTotal, value)) return;
                    inclusaoEfetivaKgTotal = value;
                    NotifyPropertyChanged("InclusaoEfetivaKgTotal");
                }
            }

            /// <summary>
            /// Acts only on the parent's "Id" and "Repositorio" change names and ignores all
            /// others. The sender is expected to be a DosagemDeMedicamentosParaRacaoBO; with any
            /// other sender the as-cast yields null and the member access throws.
            /// </summary>
            public void DosagemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdDosagem = (sender as DosagemDeMedicamentosParaRacaoBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as DosagemDeMedicamentosParaRacaoBO).Repositorio;
                        break;
                }
            }
        }
    }
}
