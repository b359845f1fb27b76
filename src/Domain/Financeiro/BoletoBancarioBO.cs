/*
 * Holds the data of one bank payment slip (boleto) as a business object built on BasicBO: bank and
 * account codes, the payer's identification and address, dates, amounts and protest settings. Each
 * property setter returns early when the new value equals the stored one. Otherwise it stores the
 * value and raises change notifications for its own name and, for every field that feeds the
 * export, for AsBoletoBancarioDTO, so observers know that snapshot changed. The current account
 * and the final beneficiary are loaded lazily through the base class's repositorio and cached
 * until their id properties change. AsBoletoBancarioDTO flattens the state, including those loaded
 * objects, into a new BoletoBancarioDTO, and GeraDemonstrativo renders receipts, debit notes and
 * charge adjustments into statement text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Domain.Financeiro;
using DataTransfer.DTO;

namespace Domain.Financeiro
{
    /// <summary>
    /// Setters do no validation: any string, negative amount or default date is stored as given.
    /// Only equality with the current value stops an update, and a stopped update raises no
    /// notification.
    /// </summary>
    public class BoletoBancarioBO : BasicBO
    {
        /// <summary>
        /// Key that the ContaCorrente getter looks up. Changing it through IdContaCorrente discards
        /// the cached contaCorrente so the next read loads the matching account.
        /// </summary>
        private int idContaCorrente;
        /// <summary>
        /// Null means the slip has no final beneficiary. BeneficiarioFinal then returns null
        /// without a lookup, and the DTO carries a null BeneficiarioFinal.
        /// </summary>
        private int? idBeneficiarioFinal;
        /// <summary>
        /// Cache for the BeneficiarioFinal getter. Null means either not loaded yet or no
        /// beneficiary id, and the getter tells these apart by checking idBeneficiarioFinal.
        /// </summary>
        private ClienteFornecedorBO beneficiarioFinal;
        /// <summary>
        /// Cache for the ContaCorrente getter. It is filled on first read and reset to null only by
        /// the IdContaCorrente setter.
        /// </summary>
        private ContaCorrenteBO contaCorrente;
        private Int32 idEmpresa;
        private String codigoDoBanco;
        private String codigoDaAgencia;
        private String numeroDaContaCorrente;
        private String codigoDoCedente;
        private String nossoNumero;
        /// <summary>
        /// Kept next to nossoNumero but not copied into AsBoletoBancarioDTO, which is why its
        /// setter notifies only its own name.
        /// </summary>
        private String nossoNumeroCompleto;
        private Int32 idContaAReceber;
        private String demonstrativo;
        private String nomeDoSacado;
        private String cnpjDoSacado;
        private String cpfDoSacado;
        private String enderecoDoSacado;
        private String bairroDoSacado;
        private String cidadeDoSacado;
        private String estadoDoSacado;
        private String cepDoSacado;
        /// <summary>
        /// Not exported: AsBoletoBancarioDTO stamps DateTime.Today as the document date instead of
        /// this field.
        /// </summary>
        private DateTime dataDoDocumento;
        private DateTime dataDeVencimento;
        private Decimal valor;
        /// <summary>
        /// Stored and notified, but the DTO always sends an abatement of 0, so this value never
        /// leaves the object through that path.
        /// </summary>
        private Decimal valorAbatimento;
        private Decimal valorDesconto;
        private Decimal valorJuros;
        private Decimal valorMulta;
        private Decimal valorOutrosAcrescimos;
        /// <summary>
        /// Nothing in this class computes it from valor and the discount, fine, interest or other
        /// additions. Whatever the caller assigns is exported as is.
        /// </summary>
        private Decimal valorFinal;
        private String aceite;
        private String tipoDeDocumento;
        private String instrucoesCaixa;
        private String numeroDocumento;
        private Boolean isProtestar;
        private Int32 diasProtesto;
        private String codigoDaCarteiraDeCobranca;
        private String logradouroDoSacado;
        private String numeroDoEnderecoDoSacado;
        private String complementoDoEnderecoDoSacado;
        private String nomeDoMunicipioDoSacado;
        private String siglaDoEstadoDoSacado;
        private String emailDoSacado;
        /// <summary>
        /// Not part of the DTO, so changing it raises only its own notification.
        /// </summary>
        private String situacaoDeRegistro;
        private Int32? idFatura;
        private String nomeLogotipo;
        private String numeroParcela;

        public int IdContaCorrente
        {
            get => idContaCorrente;
            // Notifies AsBoletoBancarioDTO and ContaCorrente as well as itself, because the nested
            // beneficiary mapping reads the account's beneficiary agency and account numbers. The
            // cache is then dropped so the next ContaCorrente read queries the repository with the
            // new id.
            set
            {
                // Reassigning the same id keeps the loaded account and raises nothing.
                if (idContaCorrente == value) return;
                idContaCorrente = value;
                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.ContaCorrente);
                NotifyPropertyChanged(V_PropertyName.IdContaCorrente);
                contaCorrente = null;
            }
        }

        public Int32 IdEmpresa
        {
            get => idEmpresa;
            set
            {
                // Plain value comparison, so reassigning the same company id is a no-op.
                if (idEmpresa == value) return;

                idEmpresa = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.IdEmpresa);
            }
        }

        public String CodigoDoBanco
        {
            get => codigoDoBanco;
            set
            {
                // Ordinal comparison is case-sensitive: "abc" replacing "ABC" counts as a change
                // and notifies. Two nulls compare equal and do nothing.
                if (String.Equals(codigoDoBanco, value, StringComparison.Ordinal)) return;

                codigoDoBanco = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CodigoDoBanco);
            }
        }

        public String CodigoDaAgencia
        {
            get => codigoDaAgencia;
            set
            {
                if (String.Equals(codigoDaAgencia, value, StringComparison.Ordinal)) return;

                codigoDaAgencia = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CodigoDaAgencia);
            }
        }

        public String NumeroDaContaCorrente
        {
            get => numeroDaContaCorrente;
            set
            {
                if (String.Equals(numeroDaContaCorrente, value, StringComparison.Ordinal)) return;

                numeroDaContaCorrente = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NumeroDaContaCorrente);
            }
        }

        public String CodigoDoCedente
        {
            get => codigoDoCedente;
            set
            {
                if (String.Equals(codigoDoCedente, value, StringComparison.Ordinal)) return;

                codigoDoCedente = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CodigoDoCedente);
            }
        }

        /// <summary>
        /// Exported to the DTO. The separate NossoNumeroCompleto is not, and nothing here keeps the
        /// two in step.
        /// </summary>
        public String NossoNumero
        {
            get => nossoNumero;
            set
            {
                if (String.Equals(nossoNumero, value, StringComparison.Ordinal)) return;

                nossoNumero = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NossoNumero);
            }
        }

        public String NossoNumeroCompleto
        {
            get => nossoNumeroCompleto;
            set
            {
                if (String.Equals(nossoNumeroCompleto, value, StringComparison.Ordinal)) return;

                nossoNumeroCompleto = value;

                // Only its own name is raised, since the DTO does not carry this value.
                NotifyPropertyChanged(V_PropertyName.NossoNumeroCompleto);
            }
        }

        public Int32 IdContaAReceber
        {
            get => idContaAReceber;
            set
            {
                if (idContaAReceber == value) return;

                idContaAReceber = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.IdContaAReceber);
            }
        }

        public String Demonstrativo
        {
            get => demonstrativo;
            set
            {
                if (String.Equals(demonstrativo, value, StringComparison.Ordinal)) return;

                demonstrativo = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.Demonstrativo);
            }
        }

        public String NomeDoSacado
        {
            get => nomeDoSacado;
            set
            {
                if (String.Equals(nomeDoSacado, value, StringComparison.Ordinal)) return;

                nomeDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NomeDoSacado);
            }
        }

        /// <summary>
        /// CNPJ and CPF of the payer are stored and exported independently. Nothing here requires
        /// that only one of them be filled.
        /// </summary>
        public String CNPJDoSacado
        {
            get => cnpjDoSacado;
            set
            {
                if (String.Equals(cnpjDoSacado, value, StringComparison.Ordinal)) return;

                cnpjDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CNPJDoSacado);
            }
        }

        public String CPFDoSacado
        {
            get => cpfDoSacado;
            set
            {
                if (String.Equals(cpfDoSacado, value, StringComparison.Ordinal)) return;

                cpfDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CPFDoSacado);
            }
        }

        public String EnderecoDoSacado
        {
            get => enderecoDoSacado;
            set
            {
                if (String.Equals(enderecoDoSacado, value, StringComparison.Ordinal)) return;

                enderecoDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.EnderecoDoSacado);
            }
        }

        public String BairroDoSacado
        {
            get => bairroDoSacado;
            set
            {
                if (String.Equals(bairroDoSacado, value, StringComparison.Ordinal)) return;

                bairroDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.BairroDoSacado);
            }
        }

        public String CidadeDoSacado
        {
            get => cidadeDoSacado;
            set
            {
                if (String.Equals(cidadeDoSacado, value, StringComparison.Ordinal)) return;

                cidadeDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CidadeDoSacado);
            }
        }

        public String EstadoDoSacado
        {
            get => estadoDoSacado;
            set
            {
                if (String.Equals(estadoDoSacado, value, StringComparison.Ordinal)) return;

                estadoDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.EstadoDoSacado);
            }
        }

        public String CepDoSacado
        {
            get => cepDoSacado;
            set
            {
                if (String.Equals(cepDoSacado, value, StringComparison.Ordinal)) return;

                cepDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CepDoSacado);
            }
        }

        public DateTime DataDoDocumento
        {
            get => dataDoDocumento;
            set
            {
                // DateTime.Equals compares ticks only. An equal instant with a different Kind
                // counts as unchanged, so the new Kind is not stored.
                if (DateTime.Equals(dataDoDocumento, value)) return;

                dataDoDocumento = value;

                // No AsBoletoBancarioDTO notification, matching the DTO's use of DateTime.Today
                // rather than this field.
                NotifyPropertyChanged(V_PropertyName.DataDoDocumento);
            }
        }

        public DateTime DataDeVencimento
        {
            get => dataDeVencimento;
            set
            {
                // The due date is exported, so unlike DataDoDocumento this setter also notifies
                // AsBoletoBancarioDTO.
                if (DateTime.Equals(dataDeVencimento, value)) return;

                dataDeVencimento = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.DataDeVencimento);
            }
        }

        public Decimal Valor
        {
            get => valor;
            set
            {
                // Decimal equality is by value: assigning 10.00m over 10.0m counts as no change,
                // so the stored scale stays that of 10.0m.
                if (Decimal.Equals(valor, value)) return;

                valor = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.Valor);
            }
        }

        public Decimal ValorAbatimento
        {
            get => valorAbatimento;
            set
            {
                if (Decimal.Equals(valorAbatimento, value)) return;

                valorAbatimento = value;

                // Only its own name is raised, because the DTO hard-codes the abatement to 0.
                NotifyPropertyChanged(V_PropertyName.ValorAbatimento);
            }
        }

        public Decimal ValorDesconto
        {
            get => valorDesconto;
            set
            {
                // The discount feeds both the DTO and the DESCONTO line of GeraDemonstrativo. That
                // line only picks up a new value when the caller runs the method again.
                if (Decimal.Equals(valorDesconto, value)) return;

                valorDesconto = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.ValorDesconto);
            }
        }

        public Decimal ValorJuros
        {
            get => valorJuros;
            set
            {
                if (Decimal.Equals(valorJuros, value)) return;

                valorJuros = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.ValorJuros);
            }
        }

        public Decimal ValorMulta
        {
            get => valorMulta;
            set
            {
                if (Decimal.Equals(valorMulta, value)) return;

                valorMulta = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.ValorMulta);
            }
        }

        public Decimal ValorOutrosAcrescimos
        {
            get => valorOutrosAcrescimos;
            set
            {
                if (Decimal.Equals(valorOutrosAcrescimos, value)) return;

                valorOutrosAcrescimos = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.ValorOutrosAcrescimos);
            }
        }

        public Decimal ValorFinal
        {
            get => valorFinal;
            set
            {
                // Exported directly, with no recomputation when Valor or the adjustment amounts
                // change.
                if (Decimal.Equals(valorFinal, value)) return;

                valorFinal = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.ValorFinal);
            }
        }

        public String Aceite
        {
            get => aceite;
            set
            {
                if (String.Equals(aceite, value, StringComparison.Ordinal)) return;

                aceite = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.Aceite);
            }
        }

        public String TipoDeDocumento
        {
            get => tipoDeDocumento;
            set
            {
                if (String.Equals(tipoDeDocumento, value, StringComparison.Ordinal)) return;

                tipoDeDocumento = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.TipoDeDocumento);
            }
        }

        public String InstrucoesCaixa
        {
            get => instrucoesCaixa;
            set
            {
                if (String.Equals(instrucoesCaixa, value, StringComparison.Ordinal)) return;

                instrucoesCaixa = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.InstrucoesCaixa);
            }
        }

        public String NumeroDocumento
        {
            get => numeroDocumento;
            set
            {
                if (String.Equals(numeroDocumento, value, StringComparison.Ordinal)) return;

                numeroDocumento = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NumeroDocumento);
            }
        }

        public Boolean IsProtestar
        {
            get => isProtestar;
            set
            {
                // Independent of DiasProtesto: no rule here ties a day count to this flag, and
                // both are exported as set.
                if (isProtestar == value) return;

                isProtestar = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.IsProtestar);
            }
        }

        public Int32 DiasProtesto
        {
            get => diasProtesto;
            set
            {
                if (diasProtesto == value) return;

                // Any integer is accepted, including zero and negatives, whatever IsProtestar
                // holds.
                diasProtesto = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.DiasProtesto);
            }
        }

        public String CodigoDaCarteiraDeCobranca
        {
            get => codigoDaCarteiraDeCobranca;
            set
            {
                if (String.Equals(codigoDaCarteiraDeCobranca, value, StringComparison.Ordinal)) return;

                codigoDaCarteiraDeCobranca = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.CodigoDaCarteiraDeCobranca);
            }
        }

        public String LogradouroDoSacado
        {
            get => logradouroDoSacado;
            set
            {
                if (String.Equals(logradouroDoSacado, value, StringComparison.Ordinal)) return;

                logradouroDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.LogradouroDoSacado);
            }
        }

        public String NumeroDoEnderecoDoSacado
        {
            get => numeroDoEnderecoDoSacado;
            set
            {
                if (String.Equals(numeroDoEnderecoDoSacado, value, StringComparison.Ordinal)) return;

                numeroDoEnderecoDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NumeroDoEnderecoDoSacado);
            }
        }

        public String ComplementoDoEnderecoDoSacado
        {
            get => complementoDoEnderecoDoSacado;
            set
            {
                if (String.Equals(complementoDoEnderecoDoSacado, value, StringComparison.Ordinal)) return;

                complementoDoEnderecoDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.ComplementoDoEnderecoDoSacado);
            }
        }

        public String NomeDoMunicipioDoSacado
        {
            get => nomeDoMunicipioDoSacado;
            set
            {
                if (String.Equals(nomeDoMunicipioDoSacado, value, StringComparison.Ordinal)) return;

                nomeDoMunicipioDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NomeDoMunicipioDoSacado);
            }
        }

        public String SiglaDoEstadoDoSacado
        {
            get => siglaDoEstadoDoSacado;
            set
            {
                if (String.Equals(siglaDoEstadoDoSacado, value, StringComparison.Ordinal)) return;

                siglaDoEstadoDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.SiglaDoEstadoDoSacado);
            }
        }

        public String EmailDoSacado
        {
            get => emailDoSacado;
            set
            {
                if (String.Equals(emailDoSacado, value, StringComparison.Ordinal)) return;

                emailDoSacado = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.EmailDoSacado);
            }
        }

        public String SituacaoDeRegistro
        {
            get => situacaoDeRegistro;
            set
            {
                if (String.Equals(situacaoDeRegistro, value, StringComparison.Ordinal)) return;

                situacaoDeRegistro = value;

                // Not in the DTO, so only its own notification fires.
                NotifyPropertyChanged(V_PropertyName.SituacaoDeRegistro);
            }
        }

        public int? IdBeneficiarioFinal
        {
            get => idBeneficiarioFinal;
            set
            {
                // Nullable.Equals treats null over null as no change and compares the values
                // otherwise.
                if (Nullable.Equals(idBeneficiarioFinal, value)) return;

                idBeneficiarioFinal = value;

                NotifyPropertyChanged(V_PropertyName.BeneficiarioFinal);
                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.IdBeneficiarioFinal);
                // Dropping the cache makes BeneficiarioFinal reload for the new id on next read,
                // or return null when the id became null.
                beneficiarioFinal = null;
            }
        }

        public Int32? IdFatura
        {
            get => idFatura;
            set
            {
                // Null over null is a no-op; any other difference notifies, including setting a
                // value over null or null over a value.
                if (Nullable.Equals(idFatura, value)) return;

                idFatura = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.IdFatura);
            }
        }

        public String NomeLogotipo
        {
            get => nomeLogotipo;
            set
            {
                if (String.Equals(nomeLogotipo, value, StringComparison.Ordinal)) return;

                nomeLogotipo = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NomeLogotipo);
            }
        }

        public String NumeroParcela
        {
            get => numeroParcela;
            set
            {
                if (String.Equals(numeroParcela, value, StringComparison.Ordinal)) return;

                numeroParcela = value;

                NotifyPropertyChanged(V_PropertyName.AsBoletoBancarioDTO);
                NotifyPropertyChanged(V_PropertyName.NumeroParcela);
            }
        }

        /// <summary>
        /// Builds a fresh BoletoBancarioDTO on every read, so it always reflects current state but
        /// never shares an instance. NossoNumeroCompleto and SituacaoDeRegistro are left out, and
        /// DataDoDocumento and ValorAbatimento are replaced by DateTime.Today and 0. With
        /// IdBeneficiarioFinal set, the nested mapping reads BeneficiarioFinal, its Municipio and
        /// Estado, and ContaCorrente. A read can therefore query the repository and throw if either
        /// record is missing. CnpjCpf takes Cnpj unless it is null, then Cpf.
        /// </summary>
        public BoletoBancarioDTO AsBoletoBancarioDTO =>
            new BoletoBancarioDTO
            {
                Aceite = Aceite,
                BairroDoSacado = BairroDoSacado,
                CNPJDoSacado = CNPJDoSacado,
                CPFDoSacado = CPFDoSacado,
                CepDoSacado = CepDoSacado,
                CidadeDoSacado = CidadeDoSacado,
                CodigoDaAgencia = CodigoDaAgencia,
                CodigoDaCarteiraDeCobranca = CodigoDaCarteiraDeCobranca,
                CodigoDoBanco = CodigoDoBanco,
                CodigoDoCedente = CodigoDoCedente,
                ComplementoDoEnderecoDoSacado = ComplementoDoEnderecoDoSacado,
                DataDeVencimento = DataDeVencimento,
                DataDoDocumento = DateTime.Today,
                Demonstrativo = Demonstrativo,
                DiasProtesto = DiasProtesto,
                EmailDoSacado = EmailDoSacado,
                EnderecoDoSacado = EnderecoDoSacado,
                EstadoDoSacado = EstadoDoSacado,
                Id = Id,
                IdContaCorrente = IdContaCorrente,
                IdContaAReceber = IdContaAReceber,
                IdEmpresa = IdEmpresa,
                IdFatura = IdFatura,
                InstrucoesCaixa = InstrucoesCaixa,
                IsProtestar = IsProtestar,
                LogradouroDoSacado = LogradouroDoSacado,
                NomeDoMunicipioDoSacado = NomeDoMunicipioDoSacado,
                NomeLogotipo = NomeLogotipo,
                NossoNumero = NossoNumero,
                NumeroDaContaCorrente = NumeroDaContaCorrente,
                NomeDoSacado = NomeDoSacado,
                NumeroDocumento = NumeroDocumento,
                NumeroDoEnderecoDoSacado = NumeroDoEnderecoDoSacado,
                NumeroParcela = NumeroParcela,
                SiglaDoEstadoDoSacado = SiglaDoEstadoDoSacado,
                TipoDeDocumento = TipoDeDocumento,
                Valor = Valor,
                ValorDesconto = ValorDesconto,
                ValorMulta = ValorMulta,
                ValorJuros = ValorJuros,
                ValorOutrosAcrescimos = ValorOutrosAcrescimos,
                ValorFinal = ValorFinal,

                ValorAbatimento = 0,

                BeneficiarioFinal = BeneficiarioFinal == null
                    ? null
                    : new BeneficiarioFinalDTO
                    {
                        Bairro = BeneficiarioFinal.Bairro,
                        Cep = BeneficiarioFinal.Cep,
                        CnpjCpf = BeneficiarioFinal.Cnpj ?? BeneficiarioFinal.Cpf,
                        CodigoAgencia = ContaCorrente.CodigoAgenciaBeneficiarioFinal,
                        Complemento = BeneficiarioFinal.Complemento,
                        Email = BeneficiarioFinal.Email,
                        Id = BeneficiarioFinal.Id,
                        Logradouro = BeneficiarioFinal.Logradouro,
                        Nome = BeneficiarioFinal.Nome,
                        NomeDoMunicipio = BeneficiarioFinal.Municipio.Nome,
                        Numero = BeneficiarioFinal.Numero,
                        NumeroConta = ContaCorrente.NumeroContaBeneficiarioFinal,
                        SiglaDoEstado = BeneficiarioFinal.Municipio.Estado.Sigla
                    }
            };

        /// <summary>
        /// Lazily loaded account for idContaCorrente. After the first successful read it returns
        /// the cached object without another repository call until IdContaCorrente changes.
        /// </summary>
        public ContaCorrenteBO ContaCorrente
        {
            get
            {
                if (contaCorrente != null) return contaCorrente;

                // A null lookup result becomes an exception naming the id, so this getter never
                // returns null. The throw happens before assignment, so the cache stays empty and
                // the next read tries again.
                contaCorrente = repositorio.ContasCorrentes.ConsultaConta(idContaCorrente)
                    ?? throw new Exception($"Conta corrente {idContaCorrente} não encontrada!");

                // Passes this object's repositorio to the loaded account only when the account has
                // none. An account that already carries its own repository keeps it.
                contaCorrente.Repositorio = contaCorrente.Repositorio ?? repositorio;

                return contaCorrente;
            }
        }

        /// <summary>
        /// Lazily loaded final beneficiary. It returns the cache when filled and null when there is
        /// no id, and otherwise loads and caches the record.
        /// </summary>
        public ClienteFornecedorBO BeneficiarioFinal
        {
            get
            {
                if (beneficiarioFinal != null) return beneficiarioFinal;

                // Checked after the cache so a missing id costs no repository call and yields null
                // instead of an exception.
                if (idBeneficiarioFinal == null) return null;

                // A null lookup throws rather than returning null. So null from this getter means
                // only that no beneficiary id is set, never that the record is missing.
                beneficiarioFinal = repositorio.ClientesFornecedores.Consulta(idBeneficiarioFinal.Value)
                    ?? throw new Exception("Cadastro do beneficiário final não encontrado!");

                // Same rule as for the account: the loaded record gets this object's repositorio
                // only if it has none of its own.
                beneficiarioFinal.Repositorio = beneficiarioFinal.Repositorio ?? repositorio;

                return beneficiarioFinal;
            }
        }

        /// <summary>
        /// Builds statement text but does not assign it to Demonstrativo; storing it is left to the
        /// caller. Lines come in a fixed order: each item of each receipt, then each item of each
        /// debit note, then discount, fine, interest and other additions. An item "Consulta" worth
        /// 1234.5 renders as "Consulta: R$ 1.234,50" under a pt-BR culture and "Consulta: R$
        /// 1,234.50" under the invariant culture. The custom format takes its separators from the
        /// current culture.
        /// </summary>
        public String GeraDemonstrativo(IEnumerable<ReciboDeServicosDTO> recibosDeServicos, IEnumerable<NotaDeDebitoDTO> notasDeDebitos)
        {
            // One StringBuilder collects every line, so the result keeps the insertion order
            // described above.
            var sb = new StringBuilder();

            // Both sequences and each Itens collection must be non-null, since foreach over null
            // throws NullReferenceException. Empty sequences simply add no lines.
            foreach (var recibo in recibosDeServicos)
                foreach (var item in recibo.Itens)
                    sb.AppendLine($"{item.Descricao}: R$ {item.Valor:#,##0.00}");

            // Debit note items use the same "description: R$ amount" layout as receipt items, so
            // the two sources are not told apart in the text.
            foreach (var nota in notasDeDebitos)
                foreach (var item in nota.Itens)
                    sb.AppendLine($"{item.Descricao}: R$ {item.Valor:#,##0.00}");

            // Adjustments print only when positive. Zero or negative values are omitted, and
            // ValorAbatimento is never listed.
            if (ValorDesconto > 0) sb.AppendLine($"DESCONTO: R$ {ValorDesconto:#,##0.00}");

            if (ValorMulta > 0) sb.AppendLine($"MULTA: R$ {ValorMulta:#,##0.00}");

            if (ValorJuros > 0) sb.AppendLine($"JUROS: R$ {ValorJuros:#,##0.00}");

            if (ValorOutrosAcrescimos > 0) sb.AppendLine($"OUTROS ACRÉSCIMOS: R$ {ValorOutrosAcrescimos:#,##0.00}");

            // Each line ends with Environment.NewLine, so a non-empty result ends with a line
            // break. The result is an empty string when no item or adjustment applies.
            return sb.ToString();
        }
    }
}
