/*
 * Models one weighing at a scale: ticket number, movement type, driver and plates, entry and exit
 * times and weights, ticket issue and cancellation times, and the stock item and IdLavoura links.
 * Each setter stores a value only when it differs from the current one. It then passes to ln the
 * jr member for that property, plus those of the read-only properties computed from it, such as
 * Descricao, PesoBruto and Tara. Those computed properties read the stored fields on every access.
 * Atualiza copies a PesagemDTO through the setters.
 */
using DataTransfer.DTO;
using System;

namespace Domain.Estoques
{
    public class PesagemBO : BasicBO
    {
        private int id;
        private byte[] timeStamp;
        private int idBalanca;
        private int numeroDoTicket;
        private string tipoDeMovimentacao;
        private string nomeDoMotorista;
        private string primeiraPlaca;
        private string segundaPlaca;
        private DateTime? dataEHoraDaEntrada;
        private DateTime? dataEHoraDaSaida;
        private int? pesoNaEntrada;
        private int? pesoNaSaida;
        private int? pesoLiquido;
        private DateTime? dataEHoraDaEmissaoDoTicket;
        private DateTime? dataEHoraDoCancelamento;
        private int? idItemDeEstoque;
        private int? idLavoura;
        private string observacoes;

        #region Propriedades

        public override int Id
        {
            get => this.id;
            set
            {
                if (this.id == value)
                    return;
                this.id = value;
                this.ln(jr.Id);
            }
        }

        public override byte[] TimeStamp
        {
            get => this.timeStamp;
            set
            {
                // Arrays are compared by reference here, so a new array holding the same bytes
                // still counts as a change.
                if (object.Equals(this.timeStamp, value))
                    return;
                this.timeStamp = value;
                this.ln(jr.TimeStamp);
            }
        }
        public int IdBalanca
        {
            get => this.idBalanca;
            set
            {
                if (this.idBalanca == value)
                    return;
                this.idBalanca = value;
                this.ln(jr.IdBalanca);
            }
        }

        public int NumeroDoTicket
        {
            get => this.numeroDoTicket;
            set
            {
                if (this.numeroDoTicket == value)
                    return;
                this.numeroDoTicket = value;
                // Descricao is built from this value, so jr.Descricao is passed to ln along with
                // the ticket's own member.
                this.ln(jr.Descricao);
                this.ln(jr.NumeroDoTicket);
            }
        }

        public string TipoDeMovimentacao
        {
            get => this.tipoDeMovimentacao;
            set
            {
                if (string.Equals(this.tipoDeMovimentacao, value, StringComparison.Ordinal))
                    return;
                this.tipoDeMovimentacao = value;
                // All four Is* flags, PesoBruto and Tara read TipoDeMovimentacao, so each of their
                // members is passed to ln along with its own.
                this.ln(jr.IsRecepcao);
                this.ln(jr.PesoBruto);
                this.ln(jr.Tara);
                this.ln(jr.IsExpedicao);
                this.ln(jr.IsRecepcaoExpedicao);
                this.ln(jr.IsPesagemAvulsa);
                this.ln(jr.TipoDeMovimentacao);
            }
        }

        public string NomeDoMotorista
        {
            get => this.nomeDoMotorista;
            set
            {
                if (string.Equals(this.nomeDoMotorista, value, StringComparison.Ordinal))
                    return;
                this.nomeDoMotorista = value;
                this.ln(jr.NomeDoMotorista);
            }
        }

        public string PrimeiraPlaca
        {
            get => this.primeiraPlaca;
            set
            {
                if (string.Equals(this.primeiraPlaca, value, StringComparison.Ordinal))
                    return;
                this.primeiraPlaca = value;
                // PrimeiraPlaca is the last part of Descricao.
                this.ln(jr.Descricao);
                this.ln(jr.PrimeiraPlaca);
            }
        }

        public string SegundaPlaca
        {
            get => this.segundaPlaca;
            set
            {
                if (string.Equals(this.segundaPlaca, value, StringComparison.Ordinal))
                    return;
                this.segundaPlaca = value;
                this.ln(jr.SegundaPlaca);
            }
        }

        public DateTime? DataEHoraDaEntrada
        {
            get => this.dataEHoraDaEntrada;
            set
            {
                if (this.dataEHoraDaEntrada == value)
                    return;
                this.dataEHoraDaEntrada = value;
                this.ln(jr.DataEHoraDaEntrada);
            }
        }

        public DateTime? DataEHoraDaSaida
        {
            get => this.dataEHoraDaSaida;
            set
            {
                if (this.dataEHoraDaSaida == value)
                    return;
                this.dataEHoraDaSaida = value;
                this.ln(jr.DataEHoraDaSaida);
            }
        }

        public int? PesoNaEntrada
        {
            get => this.pesoNaEntrada;
            set
            {
                if (this.pesoNaEntrada == value)
                    return;
                this.pesoNaEntrada = value;
                // Which weight counts as PesoBruto and which as Tara depends on
                // TipoDeMovimentacao, so both members go to ln whenever either weight changes.
                this.ln(jr.PesoBruto);
                this.ln(jr.Tara);
                this.ln(jr.PesoNaEntrada);
            }
        }

        public int? PesoNaSaida
        {
            get => this.pesoNaSaida;
            set
            {
                if (this.pesoNaSaida == value)
                    return;
                this.pesoNaSaida = value;
                this.ln(jr.PesoBruto);
                this.ln(jr.Tara);
                this.ln(jr.PesoNaSaida);
            }
        }

        public int? PesoLiquido
        {
            get => this.pesoLiquido;
            set
            {
                if (this.pesoLiquido == value)
                    return;
                // PesoLiquido is stored as given and is not computed from PesoBruto and Tara in
                // this class.
                this.pesoLiquido = value;
                this.ln(jr.PesoLiquido);
            }
        }
        public DateTime? DataEHoraDaEmissaoDoTicket
        {
            get => this.dataEHoraDaEmissaoDoTicket;
            set
            {
                if (this.dataEHoraDaEmissaoDoTicket == value)
                    return;
                this.dataEHoraDaEmissaoDoTicket = value;
                // The issue time feeds both Descricao and IsEncerrada; a ticket counts as closed
                // once this has a value.
                this.ln(jr.Descricao);
                this.ln(jr.IsEncerrada);
                this.ln(jr.DataEHoraDaEmissaoDoTicket);
            }
        }

        public DateTime? DataEHoraDoCancelamento
        {
            get => this.dataEHoraDoCancelamento;
            set
            {
                if (this.dataEHoraDoCancelamento == value)
                    return;
                this.dataEHoraDoCancelamento = value;
                // IsCancelada only checks whether this has a value.
                this.ln(jr.IsCancelada);
                this.ln(jr.DataEHoraDoCancelamento);
            }
        }

        public int? IdItemDeEstoque
        {
            get => this.idItemDeEstoque;
            set
            {
                if (this.idItemDeEstoque == value)
                    return;
                this.idItemDeEstoque = value;
                this.ln(jr.IdItemDeEstoque);
            }
        }

        public int? IdLavoura
        {
            get => this.idLavoura;
            set
            {
                if (this.idLavoura == value)
                    return;
                this.idLavoura = value;
                this.ln(jr.IdLavoura);
            }
        }

        public string Observacoes
        {
            get => this.observacoes;
            set
            {
                if (string.Equals(this.observacoes, value, StringComparison.Ordinal))
                    return;
                this.observacoes = value;
                this.ln(jr.Observacoes);
            }
        }

        /// <summary>
        /// Ticket 7 renders as "007" and 1234 as "1234". A null issue time leaves the middle part
        /// empty, giving "007 -  - " followed by the plate. In a custom format, "/" is the current
        /// culture's date separator.
        /// </summary>
        public string Descricao => $"{this.NumeroDoTicket:000} - {this.DataEHoraDaEmissaoDoTicket:dd/MM/yyyy HH:mm} - {this.PrimeiraPlaca}";

        public bool IsCancelada => this.DataEHoraDoCancelamento.HasValue;

        public bool IsEncerrada => this.DataEHoraDaEmissaoDoTicket.HasValue;

        /// <summary>
        /// Movement types are matched by exact, case-sensitive text with accents. Any other
        /// spelling, or a null type, makes all four flags false, and PesoBruto and Tara fall
        /// through to their last line.
        /// </summary>
        public bool IsRecepcao => this.TipoDeMovimentacao == "Recepção";

        public bool IsExpedicao => this.TipoDeMovimentacao == "Expedição";

        public bool IsRecepcaoExpedicao => this.TipoDeMovimentacao == "Recepção/Expedição";

        public bool IsPesagemAvulsa => this.TipoDeMovimentacao == "Pesagem avulsa";

        public int PesoBruto
        {
            get
            {
                // For Recepção the entry weight is the gross and the exit weight is the tare;
                // Expedição reverses this. Example: Recepção with entry 30000 and exit 12000 gives
                // PesoBruto 30000 and Tara 12000. Expedição with entry 12000 and exit 30000 gives
                // the same result.
                if (this.IsRecepcao)
                    return this.PesoNaEntrada.GetValueOrDefault();
                if (this.IsExpedicao)
                    return this.PesoNaSaida.GetValueOrDefault();
                // Recepção/Expedição uses the same sources as Recepção.
                if (this.IsRecepcaoExpedicao)
                    return this.PesoNaEntrada.GetValueOrDefault();
                // Pesagem avulsa and any unrecognised type take the heavier reading as gross, with
                // a missing weight read as 0. For example, entry 15000 and no exit give PesoBruto
                // 15000 and Tara 0.
                return Math.Max(this.PesoNaEntrada.GetValueOrDefault(), this.PesoNaSaida.GetValueOrDefault());
            }
        }

        public int Tara
        {
            get
            {
                // Mirrors PesoBruto branch by branch, so for each type the two read opposite
                // weights.
                if (this.IsRecepcao)
                    return this.PesoNaSaida.GetValueOrDefault();
                if (this.IsExpedicao)
                    return this.PesoNaEntrada.GetValueOrDefault();
                if (this.IsRecepcaoExpedicao)
                    return this.PesoNaSaida.GetValueOrDefault();
                return Math.Min(this.PesoNaEntrada.GetValueOrDefault(), this.PesoNaSaida.GetValueOrDefault());
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Copies every DTO field except Id and TimeStamp through the setters, so unchanged values
        /// make no ln calls. A null pesagemDTO throws NullReferenceException. Because the computed
        /// properties read the fields on access, the order of these assignments does not affect
        /// their results.
        /// </summary>
        public void Atualiza(PesagemDTO pesagemDTO)
        {
          this.DataEHoraDaEmissaoDoTicket = pesagemDTO.DataEHoraDaEmissaoDoTicket;
          this.DataEHoraDaEntrada = pesagemDTO.DataEHoraDaEntrada;
          this.DataEHoraDaSaida = pesagemDTO.DataEHoraDaSaida;
          this.DataEHoraDoCancelamento = pesagemDTO.DataEHoraDoCancelamento;
          this.IdBalanca = pesagemDTO.IdBalanca;
          this.IdItemDeEstoque = pesagemDTO.IdItemDeEstoque;
          this.IdLavoura = pesagemDTO.IdLavoura;
          this.NomeDoMotorista = pesagemDTO.NomeDoMotorista;
          this.NumeroDoTicket = pesagemDTO.NumeroDoTicket;
          this.Observacoes = pesagemDTO.Observacoes;
          this.PesoLiquido = pesagemDTO.PesoLiquido;
          this.PesoNaEntrada = pesagemDTO.PesoNaEntrada;
          this.PesoNaSaida = pesagemDTO.PesoNaSaida;
          this.PrimeiraPlaca = pesagemDTO.PrimeiraPlaca;
          this.SegundaPlaca = pesagemDTO.SegundaPlaca;
          this.TipoDeMovimentacao = pesagemDTO.TipoDeMovimentacao;
        }
        #endregion
      }
}
