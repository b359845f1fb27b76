/*
 * Declares the storage contract for ParametroDeSistemaBO, plus typed members that read or write a
 * parameter by name. Reads come as string, int, nullable int, decimal, DateTime, nullable
 * DateTime, bool and int-list forms. Writes come as AtualizaParametro overloads for string, int,
 * decimal and DateTime. The IRPF values are exposed as read-only properties.
 */
using DataTransfer.DTO;
using Domain.Administracao;
using System;
using System.Collections.Generic;

namespace Domain.interfaces
{
    public interface IParametroDeSistemaRepository
    {
        bool IsIrpfAtivado { get; }
        DateTime DataDeEncerramentoIrpf { get; }

        List<ParametroDeSistemaBO> ListaParametros();
        ParametroDeSistemaBO ConsultaParametro(int idParametro);
        ParametroDeSistemaBO ConsultaParametro(string nome);
        /// <summary>
        /// A separate variant of the name lookup, named for not using a cache; it takes the same
        /// name argument as ConsultaParametro(string).
        /// </summary>
        ParametroDeSistemaBO ConsultaParametroSemUsarCache(string nome);
        ParametrosDasRetencoesDeImpostosDTO ConsultaParametrosDasRetencoesDeImpostos();

        void SalvaParametro(ParametroDeSistemaBO parametro);
        void SalvaParametros(IEnumerable<ParametroDeSistemaBO> parametros);
        void SalvaParametrosDasRetencoesDeImpostos(ParametrosDasRetencoesDeImpostosDTO parametros);
        /// <summary>
        /// The static type of valor picks the overload, so an int literal selects the int overload
        /// and not the decimal one.
        /// </summary>
        void AtualizaParametro(string nome, string valor);
        void AtualizaParametro(string nome, int valor);
        void AtualizaParametro(string nome, decimal valor);
        void AtualizaParametro(string nome, DateTime valor);
        string ValorDeParametro(string nome);
        int ValorDeParametroAsInt(string nome);
        int? ValorDeParametroAsNulableInt(string nome);
        decimal ValorDeParametroAsDecimal(string nome);
        DateTime ValorDeParametroAsDateTime(string nome);
        DateTime? ValorDeParametroAsNullableDateTime(string nome);
        bool ValorDeParametroAsBool(string nome);
        List<int> ValorDeParametroAsIntList(string nome);
    }
}
