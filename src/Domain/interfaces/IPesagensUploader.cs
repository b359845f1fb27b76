/*
 * Declares an uploader that queues PesagemDTO items and processes them through a void method
 * taking an object state. That shape matches the System.Threading TimerCallback delegate. It
 * exposes PropertyChanged through INotifyPropertyChanged.
 */
using DataTransfer.DTO;
using System;
using System.ComponentModel;

namespace Domain.interfaces
{
    public interface IPesagensUploader : INotifyPropertyChanged
    {
        void IncluiPesagemNaFila(PesagemDTO pesagens);
        void ProcessaPesagens(object stateInfo);

        DateTime? DataEHoraDoUltimoUpload { get; set; }
        int NumeroDePesagensParaUpload { get; set; }
    }
}
