/*
 * Builds a FichaDeAplicacaoDeInsumosBO header from a LavouraBO and an application event.
 * IdAnoAgricola and IdFazenda come from the lavoura, and the date and storage location come from
 * the event. Both overloads map the same fields, and the returned ficha has an empty Aplicacoes
 * list.
 */
namespace Domain.ControleAgricola
{
    using Domain.PlanejamentoAgricola;
    using MobileDataTransfer.Events;
    using System;

    public class FichaDeAplicacaoDeInsumosFactory
    {
        public FichaDeAplicacaoDeInsumosBO CriaFicha(string nomeDoUsuario, LavouraBO lavoura, AplicacaoDeInsumoIncluida aplicacaoIncluida)
        {
            // DateTime.Today stores only the current date, with the time at midnight.
            var ficha = new FichaDeAplicacaoDeInsumosBO()
            {
                DataAtualizacao = DateTime.Today,
                DataDaAplicacao = aplicacaoIncluida.Data,
                IdAnoAgricola = lavoura.IdAnoAgricola,
                IdFazenda = lavoura.IdFazenda,
                IdLocalDeArmazenagem = aplicacaoIncluida.IdLocalDeArmazenagem,
                NomeDoAutor = nomeDoUsuario
            };

            return ficha;
        }

        public FichaDeAplicacaoDeInsumosBO CriaFicha(string nomeDoUsuario, LavouraBO lavoura, AplicacaoDeInsumoAlterada aplicacaoAlterada)
        {
            // Same mapping as the overload above, fed by an AplicacaoDeInsumoAlterada event
            // instead of an AplicacaoDeInsumoIncluida.
            var ficha = new FichaDeAplicacaoDeInsumosBO()
            {
                DataAtualizacao = DateTime.Today,
                DataDaAplicacao = aplicacaoAlterada.Data,
                IdAnoAgricola = lavoura.IdAnoAgricola,
                IdFazenda = lavoura.IdFazenda,
                IdLocalDeArmazenagem = aplicacaoAlterada.IdLocalDeArmazenagem,
                NomeDoAutor = nomeDoUsuario
            };

            return ficha;
        }
    }
}
