/*
 * Holds the editable data of one grain shipment record as change-notifying properties backed by
 * private fields: origin and destination weighings, freight values, moisture results and soy-test
 * answers. Every setter compares the new value with the stored one and returns early when they
 * match. Otherwise it stores the value and calls NotifiqueDaMudancaPara with a NomesDePropriedades
 * constant. Three id properties also pair with a cached related object: setting the id announces
 * both names and drops the cache, and the matching read-only property reloads the object through
 * repositorio on the next read. No setter computes one field from another, so any totals are
 * written from outside the class.
 */
using Domain.Estoques;
using System;
using Domain.ContabilidadeGerencial;

namespace Domain.Graos
{
    /// <summary>
    /// Derives from BasicBO and overrides its Id and TimeStamp. The repositorio member used by the
    /// three lazy getters at the end is not declared in this class, so it is inherited.
    /// </summary>
    public class RomaneioBO : BasicBO
    {
        /// <summary>
        /// Nullable lot id, where null means the record has no lot. In that case Lote returns null
        /// without touching the repository, and the IdLote setter treats null to null as no change.
        /// </summary>
        int? idLote;

        /// <summary>
        /// Cached year object, filled on the first read of AnoAgricola. IdAnoAgricola sets it back
        /// to null whenever the id actually changes, so the cache matches the id it was loaded for
        /// as long as the id is changed through that property.
        /// </summary>
        AnoAgricolaBO anoAgricola;
        /// <summary>
        /// Same caching rule as anoAgricola, tied to idItemDeEstoque and cleared by the
        /// IdItemDeEstoque setter.
        /// </summary>
        ItemDeEstoqueBO itemDeEstoque;
        /// <summary>
        /// Same caching rule, tied to idLote. It stays null while idLote is null, because Lote
        /// never queries in that case.
        /// </summary>
        LoteDeEstoqueBO lote;

        /// <summary>
        /// Backing fields for the base overrides Id and TimeStamp. Both setters follow the same
        /// guard-then-notify pattern as every other property.
        /// </summary>
        int id;
        /// <summary>
        /// The TimeStamp setter compares this array by reference, so a new array holding the same
        /// bytes still counts as a change and raises a notification.
        /// </summary>
        byte[] timeStamp;

        /// <summary>
        /// Not nullable, so a freshly built record holds 0 here. AnoAgricola will look up year 0
        /// until a real id is assigned.
        /// </summary>
        int idAnoAgricola;
        string safra;
        int idItemDeEstoque;
        string finalidade;
        string tipoDeOrigem;
        int? numeroRomaneioOrigem;
        int? numeroRomaneioDestino;
        string numeroNotaFiscalOrigem;
        string numeroNotaFiscalDestino;
        DateTime dataDaSaida;
        DateTime dataDaEntrada;
        int? idLocalOrigem;
        int? idLocalDestino;
        string nomeDoLocalDeDestino;
        int? idFazenda;
        int? idLavoura;
        decimal precoDePauta;
        int? idCliente;
        string placaDoVeiculo1;
        string placaDoVeiculo2;
        string nomeDoMotorista;
        int? idTabelaDeClassificacao;
        /// <summary>
        /// The ten weight fields are whole ints stored independently of each other. For example,
        /// setting PesoBrutoOrigem to 30000 and TaraOrigem to 12000 leaves PesoLiquidoOrigem as it
        /// was, so the 18000 net has to be assigned separately.
        /// </summary>
        int pesoBrutoOrigem;
        int pesoBrutoDestino;
        int taraOrigem;
        int taraDestino;
        int pesoLiquidoOrigem;
        int pesoLiquidoDestino;
        int pesoDescontadoNaOrigem;
        int pesoDescontadoNoDestino;
        int pesoLiquidoFinalOrigem;
        int pesoLiquidoFinalDestino;
        int idUsuario;
        DateTime dataEHora;
        string observacoes;
        int? idContrato;

        int? idTransportadora;
        /// <summary>
        /// The freight money fields are decimals, each set on its own. Nothing in this class keeps
        /// valorLiquidoFrete equal to valorBrutoFrete minus valorDescontoFrete.
        /// </summary>
        decimal fretePorTonelada;
        string formaDeCalculoFrete;
        int pesoBaseFrete;
        int pesoBaseDescontoFrete;
        decimal valorBrutoFrete;
        decimal valorDescontoFrete;
        decimal valorLiquidoFrete;
        /// <summary>
        /// Nullable date. The setter's comparison treats null and any date as different, so both
        /// setting and clearing it notify.
        /// </summary>
        DateTime? dataFechamentoFrete;
        int? idContaAPagarFrete;
        decimal precoReferenciaDescontoFrete;

        string numeroDoConhecimento;
        string serieDoConhecimento;

        int? idProdutor;

        string inscricaoEstadual;
        bool dispensaFatura;
        string metodoDePesagem;

        /// <summary>
        /// Three decimal dimensions kept as plain values. No volume or weight is computed from them
        /// here.
        /// </summary>
        decimal alturaParaCubagem;
        decimal larguraParaCubagem;
        decimal comprimentoParaCubagem;
        bool contabilizarFreteSeHouver;

        int? idAutorizacaoDePagamentoDoFrete;

        int? idPesagem;

        int? idDeterminacaoDeUmidade;
        /// <summary>
        /// Nullable ints in which null and 0 are different values. Moving from null to 0 therefore
        /// stores the 0 and notifies.
        /// </summary>
        int? pMSUmido;
        int? pMSSeco;

        /// <summary>
        /// The three soy-test fields are independent. Setting the declaration flag neither clears
        /// nor requires the test number or the positive result.
        /// </summary>
        bool declarouSojaIntacta;
        string numeroTesteSojaIntacta;
        bool testeSojaIntactaPositivo;

        public override int Id
        {
            get => id;
            set
            {
                // The early return keeps an unchanged assignment from producing a notification.
                // For example, setting Id to 5 twice notifies only once.
                if (id == value) return;
                id = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.Id);
            }
        }

        public override byte[] TimeStamp
        {
            get => timeStamp;
            set
            {
                // Static object.Equals returns true for the same array instance or for two nulls.
                // Arrays do not override Equals, so two distinct arrays with identical contents
                // compare unequal and the setter stores and notifies.
                if (Equals(timeStamp, value)) return;
                timeStamp = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.TimeStamp);
            }
        }

        public int IdAnoAgricola
        {
            get => idAnoAgricola;
            set
            {
                if (idAnoAgricola == value) return;
                idAnoAgricola = value;
                // Both the navigation name and the id name are announced, because a new id also
                // changes what AnoAgricola will return.
                NotifiqueDaMudancaPara(NomesDePropriedades.AnoAgricola);
                NotifiqueDaMudancaPara(NomesDePropriedades.IdAnoAgricola);
                // The cache is cleared only after the two notifications. A handler that reads
                // AnoAgricola while it is being notified still gets the object for the old id, and
                // the reload for the new id happens on a read after the setter returns.
                anoAgricola = null;
            }
        }

        public string Safra
        {
            get => safra;
            set
            {
                // Ordinal comparison is case-sensitive and culture-free. "soja" to "Soja" counts
                // as a change, null to null does not, and null to an empty string does.
                if (string.Equals(safra, value, StringComparison.Ordinal)) return;
                safra = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.Safra);
            }
        }

        public int IdItemDeEstoque
        {
            get => idItemDeEstoque;
            set
            {
                if (idItemDeEstoque == value) return;
                idItemDeEstoque = value;
                // Same order as IdAnoAgricola: announce ItemDeEstoque and IdItemDeEstoque, then
                // drop the cached item so the next read queries by the new id.
                NotifiqueDaMudancaPara(NomesDePropriedades.ItemDeEstoque);
                NotifiqueDaMudancaPara(NomesDePropriedades.IdItemDeEstoque);
                itemDeEstoque = null;
            }
        }

        public int? IdLote
        {
            get => idLote;
            set
            {
                // object.Equals on boxed int? values treats two nulls as equal and null against 3
                // as different, so both clearing a lot and assigning one notify.
                if (Equals(idLote, value)) return;
                idLote = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.Lote);
                NotifiqueDaMudancaPara(NomesDePropriedades.IdLote);
                // The cache is cleared even when the new id is null. Lote then returns null on the
                // next read instead of the previously loaded lot.
                lote = null;
            }
        }

        public string Finalidade
        {
            get => finalidade;
            set
            {
                // Same ordinal rule as Safra: only an exact character-by-character difference
                // triggers storage and notification.
                if (string.Equals(finalidade, value, StringComparison.Ordinal)) return;
                finalidade = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.Finalidade);
            }
        }

        public string TipoDeOrigem
        {
            get => tipoDeOrigem;
            set
            {
                if (string.Equals(tipoDeOrigem, value, StringComparison.Ordinal)) return;
                tipoDeOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.TipoDeOrigem);
            }
        }

        public int? NumeroRomaneioOrigem
        {
            get => numeroRomaneioOrigem;
            set
            {
                // Nullable int compared through object.Equals. Changing 100 to null, or null to
                // 100, counts as a change.
                if (Equals(numeroRomaneioOrigem, value)) return;
                numeroRomaneioOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NumeroRomaneioOrigem);
            }
        }

        public int? NumeroRomaneioDestino
        {
            get => numeroRomaneioDestino;
            set
            {
                if (Equals(numeroRomaneioDestino, value)) return;
                numeroRomaneioDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NumeroRomaneioDestino);
            }
        }

        public string NumeroNotaFiscalOrigem
        {
            get => numeroNotaFiscalOrigem;
            set
            {
                if (string.Equals(numeroNotaFiscalOrigem, value, StringComparison.Ordinal)) return;
                numeroNotaFiscalOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NumeroNotaFiscalOrigem);
            }
        }

        public string NumeroNotaFiscalDestino
        {
            get => numeroNotaFiscalDestino;
            set
            {
                if (string.Equals(numeroNotaFiscalDestino, value, StringComparison.Ordinal)) return;
                numeroNotaFiscalDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NumeroNotaFiscalDestino);
            }
        }

        public DateTime DataDaSaida
        {
            get => dataDaSaida;
            set
            {
                // DateTime equality compares ticks only. The same instant assigned with a
                // different Kind is treated as unchanged, so the stored Kind is kept and nothing
                // is announced.
                if (Equals(dataDaSaida, value)) return;
                dataDaSaida = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.DataDaSaida);
            }
        }

        public DateTime DataDaEntrada
        {
            get => dataDaEntrada;
            set
            {
                // Same tick-based rule as DataDaSaida. Both dates default to DateTime.MinValue on
                // a new record until they are assigned.
                if (Equals(dataDaEntrada, value)) return;
                dataDaEntrada = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.DataDaEntrada);
            }
        }

        public int? IdLocalOrigem
        {
            get => idLocalOrigem;
            set
            {
                if (Equals(idLocalOrigem, value)) return;
                idLocalOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdLocalOrigem);
            }
        }

        public int? IdLocalDestino
        {
            get => idLocalDestino;
            set
            {
                if (Equals(idLocalDestino, value)) return;
                idLocalDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdLocalDestino);
            }
        }

        public string NomeDoLocalDeDestino
        {
            get => nomeDoLocalDeDestino;
            set
            {
                if (string.Equals(nomeDoLocalDeDestino, value, StringComparison.Ordinal)) return;
                nomeDoLocalDeDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NomeDoLocalDeDestino);
            }
        }

        public int? IdFazenda
        {
            get => idFazenda;
            set
            {
                if (Equals(idFazenda, value)) return;
                idFazenda = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdFazenda);
            }
        }

        public int? IdLavoura
        {
            get => idLavoura;
            set
            {
                if (Equals(idLavoura, value)) return;
                idLavoura = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdLavoura);
            }
        }

        public decimal PrecoDePauta
        {
            get => precoDePauta;
            set
            {
                // Decimal equality ignores scale, so changing 10.5m to 10.50m is treated as no
                // change and the stored scale stays 10.5m.
                if (Equals(precoDePauta, value)) return;
                precoDePauta = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PrecoDePauta);
            }
        }

        public int? IdCliente
        {
            get => idCliente;
            set
            {
                if (Equals(idCliente, value)) return;
                idCliente = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdCliente);
            }
        }

        public string PlacaDoVeiculo1
        {
            get => placaDoVeiculo1;
            set
            {
                if (string.Equals(placaDoVeiculo1, value, StringComparison.Ordinal)) return;
                placaDoVeiculo1 = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PlacaDoVeiculo1);
            }
        }

        public string PlacaDoVeiculo2
        {
            get => placaDoVeiculo2;
            set
            {
                if (string.Equals(placaDoVeiculo2, value, StringComparison.Ordinal)) return;
                placaDoVeiculo2 = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PlacaDoVeiculo2);
            }
        }

        public string NomeDoMotorista
        {
            get => nomeDoMotorista;
            set
            {
                if (string.Equals(nomeDoMotorista, value, StringComparison.Ordinal)) return;
                nomeDoMotorista = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NomeDoMotorista);
            }
        }

        public int? IdTabelaDeClassificacao
        {
            get => idTabelaDeClassificacao;
            set
            {
                if (Equals(idTabelaDeClassificacao, value)) return;
                idTabelaDeClassificacao = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdTabelaDeClassificacao);
            }
        }

        public int PesoBrutoOrigem
        {
            get => pesoBrutoOrigem;
            set
            {
                // Plain int comparison. 0 is both the default and an ordinary stored weight, so
                // there is no separate marker for a weight never entered.
                if (pesoBrutoOrigem == value) return;
                pesoBrutoOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoBrutoOrigem);
            }
        }

        public int PesoBrutoDestino
        {
            get => pesoBrutoDestino;
            set
            {
                if (pesoBrutoDestino == value) return;
                pesoBrutoDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoBrutoDestino);
            }
        }

        public int TaraOrigem
        {
            get => taraOrigem;
            set
            {
                if (taraOrigem == value) return;
                taraOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.TaraOrigem);
            }
        }

        public int TaraDestino
        {
            get => taraDestino;
            set
            {
                if (taraDestino == value) return;
                taraDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.TaraDestino);
            }
        }

        public int PesoLiquidoOrigem
        {
            get => pesoLiquidoOrigem;
            set
            {
                if (pesoLiquidoOrigem == value) return;
                pesoLiquidoOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoLiquidoOrigem);
            }
        }

        public int PesoLiquidoDestino
        {
            get => pesoLiquidoDestino;
            set
            {
                // Assigning this net weight does not touch the gross, tare, discount or final
                // destination weights, and none of them recompute it.
                if (pesoLiquidoDestino == value) return;
                pesoLiquidoDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoLiquidoDestino);
            }
        }

        public int PesoDescontadoNaOrigem
        {
            get => pesoDescontadoNaOrigem;
            set
            {
                if (pesoDescontadoNaOrigem == value) return;
                pesoDescontadoNaOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoDescontadoNaOrigem);
            }
        }

        public int PesoDescontadoNoDestino
        {
            get => pesoDescontadoNoDestino;
            set
            {
                if (pesoDescontadoNoDestino == value) return;
                pesoDescontadoNoDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoDescontadoNoDestino);
            }
        }

        public int PesoLiquidoFinalOrigem
        {
            get => pesoLiquidoFinalOrigem;
            set
            {
                if (pesoLiquidoFinalOrigem == value) return;
                pesoLiquidoFinalOrigem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoLiquidoFinalOrigem);
            }
        }

        public int PesoLiquidoFinalDestino
        {
            get => pesoLiquidoFinalDestino;
            set
            {
                // Stored as given. No check ties it to PesoLiquidoDestino minus
                // PesoDescontadoNoDestino.
                if (pesoLiquidoFinalDestino == value) return;
                pesoLiquidoFinalDestino = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoLiquidoFinalDestino);
            }
        }

        public int IdUsuario
        {
            get => idUsuario;
            set
            {
                if (idUsuario == value) return;
                idUsuario = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdUsuario);
            }
        }

        public DateTime DataEHora
        {
            get => dataEHora;
            set
            {
                // Same tick-based DateTime comparison as the other dates. The value is only what
                // the caller assigns, and nothing here stamps the current time.
                if (Equals(dataEHora, value)) return;
                dataEHora = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.DataEHora);
            }
        }

        public string Observacoes
        {
            get => observacoes;
            set
            {
                if (string.Equals(observacoes, value, StringComparison.Ordinal)) return;
                observacoes = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.Observacoes);
            }
        }

        public int? IdContrato
        {
            get => idContrato;
            set
            {
                if (Equals(idContrato, value)) return;
                idContrato = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdContrato);
            }
        }

        public int? IdTransportadora
        {
            get => idTransportadora;
            set
            {
                if (Equals(idTransportadora, value)) return;
                idTransportadora = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdTransportadora);
            }
        }

        public decimal FretePorTonelada
        {
            get => fretePorTonelada;
            set
            {
                // Decimal comparison ignoring scale, as in PrecoDePauta. ValorBrutoFrete is not
                // recomputed when this rate changes.
                if (Equals(fretePorTonelada, value)) return;
                fretePorTonelada = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.FretePorTonelada);
            }
        }

        public string FormaDeCalculoFrete
        {
            get => formaDeCalculoFrete;
            set
            {
                if (string.Equals(formaDeCalculoFrete, value, StringComparison.Ordinal)) return;
                formaDeCalculoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.FormaDeCalculoFrete);
            }
        }

        public int PesoBaseFrete
        {
            get => pesoBaseFrete;
            set
            {
                // Whole-number base weight for freight, stored independently of the weight fields
                // it may be taken from.
                if (pesoBaseFrete == value) return;
                pesoBaseFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoBaseFrete);
            }
        }

        public int PesoBaseDescontoFrete
        {
            get => pesoBaseDescontoFrete;
            set
            {
                if (pesoBaseDescontoFrete == value) return;
                pesoBaseDescontoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PesoBaseDescontoFrete);
            }
        }

        public decimal ValorBrutoFrete
        {
            get => valorBrutoFrete;
            set
            {
                if (Equals(valorBrutoFrete, value)) return;
                valorBrutoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.ValorBrutoFrete);
            }
        }

        public decimal ValorDescontoFrete
        {
            get => valorDescontoFrete;
            set
            {
                if (Equals(valorDescontoFrete, value)) return;
                valorDescontoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.ValorDescontoFrete);
            }
        }

        public decimal ValorLiquidoFrete
        {
            get => valorLiquidoFrete;
            set
            {
                // Set directly. Changing ValorBrutoFrete or ValorDescontoFrete leaves this value
                // as it was.
                if (Equals(valorLiquidoFrete, value)) return;
                valorLiquidoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.ValorLiquidoFrete);
            }
        }

        public DateTime? DataFechamentoFrete
        {
            get => dataFechamentoFrete;
            set
            {
                // Nullable DateTime comparison: null to a date and a date to null both notify,
                // while two dates with equal ticks do not.
                if (Equals(dataFechamentoFrete, value)) return;
                dataFechamentoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.DataFechamentoFrete);
            }
        }

        public int? IdContaAPagarFrete
        {
            get => idContaAPagarFrete;
            set
            {
                if (Equals(idContaAPagarFrete, value)) return;
                idContaAPagarFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdContaAPagarFrete);
            }
        }

        public decimal PrecoReferenciaDescontoFrete
        {
            get => precoReferenciaDescontoFrete;
            set
            {
                if (Equals(precoReferenciaDescontoFrete, value)) return;
                precoReferenciaDescontoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PrecoReferenciaDescontoFrete);
            }
        }

        public string NumeroDoConhecimento
        {
            get => numeroDoConhecimento;
            set
            {
                if (string.Equals(numeroDoConhecimento, value, StringComparison.Ordinal)) return;
                numeroDoConhecimento = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NumeroDoConhecimento);
            }
        }

        public string SerieDoConhecimento
        {
            get => serieDoConhecimento;
            set
            {
                if (string.Equals(serieDoConhecimento, value, StringComparison.Ordinal)) return;
                serieDoConhecimento = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.SerieDoConhecimento);
            }
        }

        public int? IdProdutor
        {
            get => idProdutor;
            set
            {
                if (Equals(idProdutor, value)) return;
                idProdutor = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdProdutor);
            }
        }

        public string InscricaoEstadual
        {
            get => inscricaoEstadual;
            set
            {
                if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal)) return;
                inscricaoEstadual = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.InscricaoEstadual);
            }
        }

        public bool DispensaFatura
        {
            get => dispensaFatura;
            set
            {
                // Boolean guard, so a notification is raised only on a real flip between true and
                // false.
                if (dispensaFatura == value) return;
                dispensaFatura = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.DispensaFatura);
            }
        }

        public string MetodoDePesagem
        {
            get => metodoDePesagem;
            set
            {
                if (string.Equals(metodoDePesagem, value, StringComparison.Ordinal)) return;
                metodoDePesagem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.MetodoDePesagem);
            }
        }

        public decimal AlturaParaCubagem
        {
            get => alturaParaCubagem;
            set
            {
                if (Equals(alturaParaCubagem, value)) return;
                alturaParaCubagem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.AlturaParaCubagem);
            }
        }

        public decimal LarguraParaCubagem
        {
            get => larguraParaCubagem;
            set
            {
                if (Equals(larguraParaCubagem, value)) return;
                larguraParaCubagem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.LarguraParaCubagem);
            }
        }

        public decimal ComprimentoParaCubagem
        {
            get => comprimentoParaCubagem;
            set
            {
                // Decimal comparison ignoring scale, like the other two dimensions. Each dimension
                // notifies only under its own name.
                if (Equals(comprimentoParaCubagem, value)) return;
                comprimentoParaCubagem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.ComprimentoParaCubagem);
            }
        }

        public bool ContabilizarFreteSeHouver
        {
            get => contabilizarFreteSeHouver;
            set
            {
                if (contabilizarFreteSeHouver == value) return;
                contabilizarFreteSeHouver = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.ContabilizarFreteSeHouver);
            }
        }

        public int? IdAutorizacaoDePagamentoDoFrete
        {
            get => idAutorizacaoDePagamentoDoFrete;
            set
            {
                if (Equals(idAutorizacaoDePagamentoDoFrete, value)) return;
                idAutorizacaoDePagamentoDoFrete = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdAutorizacaoDePagamentoDoFrete);
            }
        }

        public int? IdPesagem
        {
            get => idPesagem;
            set
            {
                // Nullable id with no cached object behind it. Unlike IdLote, changing it only
                // stores and announces this one name.
                if (Equals(idPesagem, value)) return;
                idPesagem = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdPesagem);
            }
        }

        public int? IdDeterminacaoDeUmidade
        {
            get => idDeterminacaoDeUmidade;
            set
            {
                if (Equals(idDeterminacaoDeUmidade, value)) return;
                idDeterminacaoDeUmidade = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.IdDeterminacaoDeUmidade);
            }
        }

        public int? PMSUmido
        {
            get => pMSUmido;
            set
            {
                // Null and 0 compare as different here, so recording a 0 after no value announces
                // the change.
                if (Equals(pMSUmido, value)) return;
                pMSUmido = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PMSUmido);
            }
        }

        public int? PMSSeco
        {
            get => pMSSeco;
            set
            {
                if (Equals(pMSSeco, value)) return;
                pMSSeco = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.PMSSeco);
            }
        }

        public bool DeclarouSojaIntacta
        {
            get => declarouSojaIntacta;
            set
            {
                // Boolean guard only. The test number and result keep their values when this flag
                // is turned off.
                if (declarouSojaIntacta == value) return;
                declarouSojaIntacta = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.DeclarouSojaIntacta);
            }
        }

        public string NumeroTesteSojaIntacta
        {
            get => numeroTesteSojaIntacta;
            set
            {
                if (string.Equals(numeroTesteSojaIntacta, value, StringComparison.Ordinal)) return;
                numeroTesteSojaIntacta = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.NumeroTesteSojaIntacta);
            }
        }

        public bool TesteSojaIntactaPositivo
        {
            get => testeSojaIntactaPositivo;
            set
            {
                // Independent of NumeroTesteSojaIntacta. A positive result can be stored with a
                // null or empty test number.
                if (testeSojaIntactaPositivo == value) return;
                testeSojaIntactaPositivo = value;
                NotifiqueDaMudancaPara(NomesDePropriedades.TesteSojaIntactaPositivo);
            }
        }

        public AnoAgricolaBO AnoAgricola
        {
            get
            {
                // A cached object is returned as is, even if the data behind it has changed since
                // it was loaded. Only an IdAnoAgricola change forces a new query.
                if (anoAgricola != null)
                    return anoAgricola;
                // The query uses the current idAnoAgricola, so on a new record it looks up 0.
                anoAgricola = repositorio.AnosAgricolas.ConsultaAno(idAnoAgricola);
                // When the query returns null, a plain Exception with a message is thrown and the
                // cache stays null. Every later read then repeats the query and throws again until
                // the id resolves.
                if (anoAgricola == null)
					throw new Exception ("Ano agrícola não encontrado!");
                // The loaded object keeps any repository it already has. Only when it has none
                // does it receive this record's repositorio, so lookups made through it use the
                // same source.
                anoAgricola.Repositorio = anoAgricola.Repositorio ?? repositorio;
                return anoAgricola;
            }
        }

        public ItemDeEstoqueBO ItemDeEstoque
        {
            get
            {
                // Same cache-first path as AnoAgricola. An item already loaded is reused until
                // IdItemDeEstoque changes.
                if (itemDeEstoque != null)
                    return itemDeEstoque;
                itemDeEstoque = repositorio.ItensDeEstoque.Consulta(idItemDeEstoque);
                // As with the year, a missing item throws a plain Exception and nothing is cached,
                // so the next read queries again.
                if (itemDeEstoque == null)
                    throw new Exception ("Item de estoque não encontrado!");
                itemDeEstoque.Repositorio = itemDeEstoque.Repositorio ?? repositorio;
                return itemDeEstoque;
            }
        }

        public LoteDeEstoqueBO Lote
        {
            get
            {
                if (lote != null)
                    return lote;
                // With no lot id, the getter returns null before any repository call and leaves
                // the cache empty.
                if (!idLote.HasValue)
                    return null;
                // The result is cached before the repository is attached, so later reads return
                // this same instance without querying.
                lote = repositorio.LotesDeEstoque.ConsultaLote(idLote.Value);
                // Same rule as the other getters: an existing repository on the lot wins,
                // otherwise this record's repositorio is set on it.
                lote.Repositorio = lote.Repositorio ?? repositorio;
                return lote;
            }
        }
    }
}
