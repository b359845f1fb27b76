/*
 * Closed set of ten kinds of transfer between accounts, with ids 1 through 10 in declaration
 * order. The private constructor keeps the static instances as the only values, so callers can
 * compare by reference, and Tipo converts a stored id back to its instance.
 */
using System.Collections.Generic;
using System.Linq;

namespace Constants.VO
{
    public sealed class TipoDeTransferenciaEntreContasVO
    {
        public static readonly TipoDeTransferenciaEntreContasVO TransferenciaMesmaEmpresa = new TipoDeTransferenciaEntreContasVO(1);
        public static readonly TipoDeTransferenciaEntreContasVO TransferenciaEntreEmpresas = new TipoDeTransferenciaEntreContasVO(2);
        public static readonly TipoDeTransferenciaEntreContasVO Emprestimo = new TipoDeTransferenciaEntreContasVO(3);
        public static readonly TipoDeTransferenciaEntreContasVO DevolucaoDeEmprestimo = new TipoDeTransferenciaEntreContasVO(4);
        public static readonly TipoDeTransferenciaEntreContasVO Retirada = new TipoDeTransferenciaEntreContasVO(5);
        public static readonly TipoDeTransferenciaEntreContasVO Deposito = new TipoDeTransferenciaEntreContasVO(6);
        public static readonly TipoDeTransferenciaEntreContasVO DevolucaoDeCheques = new TipoDeTransferenciaEntreContasVO(7);
        public static readonly TipoDeTransferenciaEntreContasVO Aplicacao = new TipoDeTransferenciaEntreContasVO(8);
        public static readonly TipoDeTransferenciaEntreContasVO Resgate = new TipoDeTransferenciaEntreContasVO(9);
        public static readonly TipoDeTransferenciaEntreContasVO PagamentoDeCartao = new TipoDeTransferenciaEntreContasVO(10);

        /// <summary>
        /// Must list every instance and stay below them, since static fields initialize in textual
        /// order; an instance left out here is never returned by Tipo.
        /// </summary>
        private static readonly List<TipoDeTransferenciaEntreContasVO> todos = new List<TipoDeTransferenciaEntreContasVO> { TransferenciaMesmaEmpresa, TransferenciaEntreEmpresas, Emprestimo, DevolucaoDeEmprestimo, Retirada, Deposito, DevolucaoDeCheques, Aplicacao, Resgate, PagamentoDeCartao };

        public int Id { get; }

        private TipoDeTransferenciaEntreContasVO(int id)
        {
            Id = id;
        }

        public static TipoDeTransferenciaEntreContasVO Tipo(int id)
        {
            return todos.FirstOrDefault(t => t.Id == id);
        }
    }
}
