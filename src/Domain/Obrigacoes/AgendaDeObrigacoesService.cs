/*
 * Schedules recurring obligations for clients and rejects duplicate manual schedulings.
 * VerificaDuplicidade uses the obligation's Periodicidade to find the period that contains the
 * requested date, and throws if the same client and obligation already have a scheduled item
 * inside it. CriaObrigacoesAgendadas reads active recurring obligations, their assignments to the
 * given clients and the items already scheduled up to dataFinal. It then generates the due dates
 * for each assigned user and returns only the items it created or whose user it changed. Both
 * methods work through the inherited repositorio field set by the constructor, and they match
 * existing items by ObrigacaoAgendadaBO keys or by date ranges.
 */
using DataTransfer.DTO;
using Domain.interfaces;
using Domain.service;
using Infra.TypeExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.String;

namespace Domain.Obrigacoes
{
    public class AgendaDeObrigacoesService : BasicService
    {
        #region Construtores

        /// <summary>
        /// Every method here reads obligations, assignments and scheduled items through this
        /// repository, so a null argument makes each public call fail on first use.
        /// </summary>
        public AgendaDeObrigacoesService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        #endregion Construtores

        #region Métodos Públicos

        /// <summary>
        /// Returns normally when no item for the same client and obligation lies in the coverage
        /// period of DataAgendada, and throws with a readable message otherwise. A missing
        /// IdObrigacao or an unknown obligation also throws, before any period is computed.
        /// </summary>
        public void VerificaDuplicidade(ObrigacaoAgendadaDTO obrigacaoAgendada)
        {
            if (!obrigacaoAgendada.IdObrigacao.HasValue)
            {
                throw new Exception("Obrigação não informada!");
            }

            // Captured by the local function below; it may be null here, which is checked before
            // that function is first called.
            var obrigacao = repositorio.Obrigacoes.Consulta(obrigacaoAgendada.IdObrigacao.Value);

            // Maps DataAgendada to the calendar period of the obligation's Periodicidade, with
            // every bound built from DataAgendada.Year. Matching is by exact string, so any other
            // value, including null, falls to the default monthly period.
            PeriodoDTO CalculaPeriodoDeAbrangencia()
            {
                // Declared before the switch so the Semestral case can leave through break and
                // return primeiroSemestre after the switch.
                PeriodoDTO primeiroSemestre;
                PeriodoDTO segundoSemestre;
                PeriodoDTO primeiroTrimestre;
                PeriodoDTO segundoTrimestre;
                PeriodoDTO terceiroTrimestre;
                PeriodoDTO quartoTrimestre;
                PeriodoDTO primeiroBimestre;
                PeriodoDTO segundoBimestre;
                PeriodoDTO terceiroBimestre;
                PeriodoDTO quartoBimestre;
                PeriodoDTO quintoBimestre;
                PeriodoDTO sextoBimestre;
                switch (obrigacao.Periodicidade)
                {
                    case "Anual":
                        return new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 1, 1),
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 12, 31));

                    case "Semestral":
                        primeiroSemestre = new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 1, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 6, 30));

                        segundoSemestre = new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 7, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 12, 31));

                        // A date outside the first half returns the second half; a date inside it
                        // breaks out to the return that follows the switch.
                        if (!primeiroSemestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return segundoSemestre;
                        }
                        break;

                    // Quarters are tested in order, and a date in none of the first three is taken
                    // as the fourth. For example, a DataAgendada in May gives April 1 to June 30.
                    case "Trimestral":
                        primeiroTrimestre = new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 1, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 3, 31));

                        segundoTrimestre = new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 4, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 6, 30));

                        terceiroTrimestre = new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 7, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 9, 30));

                        quartoTrimestre = new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 10, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 12, 31));

                        if (primeiroTrimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return primeiroTrimestre;
                        }
                        else if (segundoTrimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return segundoTrimestre;
                        }
                        else if (terceiroTrimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return terceiroTrimestre;
                        }
                        else
                        {
                            return quartoTrimestre;
                        }

                    case "Bimestral":
                        // The end of February comes from MyDate.UltimoDiaDoMes, while the other
                        // five two-month periods use fixed month ends.
                        primeiroBimestre = new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, 1, 1), MyDate.UltimoDiaDoMes(2, obrigacaoAgendada.DataAgendada.Year));

                        segundoBimestre = new PeriodoDTO(
                             new DateTime(obrigacaoAgendada.DataAgendada.Year, 3, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 4, 30));

                        terceiroBimestre = new PeriodoDTO(
                             new DateTime(obrigacaoAgendada.DataAgendada.Year, 5, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 6, 30));

                        quartoBimestre = new PeriodoDTO(
                             new DateTime(obrigacaoAgendada.DataAgendada.Year, 7, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 8, 31));

                        quintoBimestre = new PeriodoDTO(
                             new DateTime(obrigacaoAgendada.DataAgendada.Year, 9, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 10, 31));

                        sextoBimestre = new PeriodoDTO(
                             new DateTime(obrigacaoAgendada.DataAgendada.Year, 11, 1), new DateTime(obrigacaoAgendada.DataAgendada.Year, 12, 31));

                        // Same cascade as for quarters: a date matching none of the first five
                        // periods is taken as November to December.
                        if (primeiroBimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return primeiroBimestre;
                        }
                        else if (segundoBimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return segundoBimestre;
                        }
                        else if (terceiroBimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return terceiroBimestre;
                        }
                        else if (quartoBimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return quartoBimestre;
                        }
                        else if (quintoBimestre.Contains(obrigacaoAgendada.DataAgendada))
                        {
                            return quintoBimestre;
                        }
                        else
                        {
                            return sextoBimestre;
                        }

                    // Any other Periodicidade covers the month of DataAgendada, from day 1 to the
                    // day returned by MyDate.UltimoDiaDoMes.
                    default:
                        return new PeriodoDTO(
                        new DateTime(obrigacaoAgendada.DataAgendada.Year, obrigacaoAgendada.DataAgendada.Month, 1), MyDate.UltimoDiaDoMes(obrigacaoAgendada.DataAgendada.Month, obrigacaoAgendada.DataAgendada.Year));
                }

                // Reached only through the break in the Semestral case, when DataAgendada lies in
                // the first half.
                return primeiroSemestre;
            }

            // Runs after the local function is declared but before its only call, so
            // CalculaPeriodoDeAbrangencia never reads Periodicidade from a null obligation.
            if (obrigacao == null)
            {
                throw new Exception(Format("Obrigação {0} não encontrada!", obrigacaoAgendada.IdObrigacao));
            }

            var periodoDeAbrangencia = CalculaPeriodoDeAbrangencia();
            // Existing items of the same client and obligation dated within the period; only the
            // first one returned is used for the message.
            var duplicidade = repositorio.ObrigacoesAgendadas.Lista(obrigacaoAgendada.IdCliente, obrigacaoAgendada.IdObrigacao.Value, periodoDeAbrangencia.DataInicial, periodoDeAbrangencia.DataFinal).FirstOrDefault();

            if (duplicidade == null)
            {
                return;
            }

            // The Usuario getter loads the user through the repository, so the repository is
            // attached before Usuario.Nome is read below.
            duplicidade.Repositorio = repositorio;

            // In a custom format string, '/' is replaced by the current culture's date separator,
            // so the printed separator depends on culture.
            var data = duplicidade.DataAgendada.ToString("dd/MM/yyyy");
            // Usuario is read only when IdUsuario is set. Its getter throws its own exception if
            // that user id is not found, and that exception replaces this message.
            var descricao = duplicidade.IdUsuario == null ? "Obrigação já consta em " + data + ", mas sem usuário designado"
                                                          : "Obrigação já consta na agenda de " + duplicidade.Usuario.Nome + " em " + data;

            throw new Exception(descricao);
        }

        /// <summary>
        /// Returns new items, plus existing items whose user was reassigned, that fall between
        /// dataInicial and dataFinal for the given clients; the method itself does not save them.
        /// </summary>
        public List<ObrigacaoAgendadaBO> CriaObrigacoesAgendadas(DateTime dataInicial, DateTime dataFinal, List<int> idsClientes)
        {
            var processadas = new List<ObrigacaoAgendadaBO>();
            var obrigacoesRecorrentes = repositorio.Obrigacoes.ListaObrigacoesRecorrentesAtivas();
            var idsObrigacoes = obrigacoesRecorrentes.Select(o => o.Id).ToList();
            // Assignments grouped by obligation id, so obligations without assignments can be
            // skipped with a single Contains check.
            var atribuicoes = repositorio.AtribuicoesDeObrigacoes.Lista(idsObrigacoes, idsClientes).ToLookup(a => a.IdObrigacao);
            // Existing items indexed by Chave, which combines obligation, client, year and month;
            // when two loaded items share a key, the first one listed is kept.
            var obrigacoesAgendadas = new Dictionary<String, ObrigacaoAgendadaBO>();

            foreach (var agendada in repositorio.ObrigacoesAgendadas.Lista(dataFinal))
            {
                if (!obrigacoesAgendadas.ContainsKey(agendada.Chave))
                {
                    obrigacoesAgendadas.Add(agendada.Chave, agendada);
                }
            }

            // Generates the day-stepped dates. It starts from the obligation's start date, or the
            // assignment's when PrazoPorCliente is set, and adds IncrementoDiario days until it
            // passes dataFinal. Only then does it drop dates before dataInicial, so the cycle
            // stays anchored to the start. For example, a start on day 1 with increment 7 and
            // dataInicial on day 10 yields 1, 8, 15, … and keeps 15 onward.
            List<DateTime> obrigacoesAgendar(ObrigacaoBO obrigacao, AtribuicaoDeObrigacaoBO atribuicao)
            {
                try
                {
                    var lista = new List<DateTime>();
                    var piv = obrigacao.PrazoPorCliente ? new DateTime(atribuicao.AnoInicial.Value, atribuicao.MesInicial.Value, atribuicao.Dia.Value) :
                                new DateTime(obrigacao.AnoInicial, obrigacao.MesInicial, obrigacao.Dia);

                    while (piv <= dataFinal)
                    {
                        // Saturdays and Sundays are filtered only for IsDiaria obligations, each
                        // kept only when its include flag is set; other day-stepped obligations
                        // keep every date.
                        if (obrigacao.IsDiaria && piv.IsSabado())
                        {
                            if (obrigacao.IsIncluirSabados)
                            {
                                lista.Add(piv);
                            }
                        }
                        else if (obrigacao.IsDiaria && piv.IsDomingo())
                        {
                            if (obrigacao.IsIncluirDomingos)
                            {
                                lista.Add(piv);
                            }
                        }
                        else
                        {
                            lista.Add(piv);
                        }
                        piv = piv.AddDays(obrigacao.IncrementoDiario);
                    }

                    return lista.Where(v => v >= dataInicial).OrderBy(v => v).ToList();
                }
                catch
                {
                    // Any exception, such as a null Dia, MesInicial or AnoInicial on the
                    // assignment or an invalid start date, yields an empty list, and the caller
                    // then skips this assignment.
                    return new List<DateTime>();
                }
            }

            // Generates the month-stepped dates. For each month it computes the due day with
            // obterValor, then adds IncrementoMensal months until a value passes dataFinal; dates
            // before dataInicial are dropped afterwards.
            List<DateTime> obrigacoesMensaisAgendar(ObrigacaoBO obrigacao, AtribuicaoDeObrigacaoBO atribuicao)
            {
                try
                {
                    var lista = new List<DateTime>();

                    var mes = (obrigacao.PrazoPorCliente) ? new MyMonthAndYear(atribuicao.MesInicial.Value, atribuicao.AnoInicial.Value) :
                                new MyMonthAndYear(obrigacao.MesInicial, obrigacao.AnoInicial);

                    // Nullable; its Value is read inside obterValor, so a null day throws there
                    // and the catch returns an empty list.
                    var diaPadrao = obrigacao.PrazoPorCliente ? atribuicao.Dia : obrigacao.Dia;

                    // Reads the captured mes on every call, so the loop below moves to later
                    // months only through mes.AddMonths.
                    DateTime obterValor()
                    {
                        // In business-day mode, diaPadrao counts business days through
                        // MyDate.DiaUtil and is capped at the month's last business day. A value
                        // of 30 selects that last business day directly.
                        if (obrigacao.DiaUtil)
                        {
                            if (diaPadrao.Value == 30)
                            {
                                return MyDate.UltimoDiaUtilDoMes(mes.Month, mes.Year);
                            }
                            else
                            {
                                var validacao = new MyDate().DiaUtil(diaPadrao.Value, mes.Month, mes.Year);
                                return validacao > MyDate.UltimoDiaUtilDoMes(mes.Month, mes.Year) ? MyDate.UltimoDiaUtilDoMes(mes.Month, mes.Year) : validacao;
                            }
                        }
                        else
                        {
                            // In calendar-day mode, the day is clamped to the month length; for
                            // example, day 31 in a 30-day month gives day 30. A non-business
                            // result is then moved backward when AnteciparDiasNaoUteis is set and
                            // forward otherwise.
                            var diasNoMes = MyDate.UltimoDiaDoMes(mes.Month, mes.Year).Day;
                            var diaObrigacao = diaPadrao.Value <= diasNoMes ?
                                diaPadrao.Value :
                                diasNoMes;

                            var dataObrigacao = new DateTime(mes.Year, mes.Month, diaObrigacao);

                            //Se o dia da obrigação não for útil na data que representa
                            if (!new MyDate().IsDiaUtil(dataObrigacao))
                            {
                                dataObrigacao = obrigacao.AnteciparDiasNaoUteis ? MyDate.DiaUtilAnterior(dataObrigacao) : MyDate.ProximoDiaUtil(dataObrigacao);
                            }

                            return dataObrigacao;
                        }
                    }

                    var valor = obterValor();

                    // The loop stops at the first computed value after dataFinal, including one
                    // pushed past it by the move to the next business day.
                    while (valor <= dataFinal)
                    {
                        lista.Add(valor);

                        mes.AddMonths(obrigacao.IncrementoMensal);

                        valor = obterValor();
                    }

                    return lista.Where(v => v >= dataInicial).OrderBy(v => v).ToList();
                }
                catch
                {
                    return new List<DateTime>();
                }
            }

            foreach (var obrigacao in obrigacoesRecorrentes)
            {
                // Obligations with no assignment for the requested clients produce nothing.
                if (!atribuicoes.Contains(obrigacao.Id))
                {
                    continue;
                }

                foreach (var atribuicao in atribuicoes[obrigacao.Id])
                {
                    // Assignments without a user produce no items.
                    if (!atribuicao.IdUsuario.HasValue)
                    {
                        continue;
                    }

                    var obrigacoesAdd = obrigacao.IsIncrementoDiario ? obrigacoesAgendar(obrigacao, atribuicao) :
                                                                        obrigacoesMensaisAgendar(obrigacao, atribuicao);

                    if (!obrigacoesAdd.Any())
                    {
                        continue;
                    }

                    foreach (var data in obrigacoesAdd)
                    {
                        // The key leaves out the day, so every date of one month matches the same
                        // existing item.
                        var chave = new ObrigacaoAgendadaBO().MontaChave(atribuicao.IdObrigacao, atribuicao.IdCliente, data);
                        ObrigacaoAgendadaBO ag;
                        // An existing item is returned only when its user differs, after it is
                        // reassigned to the assignment's user; an existing item with the same user
                        // is left out of the result.
                        if (obrigacoesAgendadas.ContainsKey(chave))
                        {
                            ag = obrigacoesAgendadas[chave];
                            if (ag.IdUsuario != atribuicao.IdUsuario)
                            {
                                ag.IdUsuario = atribuicao.IdUsuario;
                                processadas.Add(ag);
                            }
                        }
                        else
                        {
                            // New items take the obligation's name and start with the status "Em
                            // aberto".
                            ag = new ObrigacaoAgendadaBO
                            {
                                DataAgendada = data,
                                IdCliente = atribuicao.IdCliente,
                                IdObrigacao = atribuicao.IdObrigacao,
                                IdUsuario = atribuicao.IdUsuario,
                                Nome = obrigacao.Nome,
                                Situacao = "Em aberto"
                            };
                            processadas.Add(ag);
                        }
                    }
                }
            }

            return processadas;
        }

        #endregion Métodos Públicos
    }
}
