/*
 * Holds the summary of an electronic invoice received for a recipient: its keys, the issuer's
 * identity, dates, value, status and manifestation code. Two update methods copy data from a
 * ResumoNFeDTO under different rules. Atualiza merges field by field and keeps the current value
 * where the DTO carries null, zero or the minimum date. Atualiza1 chooses what to copy from the
 * DTO's schema type. RegistraManifestacao sets the manifestation code after a range check.
 */
using System;
using Constants.VO;
using DataTransfer.DTO;

namespace Domain.Compras
{
    public class ResumoNFeBO : BasicBO
    {
        private string _Nsu;
        public string Nsu
        {
            get { return _Nsu; }
            set
            {
                if (String.Equals(_Nsu, value, StringComparison.Ordinal)) return;
                _Nsu = value;
				RaisePropertyChanged(Properties.Nsu);
			}
        }

        private string _ChaveDeAcesso;
        public string ChaveDeAcesso
        {
            get { return _ChaveDeAcesso; }
            set
            {
                if (String.Equals(_ChaveDeAcesso, value, StringComparison.Ordinal)) return;
                _ChaveDeAcesso = value;
				RaisePropertyChanged(Properties.ChaveDeAcesso);
			}
        }

        private string _Cnpj;
        public string Cnpj
        {
            get { return _Cnpj; }
            set
            {
                if (String.Equals(_Cnpj, value, StringComparison.Ordinal)) return;
                _Cnpj = value;
				RaisePropertyChanged(Properties.Cnpj);
			}
        }

        private string _Cpf;
        public string Cpf
        {
            get { return _Cpf; }
            set
            {
                if (String.Equals(_Cpf, value, StringComparison.Ordinal)) return;
                _Cpf = value;
				RaisePropertyChanged(Properties.Cpf);
			}
        }

        private string _RazaoSocial;
        public string RazaoSocial
        {
            get { return _RazaoSocial; }
            set
            {
                if (String.Equals(_RazaoSocial, value, StringComparison.Ordinal)) return;
                _RazaoSocial = value;
				RaisePropertyChanged(Properties.RazaoSocial);
			}
        }

        private string _InscricaoEstadual;
        public string InscricaoEstadual
        {
            get { return _InscricaoEstadual; }
            set
            {
                if (String.Equals(_InscricaoEstadual, value, StringComparison.Ordinal)) return;
                _InscricaoEstadual = value;
				RaisePropertyChanged(Properties.InscricaoEstadual);
			}
        }

        private DateTime _DataDeEmissao;
        public DateTime DataDeEmissao
        {
            get { return _DataDeEmissao; }
            set
            {
                if (DateTime.Equals(_DataDeEmissao, value)) return;
                _DataDeEmissao = value;
				RaisePropertyChanged(Properties.DataDeEmissao);
			}
        }

        private int _TipoDeOperacao;
        public int TipoDeOperacao
        {
            get { return _TipoDeOperacao; }
            set
            {
                if (_TipoDeOperacao == value) return;
                _TipoDeOperacao = value;
				RaisePropertyChanged(Properties.TipoDeOperacao);
			}
        }

        private decimal _Valor;
        public decimal Valor
        {
            get { return _Valor; }
            set
            {
                if (Decimal.Equals(_Valor, value)) return;
                _Valor = value;
				RaisePropertyChanged(Properties.Valor);
			}
        }

        private string _DigestValue;
        public string DigestValue
        {
            get { return _DigestValue; }
            set
            {
                if (String.Equals(_DigestValue, value, StringComparison.Ordinal)) return;
                _DigestValue = value;
				RaisePropertyChanged(Properties.DigestValue);
			}
        }

        private DateTime _DataDoRecebimento;
        public DateTime DataDoRecebimento
        {
            get { return _DataDoRecebimento; }
            set
            {
                if (DateTime.Equals(_DataDoRecebimento, value)) return;
                _DataDoRecebimento = value;
				RaisePropertyChanged(Properties.DataDoRecebimento);
			}
        }

        private string _NumeroDoProtocolo;
        public string NumeroDoProtocolo
        {
            get { return _NumeroDoProtocolo; }
            set
            {
                if (String.Equals(_NumeroDoProtocolo, value, StringComparison.Ordinal)) return;
                _NumeroDoProtocolo = value;
				RaisePropertyChanged(Properties.NumeroDoProtocolo);
			}
        }

        private int _SituacaoNFe;
        public int SituacaoNFe
        {
            get { return _SituacaoNFe; }
            set
            {
                if (_SituacaoNFe == value) return;
                _SituacaoNFe = value;
				RaisePropertyChanged(Properties.SituacaoNFe);
			}
        }

        private int _CodigoManifestacao;
        public int CodigoManifestacao
        {
            get { return _CodigoManifestacao; }
            set
            {
                if (_CodigoManifestacao == value) return;
                _CodigoManifestacao = value;
				RaisePropertyChanged(Properties.CodigoManifestacao);
			}
        }

        private string _CnpjCpfDestinatario;
        public string CnpjCpfDestinatario
        {
            get { return _CnpjCpfDestinatario; }
            set
            {
                if (String.Equals(_CnpjCpfDestinatario, value, StringComparison.Ordinal)) return;
                _CnpjCpfDestinatario = value;
				RaisePropertyChanged(Properties.CnpjCpfDestinatario);
			}
        }

        /// <summary>
        /// Merge update. The access key, the recipient, the receipt date, Nsu and TimeStamp are
        /// always overwritten, even with null. The other fields keep their current value when the
        /// DTO holds null, a number that is not positive, or DateTime.MinValue. For example, a DTO
        /// with a Valor of 0 leaves Valor unchanged, while a Valor of 150.00 replaces it.
        /// </summary>
        public void Atualiza(ResumoNFeDTO resumoDTO)
        {
            ChaveDeAcesso = resumoDTO.ChaveDeAcesso;
            CnpjCpfDestinatario = resumoDTO.CnpjCpfDestinatario;
            Cnpj = resumoDTO.Cnpj ?? Cnpj;
            Cpf = resumoDTO.Cpf ?? Cpf;
            // A numeric code replaces the current one only when it is above zero, so a DTO that
            // leaves it at 0 does not wipe out an earlier code.
            CodigoManifestacao = resumoDTO.CodigoManifestacao > 0 ? resumoDTO.CodigoManifestacao : CodigoManifestacao;
            // DateTime.MinValue is the default value of DateTime, so a DTO that never set the
            // emission date leaves the current one in place.
            DataDeEmissao = resumoDTO.DataDeEmissao > DateTime.MinValue ? resumoDTO.DataDeEmissao : DataDeEmissao;
            // The receipt date is copied even when it is DateTime.MinValue, unlike the emission
            // date above.
            DataDoRecebimento = resumoDTO.DataDoRecebimento;
            DigestValue = resumoDTO.DigestValue ?? DigestValue;
            InscricaoEstadual = resumoDTO.InscricaoEstadual ?? InscricaoEstadual;
            Nsu = resumoDTO.Nsu;
            NumeroDoProtocolo = resumoDTO.NumeroDoProtocolo ?? NumeroDoProtocolo;
            // Here the current value wins: the DTO's name is taken only while RazaoSocial is still
            // null.
            RazaoSocial = RazaoSocial ?? resumoDTO.RazaoSocial;
            SituacaoNFe = resumoDTO.SituacaoNFe > 0 ? resumoDTO.SituacaoNFe : SituacaoNFe;
            TimeStamp = resumoDTO.TimeStamp;
            TipoDeOperacao = resumoDTO.TipoDeOperacao > 0 ? resumoDTO.TipoDeOperacao : TipoDeOperacao;
            // A negative or zero value alike keeps the current Valor.
            Valor = resumoDTO.Valor > 0 ? resumoDTO.Valor : Valor;
        }

        /// <summary>
        /// Update driven by the DTO's TipoDeSchema, which is matched case-sensitively. Note schemas
        /// replace the document fields outright, nulls included. Event schemas change only the
        /// manifestation code, the status and the operation type. Any other schema value, including
        /// null, changes nothing.
        /// </summary>
        public void Atualiza1(ResumoNFeDTO resumoDTO)
        {
            var tipoDeSchema = resumoDTO.TipoDeSchema;

            switch (tipoDeSchema)
            {
                case "resNFe":
                case "procNFe":
                    // Unlike in Atualiza, these assignments do not fall back to the current value,
                    // so a null or zero in the DTO overwrites it. DigestValue is the only field
                    // that is kept when the DTO's value is null.
                    ChaveDeAcesso = resumoDTO.ChaveDeAcesso;
                    CnpjCpfDestinatario = resumoDTO.CnpjCpfDestinatario;
                    Cnpj = resumoDTO.Cnpj;
                    Cpf = resumoDTO.Cpf;
                    // A DTO without an emission date sets DateTime.MinValue here.
                    DataDeEmissao = resumoDTO.DataDeEmissao;
                    DataDoRecebimento = resumoDTO.DataDoRecebimento;
                    DigestValue = resumoDTO.DigestValue ?? DigestValue;
                    InscricaoEstadual = resumoDTO.InscricaoEstadual;
                    Nsu = resumoDTO.Nsu;
                    NumeroDoProtocolo = resumoDTO.NumeroDoProtocolo;
                    RazaoSocial = resumoDTO.RazaoSocial;
                    SituacaoNFe = resumoDTO.SituacaoNFe;
                    TipoDeOperacao = resumoDTO.TipoDeOperacao;
                    // The value is copied even when it is zero, so a DTO with a Valor of 0 resets
                    // Valor to 0.
                    Valor = resumoDTO.Valor;
                    break;
                case "procEventoNFe":
                case "resEvento":
                    // The code is copied as given, so an event with code 0 resets the
                    // manifestation code.
                    CodigoManifestacao = resumoDTO.CodigoManifestacao;
                    // An event changes the status only when it reports cancellation. Any other
                    // status in the DTO is ignored and the current status is kept.
                    SituacaoNFe = resumoDTO.SituacaoNFe == SituacaoNFeVO.Cancelada.Codigo ? resumoDTO.SituacaoNFe : SituacaoNFe;
                    TipoDeOperacao = resumoDTO.TipoDeOperacao;
                    break;
            }
        }

        /// <summary>
        /// Sets the manifestation code after checking that it lies from 0 to 4 inclusive. For
        /// example, 4 is stored, while 5 or -1 throws before anything changes.
        /// </summary>
        public void RegistraManifestacao(int codigoManifestacao)
        {
            if (codigoManifestacao < 0 || codigoManifestacao > 4) throw new Exception(String.Format("Código de manifestação {0} inexistente!", codigoManifestacao));

            CodigoManifestacao = codigoManifestacao;
        }
    }
}
