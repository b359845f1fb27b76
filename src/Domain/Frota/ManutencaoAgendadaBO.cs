/*
 * Holds one scheduled maintenance of a fixed-asset item, with the planned and performed hour
 * reading, kilometres and date. Every setter returns early on an unchanged value and otherwise
 * stores it and calls ln with the property's name. GeraProximaManutencao in
 * AgendaDeManutencoesService fills only the planned field that matches TipoDeCiclo ("Dias",
 * "Horas" or "Km") and finds an existing record by comparing that field, so the other planned
 * fields keep whatever they held.
 */
namespace Domain.Frota
{
    using DataTransfer.DTO;
    using System;

    public class ManutencaoAgendadaBO : BasicBO
    {
        /// <summary>
        /// Nullable. GeraProximasManutencoes groups future maintenances by this id to hand each
        /// rule its own records.
        /// </summary>
        private int? idRegra;
        private int idItemDeImobilizado;
        private int idTipoDeManutencao;
        private string tipoDeCiclo;
        /// <summary>
        /// Planned values, of which the agenda service sets only the one matching TipoDeCiclo; in
        /// this class the ...Realizado fields below are filled only through Atualiza.
        /// </summary>
        private int? horimetroPrevisto;
        private int? kmPrevisto;
        private DateTime? dataPrevista;
        private int? horimetroRealizado;
        private int? kmRealizado;
        private DateTime? dataRealizada;
        private string observacoes;

        public int? IdRegra
        {
            get => this.idRegra;
            set
            {
                if (this.IdRegra == value)
                {
                    return;
                }

                this.idRegra = value;
                this.ln("IdRegra");
            }
        }

        public int IdItemDeImobilizado
        {
            get => this.idItemDeImobilizado;
            set
            {
                if (this.idItemDeImobilizado == value)
                {
                    return;
                }

                this.idItemDeImobilizado = value;
                this.ln("IdItemDeImobilizado");
            }
        }

        public int IdTipoDeManutencao 
        {
            get => this.idTipoDeManutencao;
            set
            {
                if (this.idTipoDeManutencao == value)
                {
                    return;
                }

                this.idTipoDeManutencao = value;
                this.ln("IdTipoDeManutencao");
            }
        }

        /// <summary>
        /// Copied from the rule by the agenda service, which switches on "Dias", "Horas" and "Km"
        /// and returns no maintenance for any other value.
        /// </summary>
        public string TipoDeCiclo
        {
            get => this.tipoDeCiclo;
            set
            {
                if (this.tipoDeCiclo == value)
                {
                    return;
                }

                this.tipoDeCiclo = value;
                this.ln("TipoDeCiclo");
            }
        }

        public int? HorimetroPrevisto
        {
            get => this.horimetroPrevisto;
            set
            {
                // Compares through the property getter, which returns the same field, so it
                // behaves like the other setters; int? equality treats two nulls as equal.
                if (this.HorimetroPrevisto == value)
                {
                    return;
                }

                this.horimetroPrevisto = value;
                this.ln("HorimetroPrevisto");
            }
        }

        public int? KmPrevisto
        {
            get => this.kmPrevisto;
            set
            {
                if (this.KmPrevisto == value)
                {
                    return;
                }

                this.kmPrevisto = value;
                this.ln("KmPrevisto");
            }
        }

        public DateTime? DataPrevista
        {
            get => this.dataPrevista;
            set
            {
                if (this.dataPrevista == value)
                {
                    return;
                }

                this.dataPrevista = value;
                this.ln("DataPrevista");
            }
        }

        public int? HorimetroRealizado
        {
            get => this.horimetroRealizado;
            set
            {
                if (this.HorimetroRealizado == value)
                {
                    return;
                }

                this.horimetroRealizado = value;
                this.ln("HorimetroRealizado");
            }
        }

        public int? KmRealizado 
        {
            get => this.kmRealizado;
            set
            {
                if (this.KmRealizado == value)
                {
                    return;
                }

                this.kmRealizado = value;
                this.ln("KmRealizado");
            }
        }

        public DateTime? DataRealizada
        {
            get => this.dataRealizada;
            set
            {
                if (this.dataRealizada == value)
                {
                    return;
                }

                this.dataRealizada = value;
                this.ln("DataRealizada");
            }
        }

        public string Observacoes
        {
            get => this.observacoes;
            set
            {
                if (this.observacoes == value)
                {
                    return;
                }

                this.observacoes = value;
                this.ln("Observacoes");
            }
        }

        /// <summary>
        /// Copies every field from the DTO through the setters, TimeStamp included, so only values
        /// that differ reach ln. Unlike the agenda service, it also sets the performed values.
        /// </summary>
        public void Atualiza(ManutencaoAgendadaDTO manutencaoAgendadaDTO)
        {
            this.DataPrevista = manutencaoAgendadaDTO.DataPrevista;
            this.DataRealizada = manutencaoAgendadaDTO.DataRealizada;
            this.HorimetroPrevisto = manutencaoAgendadaDTO.HorimetroPrevisto;
            this.HorimetroRealizado = manutencaoAgendadaDTO.HorimetroRealizado;
            this.IdItemDeImobilizado = manutencaoAgendadaDTO.IdItemDeImobilizado;
            this.IdRegra = manutencaoAgendadaDTO.IdRegra;
            this.IdTipoDeManutencao = manutencaoAgendadaDTO.IdTipoDeManutencao;
            this.KmPrevisto = manutencaoAgendadaDTO.KmPrevisto;
            this.KmRealizado = manutencaoAgendadaDTO.KmRealizado;
            this.Observacoes = manutencaoAgendadaDTO.Observacoes;
            this.TimeStamp = manutencaoAgendadaDTO.TimeStamp;
            this.TipoDeCiclo = manutencaoAgendadaDTO.TipoDeCiclo;
        }
    }
}
