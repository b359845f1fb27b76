namespace Domain.Frota
{
    using DataTransfer.DTO;
    using Domain.interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Serviços de cálculo de manutenções preventivas.
    /// </summary>
    public class AgendaDeManutencoesService
    {
        /// <summary>
        /// The same repository supplies the latest horimeter/odometer reading for the hour and km
        /// cycles, and it is handed to every maintenance built here.
        /// </summary>
        private readonly IRepositorio repositorio;

        public AgendaDeManutencoesService(IRepositorio repositorio)
        {
            this.repositorio = repositorio;
        }

        /// <summary>
        /// Dada uma regra de manutenção preventiva, e uma coleção de manutenções existentes, retorna a próxima manutenção a realizar,
        /// seja cadastrada ou a ser cadastrada.
        /// </summary>
        /// <param name="regra">Regra de agenda de manutenção preventiva.</param>
        /// <param name="manutencoesExistentes">Manutenções existentes para a regra.</param>
        /// <returns>Retorna a próxima manutenção a realizar para a regra, baseada na existente, ou na primeira ocorrência informada em regra.</returns>
        public ManutencaoAgendadaBO GeraProximaManutencao(RegraDeManutencaoBO regra, IEnumerable<ManutencaoAgendadaBO> manutencoesExistentes)
        {
            // manutenção por ciclo em dias
            ManutencaoAgendadaBO CriaManutencaoPorData()
            {
                // última ocorrência conhecida
                DateTime dataPrevista = regra.DataPrimeiraOcorrencia ?? DateTime.Today;

                // caso a data tenha sido informada na regra, temos que fazer o cálculo,
                // pois a manutenção em aberto (ou realizada) pode estar no passado por que
                // não foi realizada enquanto "está em aberto"
                while (dataPrevista < DateTime.Today)
                {
                    // Ciclo is added in days until the date is today or later, so Ciclo must be
                    // above zero when the first date is in the past, or this loop never ends. For
                    // example, a first occurrence ten days ago with a 7-day cycle steps to three
                    // days ago, then to four days ahead. A date already today or later is kept as
                    // is.
                    dataPrevista = dataPrevista.AddDays(regra.Ciclo);
                }

                // busca pela existência de manutenção com esta data prevista
                ManutencaoAgendadaBO manutencaoJaAgendada = manutencoesExistentes.FirstOrDefault(m => m.DataPrevista == dataPrevista);

                // cria a manutenção, ou aproveita a já existente
                ManutencaoAgendadaBO manutencao = (manutencaoJaAgendada == null) ? new ManutencaoAgendadaBO() : manutencaoJaAgendada;

                // associa os dados para retorno
                manutencao.DataPrevista = dataPrevista;

                // demais associações
                manutencao.IdItemDeImobilizado = regra.IdItemDeImobilizado;
                // When an existing maintenance matched, these assignments change that same
                // instance from manutencoesExistentes rather than a copy. IdRegra is also what
                // GeraProximasManutencoes groups existing maintenances by, so it lets this one be
                // matched to its rule on a later run.
                manutencao.IdRegra = regra.Id;
                manutencao.IdTipoDeManutencao = regra.IdTipoDeManutencao;
                manutencao.Observacoes = regra.Observacoes;
                manutencao.Repositorio = this.repositorio;
                manutencao.TipoDeCiclo = regra.TipoDeCiclo;

                // retorna a manutenção
                return manutencao;
            }

            // manutenção por ciclo em horas
            ManutencaoAgendadaBO CriaManutencaoPorHora()
            {
                // última ocorrência conhecida
                int horimetro = regra.HorasPrimeiraOcorrencia ?? default;

                // o que foi jogado no sistema em termos de informações de horímetro/odômetro
                int maior = this.repositorio.ItensDoImobilizado.ConsultaUltimaLeituraDeHorimetroOdometro(regra.IdItemDeImobilizado);

                // cálculo de manutenção por horímetro
                while (horimetro < maior)
                {
                    // With no HorasPrimeiraOcorrencia the count starts at zero. Stepping stops at
                    // the first value not below the latest reading. Start 0, cycle 250 and reading
                    // 600 give 750, while a reading of exactly 500 gives 500. Ciclo must be above
                    // zero when the start is below the reading, or the loop never ends.
                    horimetro += regra.Ciclo;
                }

                // busca pela existência de manutenção com esta horímetro previsto
                ManutencaoAgendadaBO manutencaoJaAgendada = manutencoesExistentes.FirstOrDefault(m => m.HorimetroPrevisto == horimetro);

                // cria a manutenção, ou aproveita a já existente
                ManutencaoAgendadaBO manutencao = (manutencaoJaAgendada == null) ? new ManutencaoAgendadaBO() : manutencaoJaAgendada;

                // associa os dados para retorno
                manutencao.HorimetroPrevisto = horimetro;

                // demais associações
                manutencao.IdItemDeImobilizado = regra.IdItemDeImobilizado;
                manutencao.IdRegra = regra.Id;
                manutencao.IdTipoDeManutencao = regra.IdTipoDeManutencao;
                manutencao.Observacoes = regra.Observacoes;
                manutencao.Repositorio = this.repositorio;
                manutencao.TipoDeCiclo = regra.TipoDeCiclo;

                // retorna a manutenção
                return manutencao;
            }

            // manutenção por ciclo em km
            ManutencaoAgendadaBO CriaManutencaoPorKm()
            {
                // última ocorrência conhecida
                int km = regra.KmPrimeiraOcorrencia ?? default;

                // o que foi jogado no sistema em termos de informações de horímetro/odômetro
                int maior = this.repositorio.ItensDoImobilizado.ConsultaUltimaLeituraDeHorimetroOdometro(regra.IdItemDeImobilizado);

                // cálculo de manutenção por km
                while (km < maior)
                {
                    // This steps against the same latest horimeter/odometer reading as the hour
                    // cycle, in the same way. A missing KmPrimeiraOcorrencia starts from zero.
                    km += regra.Ciclo;
                }

                // busca pela existência de manutenção com este km previsto
                ManutencaoAgendadaBO manutencaoJaAgendada = manutencoesExistentes.FirstOrDefault(m => m.KmPrevisto == km);

                // cria a manutenção, ou aproveita a já existente
                ManutencaoAgendadaBO manutencao = (manutencaoJaAgendada == null) ? new ManutencaoAgendadaBO() : manutencaoJaAgendada;

                // associa os dados para retorno
                manutencao.KmPrevisto = km;

                // demais associações
                manutencao.IdItemDeImobilizado = regra.IdItemDeImobilizado;
                manutencao.IdRegra = regra.Id;
                manutencao.IdTipoDeManutencao = regra.IdTipoDeManutencao;
                manutencao.Observacoes = regra.Observacoes;
                manutencao.Repositorio = this.repositorio;
                manutencao.TipoDeCiclo = regra.TipoDeCiclo;

                // retorna a manutenção
                return manutencao;
            }

            // corpo principal do método
            switch(regra.TipoDeCiclo)
            {
                // Cycle names are matched exactly, case included. Any other TipoDeCiclo, or null,
                // returns null, which GeraProximasManutencoes leaves out of its result.
                case "Dias": return CriaManutencaoPorData();
                case "Horas": return CriaManutencaoPorHora();
                case "Km": return CriaManutencaoPorKm();
                default: return default;
            }
        }

        /// <summary>
        /// Gera as próximas manutenções programadas para as regras que estão ativas.
        /// </summary>
        public List<ManutencaoAgendadaBO> GeraProximasManutencoes()
        {
            // resultado
            List<ManutencaoAgendadaBO> manutencoes = new List<ManutencaoAgendadaBO>();

            // regras ativas
            List<RegraDeManutencaoBO> regras = this.repositorio.RegrasDeManutencao.ListaRegrasAtivas();

            // manutenções futuras, agrupadas por regra
            ILookup<int?, ManutencaoAgendadaBO> todas = this.repositorio.ManutencoesAgendadas.ListaManutencoesFuturas().ToLookup(m => m.IdRegra);

            // associa as regras e equipamentos
            this.repositorio.Associa(regras);

            // rastreia cada uma das regras    
            foreach (RegraDeManutencaoBO regra in regras)
            {
                // manutenções para a regra
                List<ManutencaoAgendadaBO> manutencoesExistentes = todas[regra.Id].ToList();

                // calcula a próxima manutenção para a regra
                ManutencaoAgendadaBO manutencao = this.GeraProximaManutencao(regra, manutencoesExistentes);

                // encontrou a manutenção a registrar/aproveitar
                if (manutencao != null)
                {
                    // adiciona no resultado
                    manutencoes.Add(manutencao);
                }
            }
            // retorna a lista de manutenções preventivas
            return manutencoes;
        }
    }
}
