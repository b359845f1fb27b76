/*
 * Holds the sampling dates, identifiers and decimal readings of one analysis record as a business
 * object that announces its own changes. Each property setter compares the incoming value with its
 * backing field and returns early when they are equal, so NotifyPropertyChanged fires only on a
 * real change and with the property's own name. Atualiza copies a whole DTO through these same
 * setters, so listeners receive one notification per field that actually differs, in the order
 * Atualiza assigns them.
 */
using DataTransfer.DTO;
using System;

namespace Domain.ControleAgricola
{
    public class AnaliseDeSoloMacroBO : BasicBO
    {
        public int IdTalhao
        {
            get => idTalhao;
            // Every property here follows this pattern: with IdTalhao at 5, assigning 5 again
            // returns at once and raises nothing, while assigning 7 stores 7 and raises
            // "IdTalhao".
            set { if (idTalhao == value) return; idTalhao = value; NotifyPropertyChanged("IdTalhao"); }
        }
        public DateTime DataDaAmostragem
        {
            get => dataDaAmostragem;
            // DateTime.Equals compares ticks only and ignores Kind, so replacing a local time with
            // a UTC value of the same ticks counts as no change and neither updates the field nor
            // notifies.
            set { if (DateTime.Equals(dataDaAmostragem, value)) return; dataDaAmostragem = value; NotifyPropertyChanged("DataDaAmostragem"); }
        }
        public DateTime DataDoLaudo
        {
            get => dataDoLaudo;
            set { if (DateTime.Equals(dataDoLaudo, value)) return; dataDoLaudo = value; NotifyPropertyChanged("DataDoLaudo"); }
        }
        public int IdLaboratorio
        {
            get => idLaboratorio;
            set { if (idLaboratorio == value) return; idLaboratorio = value; NotifyPropertyChanged("IdLaboratorio"); }
        }
        public string NumeroDaAmostra
        {
            get => numeroDaAmostra;
            // Ordinal comparison is case-sensitive, so "A10" to "a10" notifies, while null to null
            // does not; null to an empty string counts as a change and does notify.
            set { if (string.Equals(numeroDaAmostra, value, StringComparison.Ordinal)) return; numeroDaAmostra = value; NotifyPropertyChanged("NumeroDaAmostra"); }
        }
        public int Profundidade
        {
            get => profundidade;
            set { if (profundidade == value) return; profundidade = value; NotifyPropertyChanged("Profundidade"); }
        }
        public int NumeroDoLaboratorio
        {
            get => numeroDoLaboratorio;
            set { if (numeroDoLaboratorio == value) return; numeroDoLaboratorio = value; NotifyPropertyChanged("NumeroDoLaboratorio"); }
        }
        public decimal PhCaCl2
        {
            get => phCaCl2;
            // Decimal equality ignores scale, so setting 6.50 over a stored 6.5 returns early and
            // the field keeps 6.5 with its original scale; the same holds for every decimal
            // property below.
            set { if (decimal.Equals(phCaCl2, value)) return; phCaCl2 = value; NotifyPropertyChanged("PhCaCl2"); }
        }
        public decimal PhSmp
        {
            get => phSmp;
            set { if (decimal.Equals(phSmp, value)) return; phSmp = value; NotifyPropertyChanged("PhSmp"); }
        }
        public decimal Hal
        {
            get => hal;
            set { if (decimal.Equals(hal, value)) return; hal = value; NotifyPropertyChanged("Hal"); }
        }
        public decimal Al
        {
            get => al;
            set { if (decimal.Equals(al, value)) return; al = value; NotifyPropertyChanged("Al"); }
        }
        public decimal C
        {
            get => c;
            set { if (decimal.Equals(c, value)) return; c = value; NotifyPropertyChanged("C"); }
        }
        public decimal N
        {
            get => n;
            set { if (decimal.Equals(n, value)) return; n = value; NotifyPropertyChanged("N"); }
        }
        public decimal Mo
        {
            get => mo;
            set { if (decimal.Equals(mo, value)) return; mo = value; NotifyPropertyChanged("Mo"); }
        }
        public decimal PMehlich
        {
            get => pMehlich;
            set { if (decimal.Equals(pMehlich, value)) return; pMehlich = value; NotifyPropertyChanged("PMehlich"); }
        }
        public decimal PResina
        {
            get => pResina;
            set { if (decimal.Equals(pResina, value)) return; pResina = value; NotifyPropertyChanged("PResina"); }
        }
        public decimal K
        {
            get => k;
            set { if (decimal.Equals(k, value)) return; k = value; NotifyPropertyChanged("K"); }
        }
        public decimal Ca
        {
            get => ca;
            set { if (decimal.Equals(ca, value)) return; ca = value; NotifyPropertyChanged("Ca"); }
        }
        public decimal Mg
        {
            get => mg;
            set { if (decimal.Equals(mg, value)) return; mg = value; NotifyPropertyChanged("Mg"); }
        }
        public decimal S
        {
            get => s;
            set { if (decimal.Equals(s, value)) return; s = value; NotifyPropertyChanged("S"); }
        }
        public decimal Ctc
        {
            get => ctc;
            set { if (decimal.Equals(ctc, value)) return; ctc = value; NotifyPropertyChanged("Ctc"); }
        }
        public decimal V
        {
            get => v;
            set { if (decimal.Equals(v, value)) return; v = value; NotifyPropertyChanged("V"); }
        }
        /// <summary>
        /// Backing fields start at the type defaults until a setter or Atualiza writes them: 0 for
        /// the numbers, DateTime.MinValue for both dates and null for numeroDaAmostra.
        /// </summary>
        private int idTalhao;
        private DateTime dataDaAmostragem;
        private DateTime dataDoLaudo;
        private int idLaboratorio;
        private string numeroDaAmostra;
        private int profundidade;
        private int numeroDoLaboratorio;
        private decimal phCaCl2;
        private decimal phSmp;
        private decimal hal;
        private decimal al;
        private decimal c;
        private decimal n;
        private decimal mo;
        private decimal pMehlich;
        private decimal pResina;
        private decimal k;
        private decimal ca;
        private decimal mg;
        private decimal s;
        private decimal ctc;
        private decimal v;

        /// <summary>
        /// Assigns through the public setters rather than the fields, so each changed value still
        /// raises its notification. Id is not copied, so the object keeps its own identity. Ca is
        /// assigned between C and N, and that is the order listeners observe.
        /// </summary>
        public void Atualiza (AnaliseDeSoloMacroDTO analiseDTO)
        {
            IdTalhao = analiseDTO.IdTalhao;
            DataDaAmostragem = analiseDTO.DataDaAmostragem;
            DataDoLaudo = analiseDTO.DataDoLaudo;
            IdLaboratorio = analiseDTO.IdLaboratorio;
            NumeroDaAmostra = analiseDTO.NumeroDaAmostra;
            Profundidade = analiseDTO.Profundidade;
            NumeroDoLaboratorio = analiseDTO.NumeroDoLaboratorio;
            PhCaCl2 = analiseDTO.PhCaCl2;
            PhSmp = analiseDTO.PhSmp;
            Hal = analiseDTO.Hal;
            Al = analiseDTO.Al;
            C = analiseDTO.C;
            Ca = analiseDTO.Ca;
            N = analiseDTO.N;
            Mo = analiseDTO.Mo;
            PMehlich = analiseDTO.PMehlich;
            PResina = analiseDTO.PResina;
            K = analiseDTO.K;
            Mg = analiseDTO.Mg;
            S = analiseDTO.S;
            Ctc = analiseDTO.Ctc;
            V = analiseDTO.V;
            // TimeStamp is also taken from the DTO, and it is written last, after all the
            // readings.
            TimeStamp = analiseDTO.TimeStamp;
        }
    }
}
