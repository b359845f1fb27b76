/*
 * Represents a cobertura record for an animal: its id, the date, the bull's name and an optional
 * weighing/vaccination id. Each setter returns early when the new value equals the stored one, and
 * otherwise stores it and calls this.ln with the matching jr member.
 */
using System;

namespace Domain.Pecuaria
{
    public class CoberturaBO : BasicBO
    {
        private int idAnimal;
        private DateTime dataDaCobertura;
        private string nomeDoTouro;
        private int? idPesagemVacinacao;

        public int IdAnimal
        {
            get
            {
                return idAnimal;
            }
            set
            {
                // Assigning the same id again stops here, so this.ln is not called.
                if (idAnimal == value)
                    return;

                idAnimal = value;
                this.ln(jr.IdAnimal);
            }
        }

        public DateTime DataDaCobertura
        {
            get
            {
                return dataDaCobertura;
            }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so the same instant with a
                // different Kind counts as unchanged.
                if (DateTime.Equals(dataDaCobertura, value))
                    return;

                dataDaCobertura = value;
                this.ln(jr.DataDaCobertura);
            }
        }

        public string NomeDoTouro
        {
            get
            {
                return nomeDoTouro;
            }
            set
            {
                // The comparison is ordinal, so a change in letter case counts as a change; two
                // nulls count as equal.
                if (string.Equals(nomeDoTouro, value, StringComparison.Ordinal))
                    return;

                nomeDoTouro = value;
                this.ln(jr.NomeDoTouro);
            }
        }

        public int? IdPesagemVacinacao
        {
            get
            {
                return idPesagemVacinacao;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against a value as different.
                if (Nullable.Equals(idPesagemVacinacao, value))
                    return;

                idPesagemVacinacao = value;
                this.ln(jr.IdPesagemVacinacao);
            }
        }

        public CoberturaBO()
        {
        }
    }
}
